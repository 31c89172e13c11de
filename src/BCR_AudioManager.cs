/*
 * Provides the game-specific audio layer on top of the OBMEREX audio manager. It holds the audio
 * IDs and asset bundle IDs, and loads and releases the out-game audio controllers in Load/Destroy
 * pairs. It switches category volumes for in-game and cut-scene modes through Ducking/DuckingEnd
 * pairs that must be called in matching order. It also starts menu, result and title music without
 * restarting a track that is already playing. Most helpers are static and reach the serialized IDs
 * through Instance. The voice helpers build audio IDs from a character ID and a number, and the
 * Top2 helper keeps static state so the same voice is not picked twice in a row.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using OBMEREX.Audio;
using OBMEREX;

/// <summary>
/// BCR内で使うAudioManager
/// </summary>
public class BCR_AudioManager : OBMEREX.Audio.OBMEREX_AudioManager
{
    /// <summary>
    /// Asset bundle IDs passed to the base loader and destroyer; each Load method below has a
    /// Destroy counterpart that uses the same ID, so the two must be changed together.
    /// </summary>
    public const string OutGameAssetBundleID = "BCF_m_menu";
    public const string OutGameResultAssetBundleID = "BCF_s_og_result";
    public const string OutGameVoiceAssetBundleID = "BCF_v_com";

    //カテゴリ名(途中からBCR_AudioManagerをつかわなくなったのの名残り)
    public const string CategoryBGMPrefix = "bgm";
    public const string CategorySEPrefix = "se";
    public const string CategoryVOICEPrefix = "vo";
    /// <summary>
    /// Categories whose names start with this prefix are skipped by StartCutSceneMode and
    /// EndCutSceneMode, so cut-scene voices keep their volume while everything else is ducked.
    /// </summary>
    public const string CategoryVOCIECutscenePrefix = "vo_cs";

    //サウンドID
    public const string SelectAudioId = "sys_select0";
    public const string CancelAudioId = "sys_cancel";
    public const string ErrorAudioId = "sys_error";
    public const string CursorAudioId = "sys_cursor";
    public const string CountAudioId = "sys_count01";//ゲーム開始の秒読みカウント
    public const string MissionClearAudioId = "sys_missionclear";

    /// <summary>
    /// Default audio IDs that can be overridden in the inspector; the static play helpers read them
    /// through Instance, so only the active manager's values take effect.
    /// </summary>
    [HeaderAttribute("BCR")]
    [SerializeField]
    private string m_menuBGMAudioID = "bgm_menu";
    [SerializeField]
    private string m_resultBGMAudioID = "bgm_result";
    [SerializeField]
    private string m_titleBGMAudioID = "bgm_title";
    [SerializeField]
    private string m_tpsBGMAudioID = "bgm_bd";

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BCR_AudioManager() : base(CategoryBGMPrefix)
    {
    }

    /// <summary>
    /// Number of the Top2 voice picked last; -1 matches no entry, so the first PlayTop2Voice call
    /// removes nothing from its candidate list.
    /// </summary>
    static int s_lastVoiceNumber = -1;
    /// <summary>
    /// Candidate voice numbers; the list is rebuilt on every PlayTop2Voice call before the previous
    /// pick is removed from it.
    /// </summary>
    static List<int> s_top2Voices = new List<int>();

    /// <summary>
    /// 通常のメニューBGMを取得する
    /// </summary>
    /// <returns></returns>
    public string GetMenuBGMAudioID()
    {
        return m_menuBGMAudioID;
    }

    /// <summary>
    /// リザルト用のメニューBGMを取得する
    /// </summary>
    /// <returns></returns>
    public string GetResultBGMAudioID()
    {
        return m_resultBGMAudioID;
    }

    /// <summary>
    /// タイトル用のメニューBGMを取得する
    /// </summary>
    /// <returns></returns>
    public string GetTitleBGMAudioID()
    {
        return m_titleBGMAudioID;
    }

    /// <summary>
    /// TPSBGMを取得する
    /// </summary>
    /// <returns></returns>
    public string GetTPSBGMAudioID()
    {
        return m_tpsBGMAudioID;
    }

    /// <summary>
    /// このアプリケーションで唯一のクラスインスタンスを取得する
    /// </summary>
    public static new BCR_AudioManager Instance { get { return instance as BCR_AudioManager; } }

    /// <summary>
    /// アウトゲーム用のオーディオコントロールを読み込む要求を作成する
    /// </summary>
    /// <returns></returns>
    public static List<OBMEREX.Audio.OBMEREX_AudioControllerRequest> LoadAudioControllerOutGame()
    {
        // Returns zero or one request: a null result from LoadAudioController is left out, so
        // callers can iterate the list without checking for null.
        List<OBMEREX.Audio.OBMEREX_AudioControllerRequest> requests = new List<OBMEREX.Audio.OBMEREX_AudioControllerRequest>();

        OBMEREX.Audio.OBMEREX_AudioControllerRequest req = LoadAudioController(OutGameAssetBundleID);
        if (req != null)
        {
            requests.Add(req);
        }
        return requests;
    }

    /// <summary>
    /// アウトゲーム用のオーディオコントローラを削除する
    /// </summary>
    public static void DestroyAudioControllerOutGame()
    {
        // Releases the controller loaded by LoadAudioControllerOutGame, using the same bundle ID.
        DestroyAudioController(OutGameAssetBundleID);
    }

    /// <summary>
    /// アウトゲーム用のオーディオコントロールを読み込む要求を作成する
    /// </summary>
    /// <returns></returns>
    public static List<OBMEREX.Audio.OBMEREX_AudioControllerRequest> LoadAudioControllerResult()
    {
        List<OBMEREX.Audio.OBMEREX_AudioControllerRequest> requests = new List<OBMEREX.Audio.OBMEREX_AudioControllerRequest>();

        OBMEREX.Audio.OBMEREX_AudioControllerRequest req = LoadAudioController(OutGameResultAssetBundleID);
        if (req != null)
        {
            requests.Add(req);
        }
        return requests;
    }

    /// <summary>
    /// アウトゲーム用のオーディオコントローラを削除する
    /// </summary>
    public static void DestroyAudioControllerResult()
    {
        // Releases the controller loaded by LoadAudioControllerResult, using the same bundle ID.
        DestroyAudioController(OutGameResultAssetBundleID);
    }

    /// <summary>
    /// 通常のメニューBGM再生
    /// </summary>
    public static void PlayTitleBGM()
    {
        // Reads the inspector value through Instance; if the title track is already playing it
        // keeps running instead of being restarted.
        string audioID = Instance.m_titleBGMAudioID;

        if (!IsPlaying(audioID))
        {
            PlayMusic(audioID);
        }
    }

    /// <summary>
    /// ゲーム中の音量を下げる
    /// </summary>
    public static void StartInGameMode()
    {
        // Does nothing until a BCR_AudioManager instance exists; Instance is also null when the
        // base singleton is another type, because it is obtained with an as cast.
        if (Instance == null)
        {
            return;
        }

        List<OBMEREX_AudioCategory> obmerex_AudioCategoryList = OBMEREX_AudioManager.GetCategoryList();
        foreach (OBMEREX_AudioCategory obmerex_AudioCategory in obmerex_AudioCategoryList)
        {
            // The in-game voice categories vo_ig and vo_spb are skipped so they stay unducked;
            // EndInGameMode skips the same two, so every Ducking call here has a matching
            // DuckingEnd.
            if (obmerex_AudioCategory.GetName() == "vo_ig" || obmerex_AudioCategory.GetName() == "vo_spb")
            {
                continue;
            }

            // Passes 1 where StartCutSceneMode passes 0, so the two modes duck with different
            // values.
            Ducking(obmerex_AudioCategory.GetName(), 1, false);
        }
    }

    /// <summary>
    /// ゲーム中の音量を戻す
    /// </summary>
    public static void EndInGameMode()
    {
        if (Instance == null)
        {
            return;
        }

        List<OBMEREX_AudioCategory> obmerex_AudioCategoryList = OBMEREX_AudioManager.GetCategoryList();
        foreach (OBMEREX_AudioCategory obmerex_AudioCategory in obmerex_AudioCategoryList)
        {
            if (obmerex_AudioCategory.GetName() == "vo_ig" || obmerex_AudioCategory.GetName() == "vo_spb")
            {
                continue;
            }

            DuckingEnd(obmerex_AudioCategory.GetName());
        }
    }

    /// <summary>
    /// ムービー再生用モードへ
    /// </summary>
    public static void StartCutSceneMode()
    {
        if (Instance == null)
        {
            return;
        }

        List<OBMEREX_AudioCategory> obmerex_AudioCategoryList = OBMEREX_AudioManager.GetCategoryList();
        foreach (OBMEREX_AudioCategory obmerex_AudioCategory in obmerex_AudioCategoryList)
        {
            if (obmerex_AudioCategory.GetName().StartsWith(CategoryVOCIECutscenePrefix))
            {
                continue;
            }

            Ducking(obmerex_AudioCategory.GetName(), 0, false);
        }
    }

    /// <summary>
    /// ムービースキップ
    /// </summary>
    public static void SkipCutSceneMode()
    {
        if (Instance == null)
        {
            return;
        }

        List<OBMEREX_AudioCategory> obmerex_AudioCategoryList = OBMEREX_AudioManager.GetCategoryList();
        foreach (OBMEREX_AudioCategory obmerex_AudioCategory in obmerex_AudioCategoryList)
        {
            // Categories with a null or empty play list have nothing to stop.
            if (OBMEREX_IEnumerableExtensions.IsNullOrEmpty(obmerex_AudioCategory.GetPlayList()))
            {
                continue;
            }

            bool isBgm = obmerex_AudioCategory.GetName().StartsWith(CategoryBGMPrefix);

            foreach (OBMEREX_AudioObject obmerex_AudioObject in obmerex_AudioCategory.GetPlayList())
            {
                if (obmerex_AudioObject == null)
                {
                    continue;
                }

                AudioObject audioObject = obmerex_AudioObject.GetAudioObject();

                if (audioObject == null)
                {
                    continue;
                }

                // Fade-out length defaults to 0.5 seconds; when both the cut scene manager and a
                // playing cut scene player exist, the player's end fade time is used instead.
                float AudioFadeOutLength = 0.5f;

                if (OBMEREX_SingletonMonoBehaviour<BCR_CutScene_Manager>.Instance != null)
                {
                    BCR_CutScene_Player ccp = OBMEREX_SingletonMonoBehaviour<BCR_CutScene_Manager>.Instance.GetPlayCutScenePlayer();
                    if (ccp != null)
                    {
                        AudioFadeOutLength = ccp.m_endFadeTime;
                    }
                }

                Debug.Log("AudioFadeOutLength = " + AudioFadeOutLength);

                // In non-BGM categories every sound is stopped. In BGM categories (names starting
                // with bgm), everything except the TPS BGM is stopped, so the gameplay music keeps
                // playing across the skip.
                if (isBgm)
                {
                    if (obmerex_AudioObject.GetAudioId() != Instance.m_tpsBGMAudioID)
                    {
                        audioObject.Stop(AudioFadeOutLength);
                    }
                }
                else
                {
                    audioObject.Stop(AudioFadeOutLength);
                }
            }
        }
    }

    /// <summary>
    /// ムービー再生終了中モードへ
    /// </summary>
    public static void EndCutSceneMode()
    {
        if (Instance == null)
        {
            return;
        }

        List<OBMEREX_AudioCategory> obmerex_AudioCategoryList = OBMEREX_AudioManager.GetCategoryList();
        foreach (OBMEREX_AudioCategory obmerex_AudioCategory in obmerex_AudioCategoryList)
        {
            if (obmerex_AudioCategory.GetName().StartsWith(CategoryVOCIECutscenePrefix))
            {
                continue;
            }

            // Undoes StartCutSceneMode with the same vo_cs exclusion, so no category that was
            // never ducked is un-ducked.
            DuckingEnd(obmerex_AudioCategory.GetName());
        }
    }

    /// <summary>
    /// ロード開始時にBGMを変更
    /// </summary>
    /// <param name="_sceneId"></param>
    public static void PlayMenuBGMInLoadScene(BCR_SceneManager.SCENE_ID _sceneId)
    {
        // The four menu-type scenes share the menu BGM and RESULT gets its own; any other scene ID
        // leaves the music unchanged. Both branches first reset the bgm_og category volume, and
        // the IsPlaying check keeps a running track from restarting when moving between menu
        // scenes.
        if ((_sceneId == BCR_SceneManager.SCENE_ID.TOP2) ||
            (_sceneId == BCR_SceneManager.SCENE_ID.BATTLE) ||
            (_sceneId == BCR_SceneManager.SCENE_ID.CHARACTERCHANGE) ||
            (_sceneId == BCR_SceneManager.SCENE_ID.CUSTOMIZE))
        {
            SetDefaultCategoryVolume("bgm_og");

            if (!IsPlaying(Instance.m_menuBGMAudioID))
            {
                PlayMusic(Instance.m_menuBGMAudioID);
            }
        }
        else if (_sceneId == BCR_SceneManager.SCENE_ID.RESULT)
        {
            SetDefaultCategoryVolume("bgm_og");

            if (!IsPlaying(Instance.m_resultBGMAudioID))
            {
                PlayMusic(Instance.m_resultBGMAudioID);
            }
        }
    }

    /// <summary>
    /// リザルト時ボイス再生
    /// </summary>
    /// <param name="_characterId">キャラID</param>
    /// <param name="_star">スター数</param>
    /// <param name="_delay">再生ディレイ秒数</param>
    public static void PlayResultVoice(int _characterId, int _star, float _delay = 0f)
    {
        // Zero or negative star counts play nothing.
        if(_star <= 0)
        {
            return;
        }

        // The suffix counts down as the star count rises: character 5 with 1 star gives num 2 and
        // the ID vo_sys51_result02, while 3 stars give num 0 and vo_sys51_result00.
        int num = 3 - _star;
        string audioId = "vo_sys" + _characterId.ToString() + "1_result" + num.ToString("00");
        Play(audioId, 1f, _delay, 0f);
        Debug.Log("PlayResultVoice=" + audioId);
    }

    /// <summary>
    /// Top2ボイスを再生する
    /// </summary>
    /// <param name="_characterId">キャラID</param>
    /// <param name="_event">イベントチケットで報酬を受け取ったか</param>
    /// <param name="_ticket">タミータで報酬を受け取ったか</param>
    /// <returns></returns>
    public static OBMEREX_AudioObject PlayTop2Voice(int _characterId, bool _event, bool _ticket)
    {
        // The two flags choose the candidate voice numbers. Each list has at least two entries, so
        // at least one remains after the previous pick is removed.
        if(_event && _ticket)
        {
            s_top2Voices = new List<int>() { 0, 1, 2 };
        }
        else if(_event && !_ticket)
        {
            s_top2Voices = new List<int>() { 0, 2, 3 };
        }
        else if(!_event && _ticket)
        {
            s_top2Voices = new List<int>() { 1, 2 };
        }
        else if(!_event && !_ticket)
        {
            s_top2Voices = new List<int>() { 2, 3 };
        }

        // Removing the last pick prevents the same voice twice in a row. With neither flag the
        // list is {2, 3}; if 2 was played last it becomes {3}, Range(0, 1) returns 0, and
        // character 5 gets vo_sys51_menu03.
        s_top2Voices.Remove(s_lastVoiceNumber);
        // The int overload of Random.Range excludes its upper bound, so the index always falls
        // inside the list.
        int pickUpIndex = UnityEngine.Random.Range(0, s_top2Voices.Count);
        s_lastVoiceNumber = s_top2Voices[pickUpIndex];
        var audioId = string.Format("vo_sys{0}1_menu0{1}", _characterId, s_lastVoiceNumber);
        Debug.Log("audioId=" + audioId);
        return Play(audioId);
    }

    /// <summary>
    /// オーディオ初期化処理
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// オーディオデータ作成
    /// </summary>
    /// <param name="_id">オーディオID</param>
    /// <returns></returns>
    protected override OBMEREX_AudioObject CreateAudioData(string _id)
    {
        // Returns whatever the base creates, including null when it creates nothing.
        OBMEREX_AudioObject ret = base.CreateAudioData(_id);
        if (ret == null)
        {
            return null;
        }

        return ret;
    }
}
