/*
 * Runs the title screen as a state machine: m_titleState picks which per-frame Update method
 * OnUpdate calls, and each Begin method sets the state and starts that phase's work. The start,
 * data update, cache clear and official site buttons each start a flow, but only from Idle.
 * Starting the game goes through login and asset setup to FinishFlow. Each time FinishFlow is
 * reached it re-checks policy agreement, bundle installs, parameter load, UI bundle load, tutorial
 * battle and character data, then moves to the first unmet step or to the top scene. Failed or
 * cancelled flows return to Idle through BeginIdleTitle.
 */
using System.Collections;
using BCR.Network.Task;
using UnityEngine;
using LitJson;
using OBMEREX.Network.Task;
using OBMEREX.Network;
using OBMEREX.Audio;
using OBMEREX.Utils;

public class BCR_OutGame_Title : BCR_OutGame_Base
{
    /// <summary>
    /// Battle id used for the tutorial Battle object and again for RequestSBStart and
    /// SetSingleBattleStartParameter.
    /// </summary>
    public const int TUTORIAL_BATTLE_ID = 10;
    /// <summary>
    /// Phases of the title flow. States without an Update method in OnUpdate (WebSite, Download,
    /// TutorialBattle, CharaSelect, End) only move on when a callback or coroutine calls the next
    /// Begin method.
    /// </summary>
    enum TitleState
    {
        Init,
        Idle,
        DataUpdate,
        AssetReset,
        WebSite,
        Login,
        AssetSetup,
        UserPolicy,
        Download,
        ParamLoad,
        UIBundleLoad,
        TutorialBattle,
        CharaSelect,
        UserSignup,
        End
    };

    [SerializeField] UILabel m_Label_Version = null;
    [SerializeField] GameObject m_PopupPrefab_UserSignup = null;
    [SerializeField] GameObject m_PopupPrefab_UserPolicy = null;
    [SerializeField] GameObject m_PopupPrefab_DataUpdate = null;
    [SerializeField] GameObject m_AudioController = null;
    [SerializeField] GameObject m_StartButton = null;
    [SerializeField] float m_GameStartFadeOutTime = 1.0f;
    [SerializeField] GameObject m_PopupPrefab_DeviceWarning = null;	
    [SerializeField] OBMEREX_UILabel m_labelUID = null;
    
    /// <summary>
    /// Bundle names checked by GetCountInstallBundle and passed to the download scene; with one
    /// entry that count is either 0 or 1.
    /// </summary>
    private string[] m_load_bundles = { "START" };
    TitleState m_titleState = TitleState.Init;
    /// <summary>
    /// Set when parameters finish loading so FinishFlow skips that step; BeginIdleTitle clears it,
    /// so a later start loads them again.
    /// </summary>
    bool m_flag_param_load = false;
    /// <summary>
    /// Null until BeginUIBundleLoad requests the UI bundle; FinishFlow treats any non-null request
    /// as that step done, and BeginIdleTitle does not reset it.
    /// </summary>
    OBMEREX_AssetBundleRequest m_uiBundleRequest = null;
    /// <summary>
    /// When true, FinishFlow skips the tutorial battle step even if the tutorial is not cleared.
    /// </summary>
    bool m_debug_disable_tutorial_battle = false;
    /// <summary>
    /// Set when the game is started from the data update popup; AddLocalData only copies server
    /// data into local save when it is true.
    /// </summary>
    bool m_dataUpdateLogin = false;
    /// <summary>
    /// Static so it survives reloads of the title scene, which limits the OS version warning to one
    /// check per app run.
    /// </summary>
    static bool m_CheckDeviceWarnning = false;
    /// <summary>
    /// Set only once the data update popup is open, so UpdateDataUpdate does not treat the empty
    /// popup stack as a closed popup while the requests are still running.
    /// </summary>
    bool m_StartDataUpdateWindow = false; 
    // 基本メソッド
    protected override void Awake()
    {
        m_titleState = TitleState.Init;
        m_dataUpdateLogin = false;
        base.Awake();
    }

