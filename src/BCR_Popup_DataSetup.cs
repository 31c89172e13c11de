/*
 * Runs a popup that shows the user's inheritance id fetched from the server and lets the user set
 * a password typed twice. Setup builds one input from the prefab under each textbox slot and wires
 * submit and change to OnInputChange. It also creates three buttons: close, open a web page
 * window, and send. Each edit reruns CheckPassword, which sets the button and error flags, then
 * UpdateSetButton, which applies them to the send button and the error label. A successful send
 * opens window 5016 with a time one day ahead, and that window's callback closes every popup.
 */
using UnityEngine;
using System.Collections.Generic;


public class BCR_Popup_DataSetup : BCR_PopupController
{
	[SerializeField] private GameObject[]		m_textbox;
	[SerializeField] private GameObject			m_textbox_prefab;

	[SerializeField] private GameObject			m_rightbutton;
	                 
	[SerializeField] private OBMEREX_UILabel		m_user_inheritance_id;

	// エラーメッセージをいれるまばけもの
	private GameObject m_error_object;

	private UIInput[]										m_input_object;
	private BCR_UIButton						m_event;

	private bool								m_setbutton_enable;
	private bool								m_errortext_enable;
	private string								m_password;
	
	private List<float>							m_button2_alphas = new List<float>();

	private readonly int INPUT_MAX	= 12;
	private readonly int	INPUT_MIN	= 6;
	
	void Start() 
	{
	}
  
	void Update() 
	{
	}
		
	public void Setup()
	{
		// Holds two inputs, so m_textbox must have no more than two slots; CheckPassword reads
		// both indices, so it needs exactly two.
		m_input_object				= new UIInput[2];
		m_user_inheritance_id.text	= string.Empty;
		BCR_NetworkInterface.RequestUserInheritanceId( NetworkRequestUserInheritanceIdComplete, OnNetworkError );
		
		// NGUI resolves these delegates by method name, so renaming OnInputChange breaks both
		// submit and edit handling.
		EventDelegate		onSubmit		= new EventDelegate( this , "OnInputChange" );
		EventDelegate		onInputChange	= new EventDelegate( this , "OnInputChange" );

		GameObject temp		= null;

		for( int i = 0; i < m_textbox.Length; i++ )
		{
			temp							= ( GameObject )Instantiate( m_textbox_prefab );
			temp.transform.parent			= m_textbox[i].transform;
			temp.transform.localPosition	= Vector3.zero;
			temp.transform.localScale		= new Vector3( 1f , 1f , 1f );
			m_input_object[i]				= temp.GetComponent<UIInput>();
			m_input_object[i].characterLimit   = INPUT_MAX; //最大12文字までに制限
			m_input_object[i].onSubmit.Add( onSubmit );
			m_input_object[i].onChange.Add( onInputChange );
			m_input_object[i].defaultText	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_0004_Input" );
			m_input_object[i].keyboardType	= UIInput.KeyboardType.EmailAddress;
		}
		if( temp != null )
		{
			// The error label is taken from the last instantiated input only, and this is the only
			// place m_error_object is set.
			m_error_object					= temp.transform.Find( "BCR_Label_error" ).gameObject;
		}

		string onOpenString		= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_5002_Button2" );
		string changeString		= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Common_Setting" );
		List<BCR_PopupButtonParam> param = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam{
				onClick	= OnCloseButton,
				text	= string.Empty },
			new BCR_PopupButtonParam(new System.Action( OnOpenWeb ) , onOpenString , BCR_UIButton.Audio.Select),
			new BCR_PopupButtonParam{
				onClick	= NetworkSendPass,
				text	= changeString },
		};
		
		SetupButton( param );

		m_setbutton_enable							= false;
		m_buttons[2].buttonInstance.enabled			= m_setbutton_enable;

		
		m_error_object.SetActive( true );
		OBMEREX_UILabel error_label						= m_error_object.GetComponent<OBMEREX_UILabel>();
		error_label.text							= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Common_TextBoxError4" );
		
		// Records one alpha per child widget, inactive ones included; UpdateSetButton uses this
		// count to bound its loop over the same widgets.
		UIWidget[] widgets							= m_buttons[2].buttonInstance.gameObject.GetComponentsInChildren< UIWidget >( true );
		for( int i = 0; i < widgets.Length; i++ )
		{
			m_button2_alphas.Add( widgets[i].alpha );
		}
		
		// With both flags false this dims the send button and hides the error label; the label was
		// active above only while its text was set.
		UpdateSetButton();
		m_error_object.SetActive( false );
	}
	
	private void NetworkPassSuccess( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		//1日は86400
		int oneDay	= 86400;
		BCR_PopupManager.Instance.OpenWindow5016( OBMEREX_Utility_DateTime.GetNowUnixTime() + oneDay , OnCloseAll );
	}
	
	private void NetworkPassError(int _error)
	{
		Debug.Log( "error_code : " + _error );
	}

	private void NetworkRequestUserInheritanceIdComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		BCR.Network.Task.TaskUserInheritanceId.HttpResponseParam res = _res as BCR.Network.Task.TaskUserInheritanceId.HttpResponseParam;
		m_user_inheritance_id.text						= res.id;
	}
	
	private void OnNetworkError(int code)
	{
		Debug.Log( "OnNetworkError = " + code );
	}

	private void OnCloseButton()
	{
		BCR_PopupManager.Instance.Close();
	}

	private void OnCloseAll()
	{
		BCR_PopupManager.Instance.CloseAll();
	}
	
	private void OnOpenWeb()
	{
		string onOpenString		= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_5002_Button2_URL" );
		BCR_PopupManager.Instance.OpenWindow5007( onOpenString, null );
	}
	
	private void NetworkSendPass()
	{
		// Sends only when the last validation enabled the button; m_password is the first field's
		// value as of that validation.
		if( !m_buttons[2].buttonInstance.enabled )
		{
			return;
		}
		
		BCR_NetworkInterface.RequestUserInheritancePass( m_password , NetworkPassSuccess , NetworkPassError );
	}

	private void OnInputChange()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.CntReset();
		
		CheckPassword();
		UpdateSetButton();
	}

	private void CheckPassword()
	{
		m_password		= m_input_object[0].value;
		
		// Six to twelve characters clear the error, with twelve being the characterLimit set in
		// Setup, and the button enables only if both fields match. A shorter non-empty entry shows
		// the error. An empty one leaves the error flag as it was, so typing abc and then deleting
		// it keeps the error shown.
		if( m_password.Length >= INPUT_MIN )
		{
			m_errortext_enable	= false;
			if( m_password == m_input_object[1].value )
			{
				m_setbutton_enable	= true;
			}
			else
			{
				m_setbutton_enable	= false;
			}
		}
		else
		{
			m_setbutton_enable	= false;
			if( m_password.Length > 0 )
			{
				m_errortext_enable	= true;
			}
		}
	}

	private void UpdateSetButton()
	{
		m_buttons[2].buttonInstance.enabled	= m_setbutton_enable;
		
		m_error_object.SetActive( m_errortext_enable );
		UIWidget[] widgets					= m_buttons[2].buttonInstance.gameObject.GetComponentsInChildren< UIWidget >( true );
		for( int i = 0; i < m_button2_alphas.Count; i++ )
		{
			// Every recorded widget goes fully opaque when sending is allowed and to 0x3C/255,
			// about 0.235, when it is not.
			widgets[i].alpha				= ( m_setbutton_enable ) ? 1f : (float)0x3C / 255f;
		}
	}
}
