/*
 * Persistent system object that creates shared services once, then handles screen fades, an
 * optional out-game background, in-app web views and external URLs, language choice, touch
 * position recording, screen-sleep timing and a debug panel. Setup clones the prefab only when no
 * instance exists. The singleton base then calls the Initialize override, which sets the frame
 * rate, creates the audio manager, fixes the fade colour and may point the asset manager at a
 * config URL. Each frame, Update records the touch position and restores the system sleep timeout
 * once the grace time from SetScreenSleep has passed. Relative URLs get a host prefix chosen from
 * the login manager's host type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using OBMEREX;
using OBMEREX.Audio;
using P31;

/// <summary>
/// Single instance through the OBMEREX singleton base, which this class extends by overriding
/// Initialize and OnDebugGUI.
/// </summary>
public class BCR_MainSystem : OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>
{
	/// <summary>
	/// When false, sleep is held off with NeverSleep; SetScreenSleep sets it and OnApplicationPause
	/// reads it.
	/// </summary>
	private bool		m_screenSleepEnabled	= true;

	// 画面が消えてからスリープさせるまでの時間
	private float		m_screenSleepEnableTime = 0f;

	/**
	 * @brief ウェブビューを開いたフレーム数
	 */
	private int			mPrevOpenBrowser			= 0;

    /**
     * @brief フェードコントローラー
     */
    [SerializeField]
    private OBMEREX_UIFade	m_Fade	= null;

    /**
     * @brief フェード時間
     */
    [SerializeField]
    private float	m_FadeTime	= 0.3f;

    // WebView
    [SerializeField]
    private BCR_WebView		m_webView	= null;

	// 音声管理プレハブ
	[SerializeField]
	private GameObject	m_audioControllerPrefab			= null;

	// システム用カメラ
	[SerializeField]
	private Camera		m_SystemCamera						= null;
	[SerializeField]
	private UICamera	m_SystemUICamera					= null;

	// システムオーディオリスナー
	[SerializeField]
	private AudioListener	m_SystemAudioListener			= null;

	/// <summary>
	/// CreateBackground clones this prefab on its first call; m_backgroundObj and m_background hold
	/// the clone and its BCR_OutGameBackground component and stay null until then.
	/// </summary>
	[SerializeField]
	private GameObject	m_backgroundPrefab			= null;
	[SerializeField]
	UIAnchor			m_BottomAnchor				= null;
	private GameObject 	m_backgroundObj				= null;
	private BCR_OutGameBackground	m_background	= null;

	/// <summary>
	/// Last position seen while the left mouse button or a touch was down, kept after release so
	/// GetRecordTouchPosition can still report it.
	/// </summary>
	private Vector3		m_touch_pos_record			= Vector3.zero;

	/// <summary>
	/// When set, _GetLanguage returns m_DebugLang instead of the device language; only the debug
	/// panel changes it.
	/// </summary>
	private bool		m_DebugLangEnable			= false;
	/// <summary>
	/// Starts true and is cleared in Initialize only when the loaded scene is Boot; while true,
	/// Initialize sets up the asset manager with the fixed config URL.
	/// </summary>
	private bool m_DebugBoot = true;

	// 入力レイヤーマスクテーブル
	private Dictionary<UICamera, LayerMask>	m_cameraMask	= new Dictionary<UICamera, LayerMask>();

	// デバッグ用：開始言語を上書き
	private SystemLanguage		m_DebugLang	= SystemLanguage.Japanese;

	/// <summary>
	/// Whether the debug panel draws its full body below the Disable and Close&lt;=&gt;Open row.
	/// </summary>
	private bool		m_debug_gui			= true;

	/// <summary>
	/// Clones the system prefab from Resources only when no instance exists; a call made after that
	/// does nothing.
	/// </summary>
	static	public void Setup()
	{
		//シーン開始時の初期化. sliverがcontextを参照しないように、最初に初期化する.
		if(BCR_MainSystem.Instance != null)
		{
			return;
		}

		//プリハブから生成
		if(BCR_MainSystem.Instance == null)
		{
			UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/System/BCR_MainSystem", typeof(GameObject)));

		}
	}

	static public string APP_VERSION
	{
		get
		{
			return "1.11";
		}
	}

	static public string APP_VERSION_DEBUG
	{
		get
		{
			return APP_VERSION + "a";
		}
	}

	/// <summary>
	/// Parses APP_VERSION with the invariant culture, so "1.11" gives 1.11f on any device locale; a
	/// string that fails to parse yields 0.
	/// </summary>
	static public float APP_VERSION_f
	{
		get
		{
			float result = 0;
			float.TryParse( APP_VERSION, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result );
			return result;
		}
	}

	public void InputEnable( bool enabled )
	{
		_InputEnable( enabled );
	}

	public SystemLanguage GetLanguage()
	{
		return _GetLanguage();
	}

	public Camera GetSystemCamera()
	{
		return m_SystemCamera;
	}

	public void SetActiveSystemCamera( bool flag )
	{
		_SetActiveSystemCamera( flag );
	}

	public void SetSystemAudioListenerEnable( bool flag )
	{
		_SetSystemAudioListenerEnable( flag );
	}

	public bool IsDebugBoot()
	{
		return m_DebugBoot;
	}

	#region フェード関連

    public void FadeOut()
    {
        FadeOut(m_FadeTime);
    }

    /// <summary>
    /// Sets the duration on the fade controller before starting. The no-argument overloads pass
    /// m_FadeTime, 0.3 s by default.
    /// </summary>
    public void FadeOut(float time)
    {
		m_Fade.SetFadeTime( time );
        m_Fade.FadeOut();
    }

	public void FadeIn()
	{
		FadeIn(m_FadeTime);
	}

	public void FadeIn(float time)
	{
		m_Fade.SetFadeTime( time );
		m_Fade.FadeIn();
	}

	public float GetFadeTime()
	{
		return m_FadeTime;
	}

	public bool IsEndFade()
	{
		return m_Fade.IsEndFade();
	}

	public bool IsNoneFade()
	{
		return m_Fade.IsNoneFade();
	}
	#endregion

	#region background
	/// <summary>
	/// Builds the background only once; later calls just reactivate the existing clone.
	/// </summary>
	public void CreateBackground()
	{
		if( m_backgroundObj != null )
		{
			SetActiveBackground(true);
			return;
		}
		m_backgroundObj = Instantiate( m_backgroundPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		m_background = m_backgroundObj.GetComponent<BCR_OutGameBackground>();

		// Scale and rotation are read before reparenting and written back afterwards, so the
		// prefab's own values stay unchanged under this object, while the position is zeroed.
		Vector3 scale		= m_backgroundObj.transform.localScale;
		Quaternion rotation = m_backgroundObj.transform.localRotation;

		m_backgroundObj.transform.parent		= gameObject.transform;
		m_backgroundObj.transform.localPosition = Vector3.zero;
		m_backgroundObj.transform.localScale	= scale;
		m_backgroundObj.transform.localRotation = rotation;

		SetActiveBackground(true);

	}
	/// <summary>
	/// Only deactivates the object. m_backgroundObj and m_background stay set, so a later
	/// CreateBackground reuses them.
	/// </summary>
	public void DestroyBackground()
	{
		if( m_backgroundObj == null )
			return;
		m_backgroundObj.SetActive(false);
	}
	public void SetActiveBackground( bool _actvie )
	{
		if( m_backgroundObj == null )
			return;
		
		m_backgroundObj.gameObject.SetActive( _actvie );
	}
	public BCR_OutGameBackground GetBackground()
	{
		return m_background;
	}

	#endregion

	#region WebView

	/// <summary>
	/// Null or empty URLs are logged and ignored. A URL that does not start with "http" is treated
	/// as a path and prefixed with the host from __GetWebHost, so "/news" becomes host + "/news".
	/// The view opens against the system UI camera, and _onClose is passed to it.
	/// </summary>
	public void OpenWebView( string url, Action _onClose = null)
	{
		if( String.IsNullOrEmpty(url) ) {
			Debug.LogWarning("OpenWebView error : url is null or empty!");
			return;
		}

		if( !url.StartsWith( "http" ) && !url.StartsWith( "https" ) ) {
			url = __GetWebHost() + url;
		}

		m_webView.Open( url, m_SystemUICamera, _onClose );
	}

	public void CloseWebView()
	{
		m_webView.Close();
	}

	#endregion

	/**
	 * @breif Safariを開く
	 */
	public void OpenURL( string url ) 
	{
		// ビューを開いて、30フレーム以内に実行された場合は無視
		if( ( Time.frameCount - mPrevOpenBrowser ) < 30 ) {
			// Initialize sets the frame rate to 30, so at full speed this 30-frame window is about
			// one second; a repeated call inside it opens nothing.
			return;
		}

		// Same host prefixing as OpenWebView. If the host type is not one of the four cases, the
		// path is left without a host.
		if( !url.StartsWith( "http" ) && !url.StartsWith( "https" ) ) {
			url = __GetWebHost() + url;
		}

		Application.OpenURL( url );
		// The frame is recorded only when a URL was actually opened, so dropped calls do not
		// extend the window.
		mPrevOpenBrowser = Time.frameCount;
	}

	/// <summary>
	/// Maps the login manager's host type to a URL held in the System message sheet. Any other host
	/// type yields an empty string.
	/// </summary>
	static private string __GetWebHost()
	{
		var type = OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.instance.GetHostType();
		switch( type ) {
		case BCR_LoginManager.HOST.UNSTABLE:
			return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.System, "SYS_WebURL_Unstable");
		case BCR_LoginManager.HOST.TESTING:
			return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.System, "SYS_WebURL_Testing");
		case BCR_LoginManager.HOST.STABLE:
			return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.System, "SYS_WebURL_Stable");
		case BCR_LoginManager.HOST.PRODUCTION:
			return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.System, "SYS_WebURL_Production");
		}

		return string.Empty;
	}

	//======================================================================
	//! iOS： URLスキームのパラメータで渡されたシリアルコード
	//======================================================================
	public string GetiOSOpenWithURLSerialCode()
	{
		// Null until OnOpenWithUrl stores a code, and again after CleariOSOpenWithURLSerialCode.
		return m_ios_url_scheme_param_serial_code;
	}
	
	//======================================================================
	//! iOS：URLスキームのパラメータで渡されたシリアルコードのクリア
	//======================================================================
	public void CleariOSOpenWithURLSerialCode()
	{
		m_ios_url_scheme_param_serial_code = null;
	}
	
	//======================================================================
	//! 実行バイナリのアーキテクチャを返す　32bit or 64bit
	//======================================================================
	static public string GetRuntimeArchitecture()
	{
		// IntPtr.Size is the pointer size of the running process. A size of 4 reports "32bit" and
		// 8 reports "64Bit"; any other size is returned as its number.
		if( System.IntPtr.Size == 4 )
		{
			return "32bit";
		}
		else if( System.IntPtr.Size == 8 )
		{
			return "64Bit";
		}
		return System.IntPtr.Size.ToString();
	}
	
	//======================================================================
	//! Android:アプリ Bundle Identifier の取得
	//======================================================================
	public string GetApplicationBundleId()
	{
		// Uses JNI to reach the Unity player's current activity, then its application context, and
		// asks that context for the package name.
		AndroidJavaClass unityclass=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity=unityclass.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaObject context=activity.Call<AndroidJavaObject>("getApplicationContext");
		
		/* packageName */
		return context.Call<string>("getPackageName");
	}
	
	//======================================================================
	//! Screen on/off処理（敵攻撃時にTAP禁のエラーが出る）
	//======================================================================
	public void SetScreenSleep( bool enable )
	{
		m_screenSleepEnabled = enable;
		// Enabling does not restore the sleep timeout at once: it sets a deadline 10 s ahead, and
		// Update switches to SystemSetting when Time.time reaches it. Disabling clears any pending
		// deadline and keeps the screen awake immediately.
		if( m_screenSleepEnabled )
		{
			//画面消去からスリープ状態になるまでの猶予を持たせる
			m_screenSleepEnableTime = Time.time + 10.0f;
		}
		else
		{
			m_screenSleepEnableTime = 0f;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}

	/// <summary>
	/// Reapplies NeverSleep on both pause and resume while sleep is disabled.
	/// </summary>
	void OnApplicationPause (bool a_paused)
	{
		// ポーズさせても何も動作していないけど残しておく.
		// iOS関係なさそう。
		if (m_screenSleepEnabled == false) {
			Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		}
	}

	/// <summary>
	/// Removes "iPhone OS " and parses the rest, so "iPhone OS 9.3.2" becomes "9.3.2", is cut to
	/// "9.3" and gives 9.3f.
	/// </summary>
	static public float GetiOSVersion()
	{
		string osStr = SystemInfo.operatingSystem;
		osStr = osStr.Replace("iPhone OS ", string.Empty);
		return _GetOSVersion( osStr );
	}

	/// <summary>
	/// Removes "Android OS ", keeps the text before the first '/' and drops all spaces. "Android OS
	/// 6.0.1 / API-23" becomes "6.0.1", is cut to "6.0" and gives 6.0f.
	/// </summary>
	static public float GetAndroidOSVersion()
	{
		string osStr = SystemInfo.operatingSystem;
		osStr = osStr.Replace("Android OS ", string.Empty);
		string[] parts = osStr.Split('/');
		string OS_Only = parts[0].Replace(" ", string.Empty);
		return _GetOSVersion( OS_Only );
	}

	/// <summary>
	/// Keeps at most the first three characters before parsing, so "10.2" becomes "10." and parses
	/// as 10. Unparsable text gives 0.
	/// </summary>
	static private float _GetOSVersion( string os )
	{
		if( os.Length > 3 )
		{
			os = os.Remove(3);
		}
		float result = 0;
		float.TryParse( os, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result );
		return result;
	}

	/** @brief FoxJapan用課金情報の集計プラグイン
	 */
	public void SetupFoxPlugin()
	{
		// Each call sends the "default" conversion and adds another FoxAnalyticsSession component
		// to this object.
		FoxPlugin.sendConversion( "default" );

		// フォックス用のセッション管理
		// FOXから無料ゲーム動画広告を配信してもらう為に必須
		gameObject.AddComponent<FoxAnalyticsSession>();
	}

	public void BCF_FoxLTV6443()
	{
		// The LTV key depends on the platform: Android uses the first number and every other
		// platform the second. The same key prefixes the event name.
		int fox_ltv_key = ( Application.platform == RuntimePlatform.Android ) ? 6443 : 6446;

		FoxPlugin.sendLtv( fox_ltv_key );
		FoxPlugin.sendEvent( string.Format("{0}_初回起動", fox_ltv_key ) );
	}

	public void BCF_FoxLTV6444()
	{
		int fox_ltv_key = ( Application.platform == RuntimePlatform.Android ) ? 6444 : 6447;

		FoxPlugin.sendLtv( fox_ltv_key );
		FoxPlugin.sendEvent( string.Format("{0}_チュートリアル突破", fox_ltv_key ) );
	}

	// 有償アイテム購入時に処理する（送信先１）
	public void BCF_FoxLTV6445( string sku, string itemName, double price, string currency="JPY" )
	{
		int fox_ltv_key = ( Application.platform == RuntimePlatform.Android ) ? 6445 : 6448;

		// Currency and price are added as parameters before sendLtv. The purchase event then
		// reports a quantity of 1 of sku at price in currency.
		FoxPlugin.addParameter("_currency", currency);
		FoxPlugin.addParameter("_price", price.ToString());
		
		FoxPlugin.sendLtv( fox_ltv_key );		
		FoxPlugin.sendEventPurchase( string.Format("{0}_課金", fox_ltv_key ), null, null, null, sku, itemName, price, 1, currency );
	}


	/// <summary>
	/// Runs once, from the singleton base. The 30 fps target also sets the pace of the 30-frame
	/// guard in OpenURL.
	/// </summary>
	protected override void Initialize ()
	{
		Application.targetFrameRate = 30;

		OBMEREX_AudioManager.CreateAudioManager( m_audioControllerPrefab );
		
		// フェードインアウトのカラーをブラックに固定.
		m_Fade.SetFadeColor( new Color( 0.0f, 0.0f, 0.0f ) );
		m_Fade.SetFadeTime( m_FadeTime );
		
		if( Application.loadedLevelName == "Boot" )
		{
			m_DebugBoot = false;
		}
		// Runs whenever the first scene was not Boot, and always in the Windows or macOS editor.
		if(m_DebugBoot || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			string configUrl = string.Empty;
			configUrl = "http://203.0.113.10/Android/";
			OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.Setup( configUrl );
		}
	}
	
	void Update()
	{
		if( IsTouch() )
		{
			m_touch_pos_record = GetTouchPosition();
		}
		// A positive value means SetScreenSleep(true) is waiting. Resetting it to 0 restores the
		// system timeout only once per request.
		if (m_screenSleepEnableTime > 0f && Time.time >= m_screenSleepEnableTime)
		{
			m_screenSleepEnableTime = 0f;
			Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
		}
	}

	/// <summary>
	/// Returns the live position while a touch is active, otherwise the last recorded one, which is
	/// Vector3.zero before any touch.
	/// </summary>
	public Vector3 GetRecordTouchPosition()
	{
		if( IsTouch() )
			return GetTouchPosition();
		else
			return m_touch_pos_record;
	}

	private bool IsTouch()
	{
		return Input.GetMouseButton(0) || Input.touchCount>0;
	}

	/// <summary>
	/// The mouse takes precedence over touch when both are active. A touch's Vector2 is widened to
	/// a Vector3 with z = 0.
	/// </summary>
	private Vector3 GetTouchPosition()
	{
		if( Input.GetMouseButton(0) )
			return Input.mousePosition;
		if( Input.touchCount > 0 )
			return Input.GetTouch( 0 ).position;
		return Vector3.zero;
	}

	public UIAnchor GetBottomAnchor()
	{
		return m_BottomAnchor;
	}

    /// <summary>
    /// Turns every UICamera component found in the scene on or off together. FindObjectsOfType
    /// skips inactive objects, so cameras on them keep their state.
    /// </summary>
    private void _InputEnable( bool enabled )
    {
        UICamera[] cameras = FindObjectsOfType( typeof( UICamera ) ) as UICamera[];
		for ( int i = 0; i < cameras.Length; ++i )
        {
            if ( cameras[ i ] == null )
            {
                continue;
            }

            cameras[ i ].enabled = enabled;
        }
    }

    /// <summary>
    /// Disabling saves the camera's eventReceiverMask once, so a second disable keeps the first
    /// saved mask, and sets the mask to 0 so the camera receives no events. Enabling restores the
    /// saved mask and forgets it. Enabling a camera with no saved entry while others are stored
    /// throws KeyNotFoundException, which the catch swallows, leaving the mask unchanged.
    /// </summary>
    private void StoreCameraMask( UICamera camera, bool enabled )
    {
        try
        {
            if ( enabled )
            {
                if ( m_cameraMask.Count > 0 )
                {
                    LayerMask mask = m_cameraMask[ camera ];
                    camera.eventReceiverMask = mask;
                    m_cameraMask.Remove( camera );
                }
            }
            else
            {
                bool key = m_cameraMask.ContainsKey( camera );
                if ( !key )
                {
                    m_cameraMask.Add( camera, camera.eventReceiverMask );
                }
                camera.eventReceiverMask = 0;
            }
        }
        catch ( Exception )
        {
            // なにもしない
        }
    }

    /// <summary>
    /// Removes entries whose camera has been destroyed, which Unity's overloaded == reports as
    /// null. Keys are gathered first because a dictionary cannot be changed while it is being
    /// enumerated.
    /// </summary>
    private void ClearCameraMask()
    {
        if ( m_cameraMask != null )
        {
            List<UICamera> clear_list = new List<UICamera>();
            foreach ( UICamera camera in m_cameraMask.Keys )
            {
                if ( camera == null )
                {
                    clear_list.Add( camera );
                }
            }
            foreach ( UICamera camera in clear_list )
            {
                m_cameraMask.Remove( camera );
            }
        }
    }

	/// <summary>
	/// The debug override wins. Otherwise Japanese is kept and every other device language, Unknown
	/// included, falls back to English.
	/// </summary>
	private SystemLanguage _GetLanguage()
	{
		// デバッグ用：開始言語を上書き
		if( m_DebugLangEnable )
		{
			return m_DebugLang;
		}

		SystemLanguage lang = GetApplicationSystemLanguage();
		
		if(lang == SystemLanguage.Japanese)
			return lang;
		
		return SystemLanguage.English;
	}
	
	/// <summary>
	/// Sets the language and always turns the override on. UpdateLocalize has no body, so the
	/// choice takes effect wherever _GetLanguage is read next.
	/// </summary>
	private void SetDebugLanguage( SystemLanguage lang )
	{
		m_DebugLang = lang;
		m_DebugLangEnable = true;
		if( m_DebugLangEnable )
		{
			UpdateLocalize();
		}
	}
	
	private void ToggleDebugLanguage()
	{
		m_DebugLangEnable = !m_DebugLangEnable;
		UpdateLocalize();
	}

	private void UpdateLocalize()
	{
		// 言語変更時、前のＳＣＥＮＥが残る不具合修正
		// ローカライズは、次にＳＣＥＮＥに切り替わった時に反映される
	}

	/// <summary>
	/// Reads the Java default locale's language name in English, such as "Japanese", and parses it
	/// as a SystemLanguage member name. Any name that is not exactly a member name throws inside
	/// the try and becomes Unknown.
	/// </summary>
	private static SystemLanguage GetApplicationSystemLanguage()
	{
		//システムの言語取得
		AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
		AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
		AndroidJavaObject Locale_US = cls_Locale.GetStatic<AndroidJavaObject>("US");
		string Country = obj_Locale.Call<string>("getDisplayLanguage",Locale_US);
		
		SystemLanguage lang;
		
		try {
			lang = (SystemLanguage) System.Enum.Parse(typeof(SystemLanguage), Country);
		}catch{
			lang = SystemLanguage.Unknown;
		}
		return lang;
	}

	/// <summary>
	/// The scene camera and the UI camera are always switched together.
	/// </summary>
	private void _SetActiveSystemCamera( bool flag )
	{
		m_SystemCamera.enabled = flag;
		m_SystemUICamera.enabled = flag;
	}

	private void _SetSystemAudioListenerEnable( bool flag )
	{
		Debug.Log( "[SYS]" + Time.realtimeSinceStartup + " AudioListenerEnable=" + flag );
		m_SystemAudioListener.enabled = flag;
	}

	// OpenURLからのスキーム呼び出し
	private void OnOpenWithUrl( string url )
	{
		Debug.Log( "       ***************     OnOpenWithUrl()" + url );
		if( url.IndexOf("thesoulofsevens") >= 0 )
		{
			string scheme = url.Replace( "thesoulofsevens://", string.Empty );
			Debug.Log( "       ***************     OnOpenWithUrl()scheme = " + scheme );
			if( scheme.IndexOf( "sos?code=" ) >= 0 )
			{
				m_ios_url_scheme_param_serial_code = scheme.Replace( "sos?code=", string.Empty );
				Debug.Log( "       ***************     OnOpenWithUrl()m_ios_url_scheme_param_serial_code = " + m_ios_url_scheme_param_serial_code );
			}
		}
	}

	private string m_ios_url_scheme_param_serial_code	= null;

	#region OnDebugGUI
	/// <summary>
	/// Immediate-mode GUI that is redrawn on every GUI event. The top row either turns the panel
	/// off through SetEnableDebugGUI or folds the rest through m_debug_gui.
	/// </summary>
	protected override void OnDebugGUI()
	{
		int height = 64;
		var lo_height = GUILayout.Height(height);
		GUILayout.Box( string.Empty, lo_height );
		GUILayout.BeginHorizontal();
		if( GUILayout.Button( "Disable", lo_height ) )
		{
			SetEnableDebugGUI( false );
		}
		if( GUILayout.Button( "Close<=>Open", lo_height ) )
		{
			m_debug_gui = !m_debug_gui;
		}
		GUILayout.EndHorizontal();
		if( m_debug_gui == false )
			return;

		GUILayout.BeginHorizontal();
		GUILayout.Label( "Fade" );
		if( GUILayout.Button( "OUT", lo_height ) )
		{
            FadeOut(2.0f);
		}
		if( GUILayout.Button( "IN", lo_height ) )
		{
            FadeIn(2.0f);
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label( "Loading Icon" );
		if( GUILayout.Button( "ON", lo_height ) )
		{
			OBMEREX_ActivityIndicator.Instance.SetEnable( true );
		}
		if( GUILayout.Button( "OFF", lo_height ) )
		{
			OBMEREX_ActivityIndicator.Instance.SetEnable( false );
		}
		GUILayout.EndHorizontal();

		if( GUILayout.Button( "DebugLanguageToggle[" + m_DebugLangEnable.ToString() + "]", lo_height ) )
		{
			ToggleDebugLanguage();
		}
		// Switches between Japanese and English and forces the override on, unlike the toggle
		// above, which only flips whether the override applies.
		if( GUILayout.Button( "DebugLanguageChage[" + m_DebugLang.ToString() + "]", lo_height ) )
		{
			if( m_DebugLang == SystemLanguage.Japanese ) {
				SetDebugLanguage( SystemLanguage.English );
			}
			else {
				SetDebugLanguage( SystemLanguage.Japanese );
			}
		}

		GUILayout.BeginHorizontal();
		GUILayout.Label( "SystemCamera" );
		if( GUILayout.Button( "ON", lo_height ) )
		{
			SetActiveSystemCamera( true );
		}
		if( GUILayout.Button( "OFF", lo_height ) )
		{
			SetActiveSystemCamera( false );
		}
		GUILayout.EndHorizontal();
		
		// The labels show height before width. The buttons pass 90, 75, 50 or 25 to
		// BCR_Screen.SetResolutionPersent, or call ResetResolution.
		GUILayoutOption[] buttonLayout = {GUILayout.Width(100), GUILayout.Height(height)};
		GUILayout.Label( "Screen    (" + Screen.height + ":" + Screen.width + ")" );
		GUILayout.Label( "Resolution(" + Screen.currentResolution.height + ":" + Screen.currentResolution.width + ")" );
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Reset",buttonLayout)){ BCR_Screen.ResetResolution();}
		if(GUILayout.Button("__90%",buttonLayout)){ BCR_Screen.SetResolutionPersent( 90 );}
		if(GUILayout.Button("__75%",buttonLayout)){ BCR_Screen.SetResolutionPersent( 75 );}
		if(GUILayout.Button("__50%",buttonLayout)){ BCR_Screen.SetResolutionPersent( 50 );}
		if(GUILayout.Button("__25%",buttonLayout)){ BCR_Screen.SetResolutionPersent( 25 );}
		GUILayout.EndHorizontal();
	}
	#endregion

}