    /// <summary>
    /// Returns shared systems to a logged-out state before showing the title: it clears asset
    /// manager errors and requests, closes all popups, logs out and cancels pending network
    /// requests.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_titleState = TitleState.Init;

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.CleanupError();
        OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.CleanupRequest();
        (OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance as BCR_AssetManager).OnCallbackTitle();
        BCR_PopupManager.Instance.CloseAll();
        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.Logout();
        BCR_NetworkInterface.CancelAllDelete();
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.SetActiveBackground(true);
        OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.SetCharacterColor(OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetCharaId());
        VirtualServer.SetVirtualServer(false);
        if (VirtualServer.GetVirtualServer()) {
            OBMEREX_SingletonMonoBehaviour<BCR_NetworkVirtualServerDatabase>.Instance.CreateNewUser(123456789);
        }
        
        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.SetTop2(true);
        OBMEREX_SingletonMonoBehaviour<BCR_PushNotifyManager>.Instance.Register();
        
        BCR_UITouchEffect.SetEnable(true);
        
        // The localized version text has a [VALUE] placeholder that is replaced with the app
        // version.
        string _word = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Title_Version");
        string _version = BCR_MainSystem.APP_VERSION;
        m_Label_Version.text = _word.Replace("[VALUE]", _version);

        // The UID label is shown only when a user id is saved locally; the label's own text is the
        // template whose [VALUE] gets the saved id string.
        bool _isUserId = OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetUserId() > 0;
        if(_isUserId)
        {
            m_labelUID.gameObject.SetActive(true);
            m_labelUID.text = m_labelUID.text.Replace("[VALUE]", OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetUserIdString());
        }
        else
        {
            m_labelUID.gameObject.SetActive(false);
        }
        
