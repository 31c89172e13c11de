/*
 * Runs a loading screen that Unity loads additively as the "ABDownload" scene. It has two modes,
 * chosen through static fields before the scene loads. In out-game mode, each queued bundle tag is
 * installed in turn through a fade-in, install, fade-out state machine driven from OnUpdate, and
 * the s_onEnd callback fires at the end. In in-game mode the scene only shows a UI, which outside
 * callers drive through the static Update/Disable/Finish methods. Those calls work only after
 * Start has set s_instance. A rotating tips panel and a character voice clip are shown while
 * loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using OBMEREX.Audio;

public class BCF_OutGame_ABDownload : BCR_OutGame_Base
{
    public delegate void OnEnd();
    /// <summary>
    /// Completion callback for out-game mode. EndFadeOut copies it out and clears it before calling
    /// it, so it is never reused by a later load.
    /// </summary>
    public static OnEnd s_onEnd = null;

    /// <summary>
    /// Set in Start and cleared in Finish. Every static UI method checks it, so calls made before
    /// Start runs, or after the screen is gone, do nothing.
    /// </summary>
    private static BCF_OutGame_ABDownload s_instance = null;

    // 使うシーン名でフェードインが始まるのでstaticで保持
    private static string[] s_bundle_tags = null;

    // シーンを追加した時点で実行する関数を登録
    public static System.Action m_onAwake = null;

    /// <summary>
    /// The callback and tags are stored before the asynchronous load, because Awake and Start on
    /// the new scene object read them from these statics.
    /// </summary>
    public static void LoadLevelAdditive( string[] _bundle_tags , OnEnd _onEnd )
    {
        s_onEnd = _onEnd;

        s_bundle_tags = _bundle_tags;

        s_mode = Mode.Outgame;

        // 実行時1回目にBackgroundが作られる
        Application.LoadLevelAdditiveAsync("ABDownload");
    }

    /// <summary>
    /// The action runs once in Awake, right after the mode's root objects are set up, and is then
    /// cleared.
    /// </summary>
    public static void StartInGame(System.Action _onAwake)
    {
        m_onAwake = _onAwake;

        s_mode = Mode.Ingame;

        // 実行時1回目にBackgroundが作られる
        Application.LoadLevelAdditiveAsync("ABDownload");
    }

    /// <summary>
    /// Each call re-activates the download root, restarts its alpha tween and refreshes the labels.
    /// PlayVoice is guarded by m_voice_used, so repeated progress updates play the voice only once.
    /// bundle_max is kept so DisableInGameDownload can show a completed count later.
    /// </summary>
    public static void UpdateInGameDownload(int bundle_now, int bundle_max, string bundle_name, float progress)
    {
        if (s_instance == null)
            return;

        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetDownload(true);
        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);

        s_instance.PlayVoice();
        s_instance.SetRootObjectDownload(true);
        s_instance.PlayDownload();

        s_instance.m_ingame_bundle_max = bundle_max;
        s_instance.SetLabel_DownloadNum(bundle_now, bundle_max);
        s_instance.SetLabel_DownloadDetails(bundle_name);
        s_instance.SetInstallProgress(progress);
    }

    /// <summary>
    /// The indicator is switched back to loading even when no instance exists. With an instance,
    /// the count label shows max of max, for example 12 and 12, before the download panel fades
    /// out.
    /// </summary>
    public static void DisableInGameDownload()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetDownload(false);
        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(true);
        if (s_instance == null)
            return;
        s_instance.SetLabel_DownloadNum(s_instance.m_ingame_bundle_max, s_instance.m_ingame_bundle_max);
        s_instance.PlayDownloadEnd();
    }

    /// <summary>
    /// Only activates the single-load root. It does not hide the download or multi-load roots.
    /// </summary>
    public static void UpdateInGameLoad(float progress)
    {
        if (s_instance == null)
            return;

        s_instance.SetRootObjectLoad(true);
        s_instance.SetLoadProgress(progress);
    }

    /// <summary>
    /// names and progress are matched by index to the inspector-configured LoadUser rows.
    /// SetLoadMultiProgress handles lists of a different length.
    /// </summary>
    public static void UpdateInGameLoadMulti(List<string> names, List<float> progress)
    {
        if (s_instance == null)
            return;

        s_instance.SetRootObjectLoadMulti(true);
        s_instance.SetLoadMultiProgress(names, progress);
    }

    /// <summary>
    /// Clears both indicators and destroys the shared background before the instance check, so this
    /// cleanup also happens when the screen was never started.
    /// </summary>
    public static void FinishInGame()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetDownload(false);
        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.DestroyBackground();

        if (s_instance == null)
            return;

        s_instance.Finish();
    }

    /// <summary>
    /// True from Start until Finish runs. Between the scene loading and Start it is still false.
    /// </summary>
    public static bool IsActive()
    {
        return s_instance != null;
    }

    // 致命的なエラー
    public static void FinishFaitalError() 
    {
        // Unlike FinishInGame, this leaves the background created in Awake in place.
        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetDownload(false);
        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);

        if (s_instance != null)
        {
            s_instance.Finish();
        }
    }

    // インスペクタで設定
    [SerializeField]
    UISlider m_slider = null;
    [SerializeField]
    OBMEREX_UILabel m_downloadNumLabel = null;
    [SerializeField]
    OBMEREX_UILabel m_downloadPercentLabel = null;
    [SerializeField]
    OBMEREX_UILabel m_downloadDetailsLabel = null;
    [SerializeField]
    OBMEREX_UILabel m_tipsTitleLabel = null;
    [SerializeField]
    OBMEREX_UILabel m_tipsBodyLabel = null;
    [SerializeField]
    UISprite m_tipsImage = null;

    /// <summary>
    /// Tips with battleid 0 are used for random picks. Tips matching the current single battle are
    /// shown first, in list order, and are consumed one per SetNextTips call.
    /// </summary>
    List<BCR_List_Tips> m_tips_random = new List<BCR_List_Tips>();
    List<BCR_List_Tips> m_tips_battle = new List<BCR_List_Tips>();

    /// <summary>
    /// Index of the last random tip shown, so the next random pick differs from it. -1 means none
    /// has been shown yet.
    /// </summary>
    int m_random_tips_idx_tmp = -1;

    // インスペクタで設定
    [SerializeField]
    GameObject m_RootObjDownload = null;
    [SerializeField]
    GameObject m_RootObjLoad = null;
    [SerializeField]
    GameObject m_RootObjLoadMulti = null;
    [SerializeField]
    GameObject m_AudioController = null;
    [SerializeField]
    List<LoadUser> m_LoadUser = null;
    [SerializeField]
    UISlider m_LoadSlider = null;

    /// <summary>
    /// One row of the multi-load panel, a slider paired with a name label.
    /// </summary>
    [System.Serializable]
    class LoadUser
    {
        public UISlider slider;
        public OBMEREX_UILabel label;

        public void Set(float progress, string name)
        {
            slider.value = progress;
            label.text = name;
        }
    }

    // プライベート変数
    Queue<string> m_que = null;

    enum Mode
    {
        Outgame,
        Ingame,
    }
    /// <summary>
    /// Static, so a mode set by LoadLevelAdditive or StartInGame lasts into Awake. It also carries
    /// over to the next load unless one of those methods sets it again.
    /// </summary>
    static Mode s_mode = Mode.Outgame;

    /// <summary>
    /// OnUpdate acts only on FadeIn, Install and FadeOut. Setup, End and InGame are idle states.
    /// </summary>
    enum StateABDL
    {
        Setup,
        FadeIn,
        Install,
        FadeOut,
        End,
        InGame,
    }

    OBMEREX_AssetInstaller m_installer = null;

    /// <summary>
    /// Number of bundles loaded by tags that are already fully installed. The running tag's count
    /// is added by GetCurrentInstalledNum.
    /// </summary>
    int m_installedNum = 0;

    // setup fade in install fade out
    StateABDL m_stateABDL = StateABDL.Setup;

    /// <summary>
    /// Total number of bundles to install, summed over all tags in Start. It is the divisor in
    /// Record.
    /// </summary>
    int m_installAllNum = 0;

    /// <summary>
    /// Percent template with [VALUE2] already filled in Start. Only [VALUE1] is substituted on each
    /// update.
    /// </summary>
    string m_percentMessage = null;

    int m_ingame_bundle_max = 0;

    /// <summary>
    /// Awake runs before Start, so s_instance is still null here. Static progress calls made now
    /// are ignored.
    /// </summary>
    protected override void Awake()
    {
        DontDestroyOnLoad(gameObject);

        BCR_MainSystem.Setup();

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.CreateBackground();

        // A failure to load the audio controller is logged and does not stop the screen from
        // setting up.
        try
        {
            OBMEREX.Audio.OBMEREX_AudioManager.LoadAudioController(m_AudioController);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }

        // Overrides any out-game request, so a user who is not logged in never reaches the install
        // state machine.
        if (!OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn())
        {
            // ログインしていないときはインゲームモード
            s_mode = Mode.Ingame;
        }

        if (s_mode == Mode.Outgame)
        {
            m_stateABDL = StateABDL.Setup;
            SetRootObjectDownload(true);
            SetRootObjectLoad(false);
            SetRootObjectLoadMulti(false);
        }
        else if (s_mode == Mode.Ingame)
        {
            m_stateABDL = StateABDL.InGame;
            SetRootObjectDownload(false);
            SetRootObjectLoad(false);
            SetRootObjectLoadMulti(false);
        }

        // Run after the root objects are configured, so the callback sees the screen in its
        // in-game layout.
        if (m_onAwake != null)
        {
            m_onAwake();
            m_onAwake = null;
        }

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.SetScreenSleep(false); // 必ず実行
    }

    protected override void Start()
    {
        // From this point the static in-game methods start affecting the UI.
        s_instance = this;
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

        DisableDebugCamera();

        BeginIdle();

        // The template is fetched once, because UpdateInstall and SetInstallProgress rewrite the
        // label every frame.
        m_percentMessage = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_DownloadPercent");
        m_percentMessage = m_percentMessage.Replace("[VALUE2]", "100.000");

        // バトルのヒントをセット
        List<BCR_List_Tips> l = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTipsList();
        // SetNextTips must follow these assignments. It shows either the first battle tip or a
        // random one, and Start calls it before any download begins.
        m_tips_random = l.FindAll(c=>c.battleid == 0);

        BCF_OutGame_Database.BattleData battle = BCF_OutGame_Database.Instance.GetBattle();
        m_tips_battle.Clear();
        // Battle-specific tips apply only to a non-multi battle with a single-battle parameter.
        // Otherwise only random tips are used.
        if (battle != null && !battle.IsMulti() && battle.GetSingleParam() != null)
        {
            int bid = battle.GetSingleParam().id;
            m_tips_battle = l.FindAll(c => c.battleid == bid);
        }

        SetNextTips();

        // If no bundle needs installing, the screen goes straight to fade-out. EndFadeOut then
        // calls s_onEnd without any installer being created.
        if (s_mode == Mode.Outgame)
        {
            m_installAllNum = GetCountInstallBundle();
            if (m_installAllNum > 0)
            {
                m_installer = new OBMEREX_AssetInstaller();
                m_que = new Queue<string>();
                // Tags are installed in the order they were passed to LoadLevelAdditive.
                s_bundle_tags.ForEach(
                    c =>
                    {
                        m_que.Enqueue(c);
                    }
                );

                // フェードインの設定
                BeginFadeIn();
                OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetDownload(true);
            }
            else
            {
                // ダウンロードするものがない
                BeginFadeOut();
            }
        }
        else if (s_mode == Mode.Ingame)
        {
            // In-game mode fades in right away and waits for the static calls, since OnUpdate has
            // no state to advance.
            OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(true);
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeIn();
        }
    }

    /// <summary>
    /// Blocks repeat voice playback from the in-game progress path.
    /// </summary>
    bool m_voice_used = false;
    void PlayVoice()
    {
        // DL中のダウンロードでは２回目以降は処理を行わない
        if (m_voice_used)
            return;

        m_voice_used = true;
        StartCoroutine(CoroutineStartVoice());
    }

    /// <summary>
    /// Waits one frame so a fade started this frame is in progress, then waits until it ends. The
    /// voice is the tip's own clip, or a clip mapped from charaid 1 to 7, or the generic download
    /// clip.
    /// </summary>
    IEnumerator CoroutineStartVoice()
    {
        // フェードインが終了するまで待つ
        yield return null;
        while (!OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade())
        {
            yield return null;
        }

        // ボイス再生
        string voice = "vo_sys_download";
        if (m_tips_current != null)
        {
            // 個別ボイスがあるかチェック
            if (!string.IsNullOrEmpty(m_tips_current.voice))
            {
                voice = m_tips_current.voice;
            }
            else
            {
                switch (m_tips_current.charaid)
                {
                    case 1: voice = "vo_sys11_download"; break;
                    case 2: voice = "vo_sys21_download"; break;
                    case 3: voice = "vo_sys31_download"; break;
                    case 4: voice = "vo_sys41_download"; break;
                    case 5: voice = "vo_sys51_download"; break;
                    case 6: voice = "vo_sys61_download"; break;
                    case 7: voice = "vo_sys71_download"; break;
                }
            }
        }

        OBMEREX.Audio.OBMEREX_AudioManager.Play(voice);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Asks the asset manager how many bundles each tag still needs and adds the counts together.
    /// </summary>
    int GetCountInstallBundle()
    {
        int count = 0;

        foreach (string tag in s_bundle_tags)
        {
            count += OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.CountInstallBundle(tag);
        }
        return count;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        switch (m_stateABDL)
        {
            case StateABDL.FadeIn:
            UpdateFadeIn();
            break;

            case StateABDL.Install:
            UpdateInstall();
            break;

            case StateABDL.FadeOut:
            UpdateFadeOut();
            break;
        }
    }

    public override bool IsInitialized()
    {
        return true;
    }

    private void BeginFadeIn()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeIn();

        m_stateABDL = StateABDL.FadeIn;

        // Starts the voice coroutine directly, without the m_voice_used guard used by PlayVoice.
        StartCoroutine( CoroutineStartVoice());
    }
        
    private void UpdateFadeIn()
    {
        if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade())
        {
            EndFadeIn();
        }
    }

    private void EndFadeIn()
    {
        BeginInstall();
    }

    /// <summary>
    /// Takes the next tag from the queue. The callers make sure the queue is not empty: Start fills
    /// it when the total is above zero, and UpdateInstall checks its count first.
    /// </summary>
    private void BeginInstall()
    {
        m_installer.Prepare(m_que.Dequeue());
        m_installer.Install();

        m_stateABDL = StateABDL.Install;
    }
        
    /// <summary>
    /// Runs every frame during Install. It redraws the current bundle's progress, updates the
    /// labels and progress report, and moves to the next tag or to fade-out once the installer
    /// finishes.
    /// </summary>
    private void UpdateInstall()
    {
        float current = m_installer.GetCurrentBundleProgress();
        m_slider.value = current;

        // Example: progress 0.4567 becomes 45.67, and the format "#0.000" writes it as "45.670".
        float per = current * 100f;
        m_downloadPercentLabel.text = m_percentMessage.Replace("[VALUE1]", per.ToString("#0.000"));

        SetInstallLabel();

        Record();

        if (m_installer.IsDone())
        {
            if (m_que.Count > 0)
            {
                // The finished tag's loaded count is added before Prepare switches the installer
                // to the next tag. Otherwise the running total would drop back.
                m_installedNum += m_installer.GetCurrneBundleLoadedCount();
                BeginInstall();
            }
            else
            {
                EndInstall();
            }
        }
    }

    private int m_tutorial_state = 0;
    /// <summary>
    /// Reports progress as a tutorial state in ten bands. Example: 5 of 20 installed gives 0.25,
    /// then 0.25 * 9 = 2.25, truncated to 2, times 10 gives 221. The state runs from 201 up to 291,
    /// which is reached only when everything is installed. A request is sent only when the band
    /// changes and the network is idle, so a skipped band is sent on a later frame.
    /// </summary>
    private void Record()
    {
        if (BCR_NetworkInterface.IsBusy())
            return;

        float per = (float)GetCurrentInstalledNum() / (float)m_installAllNum;

        int add = (int)(per * 9) * 10;

        int state = 201 + add;

        if (m_tutorial_state != state)
        {
            m_tutorial_state = state;
            BCR_NetworkInterface._RequestUserTutorial(state, false);
        }
    }

    private void EndInstall()
    {
        BeginFadeOut();
    }

    private void BeginFadeOut()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut();

        m_stateABDL = StateABDL.FadeOut;
    }
        
    private void UpdateFadeOut()
    {
        if (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade())
        {
            EndFadeOut();
        }
    }

    private void EndFadeOut()
    {
        m_stateABDL = StateABDL.End;

        OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetDownload(false);

        // The object is hidden before the callback runs. Destroy in Finish takes effect at the end
        // of the frame, so the rest of this method still runs.
        gameObject.SetActive(false);

        // Finish destroys this object and clears s_instance. s_onEnd is copied out and
        // cleared before it is called, so the callback fires once.
        Finish();

        OnEnd onEnd = s_onEnd;
        s_onEnd = null;
        if (onEnd != null)
        {
            onEnd();
        }

        if (m_que != null)
        {
            m_que.Clear();
            m_que = null;
        }
    }

    private void Finish()
    {
        // Screen sleep, turned off in Awake, is turned back on only when the WebSocket is not
        // connected.
        if( ! OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.IsConnect() )
        {
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.SetScreenSleep(true);
        }

        OBMEREX.Audio.OBMEREX_AudioManager.DestroyAudioController(m_AudioController.name);

        Destroy(gameObject);
        s_instance = null;
    }

    private void SetRootObjectDownload(bool flag)
    {
        if(m_RootObjDownload != null)
            m_RootObjDownload.SetActive(flag);
    }

    private void SetRootObjectLoad(bool flag)
    {
        if(m_RootObjLoad != null)
            m_RootObjLoad.SetActive(flag);
    }

    private void SetRootObjectLoadMulti(bool flag)
    {
        if (m_RootObjLoadMulti != null)
            m_RootObjLoadMulti.SetActive(flag);
    }

    /// <summary>
    /// Playing the TweenAlpha forward fades the download panel in, and PlayDownloadEnd plays it in
    /// reverse.
    /// </summary>
    private void PlayDownload()
    {
        m_RootObjDownload.GetComponent<TweenAlpha>().Play(true);
    }

    private void PlayDownloadEnd()
    {
        m_RootObjDownload.GetComponent<TweenAlpha>().Play(false);
    }

    private void SetInstallProgress(float progress)
    {
        m_slider.value = progress;

        float per = progress * 100f;
        m_downloadPercentLabel.text = m_percentMessage.Replace("[VALUE1]", per.ToString("#0.000"));
    }

    private void SetLoadProgress(float progress)
    {
        m_LoadSlider.value = progress;
    }

    /// <summary>
    /// Rows beyond the given lists get progress 0 and an empty name. List entries beyond the row
    /// count are ignored.
    /// </summary>
    private void SetLoadMultiProgress(List<string> names, List<float> progress)
    {
        for (int i = 0; i<m_LoadUser.Count; i++)
        {
            m_LoadUser[i].Set(progress.Count>i?progress[i]:0f, names.Count>i?names[i]:string.Empty);
        }
    }

    private void SetInstallLabel()
    {
        int num = GetCurrentInstalledNum();
        SetLabel_DownloadNum(num, m_installAllNum);
        SetLabel_DownloadDetails(m_installer.GetCurrentBundleName());
    }

    /// <summary>
    /// Completed-tag total plus the bundles loaded so far by the running tag.
    /// </summary>
    private int GetCurrentInstalledNum()
    {
        return m_installedNum + m_installer.GetCurrneBundleLoadedCount();
    }

    /// <summary>
    /// Fills [VALUE1] and [VALUE2] in the localized count template with the current number and the
    /// maximum.
    /// </summary>
    private void SetLabel_DownloadNum(int current, int max)
    {
        string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_DownloadNum");
        message = message.Replace("[VALUE1]", current.ToString());
        message = message.Replace("[VALUE2]", max.ToString());
        m_downloadNumLabel.text = message;
    }
    
    private void SetLabel_DownloadDetails(string file_name)
    {
        string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_DownloadDetailes");
        string message2 = file_name;

        // Removes the prefix, then turns underscores into spaces. For example, "BCF_stage_a"
        // becomes "stage a".
        message2 = message2.Replace("BCF_", string.Empty);
        message2 = message2.Replace("_", " ");
        message = message.Replace("[VALUE]", message2);
        m_downloadDetailsLabel.text = message;
    }

    public void OnButtonNextTips()
    {
        SetNextTips();
    }

    /// <summary>
    /// Shows the head of the battle list and then removes it, so the next call shows the following
    /// battle tip. Once the list is empty, picks are random.
    /// </summary>
    private void SetNextTips()
    {
        SetCurrentTips();

        if (m_tips_battle.Count > 0)
        {
            m_tips_battle.RemoveAt(0);
        }
    }

    BCR_List_Tips m_tips_current = null;

    private void SetCurrentTips()
    {
        if (m_tips_battle.Count > 0)
        {
            SetTips(m_tips_battle[0]);
        }
        else
        {
            int r = 0;
            // With fewer than two random tips, r stays 0. The loop is skipped because it could not
            // find a different index. The fallback relies on the random list having at least one
            // entry.
            if (m_tips_random.Count >= 2)
            {
                do
                {
                    r = UnityEngine.Random.Range(0, m_tips_random.Count);
                } while (m_random_tips_idx_tmp == r);

                m_random_tips_idx_tmp = r;
            }            
            SetTips(m_tips_random[r]);
        }
    }

    /// <summary>
    /// Records the tip for voice selection and sets the body text from the Tutorial sheet. Charaid
    /// 0 uses a placeholder sprite.
    /// </summary>
    private void SetTips(BCR_List_Tips param)
    {
        m_tips_current = param;

        string k = param.text_key;

        string m = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Tutorial,
            k
        );
        m_tipsBodyLabel.text = m;

        if (param.charaid == 0)
        {
            m_tipsImage.spriteName = "BCR_UIImg_CharaNull";
        }
        else
        {
            BCR_List_Character c = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter(param.charaid);
            // An unknown character ID is logged and the previous sprite is left in place.
            if (c == null)
            {
                Debug.LogError("not found characterID=" + param.charaid);
            }
            else
            {
                m_tipsImage.spriteName = c.icon;
            }
        }
    }
}
