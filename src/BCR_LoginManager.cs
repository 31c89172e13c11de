/*
 * Runs the login handshake and keeps the URLs, session ID and user ID that the server returns.
 * RequestLogin starts a chain of requests: patch info, an optional login queue, pre-login, login
 * and start session. Each step is requested from the completion handler of the step before it.
 * Every step reports failure to CallbackError, which clears both login flags. Update mirrors the
 * network task count onto a connecting indicator. The Popup_ methods offer retry, return-to-title,
 * store and maintenance choices.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OBMEREX.Network;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;
using OBMEREX.Network.Task;
using BCR.Network.Api;
using BCR.Network.Task;

public class BCR_LoginManager : OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>
{
	/// <summary>
	/// ChangeHost uses these values as indexes into HOST_LIST, so the list order must match the
	/// enum order.
	/// </summary>
	public enum HOST
	{
		UNSTABLE = 0,
		TESTING,
		STABLE,
		PRODUCTION,
	}

	[SerializeField]
	private List<string>	HOST_LIST;
	[SerializeField]
	private HOST			mHostType;

	/// <summary>
	/// Only GetFirstUrl uses this prefix; the API URLs use whatever scheme the server's baseurl
	/// carries.
	/// </summary>
	private string mScheme = "https:";		// 暫定的にHTTPS対応
	private string mCommandExtension = ".cgi";

	//	The host we're connecting to.
	private string mLoginHost = "localhost";

	string					mLoginUrl;
	string					mStartApi;
	string					mBaseUrl;
	/// <summary>
	/// This default and mAssetUrl are replaced in CallbackComplete_PatchInfo by the server's
	/// values, each with a trailing slash added.
	/// </summary>
	string					mMainUrl = "https://203.0.113.8/prelogin.cgi";
	string					mAppUrl;
	string					mAssetUrl = "http://203.0.113.9/20131017/iOS/";

	private string			mSessionId;				//	The SessionID.
	private int				mUserId;				//	The UserID
	/// <summary>
	/// mAssetVer comes from the server, and mCurrentAssetVer is copied from it by
	/// UpdateCurrentAssetVer. A difference between them triggers the asset-update popup.
	/// </summary>
	private int				mAssetVer;
	private int				mCurrentAssetVer;
	private int				mAssetCachSize;
	private bool			mLoggedIn = false;		//	Are we logged in?
	private bool			mLoggingIn = false;		//	Are we logging in?
	private bool			mAssetUpdateCheck = false;	//	アセット更新チェック

	private bool		mDebugIdLogin = false;
	private string 		mDebugDeviceId = null;

	private bool mbDrawConnecting = true;
	/// <summary>
	/// Holds the task count from the previous frame. Starting at 0 means the indicator is first
	/// touched when a task appears.
	/// </summary>
	private int m_pre_task_num = 0;

	/*-------------------------
		切断
	 *-------------------------*/
	void OnApplicationQuit()
	{
		// はやめに切断処理を入れる
		NetworkTaskManager.AbortTask();

		// The abort runs first so that running requests stop before the queue is emptied.
		NetworkTaskManager.DeleteAllTask();
	}

	/*-------------------------
		状態監視
	 *-------------------------*/
	void Update()
	{
		int task_num = NetworkTaskManager.GetTaskNum();

		// SetConnect is called only when the count changes, so a SetDrawConnecting call takes
		// effect at the next change, for example 2 to 1 tasks.
		if( m_pre_task_num != task_num )
		{
			OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( mbDrawConnecting ? 0 < task_num : false );
			m_pre_task_num = task_num;
		}
	}

	public void SetDrawConnecting(bool flag)
	{
		mbDrawConnecting = flag;
	}

	/// <summary>
	/// The host we're connecting to.
	/// </summary>
	public void ChangeHost( HOST host )
	{
		mHostType = host;
		// HOST_LIST needs at least (int)host + 1 entries; PRODUCTION, for example, needs four, or
		// the indexer throws.
		mLoginHost = HOST_LIST[(int)host];
	}

	public HOST GetHostType()
	{
		return mHostType;
	}

	public void SetHostType( HOST host )
	{
		// Stores only the enum, so mLoginHost keeps its old value until ChangeHost runs.
		mHostType = host;
	}

	/// <summary>
	/// Start the login process.
	/// </summary>
	public void RequestLogin()
	{
		// A second call during a login is ignored. The flag is cleared again only by Logout,
		// CallbackError, the asset-update branch, OnChangeUser_ReturnTitle or
		// CallbackComplete_StartSession.
		if( mLoggingIn )
			return;

		mLoggedIn = false;
		mLoggingIn = true;

		Request_PatchInfo();
	}

	/// <summary>
	/// Logout
	/// </summary>
	public void Logout()
	{
		// Clears only the local flags; the session ID, user ID and URLs stay as they were.
		mLoggedIn = false;
		mLoggingIn = false;
	}

	/// <summary>
	/// Are we Logged In?
	/// </summary>
	/// <returns>Logged in?</returns>
	public bool IsLoggedIn()
	{
		return mLoggedIn;
	}

	/// <summary>
	/// Are we Logging In?
	/// </summary>
	/// <returns>Logging in?</returns>
	public bool IsLoggingIn()
	{
		return mLoggingIn;
	}

	public void SetAssetVerCheck(bool flag)
	{
		mAssetUpdateCheck = flag;
	}

	public void UpdateCurrentAssetVer()
	{
		// Call this after the assets are updated, so the next patch-info check finds no version
		// difference.
		mCurrentAssetVer = mAssetVer;
	}

	public string GetFirstUrl(string commandName)
	{
		return mScheme+"//"+GetUrlAsFolder(mLoginHost)+commandName+mCommandExtension;
	}

	public string GetMainUrl()
	{
		return mMainUrl;
	}

	public string GetLoginUrl()
	{
		// mLoginUrl is null until CallbackComplete_PreLogin sets it. The Replace drops a "login/"
		// folder, so ".../login/loginm.cgi/" becomes ".../loginm.cgi/".
		return mLoginUrl.Replace("login/loginm.cgi", "loginm.cgi");
	}

	public string GetStartApiUrl()
	{
		// Both parts come from the login response, and mBaseUrl already ends in '/'.
		return mBaseUrl+mStartApi;
	}

	public string GetAssetUrl()
	{
		return mAssetUrl;
	}

	public string GetApiUrl(string commandName)
	{
		return mBaseUrl+commandName+mCommandExtension;
	}

	public string GetApiUrl_HTTPS(string commandName)
	{
		// Every "http:" becomes "https:". An https URL stays unchanged, because "https:" does not
		// contain "http:".
		return GetApiUrl(commandName).Replace("http:", "https:");
	}

	public string GetAppUrl()
	{
		return mAppUrl;
	}

	public int GetAssetCachSize()
	{
		return mAssetCachSize;
	}

	public int GetUserId()
	{
		return mUserId;
	}

	public string GetCID()
	{
		return _GetCID();
	}

	public void DebugDeviceId( string id )
	{
		// Passing null turns the override off, and _GetCID falls back to the saved device ID.
		mDebugIdLogin = ( id != null );
		mDebugDeviceId = id;
	}

	public bool IsDebugDeviceUse()
	{
		return mDebugIdLogin;
	}

	protected override void Initialize()
	{
		// Applies the serialized host at startup so that mLoginHost matches mHostType.
		ChangeHost( mHostType );
	}

	public void Request_PatchInfo()
	{
		BCR_NetworkInterface.RequestPatchInfo( _GetPlatformKind(), _GetAppVer(),
												new TaskBase.CallbackComplete(CallbackComplete_PatchInfo),
												new TaskBase.CallbackError(CallbackError) );
	}

	private void Request_LoginQueue()
	{
		BCR_NetworkInterface.RequestLoginQueue( OBMEREX_SingletonMonoBehaviour<OBMEREX_NetworkManager>.Instance.GetTEMP_SESSION_ID(),
												new TaskBase.CallbackComplete(CallbackComplete_LoginQueue),
												new TaskBase.CallbackError(CallbackError) );
	}

	private void Request_PreLogin()
	{
		BCR_NetworkInterface.RequestPreLogin( _GetPlatformKind(),
												OBMEREX_SingletonMonoBehaviour<OBMEREX_NetworkManager>.Instance.GetTEMP_SESSION_ID(), _GetAppVer(),
												new TaskBase.CallbackComplete(CallbackComplete_PreLogin),
												new TaskBase.CallbackError(CallbackError) );
	}

	private void Request_Login()
	{
		BCR_NetworkInterface.RequestLogin( _GetCID(), _GetSessionId(), _GetModel(), _GetLanguage(), _GetOS(), _GetPushDeviceToken(),
											new TaskBase.CallbackComplete(CallbackComplete_Login),
											new TaskBase.CallbackError(CallbackError) );
	}

	private void Request_StartSession()
	{
		BCR_NetworkInterface.RequestStartSession( new TaskBase.CallbackComplete(CallbackComplete_StartSession),
													new TaskBase.CallbackError(CallbackError) );
	}

    /*------------------------------
        プラットフォーム取得
     *------------------------------*/
	private int _GetPlatformKind()
	{
		// Sends 2 on Android and 1 on every other platform, the editor included.
		return Application.platform == RuntimePlatform.Android ? 2 : 1;
	}

    /*------------------------------
        アプリのバージョンを返す
     *------------------------------*/
	private string _GetAppVer()
	{
		return BCR_MainSystem.APP_VERSION;
	}

    /*------------------------------
        セッションID取得
     *------------------------------*/
	private string _GetSessionId()
	{
		return mSessionId;
	}

    /*------------------------------
        端末モデル取得
     *------------------------------*/
	private string _GetModel()
	{
   		return ( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ) ?
                SystemInfo.deviceModel : "PC";
	}

    /*------------------------------
        言語コード取得
     *------------------------------*/
	private int _GetLanguage()
	{
		// Sends 0 for Japanese and 1 for any other language.
		return OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.GetLanguage() == SystemLanguage.Japanese ? 0 : 1;
	}

    /*------------------------------
        OSバージョン取得
     *------------------------------*/
	private string _GetOS()
	{
    	return SystemInfo.operatingSystem;
	}

	private string _GetPushDeviceToken()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_PushNotifyManager>.Instance.GetRegisterId();
	}

	private string _GetCID()
	{
		// A debug ID set through DebugDeviceId takes priority over the saved device ID.
		if( mDebugIdLogin ) { return mDebugDeviceId; }
		return OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetDeviceId();
	}

	/**
	 *	@brief	CallbackComplete: PatchInfo
	 *	@param	_res	: HttpResponseParam
	 */
	private void CallbackComplete_PatchInfo(HttpConnection.ResponseParamBase _res)
	{
		var res = (TaskPatchInfo.HttpResponseParam)_res;

		// The URLs are normalised to end in '/' so that callers can append names to them directly.
		mMainUrl = GetUrlAsFolder(res.main_url);
		mAssetUrl = GetUrlAsFolder(res.asset_url);
		mAppUrl = res.app_url;
		mAssetVer = res.asset_ver;
		// The server value is scaled by 1024 * 1024; for example, 100 becomes 104857600.
		mAssetCachSize = res.asset_cach_size *1024 *1024;


		// アセット更新チェック
		if( (Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android)
			&& mAssetUpdateCheck
			&& mAssetVer != mCurrentAssetVer
			){
			// This branch runs only on iOS or Android after SetAssetVerCheck(true). It ends the
			// login attempt here, and the popup's button returns to the title. When
			// Request_PatchInfo is called without RequestLogin, neither branch runs and only the
			// fields above change.
			Debug.LogWarning( "asset update!!  mAssetVer[" + mAssetVer.ToString() + "] != mCurrentAssetVer[" + mCurrentAssetVer.ToString() + "]" );
			mLoggingIn = false;
			Popup_AssetUpdate();
		}
		else if(mLoggingIn)
		{
			string cid = _GetCID();

			// A null CID means there is no debug ID and the save manager returned no device ID.
			if(cid == null)
			{
				// Outside the title scene, and not in a debug boot, a missing ID ends the attempt
				// and returns to the title. Otherwise the login queue runs before pre-login.
				if( !OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsDebugBoot()
					&& OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() != BCR_SceneManager.SCENE_ID.TITLE ){
					OnChangeUser_ReturnTitle();
				} else {
					Request_LoginQueue();
				}
			}
			else
			{
				// A known CID skips the login queue.
				Request_PreLogin();
			}
		}
	}

	private void CallbackComplete_LoginQueue( HttpConnection.ResponseParamBase _res )
	{
		Request_PreLogin();
	}

	/**
	 *	@brief	CallbackComplete: PreLogin
	 *	@param	_res	: HttpResponseParam
	 */
	private void CallbackComplete_PreLogin( HttpConnection.ResponseParamBase _res )
	{
		var res = (TaskPreLogin.HttpResponseParam)_res;

		// The session ID is the SHA-256 hash of the server's psid joined with the network
		// manager's key. It is stored through RequestSetting before Request_Login reads it back
		// from mSessionId.
		mSessionId = OBMEREX.Security.Cryptography.Hash.ComputeHash_SHA256( res.psid + OBMEREX_SingletonMonoBehaviour<OBMEREX_NetworkManager>.Instance.GetSHA256_HASH_KEY() );
		mLoginUrl = GetUrlAsFolder(res.login);

		RequestSetting.SetSessionId(mSessionId);

		Request_Login();
	}

	/**
	 *	@brief	CallbackComplete: Login
	 *	@param	_res	: HttpResponseParam
	 */
	private void CallbackComplete_Login( HttpConnection.ResponseParamBase _res )
	{
		var res = (TaskLogin.HttpResponseParam)_res;

		// The old ID is kept for the user-change check below. On the first login mUserId is still
		// 0, so any nonzero uid differs. In that case the flow reaches StartSession only from the
		// title scene or in a debug boot.
		int last_uid = mUserId;
		mUserId = res.uid;
		mBaseUrl = GetUrlAsFolder(res.baseurl);
		mStartApi = res.api;

		RequestSetting.SetUserId(mUserId);

		// 初回のユーザーIDを送る
		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.instance.SetUserId( mUserId );

		// ユーザーが変わっている場合、現在ログインしているすべての処理をとめる
		if( last_uid != mUserId && !OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsDebugBoot()
			&& OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() != BCR_SceneManager.SCENE_ID.TITLE ){
			// アカウントが変わった処理
			OnChangeUser_ReturnTitle();
		} else {
			// 共通の処理
			Request_StartSession();
		}
	}

	/*------------------------------
		アカウント変択された
	 *------------------------------*/
	private void OnChangeUser_ReturnTitle()
	{
		Debug.Log( "アカウントが変更されました" );
		mLoggedIn = false;
		mLoggingIn = false;
		OnButton_Popup_ReturnTitle();
	}

	/**
	 *	@brief	CallbackComplete: StartSession
	 *	@param	_res	: HttpResponseParam
	 */
	private void CallbackComplete_StartSession( HttpConnection.ResponseParamBase _res )
	{
		// Only this step sets mLoggedIn. Save data is then set up under the user ID as a decimal
		// string, and the network tasks are retried.
		mLoggedIn = true;
		mLoggingIn = false;

		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetupCurrentUserSaveData(mUserId.ToString());

		NetworkTaskManager.RetryTask();
	}

	/**
	 *	@brief	CallbackError
	 *	@param	code	: ステータスコード (200, 404, etc..)
	 */
	private void CallbackError( int code )
	{
		// This is the shared error handler for every request in the chain, so any failed step ends
		// the attempt and lets RequestLogin start again.
		mLoggedIn = false;
		mLoggingIn = false;
		Debug.Log("CallbackError = "+code);
	}

	private string GetUrlAsFolder(string url)
	{
		// url must not be null. Whitespace is trimmed first: an empty result gives "/", "a/b"
		// gives "a/b/", and "a/b/" is returned unchanged.
		url = url.Trim();
		if(url.Length <= 0) return "/";
		if(url[url.Length-1] == '/') return url;
		else return url+'/';
	}

	// デバッグ用
	protected override void OnDebugGUI()
	{
		GUILayout.Box("IsLoggedIn: "+IsLoggedIn());
		GUILayout.Box("IsLoggingIn: "+IsLoggingIn());
	}

	/*---------------------------------------------------------*/

	/*------------------------------
		致命的なネットワークエラー
		アプリ起動できない場合
	 *------------------------------*/
	public void Popup_FaitalError( string text, string code )
	{
		// Closes every popup first so that the fatal window is the only one, and its button
		// returns to the title.
		BCR_PopupManager.Instance.CloseAll();
		BCR_PopupManager.Instance.OpenWindow5019( code, this.OnButton_Popup_ReturnTitle );
	}

	/*------------------------------
		タイムアウトエラー
	 *------------------------------*/
	public void Popup_Timeout( string text, string code )
	{
		// Opens on top of any popups already shown, with buttons to return to the title or retry.
		BCR_PopupManager.Instance.OpenWindow5020( code, this.OnButton_Popup_ReturnTitle, this.OnButton_Popup_Retry );
	}

	/*------------------------------
		メンテナンス
	 *------------------------------*/
	public void Popup_Maintenance( string text )
	{
		// The first button requests text from the server and shows it through
		// OnNetworkTextComplete; the second button retries the network tasks.
		BCR_PopupManager.Instance.OpenWindow0008( OnButton_Popup_MaintenanceWebView, this.OnButton_Popup_Retry );
	}

	/*------------------------------
		アプリアップデート
	 *------------------------------*/
	public void Popup_AppUpdate( string text )
	{
		BCR_PopupManager.Instance.OpenWindow0007( OnButton_Popup_AppStore );
	}

	/*--------------------------------
		アセットアップデート
	 *--------------------------------*/
	public void Popup_AssetUpdate()
	{
		BCR_PopupManager.Instance.OpenWindow5021( OnButton_Popup_ReturnTitle );
	}

	/*------------------------------
		インフォ窓
	 *------------------------------*/
	public void Popup_Info( string txt )
	{
		BCR_ParamMessageManager pmm = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		string ok = pmm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok");
		var popup = new OBMEREX_Popup( null );
		// There are three button slots, and only the third is filled. Its OK button closes the
		// popup and retries the network tasks.
		var buttonList = new List<BCR_PopupButtonParam>{ null, null, new BCR_PopupButtonParam{ text = ok, onClick = OnButton_Popup_Retry } };
		popup = BCR_PopupManager.Instance.Open( BCR_CommonPopup.WindowS, popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, buttonList, OBMEREX_PopupBackGround.Enable );
		var controller = popup.GetController<BCR_Popup_WindowS>();
		controller.Setup( string.Empty, txt );
	}

	/*------------------------------
		リトライ
	 *------------------------------*/
	private void OnButton_Popup_Retry()
	{
		BCR_PopupManager.Instance.Close();
		// The popup is closed before the retry, so a retry that fails again can open a new popup.
		NetworkTaskManager.RetryTask();
	}

	/*------------------------------
		タイトルへ戻る
	 *------------------------------*/
	private void OnButton_Popup_ReturnTitle()
	{
		BCR_PopupManager.Instance.CloseAll();
		// Loads the title scene with a fade and destroys the cached out-game scenes.
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel( BCR_SceneManager.SCENE_ID.TITLE,
																		BCR_SceneManager.SCENE_ANIM_TYPE.FADE,
																		BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
		BCR_NetworkInterface.CancelAllDelete();
	}

	/*--------------------
		メンテナンス
	 *--------------------*/
	private void OnButton_Popup_MaintenanceWebView()
	{
		BCR_NetworkInterface.RequestRootText( 7,
												new TaskBase.CallbackComplete(OnNetworkTextComplete),
												new TaskBase.CallbackError(OnNetworkTextError) );
	}

	/*------------------------------
		ネットワークフォント取得成功
	 *------------------------------*/
	private void OnNetworkTextComplete(HttpConnection.ResponseParamBase _res)
	{
		var res = (TaskRootText.HttpResponseParam)_res;
		var msg = res.msg;
		// Shows the server's message with no button callback.
		BCR_PopupManager.Instance.OpenWindow5007( msg, null );
	}

	/*------------------------------
		ネットワークフォント取得失敗
	 *------------------------------*/
	private void OnNetworkTextError(int code)
	{
	}

	/*------------------------------
		App Store へジャンプ
	 *------------------------------*/
	private void OnButton_Popup_AppStore()
	{
		// mAppUrl is null until a patch-info response has arrived.
		Application.OpenURL( GetAppUrl() );
	}

	private void OnButton_PopupClose()
	{
		BCR_PopupManager.Instance.Close();
	}
}
