/*
 * Runs the home screen: it loads the icon atlases it needs, builds the character, and then either
 * shows the talk layout or walks the player through a chain of popups before leaving them idle.
 * IsInitialized moves through Init, ABDownLoad, ABCache, Ready and Setup. Atlas names from
 * loadouts, armours, the character and one fixed item atlas are loaded one at a time, and each
 * loaded atlas is then assigned to a hidden sprite, one per call. When the scene move-in ends,
 * EndSceneMoveIn starts either the talk or the TopGet request. That request's callbacks chain into
 * the information fetch, tutorial, forced information, unread information, present box, login
 * bonus, armour capacity and progress web view checks, and then idle. OnUpdate dispatches on
 * m_state every frame and refreshes badges, idle motion, voice and balloon alpha. The button
 * handlers check m_state, network busy and the open menu before acting.
 */
using LitJson;
using P31RestKit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// (仮)ホーム3.
/// </summary>
public class BCF_OutGame_Top2 : BCR_OutGame_Base
{
    /// <summary>
    /// Holds the home buttons. SetActiveButton shows and hides them as a group, and UpdateData
    /// writes the badge counts on the present, friend, gacha and shop buttons.
    /// </summary>
    [Header("Home")]
    [SerializeField]
    private Button m_button;

    /// <summary>
    /// Talk panel whose text and charaName labels are handed to the talk manager as its output
    /// targets.
    /// </summary>
    [SerializeField]
    private Talk m_talk;
    /// <summary>
    /// Shows the character's loadout battle power, written by SetCharacterInfo.
    /// </summary>
    [SerializeField]
    private OBMEREX_UILabel m_loadoutLabel;
    /// <summary>
    /// Shows the character's armour battle power, written by SetCharacterInfo.
    /// </summary>
    [SerializeField]
    private OBMEREX_UILabel m_armourLabel;
    /// <summary>
    /// Banner slide filled by SetupBanner after TopGet. Its collider is enabled on entering idle
    /// and disabled while a tutorial runs.
    /// </summary>
    [SerializeField]
    private BCR_UIBannerSlide m_banner;

    [SerializeField]
    private GameObject m_bottomGroup;

    /// <summary>
    /// タップしたら表示するグループのゲームオブジェクトたち
    /// </summary>
    [SerializeField]
    private List<GameObject> m_topGroup;

    /// <summary>
    /// 要らないかもしれないトップのアンカー
    /// </summary>
    [SerializeField]
    private Transform m_topAnchor;
    /// <summary>
    /// YesTutorial always points the single-battle tutorial window at element 0, so this array
    /// needs at least one entry.
    /// </summary>
    [SerializeField]
    private BCR_UIButton[] m_tutorialButton;

    /// <summary>
    /// 吹き出しボタン
    /// </summary>
    [SerializeField]
    private BCR_UIButton m_balloon;

    /// <summary>
    /// 吹き出しボタンのレンダラー
    /// </summary>
    [SerializeField]
    private SpriteRenderer m_balloonRenderer;

    /// <summary>
    /// Objects hidden while the 3D character view is shown and shown again when it is left or when
    /// OnDisable resets the view.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_View3DDisenable;

    /// <summary>
    /// Guide shown in the 3D view. Initialize3DGuideTweenAlpha resets it to full opacity, and
    /// dragging the view plays it forward.
    /// </summary>
    [SerializeField]
    private TweenAlpha m_view3DGuideTweenAlpha;

    /// <summary>
    /// Marker shown when an unlocked character with a positive unlock_id has no change release
    /// recorded in local save. It may be left unassigned, and SetupCharacterNew then skips it.
    /// </summary>
    [SerializeField]
    private GameObject m_characterChangeNew;
    /// <summary>
    /// Hidden sprite that UpdateABCache points at each loaded atlas in turn. EndABCache disables it
    /// once the queue is empty.
    /// </summary>
    [SerializeField]
    private UISprite m_preCacheSprite;

    /// <summary>
    /// インフォメーションボタン(ホーム3用)の接続ボタン
    /// </summary>
    [Header("Home_Prefab")]
    [SerializeField]
    private GameObject m_window2008Prefab;

    /// <summary>
    /// Prefab handed to the present box popup in BeginPresent.
    /// </summary>
    [SerializeField]
    private GameObject m_windowpresenbBoxPrefab;

    /// <summary>
    /// 放置からホームモーション再生までの時間
    /// </summary>
    [Header("Home_CharacterAnim")]
    [SerializeField]
    private float m_animHomeDuration = 5f;

    /// <summary>
    /// ホームモーション再生までの時間の振れ幅
    /// </summary>
    [SerializeField]
    private float m_animHomeTremorRange = 0.5f;

    /// <summary>
    /// ステート
    /// </summary>
    private State m_state;

    /// <summary>
    /// State held before the last SetState call. The scene-move branches of IsInitialized and the
    /// reset in OnDisable read it to tell whether MoveScene came from Talk or View3D.
    /// </summary>
    private State m_lastState;

    /// <summary>
    /// 強制インフォ表示用にキューイングする.
    /// </summary>
    private Queue<BCR.Network.Task.Infomation> m_forceInfoQueue;

    /// <summary>
    /// ポップアップ
    /// </summary>
    private BCR_Information m_info;

    /// <summary>
    /// 着せ替え
    /// </summary>
    private BCR_OutGameCharacter3DView m_view3d;

    /// <summary>
    /// When true, this entry lays out the talk panel instead of the home buttons. The tutorial
    /// checks and the balloon button set it, and EndSceneMoveIn clears it before starting the talk.
    /// </summary>
    private bool m_isTalkMode;

    /// <summary>
    /// Set when leaving for, or back from, the 3D view, so that EndSceneMoveOut keeps MoveScene
    /// instead of returning to Ready. EndSceneMoveOut then clears it.
    /// </summary>
    private bool m_isView3D;

    /// <summary>
    /// Value returned by IsInitialized. Every assignment in this class sets it to true.
    /// </summary>
    private bool m_initialize;

    /// <summary>
    /// Animation on the character view button, fetched on the first OnButton3DViewMode call.
    /// </summary>
    private Animation m_view3dAnim;
    /// <summary>
    /// Whether local save records the current character as already selected. When it is false, the
    /// talk layout keeps status bar input disabled.
    /// </summary>
    private bool m_isGreeting;
    /// <summary>
    /// Set by UpdateVoice after the top voice has played. Together with m_isPlayVoice it limits
    /// that voice to one play, because nothing here clears either flag.
    /// </summary>
    private bool m_isVoice;
    /// <summary>
    /// Voice request raised by PlayVoice on entering idle and served by UpdateVoice.
    /// </summary>
    private bool m_isPlayVoice;
    /// <summary>
    /// Lip sync setting saved on entering the 3D view and restored on leaving it.
    /// </summary>
    private bool m_linSync;
    /// <summary>
    /// Allows the character-available tutorial window in BeginTutorial. CheckCharacterTutorial sets
    /// it for the configured greeting character, UpdateEndTutorial sets it when leaving for talk,
    /// and BeginTutorial clears it once the window is shown.
    /// </summary>
    private bool m_isTutorialGreeting;
    /// <summary>
    /// Despite its name, this is the earliest time, on the realtimeSinceStartup clock, after which
    /// UpdateMotion may replay the home animation, less m_animHomeDuration.
    /// </summary>
    private float m_lastTouchTime;
    /// <summary>
    /// Random offset added to that time so repeats of the home animation are not evenly spaced.
    /// </summary>
    private float m_animHomeTremor;

    /// <summary>
    /// Loaded atlases waiting for UpdateABCache, filled by BeginABCache.
    /// </summary>
    private Queue<UIAtlas> m_abCache;

    private Color m_color;

    /// <summary>
    /// Last parsed event text response. Only its webview field is used.
    /// </summary>
    private WebEventJson m_eventJson;

