/*
 * A lazily created singleton on a persistent "__WebView" GameObject that hosts a WebViewObject.
 * OpenUrl adds that component, sets its margins, loads and shows the page, and computes a
 * close-button rectangle in the bottom margin. WebViewDestroy removes the component and fires the
 * finish delegate once. A GameObject target and method name can also be stored for SendMessage.
 */
using UnityEngine;

class OBMEREX_WebView : MonoBehaviour {
	
	private static OBMEREX_WebView s_instance = null;
	private WebViewObject webViewObject;

	public static OBMEREX_WebView GetInstance()
	{
		if( s_instance == null ){
			Initialize();
		}
		return s_instance;
	}

	public static void DestroyInstance()
	{
		if( s_instance != null ){
			// Destroying the host object also removes its components, including any web view.
			Destroy( s_instance.gameObject );
			s_instance = null;
		}
	}

	public static bool IsExistInstance()
	{
		return ( s_instance != null );
	}
	
	public static void Initialize()
	{
		if( s_instance != null ){
			return;
		}
		
		GameObject obj = new GameObject( "__WebView" );
		DontDestroyOnLoad( obj );
		s_instance = obj.AddComponent<OBMEREX_WebView>();
	}
	
	protected GameObject m_callback;
	protected string m_function;

	public delegate void WebViewFinishCallBack();	// コールバックタイプ
	WebViewFinishCallBack m_delegateFinishCallBack;
	
	protected Rect mr_close;
	protected bool m_close_button_disable;
	
	protected void Initialize_Close(){
		mr_close = new Rect();
		// For a 1080 by 1920 screen, this gives a strip at x 270, y 1870, 540 wide and 50 high:
		// half the width, centred in the default bottom margin.
		mr_close.x = (float)(Screen.width / 4);
		mr_close.y = Screen.height - DEFAULT_MARGIN_HEIGHT;
		mr_close.width = (float)(Screen.width / 2);
		mr_close.height = DEFAULT_MARGIN_HEIGHT;
		m_close_button_disable = false;
	}
	
	public void OpenUrl( string url, int left = 0, int top = 0, int right = 0, int bottom = DEFAULT_MARGIN_HEIGHT ){
		webViewObject = gameObject.AddComponent<WebViewObject>();
		webViewObject.Init( null );
		webViewObject.SetMargins( left, top, right, bottom );
		webViewObject.LoadURL( url );
		webViewObject.SetVisibility( true );
		
		Initialize_Close();
		return;
	}
	
	public void DisableCloseButton()
	{
		m_close_button_disable = true;
	}

	public void WebViewDestroy()
	{
		if( webViewObject != null )
		{
			Destroy( webViewObject );
			webViewObject = null;
			// The delegate is cleared after the call, so each registration fires at most once.
			if( m_delegateFinishCallBack != null )
			{
				m_delegateFinishCallBack();
				m_delegateFinishCallBack = null;
			}
		}
	}

	public void SetVisibility( bool visible )
	{
		webViewObject.SetVisibility(visible);
	}
	
	protected void SetCallBack(GameObject _target,string _function_name )
	{
		m_callback = _target;
		m_function = _function_name;
	}
	
	public void SetCallBack( WebViewFinishCallBack func )
	{
		m_delegateFinishCallBack = func;
	}
	
	protected void CallBack()
	{
		// Unity's object check is false once the target is destroyed, so a destroyed target is
		// skipped.
		if( m_callback )
		{
			if( string.IsNullOrEmpty(m_function) == false )
			{
				m_callback.SendMessage( m_function );
			}
		}
	}
	
	private const int DEFAULT_MARGIN_HEIGHT = 50;
}