        // Network and asset debug logs are turned off only on iOS and Android builds; other
        // platforms keep their current setting.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            HttpConnection.SetDebugLogEnabled(false);
            WebSocketConnection.SetDebugLogEnabled(false);
            OBMEREX_AssetManager.SetDebugLog(false);
        }

		// Skipped once the warning check has run during this app run.
		if(!m_CheckDeviceWarnning)
		{
			StartCoroutine(CoroutineCheckDeviceWarnning());
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.BCF_FoxLTV6443();
		}

        // If the download scene is still active when the title starts, it is ended through its
        // FinishFaitalError path.
        if (BCF_OutGame_ABDownload.IsActive())
        {
            BCF_OutGame_ABDownload.FinishFaitalError();
        }

        // The audio controller is loaded before the BGM and voice coroutines, which wait at least
        // one frame before playing; OnDestroy removes it by name.
        OBMEREX_AudioManager.LoadAudioController(m_AudioController);
        StartCoroutine(CoroutineStart());
        StartCoroutine(CoroutineStartVoice());
    }

	/// <summary>
	/// Waits one frame so the warning popup opens after Start has finished, then marks the check
	/// done whether or not a warning was shown.
	/// </summary>
	private IEnumerator CoroutineCheckDeviceWarnning()
	{
		yield return null;
		CheckDeviceWarnning(); 
		m_CheckDeviceWarnning = true;
	}

    private IEnumerator CoroutineStart()
    {
        yield return null;
        BCR_AudioManager.PlayTitleBGM();
    }

    /// <summary>
    /// The title voice waits until the main system reports that the fade has ended, polling once
    /// per frame.
    /// </summary>
    private IEnumerator CoroutineStartVoice()
    {
        yield return null;
        while (OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade() == false) {
            yield return null;
        }
        OBMEREX_AudioManager.Play("vo_sys_title");
    }

	/// <summary>
	/// Shows popup 5027 on Android below 4.2 or iOS below 7.0. For example, Android 4.1 gives 4.1
	/// &lt; 4.2 and opens the warning. Other platforms never warn.
	/// </summary>
	public void CheckDeviceWarnning()
	{
		bool isWarnning = false;
		if(Application.platform == RuntimePlatform.Android)
		{
			float _Version = BCR_MainSystem.GetAndroidOSVersion();
			if(_Version < 4.2)
			{
				isWarnning  = true;
			}
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			float iOSVersion = BCR_MainSystem.GetiOSVersion();
			if(iOSVersion < 7.0)
			{
				isWarnning  = true;
			}
		}

		if(isWarnning)
		{    
			BCR_PopupManager.Instance.OpenWindow5027(m_PopupPrefab_DeviceWarning, OnPopupClose);
		}
	}
    
	/// <summary>
	/// Close callback of the device warning window; it closes the popup through the popup manager.
	/// </summary>
	private void OnPopupClose()
    {
        BCR_PopupManager.Instance.Close();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        OBMEREX_AudioManager.DestroyAudioController(m_AudioController.name);
    }

    protected override void _DebugOnBoot()
    {
        BeginSceneMoveIn();
    }

    /// <summary>
    /// Only states that must poll each frame do work here; the others wait for a callback or
    /// coroutine to call the next Begin method.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        switch (m_titleState)
        {
            case TitleState.Init:
                break;

            case TitleState.DataUpdate:
                UpdateDataUpdate();
                break;

            case TitleState.AssetReset:
                UpdateAssetReset();
                break;

            case TitleState.WebSite:
                break;
            
            case TitleState.Login:
                UpdateLogin();
                break;

            case TitleState.AssetSetup:
                UpdateAssetSetup();
                break;

            case TitleState.UserPolicy:
                UpdateUserPolicy();
                break;

            case TitleState.Download:
                break;

            case TitleState.ParamLoad:
                UpdateParamLoad();
                break;

            case TitleState.UIBundleLoad:
                UpdateUIBundleLoad();
                break;

            case TitleState.TutorialBattle:
                break;

            case TitleState.CharaSelect:
                break;
            
            case TitleState.UserSignup:
                UpdateUserSignup();
                break;

            case TitleState.Idle:
                UpdateIdle();
                break;
        }
    }

    /// <summary>
    /// Starts the move-in and reports ready at once; EndSceneMoveIn then switches to Idle, and only
    /// then do the buttons respond.
    /// </summary>
    public override bool IsInitialized()
    {
        BeginSceneMoveIn();
        return true;
    }

    protected override void EndSceneMoveIn()
    {
        base.EndSceneMoveIn();
        BeginIdleTitle();
    }

    protected override void EndSceneMoveOut()
    {
        base.EndSceneMoveOut();
    }

    // データUPDATE
    private void BeginDataUpdate()
    {
        m_StartDataUpdateWindow = false;
        m_titleState = TitleState.DataUpdate;
        StartCoroutine(Coroutine_DataUpdate());
    }

    /// <summary>
    /// With input off, requests patch info with the asset version check disabled and waits for the
    /// network to go idle. If there is no CID yet, it then logs in through the login queue with the
    /// temporary session id. It then opens the data update popup, with EndDataUpdate as the close
    /// callback and DataUpdateComplete as the complete callback.
    /// </summary>
    private IEnumerator Coroutine_DataUpdate()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

        // バージョンチェック要求
        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.SetAssetVerCheck(false);
        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.Request_PatchInfo();

        // アセットバージョンチェック走るまで待つ
        while (BCR_NetworkInterface.IsBusy())
        {
            yield return null;
        }
        // The version check is turned back on only after the patch info request is no longer busy.
        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.SetAssetVerCheck(true);

        // ログイン要求
        if (OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetCID() == null)
        {
            BCR_NetworkInterface.RequestLoginQueue(OBMEREX_SingletonMonoBehaviour<OBMEREX_NetworkManager>.Instance.GetTEMP_SESSION_ID(), null, null);

            while (BCR_NetworkInterface.IsBusy())
            {
                yield return null;
            }
        }

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

        BCR_PopupManager.Instance.OpenWindow5014(
            m_PopupPrefab_DataUpdate,
            EndDataUpdate,
            DataUpdateComplete
        );
		m_StartDataUpdateWindow = true;
    }
    /// <summary>
    /// Marks the coming login as a data-update login, then goes through OnButtonStart, which only
    /// starts the login if the state is Idle by then.
    /// </summary>
    private void DataUpdateComplete()
    {
        m_dataUpdateLogin = true;
        OnButtonStart();
    }


    /// <summary>
    /// Once the popup has opened and the popup manager reports everything closed, the flow returns
    /// to Idle.
    /// </summary>
    private void UpdateDataUpdate()
    {
        if(m_StartDataUpdateWindow && BCR_PopupManager.Instance.IsClose()){
            EndDataUpdate();
        }
    }
    private void EndDataUpdate()
    {
        BeginIdleTitle();
    }


    // アセットリセット
    private void BeginAssetReset()
    {
        m_titleState = TitleState.AssetReset;
        BCR_PopupManager.Instance.OpenWindow0009(OnButtonWindowAssetsClearClose, OnButtonWindowAssetsClearExe);
    }
    private void OnButtonWindowAssetsClearClose()
    {
        BCR_PopupManager.Instance.Close();
        EndAssetReset();
    }
    private void OnButtonWindowAssetsClearExe()
    {
        BCR_PopupManager.Instance.Close();
        // Caching.CleanCache deletes Unity's cached asset bundle downloads, so later loads must
        // download them again.
        Caching.CleanCache();
        EndAssetReset();
    }
    private void UpdateAssetReset()
    {
        if (BCR_PopupManager.Instance.IsClose())
        {
            EndAssetReset();
        }
    }
    private void EndAssetReset()
    {
        BeginIdleTitle();
    }

    // 公式サイト
    public void BeginWebSite()
    {
        BCR_NetworkInterface.RequestRootText(4, OnNetworkTextComplete, OnNetworkTextError);
        m_titleState = TitleState.WebSite;
    }

    /// <summary>
    /// The response is cast to TaskRootText's response type, and its msg field is opened as the
    /// URL.
    /// </summary>
    private void OnNetworkTextComplete(HttpConnection.ResponseParamBase _res)
    {
        BCR.Network.Task.TaskRootText.HttpResponseParam _param = (BCR.Network.Task.TaskRootText.HttpResponseParam)_res;
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.OpenURL(_param.msg);
        BeginIdleTitle();
    }

    private void OnNetworkTextError(int code)
    {
        BeginIdleTitle();
    }



    // ログイン
    private void BeginLogin()
    {
        m_titleState = TitleState.Login;

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut(m_GameStartFadeOutTime);
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.SetAssetVerCheck(false);
        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.RequestLogin();

    }



    /// <summary>
    /// Waits while logging in, then restores the version check. On success it goes to asset setup;
    /// on failure it returns to Idle, where BeginIdleTitle turns input back on.
    /// </summary>
    private void UpdateLogin()
    {
        if (OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggingIn())
        {
            return;
        }

        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.SetAssetVerCheck(true);

        if (OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn())
        {
            // The TapJoy user id is set only when a manager instance exists.
            if (OBMEREX_SingletonMonoBehaviour<BCR_TapJoyManager>.Instance)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_TapJoyManager>.Instance.SetUserId(
                    OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId());
            }

            BeginAssetSetup();
        }
        else
        {
            BeginIdleTitle();
        }
    }

    // アセットセットアップ
    private void BeginAssetSetup()
    {
        m_titleState = TitleState.AssetSetup;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.Setup(
                OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetAssetUrl(),
                OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetAssetCachSize());
        }
    }

    /// <summary>
    /// The while loop returns on its first pass, so it works as an if: each frame it returns until
    /// the asset manager is ready, then calls FinishFlow.
    /// </summary>
    private void UpdateAssetSetup()
    {
        while (OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.IsReady() == false)
        {
            return;
        }
        FinishFlow();
    }

    // アセットセットアップ失敗
    private void OnPopup_AssetSetupRetry()
    {
        BCR_PopupManager.Instance.Close();
        OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.Retry();
    }

    private void OnPopup_AssetSetupReturnTitle()
    {
        BCR_PopupManager.Instance.CloseAll();
        BeginIdleTitle();
    }

    // フローフィニッシュ
    private void FinishFlow()
    {
        //User用ステータスを取得
        BCR_UserData_Status _StatusData = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status();

        //利用規約に同意したか？
        if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetAgreement())
        {
            //ステータスの更新
            BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.Policy, false);

            BeginUserPolicy();
        }
            //アセットバンドルを読み込んだか？
        else if (GetCountInstallBundle() > 0)
        {
            //ステータスの更新
            BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.AssetBundle, false);

            BeginDowndoad();
        }
            //パラメータを読み込んだか？
        else if (m_flag_param_load == false)
        {
            BeginParamLoad();
        }
            //UIアセットを読み込んだか？
        else if (m_uiBundleRequest == null)
        {
            BeginUIBundleLoad();
        }
            //キャラクター選択チュートリアルを突破したか？
        else if (m_debug_disable_tutorial_battle == false && _StatusData.IsClearTutorial(BCR_UserData_Status.TutorialState.CharaSelect) == false)
        {
            BeginTutorialBattle();
        }
            //キャラクター選択に行く
        else if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetData() == null || !_StatusData.IsRegistName())
        {
            BeginCharacterSelect();
        }
        else if (!_StatusData.IsRegistName())
        {
            BeginUserSignup();
        }
            // トップへ
        else
        {
            // Local save is updated before moving to the TOP scene; the End state then stops any
            // further per-frame work.
            AddLocalData();

            BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP, BCR_SceneManager.SCENE_ANIM_TYPE.FADE,
                BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
            BeginEnd();
        }
    }

    /// <summary>
    /// Runs only after a data-update login. It registers each owned armour id both as an armour and
    /// as an armour gacha entry, each loadout id, and each title as read.
    /// </summary>
    private void AddLocalData()
    {
        if (m_dataUpdateLogin)
        {
            for (int i = 0; i < OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours().Count; i++)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddArmour(
                    OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours()[i].GetID());
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddArmourGacha(
                    OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours()[i].GetID());
            }

            for (int i = 0; i < OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadouts().Count; i++)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddLoadout(
                    OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().GetLoadouts()[i].GetID());
            }

            for (int i = 0; i < OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetTitles().Count; i++)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetReadTitle(
                    OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetTitles()[i]);
            }
        }
    }


    // ユーザー利用規約
    private void BeginUserPolicy()
    {
        m_titleState = TitleState.UserPolicy;

        OBMEREX_Popup popup = new OBMEREX_Popup(m_PopupPrefab_UserPolicy);
        System.Collections.Generic.List<BCR_PopupButtonParam> Parms = new System.Collections.Generic.List<BCR_PopupButtonParam>();
        popup = BCR_PopupManager.Instance.Open(BCR_CommonPopup.Custom, popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, Parms, OBMEREX_PopupBackGround.Enable);
        BCR_Popup_UserPolicy controller = popup.GetController<BCR_Popup_UserPolicy>();
        controller.Setup(new EventDelegate(this, "FinishFlow"));
    }

    private void UpdateUserPolicy()
    {
    }


    // ダウンロード
    private void BeginDowndoad()
    {
        m_titleState = TitleState.Download;
        StartCoroutine(CoroutineDownload());
    }

    /// <summary>
    /// Counts how many names in m_load_bundles still have bundles to install, not how many bundles:
    /// "START" with 5 pending bundles counts as 1.
    /// </summary>
    private int GetCountInstallBundle()
    {
        int count = 0;
        foreach (string _load_bundle in m_load_bundles)
        {
            if (OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.CountInstallBundle(_load_bundle) > 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// If anything must be installed, it fades out and waits for the fade, hides this object, and
    /// loads the download scene additively with OnEndDownload as its callback; otherwise it calls
    /// OnEndDownload at once.
    /// </summary>
    private IEnumerator CoroutineDownload()
    {
        int count = GetCountInstallBundle();

        if (count > 0)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut();
            while (!OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade())
            {
                yield return null;
            }


            // An inactive object gets no Update calls, so OnUpdate stops during the download;
            // OnEndDownload activates it again.
            gameObject.SetActive(false);
            BCF_OutGame_ABDownload.LoadLevelAdditive(m_load_bundles, OnEndDownload);
        }
        else
        {
            OnEndDownload();
        }
    }

    private void OnEndDownload()
    {
        // バージョン更新
        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.UpdateCurrentAssetVer();
        
        //ローカルに次期バンドル読み込みバージョンを保存
        var appvert = (int)(BCR_MainSystem.APP_VERSION_f * 1000);
        OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetAssetAppVer(appvert);
        
        gameObject.SetActive(true);
        // Goes straight to parameter loading instead of back through FinishFlow.
        BeginParamLoad();
    }

    // パラメータ読み込み
    private void BeginParamLoad()
    {
        m_titleState = TitleState.ParamLoad;
        OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.StartParamLoad(OnParamLoadComplete);
    }

    private void UpdateParamLoad()
    {
    }

    /// <summary>
    /// The flag is set before FinishFlow so that FinishFlow moves past the parameter step; the
    /// asset version is updated again here.
    /// </summary>
    private void OnParamLoadComplete()
    {
        m_flag_param_load = true;

        // バージョン更新
        OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.UpdateCurrentAssetVer();

        FinishFlow();
    }

    private void BeginUIBundleLoad()
    {
        m_titleState = TitleState.UIBundleLoad;
        // The returned request is polled each frame by UpdateUIBundleLoad, and being non-null also
        // tells FinishFlow this step has started.
        m_uiBundleRequest = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadBundle("BCF_UI_Scene", true);
    }

    private void UpdateUIBundleLoad()
    {
        if (m_uiBundleRequest.IsDone())
        {
            FinishFlow();
        }
    }

    // チュートリアルバトル
    private void BeginTutorialBattle()
    {
        m_titleState = TitleState.TutorialBattle;
        StartCoroutine(CoroutineTutorialBattle());
    }

    /// <summary>
    /// Fetches the character list and selects character 1, waiting on a local flag that each
    /// success callback sets. It then gets a support user, prepares the battle database, requests
    /// the battle start, and loads the TPS scene with the reply.
    /// </summary>
    private IEnumerator CoroutineTutorialBattle()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

        {
            bool cmp = false;
            BCR_NetworkInterface.RequestCharaGetList(
                (HttpConnection.ResponseParamBase c) =>
                {
                    cmp = true;
                }, null);
            while (cmp == false)
            {
                yield return null;
            }
            cmp = false;
            BCR_NetworkInterface.RequestCharaSelect(1,
                (HttpConnection.ResponseParamBase c) =>
                {
                    cmp = true;
                }, null);
            while (cmp == false)
            {
                yield return null;
            }
        }

        {
            // Battle id TUTORIAL_BATTLE_ID with a limit of 99999.
            Battle m_tutorial_battle = new Battle();
            m_tutorial_battle.id = TUTORIAL_BATTLE_ID;
            m_tutorial_battle.limit = 99999;
            // Cleared so the wait below ends only when NetworkSBUserSupportComplete stores a
            // chosen user.
            m_tutorial_sup_user = null;
            BCR_NetworkInterface.RequestSBSupport(NetworkSBUserSupportComplete, null);
            while (m_tutorial_sup_user == null)
            {
                yield return null;
            }

            // The battle database is reset and filled with support user, battle and current
            // character before the start request.
            BCF_OutGame_Database.Instance.InitializeBattle(false);
            BCF_OutGame_Database.Instance.GetBattle().SetSupportUser(m_tutorial_sup_user);
            BCF_OutGame_Database.Instance.GetBattle().SetBattle(m_tutorial_battle);
            BCF_OutGame_Database.Instance.GetBattle().SetCharacter(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character());

            // Cleared so the wait ends only when NetworkSBStartComplete stores the start reply.
            m_tutorial_battle_start = null;
            BCR_NetworkInterface.RequestSBStart(1, TUTORIAL_BATTLE_ID, m_tutorial_sup_user.uid, 0, NetworkSBStartComplete, null);
            while (m_tutorial_battle_start == null)
            {
                yield return null;
            }
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

            BCR_TPS_Main.SetSingleBattleStartParameter(TUTORIAL_BATTLE_ID, m_tutorial_battle_start, m_tutorial_sup_user, false, 0);
            OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.INGAME_TPS, BCR_SceneManager.SCENE_ANIM_TYPE.FADE,
                    BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
            // End stops OnUpdate from doing more work while the scene load runs.
            BeginEnd();
        }
    }

    // チュートリアルバトルで使用するデータ
    private SupportUser m_tutorial_sup_user = null;
    private TaskSingleBattleStart.HttpResponseParam m_tutorial_battle_start = null;

    /// <summary>
    /// Picks a support user at random. Random.Range with int bounds excludes the maximum, so a
    /// count of 3 gives index 0, 1 or 2. With no users it logs an error and returns to Idle.
    /// </summary>
    private void NetworkSBUserSupportComplete(HttpConnection.ResponseParamBase res)
    {
        TaskSingleBattleSupport.HttpResponseParam _res = (TaskSingleBattleSupport.HttpResponseParam)res;
        if (_res.users.Count > 0)
        {
            m_tutorial_sup_user = _res.users[UnityEngine.Random.Range(0, _res.users.Count)];
        }
        else
        {
            Debug.LogError("Not Found Support User! ");
			BeginIdleTitle();
        }
    }

    private void NetworkSBStartComplete(HttpConnection.ResponseParamBase res)
    {
        m_tutorial_battle_start = (TaskSingleBattleStart.HttpResponseParam)res;
    }




    private void BeginCharacterSelect()
    {
        m_titleState = TitleState.CharaSelect;
        StartCoroutine(CoroutineCharacterSelect());
    }

    /// <summary>
    /// Only if there is no character data, it fetches the list and selects character 1, waiting on
    /// a flag as in the tutorial coroutine. It then turns input on and loads the TOP2 scene.
    /// </summary>
    private IEnumerator CoroutineCharacterSelect()
    {
        if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetData() == null)
        {
            bool cmp = false; 
            BCR_NetworkInterface.RequestCharaGetList(
                (HttpConnection.ResponseParamBase c) =>
                {
                    cmp = true;
                }, null);
            while (cmp == false)
            {
                yield return null;
            }
            cmp = false;
            BCR_NetworkInterface.RequestCharaSelect(1,
                (HttpConnection.ResponseParamBase c) =>
                {
                    cmp = true;
                }, null);
            while (cmp == false)
            {
                yield return null;
            }
        }

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    /// <summary>
    /// Opens signup popup 0004; closing it runs FinishFlow again to pick the next step.
    /// </summary>
    private void BeginUserSignup()
    {
        m_titleState = TitleState.UserSignup;
        BCR_PopupManager.Instance.OpenWindow0004(m_PopupPrefab_UserSignup, OnEndUserSignup);
    }

    private void OnEndUserSignup()
    {
        FinishFlow();
    }

    private void UpdateUserSignup()
    {
    }

    // 初期起動シーン終了
    protected void BeginIdleTitle()
    {
        m_titleState = TitleState.Idle;
        m_flag_param_load = false;
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
    }

    private void UpdateIdle()
    {
    }

    // 終了
    private void BeginEnd()
    {
        m_titleState = TitleState.End;
    }

    // ボタンイベント
    public void OnButtonClearCache()
    {
        if (m_titleState != TitleState.Idle) return;
        BeginAssetReset();
    }

    public void OnButtonStart()
    {
        if (m_titleState != TitleState.Idle) return;
        BeginLogin();
        // The start sound plays after the login has begun.
        OBMEREX_AudioManager.Play("sys_title");
    }

    public void OnButtonDataUpdate()
    {
        if (m_titleState != TitleState.Idle) return;
        BeginDataUpdate();
    }

    public void OnButtonOfficialSite()
    {
        if (m_titleState != TitleState.Idle) return;
        BeginWebSite();
        
    }
}