    /// <summary>
    /// Item ID whose count is shown as the gacha button badge.
    /// </summary>
    private readonly int r_gachaTicketID = 3000;
    /// <summary>
    /// Atlas names still to load. The loadout and armour loops skip names already queued, but the
    /// character atlas and the fixed item atlas are added without that check.
    /// </summary>
    private Queue<string> m_abDownLoadQueue = new Queue<string>();
    /// <summary>
    /// Name of the atlas currently being loaded.
    /// </summary>
    private string m_abDownLoadAssetId = string.Empty;
    /// <summary>
    /// Set when the outgame tutorial ends after the result scene. UpdateEndTutorial then moves to
    /// the talk scene, and the next IsInitialized takes its early talk branch and clears the flag.
    /// </summary>
    private bool m_isEndTutorial;

    private bool IsIdle()
    {
        return m_state == State.Idle;
    }

    private bool IsTalk()
    {
        return m_state == State.Talk;
    }

    private bool IsTutorial()
    {
        return m_state == State.Tutorial;
    }

    private bool IsView3D()
    {
        return m_state == State.View3D;
    }

    /// <summary>
    /// Every state change made through here saves the previous state. The direct assignments in
    /// BeginTalk, EndTutorial and BeginABCache leave m_lastState unchanged.
    /// </summary>
    private void SetState(State _state)
    {
        m_lastState = m_state;
        m_state = _state;
    }

    /// <summary>
    /// The status bar may not exist yet, so its menu and shop messages are set only when an
    /// instance is present. Auto overlay stays off until BeginIdleTop2 turns it on from the saved
    /// setting.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (BCF_OutGame_StatusBar.Instance != null)
        {
            //メニュー部分を表示
            BCF_OutGame_StatusBar.Instance.GetButtonMenu().SetMessage();
            //ショップメニューを表示
            BCF_OutGame_StatusBar.Instance.GetButtonShop().SetMessage();
        }

        //オーバーレイメッセージを消す
        InitializeOverlay(false);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Boot path that skips loading and the popup chain and enters idle with a home animation.
    /// </summary>
    protected override void _DebugOnBoot()
    {
        base._DebugOnBoot();
        BeginIdleTop();
    }

    /// <summary>
    /// Fetches the character controller once per frame and passes it to UpdateBalloon.
    /// </summary>
    protected override void OnUpdate()
    {
        var controller = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController();
        switch (m_state)
        {
            case State.TopGetNetwork:
                UpdateNetworkTopGet();
                break;
            case State.Talk:
                UpdateTalk();
                break;
            case State.Idle:
                UpdateIdleTop();
                break;
            case State.View3D:
                m_view3d.Update3DView();
                break;
            case State.TutorialEnd:
                UpdateEndTutorial();
                break;
            // Waits for the character's scene-move animation to finish before switching the view
            // into 3D mode. Switching earlier would start the 3D camera while the model is still
            // moving.
            case State.View3DReady:
                if (!controller.IsPlayingAnimationMoveScene())
                {
                    SetState(State.View3D);
                    m_view3d.OnButton3DViewMode(true);
                }
                break;
            default:
                break;
        }
        // These run every frame in every state. UpdateMotion returns at once unless the state is
        // Idle, and UpdateData acts only on every tenth frame.
        UpdateData();
        UpdateMotion();
        UpdateVoice();
        UpdateBalloon(controller);
    }

    protected override void OnDestroy()
    {
        // Releases the popup object and the forced information queue.
        base.OnDestroy();
        m_info = null;
        m_forceInfoQueue = null;
    }

    /// <summary>
    /// シーンを抜けるときにキャラクターをちゃんとセットしてから抜ける
    /// </summary>
    /// <param name="_isSceneMoveIn"></param>
    /// <param name="_isImmediatelyCharaMove"></param>
    private void OnBeginSceneMove(bool _isSceneMoveIn, bool _isImmediatelyCharaMove)
    {
        var buildCharaId = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter().GetCharacterID();
        int currentCharaId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
        if (buildCharaId != currentCharaId)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.Left, true, true, _isImmediatelyCharaMove);
        }
        else
        {
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController().SetTransform(BCR_OutGame_CharacterController.TransformType.Left, _isImmediatelyCharaMove);
        }
    }

    /// <summary>
    /// Each call advances the loading phases by one step and returns m_initialize, which stays
    /// false until Setup sees the model built or a scene-move branch finishes. Init falls through
    /// on the same call into the ABDownLoad check.
    /// </summary>
    public override bool IsInitialized()
    {
        // Early path after the result-scene tutorial. It goes straight to the talk layout with
        // input and home buttons off, clears the flag so it runs once, and returns true without
        // running the normal phases.
        if (m_isEndTutorial)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.Initialize(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character(), m_talk.text, m_talk.charaName, EndTalk);
            m_talk.transform.gameObject.SetActive(true);
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.Talk, true, true, false);
            BCF_OutGame_StatusBar.InputDisable();
            SetActiveButton(false, false);
            m_isEndTutorial = false;
            m_initialize = true;
            m_isTalkMode = true;
            return m_initialize;
        }

        // フェーズ順に従って入る
        if (m_state == State.Init)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetCharacterColor(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character());
            BCF_OutGame_StatusBar.InputDisable();
            BeginABDownLoad();
        }

        if (m_state == State.ABDownLoad)
        {
            UpdateABDonwLoad();
        }
        else if (m_state == State.ABCache)
        {
            UpdateABCache();
        }
        else if (m_state == State.Ready)
        {
            // The popup, queue and 3D view objects are created only when missing, so a cached
            // scene that comes back to Ready keeps the ones it already has.
            if (m_info == null)
            {
                m_info = new BCR_Information();
            }

            if (m_forceInfoQueue == null)
            {
                m_forceInfoQueue = new Queue<BCR.Network.Task.Infomation>();
            }

            if (m_view3d == null)
            {
                m_view3d = new BCR_OutGameCharacter3DView();
                // Dragging the 3D view plays the guide text forward.
                m_view3d.onDrag = () => { m_view3DGuideTweenAlpha.PlayForward(); };
            }

            //（仮）このファイル内でBackボタンは右下にあるバックボタンを指す.
            m_button.back.gameObject.SetActive(true);
            SetModeTitle(false);

            m_animHomeTremor = UnityEngine.Random.Range(-m_animHomeTremor, m_animHomeTremor);

            InitializeOverlay(false);

            //ちらつくので対応
            if (!m_isTalkMode &&
                m_lastState != State.Talk)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(true);
            }

            // Order matters: InitializeCharacterTutorial decides m_isTalkMode, and the lip sync,
            // talk and button setup that follow read it.
            SetupCharacterNew();

            InitializeCharacterTutorial();
            InitializeCharacterLipSync();

            InitializeTalkMode();
            InitializeButtons();

            //シーン遷移終了時: 直前のキャラがロードされていれば、キャラをビルドしなおす.(3dモデル表示→ホーム等)
            if (!m_isTalkMode &&
                m_state != State.Talk &&
                m_state != State.View3D)
            {
                //３周回ってモデルが出ないよねのバグ対応.
                if (!OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.IsBuilded(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()))
                {
                    OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.Left, true, true, false);
                }

                onBeginSceneMove += OnBeginSceneMove;
            }

            SetCharacterInfo();

            //ステート変更.
            SetState(State.Setup);
        }
        else if (m_state == State.Setup)
        {
            if (OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.IsBuilded(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()))
            {
                OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.PlayTweenAlphaCharaTex();
                OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);
                m_initialize = true;
            }
        }
        else if (m_state == State.MoveScene && m_lastState == State.Talk)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.Center, false, true, false);

            m_linSync = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter().IsLipSync();
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter().SetLipSync(false);

            SetState(State.View3DReady);
            m_View3DDisenable.ForEach((c) => c.SetActive(false));
            Initialize3DGuideTweenAlpha();
            SetButtonActive3DView(true);
            m_button.charaView.Setup(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Back"));
            OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);
            m_initialize = true;
            SetModeTitle(true);
        }
        else if (m_state != State.View3DReady &&
            m_state == State.MoveScene && m_lastState == State.View3D)
        {
            SetState(State.Talk);
            m_view3d.OnButton3DViewMode(false);
            m_View3DDisenable.ForEach((c) => c.SetActive(true));
            SetButtonActive3DView(false);
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter().SetLipSync(m_linSync);
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.Talk, false, true, false);
            m_button.charaView.Setup(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_CharacterView"));
            OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);
            m_initialize = true;
            SetModeTitle(false);
        }

        return m_initialize;
    }

    /// <summary>
    /// オーバーレイメッセージマネージャーの初期化.
    /// </summary>
    private void InitializeOverlay(bool _enabled)
    {
        OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.SetAutoOverlay(_enabled);
    }

    /// <summary>
    /// キャラクター変更の設定を行う.
    /// </summary>
    private void SetupCharacterNew()
    {
        if (m_characterChangeNew != null)
        {
            List<BCR_List_Character> charaList = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacterList();
            bool isNewCharaSetting = false;
            for (int i = 0; i < charaList.Count; i++)
            {
                int charaId = charaList[i].id;
                if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(charaId) &&
                    !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReleaseChange(charaId) &&
                    charaList[i].unlock_id > 0)
                {
                    isNewCharaSetting = true;
                    break;
                }
            }
            m_characterChangeNew.SetActive(isNewCharaSetting);
        }
    }

    /// <summary>
    /// 会話モードに入るかどうかの判定.
    /// </summary>
    private void InitializeCharacterTutorial()
    {
        if (!m_isTalkMode)
        {
            if (!OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsRegistName())
            {
                BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.CharaGreeting, false);
                BCF_OutGame_StatusBar.InputDisable();
                m_isTalkMode = true;
            }
            else
            {
                SetupCharacterUsual(true);

                if (CheckCharacterTutorial())
                {
                    m_isTalkMode = true;
                }
                else if (IsRevie())
                {
                    m_isTalkMode = true;
                }
                else
                {
                    m_isTalkMode = false;
                }
            }

            if (m_isTalkMode)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.SetForceCurrentSceneId(BCR_SceneManager.SCENE_ID.TOP_TALK);
            }
        }
    }

    /// <summary>
    /// キャラクターのリップシンク状態を設定する.
    /// </summary>
    private void InitializeCharacterLipSync()
    {
        if (m_isTalkMode)
        {
            var character = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController();
            if (character != null)
            {
                character.StopAutoLipSync();
            }
        }
    }

    /// <summary>
    /// トーク周りの初期化
    /// </summary>
    private void InitializeTalkMode()
    {
        int charaId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
        m_isGreeting = OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsSelectCharcter(charaId);

        OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.Initialize(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character(), m_talk.text, m_talk.charaName, EndTalk);
    }

    /// <summary>
    /// The talk layout hides the home buttons and moves the character to the talk position. The
    /// home layout shows the buttons and shows the balloon only while the talk manager still has
    /// data left.
    /// </summary>
    private void InitializeButtons()
    {
        if (m_isTalkMode)
        {
            m_talk.transform.gameObject.SetActive(true);
            SetActiveButton(false, false);
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.Talk, true, true, false);
            if (!m_isGreeting)
            {
                BCF_OutGame_StatusBar.InputDisable();
            }
        }
        else
        {
            m_talk.transform.gameObject.SetActive(false);
            SetActiveButton(true, false);
            m_balloon.gameObject.SetActive(!OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.IsDataEnd());
        }
    }

    /// <summary>
    /// カメラガイドのテキスト.
    /// </summary>
    private void Initialize3DGuideTweenAlpha()
    {
        m_view3DGuideTweenAlpha.gameObject.SetActive(true);
        m_view3DGuideTweenAlpha.ResetToBeginning();
        m_view3DGuideTweenAlpha.value = 1.0f;
    }

    /// <summary>
    /// The character view button is always set opposite to the main group. The back button is set
    /// on its own by _backActive.
    /// </summary>
    private void SetActiveButton(bool _active, bool _backActive)
    {
        foreach (var obj in m_topGroup)
        {
            obj.SetActive(_active);
        }

        SetActiveSpecialButtonBG(_active);
        m_button.battle.SetActive(_active);
        m_button.shop.SetActive(_active);
        m_button.gacha.SetActive(_active);
        m_button.armour.gameObject.SetActive(_active);
        m_button.loadout.gameObject.SetActive(_active);
        m_button.presenBox.SetActive(_active);
        m_button.friend.SetActive(_active);
        m_button.charaView.gameObject.SetActive(!_active);
        m_button.back.gameObject.SetActive(_backActive);
    }

    /// <summary>
    /// In the 3D view, back replaces the character view button. Outside it, the reverse applies.
    /// </summary>
    private void SetButtonActive3DView(bool isView3D)
    {
        //（仮）このファイル内でBackボタンは右下にあるバックボタンを指す.
        m_button.charaView.gameObject.SetActive(!isView3D);
        m_button.back.gameObject.SetActive(isView3D);
    }

    /// <summary>
    /// 遷移モーションが終了したタイミング.
    /// </summary>
    protected override void EndSceneMoveIn()
    {
        base.EndSceneMoveIn();
        onBeginSceneMove -= OnBeginSceneMove;
        if (m_state == State.Talk ||
            m_state == State.View3DReady ||
            m_state == State.View3D)
        {
        }
        else if (m_isTalkMode)
        {
            m_isTalkMode = false;
            BeginTalk();
        }
        else
        {
            BeginNetworkTopGet();
        }
    }

    /// <summary>
    /// FirstSceneMoveCloseModeを最後に読んだタイミング.
    /// </summary>
    protected override void EndSceneMoveOut()
    {
        base.EndSceneMoveOut();
        if (!m_isView3D)
        {
            //アイドルへ.
            SetState(State.Ready);
        }
        else
        {
            m_isView3D = false;
            m_view3DGuideTweenAlpha.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// If the object is disabled while in the 3D view that was entered from View3DReady, it leaves
    /// 3D mode, restores the buttons and hidden objects and goes back to Ready. The next entry then
    /// rebuilds from scratch instead of resuming in the 3D view.
    /// </summary>
    private void OnDisable()
    {
        //ギャラリー→キャラ設定→着せ替え→ホームの間に、チュートリアルが発生する可能性がある.
        //チュートリアル中は、ギャラリーに戻る.
        if (m_state == State.View3D &&
            m_lastState == State.View3DReady)
        {
            m_isTalkMode = false;

            m_isView3D = false;
            SetState(State.Ready);
            m_view3d.OnButton3DViewMode(false);
            Initialize3DGuideTweenAlpha();
            m_View3DDisenable.ForEach((c) => { c.SetActive(true); });
            SetButtonActive3DView(false);
        }
    }

    /// <summary>
    /// ホームのサーバー処理開始.
    /// </summary>
    private void BeginNetworkTopGet()
    {
        SetState(State.TopGetNetwork);
        BCR_NetworkInterface.RequestTopGet(
            new OBMEREX.Network.Task.TaskBase.CallbackComplete(NetworkTopGetComplete),
            new OBMEREX.Network.Task.TaskBase.CallbackError(NetworkTopGetError)
        );
    }

    private void UpdateNetworkTopGet()
    {
    }

    /// <summary>
    /// Reached on success and on error alike, so the popup chain runs even after a failed request,
    /// using whatever the database already holds.
    /// </summary>
    private void EndNetworkTopGet()
    {
        SetCharacterInfo();
        SetupBanner();

        BeginNetworkInformation();
    }

    /// <summary>
    /// Stores the top data, then sorts the events by armour_table size in descending order and
    /// passes the largest table to the armour data. For example, events with 2 and 5 entries give
    /// the 5-entry table. When there are no events, null is passed.
    /// </summary>
    private void NetworkTopGetComplete(OBMEREX.Network.HttpConnection.ResponseParamBase res)
    {
        var responseParam = (BCR.Network.Task.TaskTopGet.HttpResponseParam)res;

        BCF_OutGame_Database.Instance.InitializeTop(responseParam.top);

        var events = responseParam.top.events;
        List<BCR.Network.Task.EventSpecialEffect> effects = null;
        if (!events.IsNullOrEmpty())
        {
            events.Sort((x, y) => { return y.armour_table.Count - x.armour_table.Count; });
            effects = events[0].armour_table;
        }
        OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().Receive(effects);

        EndNetworkTopGet();
    }

    private void NetworkTopGetError(int _error)
    {
        EndNetworkTopGet();
    }

    /// <summary>
    /// Uses a present count of 0 when no top data is loaded.
    /// </summary>
    private void BeginPresent()
    {
        var database = BCF_OutGame_Database.Instance.GetTop();
        int presentNum = database != null ? database.GetTopPage().present_num : 0;
        BCR_PopupManager.Instance.OpenWindow1006(m_windowpresenbBoxPrefab, presentNum, m_button.presenBox.transform.position,
            EndPresent);
    }

    /// <summary>
    /// Ignored while a request is in flight. Closing the present box reruns the whole check chain
    /// from BeginCheck.
    /// </summary>
    private void EndPresent()
    {
        if (BCR_NetworkInterface.IsBusy()) { return; }

        BCR_PopupManager.Instance.Close();

        BeginCheck();
    }

    private void BeginFriend()
    {
        BCR_PopupManager.Instance.OpenWindow1004(m_button.friend.transform.position,
            EndFriend);
    }

    /// <summary>
    /// Closes the friend popup. SetState(m_state) leaves the state as it is and sets m_lastState to
    /// the same value.
    /// </summary>
    private void EndFriend()
    {
        BCR_PopupManager.Instance.Close();
        SetState(m_state);
    }

    private void PlayVoice()
    {
        m_isPlayVoice = true;
    }

    /// <summary>
    /// Waits until the controller and its character exist. The gacha flag is true when either SB or
    /// MB tickets are above zero. The voice then plays and m_isVoice blocks any repeat.
    /// </summary>
    private void UpdateVoice()
    {
        if (m_isPlayVoice && !m_isVoice)
        {
            var controller = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController();
            if (controller == null) { return; }
            var character = controller.GetCharacter();
            if (character == null) { return; }

            var userdataChara = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();

            var database = BCF_OutGame_Database.Instance.GetTop();
            var isEvent = database != null ? database.IsEvent() : false;
            var isGacha = (userdataChara.GetSBTicketNow() > 0 || userdataChara.GetMBTicketNow() > 0);
            
            controller.PlayTop2Voice(isEvent, isGacha);
            m_isVoice = true;
        }
    }

    /// <summary>
    /// Only in Idle. It plays the home animation once more than m_animHomeDuration seconds have
    /// passed since m_lastTouchTime. A touch moves that time to now plus a random offset, but only
    /// forward. For example, with a duration of 5 and a value of 20 set by a playing animation, a
    /// touch at 12 with offset -0.3 gives 11.7, so 20 is kept.
    /// </summary>
    private void UpdateMotion()
    {
        if (m_state != State.Idle) { return; }

        var now = Time.realtimeSinceStartup;
        if (now - m_lastTouchTime > m_animHomeDuration)
        {
            PlayCharacterHomeAnimation();
        }
        if (Input.touchCount > 0)
        {
            //モーションタイミング振れ幅
            m_animHomeTremor = UnityEngine.Random.Range(-m_animHomeTremorRange, m_animHomeTremorRange);
            var start = Time.realtimeSinceStartup + m_animHomeTremor;
            if (start > m_lastTouchTime)
            {
                m_lastTouchTime = start;
            }
        }
    }

    private void PlayCharacterAnimation(BCR_Character_AnimationId _animId)
    {
        OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController().PlayAnimation(_animId);
    }

    /// <summary>
    /// Pushes the next allowed play time past the end of this animation (its prev and main lengths)
    /// plus a random 0 to m_animHomeTremorRange seconds, so plays do not overlap. A null info
    /// counts as length 0.
    /// </summary>
    private void PlayCharacterHomeAnimation()
    {
        var info = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController().PlayHomeAnimation();

        // ホームアニメーションが重ならないように次回アニメーション実行までの時間を更新.
        m_animHomeTremor = UnityEngine.Random.Range(0, m_animHomeTremorRange);
        float animLength = info != null ? info.prevLength + info.mainLength : 0;
        m_lastTouchTime = Time.realtimeSinceStartup + m_animHomeTremor + animLength;
    }

    /// <summary>
    /// 吹き出しボタンの色を調整
    /// キャラクターの透過に従う.
    /// </summary>
    private void UpdateBalloon(BCR_OutGame_CharacterController _controller)
    {
        if (_controller == null) { return; }

        Color color = m_balloon.GetColor();
        float alpha = _controller.GetCharacterAlpha();
        color = new Color(color.r, color.g, color.b, alpha);
        m_balloon.SetColor(color);
        m_balloonRenderer.color = color;
    }

    /// <summary>
    /// ホームアイドル状態.
    /// </summary>
    private void BeginIdleTop()
    {
        BeginIdleTop2(true);
    }

    /// <summary>
    /// Enters Idle, enables the banner and status bar input, applies the saved overlay help setting
    /// and requests the top voice. The home animation is skipped when _isHomeAnim is false.
    /// </summary>
    private void BeginIdleTop2(bool _isHomeAnim)
    {
        //アイドルへ.
        SetState(State.Idle);
        m_banner.SetEnableCollider(true);

        BCF_OutGame_StatusBar.InputEnable();
        InitializeOverlay(OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetOverlayHelp());

        PlayVoice();

        //チュートリアル明けや、ステートで短めな操作時はアニメーションは再生しない.
        if (_isHomeAnim)
        {
            PlayCharacterHomeAnimation();
        }
    }

    private void UpdateIdleTop()
    {
    }

    /// <summary>
    /// The tutorial check comes first. When it starts something, the chain stops here with the
    /// banner and input disabled, and the tutorial callbacks resume later. Otherwise the forced
    /// information check begins.
    /// </summary>
    private void BeginCheck()
    {
        if (!BeginTutorial())
        {
            BeginForceInformationCheck();
        }
        else
        {
            m_banner.SetEnableCollider(false);
            BCF_OutGame_StatusBar.InputDisable();
        }
    }

    /// <summary>
    /// 強制メッセージ表示.
    /// メッセージ複数に対応するためキューイングしている.
    /// </summary>
    private void BeginForceInformationCheck()
    {
        if (!m_forceInfoQueue.IsNullOrEmpty())
        {
            var info = m_forceInfoQueue.Dequeue();
            m_info.Open(info, Vector3.zero, () =>
            {
                StartCoroutine(CoroutineEndForceInformation());
            });
        }
        else
        {
            BeginAllInformationCheck();
        }
    }

    /// <summary>
    /// Yields a single frame if the popup is still open (this is an if, not a loop), then waits 0.2
    /// seconds before the next message.
    /// </summary>
    private IEnumerator CoroutineEndForceInformation()
    {
        if (!BCR_PopupManager.Instance.IsClose())
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);
        BeginForceInformationCheck();
    }

    /// <summary>
    /// The state guard stops a second entry while the information window is up. The list opens only
    /// if at least one info ID is unread, and the chain continues either way.
    /// </summary>
    private void BeginAllInformationCheck()
    {
        if (m_state == State.InformationWindow) { return; }

        SetState(State.InformationWindow);
        var database = BCF_OutGame_Database.Instance.GetTop();
        var infos = database != null ? database.GetInfo() : null;
        if (!infos.IsNullOrEmpty())
        {
            bool hit = infos.Any((c) => { return !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReadInfo(c.id); });
            if (hit)
            {
                BCR_PopupManager.Instance.OpenWindow1002(infos, EndAllInformationCheck);
                return;
            }
        }

        EndAllInformationCheck();
    }

    private void EndAllInformationCheck()
    {
        BCR_PopupManager.Instance.Close();

        BeginPresentBoxCheck();
    }

    /// <summary>
    /// Shows the present box warning when the top data flags it. The state guard blocks re-entry.
    /// </summary>
    private void BeginPresentBoxCheck()
    {
        if (m_state == State.ShortagePresentBox) { return; }
        
        SetState(State.ShortagePresentBox);

        var database = BCF_OutGame_Database.Instance.GetTop();
        if (database != null && database.IsWarningPresentBox())
        {
            BCR_PopupManager.Instance.OpenWindow1017(EndPresentBoxCheck);
        }
        else
        {
            EndPresentBoxCheck();
        }
    }

    private void EndPresentBoxCheck()
    {
        BCR_PopupManager.Instance.Close();
        
        BeginLoginBonusCheck();
    }

    /// <summary>
    /// Shows the login bonus popup with its day and reward values when the top data holds a bonus.
    /// </summary>
    private void BeginLoginBonusCheck()
    {
        SetState(State.LoginBonus);
        
        var database = BCF_OutGame_Database.Instance.GetTop();
        var bonus = database != null ? database.GetLoginBonus() : null;
        if (bonus != null)
        {
            BCR_PopupManager.Instance.OpenWindow1018(EndLoginBonusCheck, bonus.day, bonus.reward.value, bonus.next_reward.value);
        }
        else
        {
            EndLoginBonusCheck();
        }
    }

    /// <summary>
    /// Marks the bonus as checked on the top data so it is not offered again, then moves on to the
    /// armour check.
    /// </summary>
    private void EndLoginBonusCheck()
    {
        BCR_PopupManager.Instance.Close();
        if (BCF_OutGame_Database.Instance.GetTop() != null)
        {
            BCF_OutGame_Database.Instance.GetTop().CheckedLoginBonus();
        }
        
        BeginArmourCheck();
    }
        

    /// <summary>
    /// When armour is over capacity, the popup offers three choices. Extend opens the shop and
    /// reruns the chain afterwards. Build and sell leave for the customize scene.
    /// </summary>
    private void BeginArmourCheck()
    {
        if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().IsCapacityOver())
        {
            BCR_UserData_ArmourList armourList = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour();
            int armourCount = armourList.GetArmours().Count;
            int capacity = armourList.GetCapacity();
            BCR_PopupManager.Instance.OpenWindow1019(armourCount, capacity, OnArmourExtend, OnArmourCheckBuild, OnArmourCheckSell, false);
        }
        else
        {
            EndArmourCheck();
        }
    }

    /// <summary>
    /// Closes the popup and leaves for the armour build-up page.
    /// </summary>
    private void OnArmourCheckBuild()
    {
        BCR_PopupManager.Instance.Close();
        BeginMoveSceneArmour(BCF_OutGame_Database.Customize.Active.BUILD_UP);
    }

    /// <summary>
    /// Closes the popup and leaves for the armour sell page.
    /// </summary>
    private void OnArmourCheckSell()
    {
        BCR_PopupManager.Instance.Close();
        BeginMoveSceneArmour(BCF_OutGame_Database.Customize.Active.SELL);
    }

    /// <summary>
    /// Opens the shop on the item tab. OnEndShopWindow restarts from BeginCheck so capacity is
    /// checked again.
    /// </summary>
    private void OnArmourExtend()
    {
        BCR_PopupManager.Instance.Close();
        BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero, OnEndShopWindow, BCR_Popup_Shop.ShopTab.Item);
    }

    private void OnEndShopWindow()
    {
        BCR_PopupManager.Instance.Close();
        BeginCheck();
    }

    private void EndArmourCheck()
    {
        BCR_PopupManager.Instance.Close();
        
        BeginProgressWebViewCheck();
    }

    /// <summary>
    /// If no web view opens, the chain ends in idle at once. Otherwise WebClose ends it.
    /// </summary>
    private void BeginProgressWebViewCheck()
    {
        if( !BeginProgressWebView() )
        {
            EndProgressWebviewCheck();
        }
    }

    /// <summary>
    /// Last step of the chain. It enters idle without the home animation.
    /// </summary>
    private void EndProgressWebviewCheck()
    {
        BeginIdleTop2(false);
    }

    // プログレスWebViewの再生開始チェック.
    private bool BeginProgressWebView()
    {
        List<BCR_List_ProgressWebView> viewlist = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetProgressWebView();
        int progress = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetProgress();
        
        // 該当プログレスがなければ終了
        if( viewlist.Exists( c => c.progress == progress ) != true )
        {
            return false;
        }

        BCR_List_ProgressWebView view = viewlist.Find( c => c.progress == progress );

        // 再生済みなら終了
        int id = view.id;
        if( OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsProgressWebViewID( id ) == true )
        {
            return false;
        }

        OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.OverlayOff();
        OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddProgressWebViewID( id );

        string url = view.url;
        
        BCR_PopupManager.Instance.OpenWindow5007( url, WebClose );
        return true;
    }

    /// <summary>
    /// Turns the overlay back on after the progress web view and enters idle without the home
    /// animation.
    /// </summary>
    private void WebClose()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.OverlayOn();
        BeginIdleTop2( false );
    }

    /// <summary>
    /// レビューランキングを出すか判定.
    /// </summary>
    private bool IsRevie()
    {
        if (OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReview())
        {
            return false;
        }

        var characterTitles = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetTitles();
        if (!characterTitles.Exists(c =>
        {
            return c == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetParam().get_title_id;
        }))
        {
            return false;
        }

        int progress = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetProgress();
        if (OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(
            BCR_Define_ConstValue.REVIEW_SYSTEM_UNLOCK) > progress)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// キャラクター情報開始.
    /// </summary>
    private void BeginCharacterStatus()
    {
        SetState(State.CharacterStatus);

        BCR_PopupManager.Instance.OpenWindow2008(m_window2008Prefab, m_button.charaStatus.transform.position, OnCloseCharacterStatus, null, null);
    }

    /// <summary>
    /// Ignored while a request is in flight, so the popup stays open until it completes.
    /// </summary>
    private void OnCloseCharacterStatus()
    {
        if (BCR_NetworkInterface.IsBusy()) { return; }

        BCR_PopupManager.Instance.Close();
        BeginIdleTop2(false);
    }

    /// <summary>
    /// インフォメーション通信開始.
    /// </summary>
    private void BeginNetworkInformation()
    {
        var database = BCF_OutGame_Database.Instance.GetTop();
        var page = database != null ? database.GetTopPage() : null;
        bool isRequest = page != null && page.infos.Any((c) => { return !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReadInfo(c); });

        if (isRequest)
        {
            SetState(State.InformationNetwork);
            BCR_NetworkInterface.RequestInfomation(
                200,
                0,
                new OBMEREX.Network.Task.TaskBase.CallbackComplete(NetworkInformationComplete),
                new OBMEREX.Network.Task.TaskBase.CallbackError(NetworkInformationError)
                );
        }
        else
        {
            EndNetworkInformation();
        }
    }

    /// <summary>
    /// Saves the infos to the top data and rebuilds the forced queue from unread infos whose JSON
    /// body has force_flag "1". A body that fails to parse is logged and skipped, so one bad entry
    /// does not stop the rest.
    /// </summary>
    private void NetworkInformationComplete(OBMEREX.Network.HttpConnection.ResponseParamBase res)
    {
        var responseParam = (BCR.Network.Task.TaskTopInfomation.HttpResponseParam)res;

        BCF_OutGame_Database.Instance.GetTop().SetInfo(responseParam.infos);
        m_forceInfoQueue.Clear();
        for (int i = 0; i < responseParam.infos.Count; i++)
        {
            var info = responseParam.infos[i];
            try
            {
                BCR_Information.InfoJson jsonParam = JsonMapper.ToObject<BCR_Information.InfoJson>(info.body);
                if (jsonParam.force_flag == "1" &&
                    !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReadInfo(info.id))
                {
                    m_forceInfoQueue.Enqueue(info);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }

        EndNetworkInformation();
    }

    private void NetworkInformationError(int _error)
    {
        EndNetworkInformation();
    }

    /// <summary>
    /// Both the success and error paths continue the chain from here.
    /// </summary>
    private void EndNetworkInformation()
    {
        BeginCheck();
    }

    /// <summary>
    /// Releases the tutorial window lock and moves to character change with the scene cached.
    /// </summary>
    private void BeginCharaChange()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndUnLock();
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.CHARACTERCHANGE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
        SetState(State.MoveScene);
    }

    /// <summary>
    /// イベントボタン押下.
    /// </summary>
    private void BeginEvent()
    {
        BCR_NetworkInterface.RequestRootText(
            10005,
            new OBMEREX.Network.Task.TaskBase.CallbackComplete(OnNetworkTextComplete),
            new OBMEREX.Network.Task.TaskBase.CallbackError(OnNetworkTextError)
            );
    }

    /// <summary>
    /// Parses msg as WebEventJson and opens its webview URL with no close callback.
    /// </summary>
    private void OnNetworkTextComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
    {
        var res = (BCR.Network.Task.TaskRootText.HttpResponseParam)_res;

        m_eventJson = JsonMapper.ToObject<WebEventJson>(res.msg);
        BCR_PopupManager.Instance.OpenWindow5007( m_eventJson.webview, null );
    }

    /// <summary>
    /// Errors are ignored, so the event button simply does nothing.
    /// </summary>
    private void OnNetworkTextError( int code )
    {
    }

    /// <summary>
    /// ガチャチケット数を表示する.
    /// </summary>
    private void SetGachaTicketNum()
    {
        //指定したIDのアイテム数を取得する.
        int ticketNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(r_gachaTicketID);

        if (ticketNum > 0)
        {
            m_button.gacha.SetActiveNum( true, ticketNum.ToString() );
        }
        else
        {
            m_button.gacha.SetActiveNum( false, string.Empty );
        }
    }

    /// <summary>
    /// 装備開発可能数を取得する
    /// </summary>
    private void SetCanMakeLoadoutNum()
    {
        int loadoutNum = BCF_OutGame_Utility.GetLoadoutDevelopmentNum();

        if (loadoutNum > 0)
        {
            m_button.shop.SetActiveNum(true, loadoutNum.ToString());
        }
        else
        {
            m_button.shop.SetActiveNum(false, string.Empty);
        }
    }

    /// <summary>
    /// プレゼントボタン押下.
    /// </summary>
    public void OnButtonPresent()
    {
        if (!IsTalk() && !IsIdle()) { return; }

        BeginPresent();
    }

    /// <summary>
    /// Assigns Talk directly, so m_lastState is not updated. It rebinds the talk manager to the
    /// built character, shows the character's name and opens the first page.
    /// </summary>
    private void BeginTalk()
    {
        m_state = State.Talk;
        OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.Initialize(OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacter());
        BCR_UserData_Character chara = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
        m_talk.charaName.text = chara.GetName();
        OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.NextPage();
    }

    public void OnButtonTalkNext()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.CallEvent();
    }

    private void UpdateTalk()
    {
    }

    /// <summary>
    /// Also the talk manager's finish callback. It resets the character pose and returns to TOP2
    /// with the back animation.
    /// </summary>
    private void EndTalk()
    {
        SetupCharacterUsual(true);

        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
    }

    /// <summary>
    /// Resets the face and body to the usual animation. Lip sync is turned off only when asked.
    /// </summary>
    private void SetupCharacterUsual(bool _lipsyncDisable)
    {
        BCR_OutGame_CharacterController character = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController();
        character.PlayFacialAnimation(BCR_Character_FacialAnimation.Expression.Usual);
        character.PlayAnimation(BCR_Character_AnimationId.Usual);
        if (_lipsyncDisable)
        {
            character.SetLipSync(false);
        }
    }

    /// <summary>
    /// バナー画像をセットする
    /// </summary>
    private void SetupBanner()
    {
        if (m_banner != null && BCF_OutGame_Database.Instance.GetTop() != null)
        {
            var banners = BCF_OutGame_Database.Instance.GetTop().GetBanners();
            m_banner.Setup(banners);
        }
    }

    /// <summary>
    /// チュートリアルの処理全般.
    /// </summary>
    private bool BeginTutorial()
    {
        SetState(State.Tutorial);
        if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.AskWindow) == false)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.SetForceCurrentSceneId(BCR_SceneManager.SCENE_ID.TOP_TUTORIAL);
            BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.AskWindow, false);

            //ゲームチュートリアル希望ウィンドウ
            BCR_PopupManager.Instance.OpenWindowTutorial(NoTutorial, YesTutorial);

            return true;
        }
        else if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.OutgameStart) == false)
        {
            YesTutorial();
            return true;
        }
        else if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetTutorialState() ==
            BCR_UserData_Status.TutorialState.OutgameStart)
        {
            var preSceneId = OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetPreSceneId();
            //注意 UnLockによってステータスが更新された後に必要なので、スクリプトで言うと↓でよい.
            BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.OutgameEnd,false);
            OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.SetForceCurrentSceneId(BCR_SceneManager.SCENE_ID.TOP2);

            if (preSceneId == BCR_SceneManager.SCENE_ID.RESULT)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.TOP_TO_BATTLE, EndTutorial);
                m_isEndTutorial = true;
            }
            else
            {
                OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.TOP, EndTutorial);
            }

            return true;
        }
        else if (OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(40) == false &&
            OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.OutgameEnd) &&
            m_isTutorialGreeting)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStart(BCR_TutorialWindowData.TutorialWindowID.TOP_CHARA_AVAILABLE, m_button.charaChange);
            OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID(40);
            m_isTutorialGreeting = false;
            SetState(State.TutorialCharaGreeting);
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Closes the ask popup and points the single-battle tutorial window at the first tutorial
    /// button.
    /// </summary>
    private void YesTutorial()
    {
        BCR_PopupManager.Instance.Close();

        var tutorialButton = m_tutorialButton[0];

        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStart(BCR_TutorialWindowData.TutorialWindowID.SINGLE_BATTLE_TAP, tutorialButton);

        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.SetForceCurrentSceneId(BCR_SceneManager.SCENE_ID.TOP2);
    }

    /// <summary>
    /// Closes the ask popup, shows the top tutorial window and reports that the ask window was
    /// skipped.
    /// </summary>
    private void NoTutorial()
    {
        BCR_PopupManager.Instance.Close();

        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.TOP, EndTutorial);
        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.SetForceCurrentSceneId(BCR_SceneManager.SCENE_ID.TOP2);
        BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.AskWindowSkip, false);
    }

    /// <summary>
    /// Finish callback of the tutorial windows. OnUpdate then calls UpdateEndTutorial every frame
    /// until it acts.
    /// </summary>
    private void EndTutorial()
    {
        m_state = State.TutorialEnd;
    }

    /// <summary>
    /// Waits for network idle so the tutorial state requests finish first. It then either moves to
    /// the talk scene for the post-result greeting or starts the home data request.
    /// </summary>
    private void UpdateEndTutorial()
    {
        if (!BCR_NetworkInterface.IsBusy())
        {
            if (m_isEndTutorial)
            {
                m_isTutorialGreeting = true;
                SetState(State.MoveScene);
                BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP_TALK, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
            }
            else
            {
                BeginNetworkTopGet();
            }
        }
    }

    /// <summary>
    /// After the outgame tutorial, a character not yet selected in local save starts talk mode. The
    /// greeting flag is set only when that character matches the configured greeting character ID.
    /// </summary>
    private bool CheckCharacterTutorial()
    {
        if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.OutgameEnd))
        {
            int characterID = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
            if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.
                IsSelectCharcter(characterID))
            {

                // 優先順位を調整しました(#15505) 
                if ( OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.CHARA_GREETING_CHARA_ID ) == characterID )
                {
                    m_isTutorialGreeting = true;
                }
                
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// AB管理.
    /// </summary>
    private void BeginABDownLoad()
    {
        SetState(State.ABDownLoad);

        //装備ロードアウトのデータを参照.
        //装備
        //着せ替え
        //キャラクター選択
        var loadouts = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadouts();
        if (loadouts != null)
        {
            BCR_UserData_Loadout loadout = null;
            for (int i = 0; i < loadouts.Count; i++)
            {
                loadout = loadouts[i];
                if (loadout == null)
                {
                    continue;
                }

                var atlas = loadout.GetParam().asset_icon_atlas;
                if (string.IsNullOrEmpty(atlas))
                {
                    Debug.LogWarning("Top2.BeginABDownLoad. atlas is empty. loadoutId=" + loadout.GetID());
                    continue;
                }

                if (!m_abDownLoadQueue.Any((c) => { return (c == atlas); }))
                {
                    m_abDownLoadQueue.Enqueue(atlas);
                }
            }
        }

        var armours = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours();
        if (armours != null)
        {
            BCR_UserData_Armour armour = null;
            for (int i = 0; i < armours.Count; i++)
            {
                armour = armours[i];
                if (armour == null)
                {
                    continue;
                }

                var atlas = armour.GetParam().icon_atlas;
                if (string.IsNullOrEmpty(atlas))
                {
                    Debug.LogWarning("Top2.BeginABDownLoad. atlas is empty. armourId=" + armour.GetID());
                    continue;
                }

                if (!m_abDownLoadQueue.Any((c) => { return (c == atlas); }))
                {
                    m_abDownLoadQueue.Enqueue(atlas);
                }
            }
        }

        m_abDownLoadQueue.Enqueue(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetParam().icon_atlas);
        m_abDownLoadQueue.Enqueue("BCR_UIImg_Item01_Atlas");

        StartABDownLoad();
    }

    /// <summary>
    /// Loads one atlas at a time. Each completion starts the next, and an empty queue moves on to
    /// caching.
    /// </summary>
    private void StartABDownLoad()
    {
        if (m_abDownLoadQueue.IsNullOrEmpty())
        {
            EndABDownLoad();
        }
        else
        {
            m_abDownLoadAssetId = m_abDownLoadQueue.Dequeue();
            OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.LoadAsset(m_abDownLoadAssetId, typeof(UIAtlas), OnABDonwLoadEnd);
        }
    }

    /// <summary>
    /// The error flag is ignored, so a failed load does not stop the queue.
    /// </summary>
    private void OnABDonwLoadEnd(UnityEngine.Object _asset, bool _error)
    {
        StartABDownLoad();
    }

    private void UpdateABDonwLoad()
    {
    }

    private void EndABDownLoad()
    {
        BeginABCache();
    }

    /// <summary>
    /// Collects every UIAtlas among the manager's requested assets. Assets of other types are
    /// skipped.
    /// </summary>
    private void BeginABCache()
    {
        m_state = State.ABCache;

        m_abCache = new Queue<UIAtlas>();
        foreach (var request in OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetRequestAssets())
        {
            var obj = request.asset as UIAtlas;
            if (obj != null)
            {
                m_abCache.Enqueue(obj);
            }
        }
    }

    /// <summary>
    /// One atlas per call is assigned to the hidden sprite with its first sprite name. Atlases with
    /// no sprites are skipped. An empty queue ends caching.
    /// </summary>
    private void UpdateABCache()
    {
        if (!m_abCache.IsNullOrEmpty())
        {
            var atlas = m_abCache.Dequeue();
            if (!atlas.spriteList.IsNullOrEmpty())
            {
                m_preCacheSprite.atlas = atlas;
                m_preCacheSprite.spriteName = atlas.spriteList[0].name;
            }
        }
        else
        {
            EndABCache();
        }
    }

    /// <summary>
    /// Hides the pre-cache sprite and moves to Ready for the next IsInitialized pass.
    /// </summary>
    private void EndABCache()
    {
        m_preCacheSprite.gameObject.SetActive(false);
        SetState(State.Ready);
    }

    /// <summary>
    /// キャラクター情報、ゲームステータスを更新.
    /// </summary>
    private void UpdateData()
    {
        if (Time.frameCount % 10 == 0)
        {
            SetPresentNew();
            SetFriendNew();
            SetGachaTicketNum();
            SetCanMakeLoadoutNum();
        }
    }

    /// <summary>
    /// Feeds the status button and both battle power labels from the selected character.
    /// </summary>
    private void SetCharacterInfo()
    {
        //基本はChracterStatus
        //一部を置いておくかどうか.
        BCR_UserData_Character characterInfo = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();

        m_button.charaStatus.Setup(characterInfo);
        m_loadoutLabel.text = characterInfo.GetBattlePowerLoadout().ToString();
        m_armourLabel.text = characterInfo.GetBattlePowerArmour().ToString();
    }

    /// <summary>
    /// プレゼントの新着数.
    /// </summary>
    private void SetPresentNew()
    {
        var database = BCF_OutGame_Database.Instance.GetTop();
        int presentNum = database != null ? database.GetPresentNum() : 0;
        if (presentNum > 0)
        {
            m_button.presenBox.SetActiveNum(true, presentNum.ToString());
        }
        else
        {
            m_button.presenBox.SetActiveNum(false, string.Empty);
        }
    }

    /// <summary>
    /// フレンドの新着数.
    /// </summary>
    private void SetFriendNew()
    {
        var database = BCF_OutGame_Database.Instance.GetTop();
        int friendOfferNum = database != null ? database.GetFriendOfferNum() : 0;
        if (friendOfferNum > 0)
        {
            m_button.friend.SetActiveNum(true, friendOfferNum.ToString());
        }
        else
        {
            m_button.friend.SetActiveNum(false, string.Empty);
        }
    }

    /// <summary>
    /// Acts only in Talk or Idle, with no request in flight and the menu closed.
    /// </summary>
    public void OnButtonFriend()
    {
        if (!IsTalk() && !IsIdle()) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        BeginFriend();
    }

    /// <summary>
    /// Resets the customize data, selects the armour page given, and leaves without caching this
    /// scene.
    /// </summary>
    private void BeginMoveSceneArmour(BCF_OutGame_Database.Customize.Active _activePage)
    {
        BCF_OutGame_Database.Instance.InitializeCustomize();
        BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR, _activePage);
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
        SetState(State.MoveScene);
    }

    /// <summary>
    /// Also allowed during a tutorial. It refuses when the selected character is locked, then fades
    /// the character, releases the tutorial window lock and blocks input while leaving for battle.
    /// </summary>
    public void OnButtonBattle()
    {
        if (!IsTalk() && !IsIdle() && !IsTutorial()) { return; }
        if (!CanMoveSceneCharacterUnlock()) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        SetupCharacterUsual(false);
        OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.PlayTweenAlphaReverseCharaTex();
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndUnLock();
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
        SetState(State.MoveScene);
        BCF_OutGame_StatusBar.InputDisable();
    }

    /// <summary>
    /// Only in Idle with the model built. It sets talk mode so the next entry uses the talk layout.
    /// </summary>
    public void OnButtonBallon()
    {
        if (!IsIdle()) { return; }
        if (!OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.IsBuilded(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID())) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP_TALK, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
        m_isTalkMode = true;
        SetState(State.MoveScene);
    }

    /// <summary>
    /// Leaves for the armour customize page from the top tab.
    /// </summary>
    public void OnButtonArmour()
    {
        if (!IsIdle()) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        BeginMoveSceneArmour(BCF_OutGame_Database.Customize.Active.TOP);
    }

    /// <summary>
    /// Resets the customize data and leaves for the loadout page from the top tab.
    /// </summary>
    public void OnButtonLoadout()
    {
        if (!IsIdle()) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        BCF_OutGame_Database.Instance.InitializeCustomize();
        BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT, BCF_OutGame_Database.Customize.Active.TOP);
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
        SetState(State.MoveScene);
    }

    /// <summary>
    /// Opens the character status popup only in Idle, with no request in flight and the menu
    /// closed.
    /// </summary>
    public void OnButtonCharStatus()
    {
        if (!IsIdle()) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        BeginCharacterStatus();
    }

    /// <summary>
    /// Allowed during the character-available tutorial or in Idle, and only when the selected
    /// character is unlocked.
    /// </summary>
    public void OnButtonCharChange()
    {
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        if (m_state == State.TutorialCharaGreeting)
        {
            if (!CanMoveSceneCharacterUnlock()) { return; }
            BeginCharaChange();
        }
        else if (IsIdle())
        {
            if (!CanMoveSceneCharacterUnlock()) { return; }
            BeginCharaChange();
        }
    }

    // ショップボタンが押されたときのコールバック
    public void OnButtonShop()
    {
        if (!IsTalk() && !IsIdle()) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.SHOP_LOADOUT, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE
            , BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
    }

    /// <summary>
    /// Records the current scene ID in the gacha data before leaving.
    /// </summary>
    public void OnButtonGacha()
    {
        if (!IsTalk() && !IsIdle()) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }

        BCF_OutGame_Database.Instance.InitializeGachaMove();
        BCF_OutGame_Database.Instance.GetGachaMove().SetMoveID(OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId());
        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.GACHA, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    public void OnButtonEvent()
    {
        if (!IsIdle()) { return; }
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }
        BeginEvent();
    }

    /// <summary>
    /// In View3D it acts as back. In Talk it plays the button animation forward and moves to
    /// TOP_TALK, so the next IsInitialized sees MoveScene after Talk and enters the 3D view. Other
    /// states do nothing.
    /// </summary>
    public void OnButton3DViewMode()
    {
        if (BCR_NetworkInterface.IsBusy()) { return; }
        if (BCF_OutGame_StatusBar.IsOpenMenu()) { return; }
        if (m_view3dAnim == null)
        {
            m_view3dAnim = m_button.charaView.GetComponent<Animation>();
        }

        if (m_state == State.View3D)
        {
            OnButtonBack();
        }
        else if (m_state == State.Talk)
        {
            PlayCharaViewButton(true);
            BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP_TALK, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
            SetState(State.MoveScene);
            m_isView3D = true;
        }
    }

    public void OnButton3DViewCharacterReaction()
    {
        if (m_state != State.View3D) { return; }

        m_view3d.OnButtonCharacterReaction();
    }

    /// <summary>
    /// Outside the 3D view it sends the talk manager home and ends the talk. Inside it, it plays
    /// the button animation backward and re-enters TOP_TALK, so IsInitialized sees MoveScene after
    /// View3D and leaves the 3D view.
    /// </summary>
    public void OnButtonBack()
    {
        if (!IsView3D())
        {
            OBMEREX_SingletonMonoBehaviour<BCR_OutGame_TalkManager>.Instance.BackHome();
            EndTalk();
        }
        else
        {
            PlayCharaViewButton(false);
            BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP_TALK, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
            SetState(State.MoveScene);
            m_isView3D = true;
        }
    }

    private void SetCharaViewButtonParent(Transform _parent)
    {
        if (m_button.charaView != null &&
            m_button.charaView.transform.parent != _parent)
        {
            m_button.charaView.transform.parent = _parent;
        }
    }

    /// <summary>
    /// The forward direction plays from time 0 at speed 1. The reverse starts at time 1 with speed
    /// -1, so the same clip runs backward.
    /// </summary>
    private void PlayCharaViewButton(bool _foward)
    {
        if (m_view3dAnim != null)
        {
            m_view3dAnim = m_button.charaView.GetComponent<Animation>();
        }
        var animationState = m_view3dAnim["BCF_Btn_3Dview_anim"];
        animationState.weight = 1.0f;
        if (_foward)
        {
            animationState.normalizedTime = 0.0f;
            animationState.speed = 1.0f;
        }
        else
        {
            animationState.normalizedTime = 1.0f;
            animationState.speed = -1.0f;
        }
        m_view3dAnim.Play("BCF_Btn_3Dview_anim");
    }

    /// <summary>
    /// Sets the status bar title to the character view label or the home label.
    /// </summary>
    private void SetModeTitle(bool _view3d)
    {
        string keyStr = string.Empty;
        if (_view3d)
        {
            keyStr = "UI_Common_Mode_CharacterView";
        }
        else
        {
            keyStr = "UI_Common_Mode_Top";
        }
        BCF_OutGame_StatusBar.Instance.SetModeTitle(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, keyStr));
    }

    /// <summary>
    /// Refuses scene moves while the selected character is locked and logs an error.
    /// </summary>
    private bool CanMoveSceneCharacterUnlock()
    {
        int characterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
        if (!OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(characterId))
        {
            Debug.LogError("現在選択中のキャラクターが開放されていないので遷移できません。\nTitle(Home)->Debug->キャラクターアンロックをtrueにしてキャラクターを変更してください。");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Inspector-bound parts of the talk panel.
    /// </summary>
    [Serializable]
    public struct Talk
    {
        public Transform transform;

        /// <summary>
        /// トークの窓枠.
        /// </summary>
        public UISprite frame;

        /// <summary>
        /// トークのセリフ.
        /// </summary>
        public OBMEREX_UILabel text;

        public OBMEREX_UILabel charaName;
    }

    /// <summary>
    /// Inspector-bound home buttons.
    /// </summary>
    [Serializable]
    public struct Button
    {
        /// <summary>
        /// （仮）「バトル」ボタン.
        /// </summary>
        public BCR_UIWhiteButton battle;

        /// <summary>
        /// （仮）「プレゼント」ボタン.
        /// </summary>
        public BCR_UIBlackButton presenBox;

        /// <summary>
        /// （仮）「フレンド」ボタン.
        /// </summary>
        public BCR_UIBlackButton friend;

        /// <summary>
        /// （仮）「装備」ボタン.
        /// </summary>
        public BCR_UIButton armour;

        /// <summary>
        /// ロードアウトボタン
        /// </summary>
        public BCR_UIButton loadout;

        /// <summary>
        /// （仮）「キャラクター変更」ボタン.
        /// </summary>
        public BCR_UIButton charaChange;

        /// <summary>
        /// (仮)「キャラクタービュー」ボタン.
        /// </summary>
        public BCR_UIButton charaView;

        /// <summary>
        /// 右下に出てくるキャラクターステータス.
        /// </summary>
        public BCR_UIPanelCharaStatusButton charaStatus;

        /// <summary>
        /// いわゆる戻るボタン.
        /// </summary>
        public BCR_UIButton back;

        public BCR_UIBlackButton shop;

        public BCR_UIBlackButton gacha;
    }

    /// <summary>
    /// Loading runs through Init, ABDownLoad, ABCache, Ready and Setup. The popup chain then sets
    /// its own states, and several listed values are never set by this class.
    /// </summary>
    private enum State
    {
        Init,

        /// <summary>
        /// AssetBundleダウンロード.
        /// </summary>
        ABDownLoad,

        /// <summary>
        /// 必要なAssetBundleのキャッシュ.
        /// </summary>
        ABCache,

        /// <summary>
        /// ホーム準備OK.
        /// </summary>
        Ready,

        /// <summary>
        /// ホーム準備まち.
        /// </summary>
        Setup,

        /// <summary>
        /// ステータス取得開始.
        /// </summary>
        TopGetNetwork,

        /// <summary>
        /// インフォメーション取得開始.
        /// </summary>
        InformationNetwork,

        /// <summary>
        /// インフォメーション表示開始.
        /// </summary>
        InformationWindow,

        /// <summary>
        /// 詳細取得開始.
        /// </summary>
        UserDetailNetwork,

        /// <summary>
        /// キャラクターステータス.
        /// </summary>
        CharacterStatus,

        /// <summary>
        /// プレゼントボックス不足.
        /// </summary>
        ShortagePresentBox,

        /// <summary>
        /// キャラ変更.
        /// </summary>
        CharaChange,
        Physical,

        Talk,                 // 会話
        Tutorial,             // チュートリアル
        TutorialEnd,          // チュートリアル終了
        TutorialMulti,        // チュートリアル複数同時発生
        TutorialCharaGreeting,// キャラチュートリアル
        ProgressWebView,      // プログレスWebView
        LoginBonus,           // ログインボーナス
        View3D,
        View3DReady,
        Idle,                 // アイドル・ユーザー操作待ち
        /// <summary>
        /// Set when a scene move begins. IsInitialized then reads m_lastState to choose between the
        /// 3D view branches.
        /// </summary>
        MoveScene,            // Scene遷移(上記ステートに入ってはならない)
    };
    
    /// <summary>
    /// Fields are filled by JsonMapper by name from the event response. Only webview is read here.
    /// </summary>
    private class WebEventJson
    {
        public string webview = string.Empty;
        public string btn_txt = string.Empty;
        public string btn_arg = string.Empty;
    }
}
