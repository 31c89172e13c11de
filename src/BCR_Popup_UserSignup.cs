/*
 * Runs the user-name registration popup. Start builds the name field from a prefab, wires its
 * change, submit and validate handlers, and keeps the decide button disabled until text is
 * entered. Deciding sends the name to the server, one request at a time. On success, the user's
 * current armours, loadouts and character are recorded in local save, the tutorial step is
 * reported, and a follow-up window shows the name before the Setup delegates run. For two error
 * codes an inline error label appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BCR.Network.Task;
using OBMEREX.Network.Task;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;

/// <summary>
/// ポップアップ[ユーザー登録]
/// </summary>
public class BCR_Popup_UserSignup : BCR_PopupController {

	#region Variables

	[SerializeField]
	private GameObject m_input_prefab = null;
	[SerializeField]
	private Transform m_input_transform = null;
	#endregion

	#region Private Variables

	private UIInput m_input = null;
	private UILabel m_label_input_error = null;
	private bool m_connecting = false;

	private List<EventDelegate> m_end_delegate = new List<EventDelegate>();

	private List<float> m_button2_alphas = new List<float>();
	
	#endregion

	#region Private Methods
	
	private void Start()
	{
		BCR_ParamMessageManager messageMgr = BCR_ParamMessageManager.Instance;

		GameObject uiInput = GameObject.Instantiate( m_input_prefab ) as GameObject;
		uiInput.transform.parent = m_input_transform;
		uiInput.transform.localScale = Vector3.one;
		uiInput.transform.localPosition = Vector3.zero;

		m_input = uiInput.GetComponent<UIInput>();
		if( m_input == null )
		{
			Debug.LogError("   ** Error ** UIInput = null.");
		}

		// The handlers are bound by method name string, so renaming OnInputChangeEnd or
		// OnInputChange breaks the binding without a compile error.
		EventDelegate onSubmit = new EventDelegate(this, "OnInputChangeEnd");
		m_input.onSubmit.Add( onSubmit );
		
		EventDelegate onChange = new EventDelegate(this, "OnInputChange");
		m_input.onChange.Add( onChange );


		// The maximum name length comes from the constant table, not from the prefab.
		m_input.characterLimit = BCR_ParamManager.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_NAME );

		m_input.defaultText = messageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0004_Input");
		m_input.onValidate = OnInputValidate;


		UILabel[] labels = uiInput.GetComponentsInChildren<UILabel>(true);
		for ( int i = 0; i < labels.Length; ++i )
		{
			// The error label is found by GameObject name; if several match, the last one in
			// search order is kept.
			if( labels[i].gameObject.name == "BCR_Label_error" )
			{
				m_label_input_error = labels[i];
			}
		}
		if( m_label_input_error == null )
		{
			Debug.LogError("BCR_Label_error is null");
		}
		m_label_input_error.text = messageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TextBoxError3");
		m_label_input_error.gameObject.SetActive(false);

		m_input.label.text = messageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0004_Input");
		
		string title 			= messageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0004_Title");
		string button = messageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0004_Button");
		
		BCR_UIButton.OnClickDelegate onClick = OnInputSubmit;
		

		SetupTitle(title);

		List<BCR_PopupButtonParam> args = new List<BCR_PopupButtonParam>();
		args.Add(null);
		args.Add(null);
		args.Add(new BCR_PopupButtonParam() { onClick = onClick.Invoke, text = button });
		
		base.SetupButton(args);


		// The alpha of every widget under the decide button is recorded once here, in search
		// order, so SetButtonEnable can restore the exact values later.
		UIWidget[] widgets = this.m_buttons[2].buttonInstance.gameObject.GetComponentsInChildren<UIWidget>(true);
		for ( int i = 0; i < widgets.Length; ++i )
		{
			this.m_button2_alphas.Add(widgets[i].alpha);
		}
		
		this.SetButtonEnable(false);
	}
	
	/// <summary>
	/// パラメータ設定
	/// </summary>
	/// <param name="_onEnd"></param>
	public void Setup(EventDelegate _onEnd)
	{
		this.m_end_delegate.Add(_onEnd);
	}

	/// <summary>
	/// 改行の入力制限
	/// (UIInput.onValidateに結び付ける)
	/// </summary>
	private char OnInputValidate (string text, int charIndex, char addedChar)
	{
		if ( addedChar == '\n' || addedChar == '\r' )
		{
			// Returning the null char makes UIInput drop the typed newline or carriage return,
			// which keeps the name on one line.
			return '\0';
		}
		return addedChar;
	}

	/// <summary>
	/// 文字入力
	/// </summary>
	private void OnInputChange()
	{
		// The button is enabled exactly when the field is non-empty, and any edit hides the server
		// error label.
		this.SetButtonEnable((this.m_input.value.Length > 0));
		m_label_input_error.gameObject.SetActive(false);
	}

	/// <summary>
	/// 決定ボタンの有効無効切り替え
	/// </summary>
	/// <param name="flag">Flag.</param>
	private void SetButtonEnable ( bool flag )
	{
		this.m_buttons[2].buttonInstance.enabled = flag;

		UIWidget[] widgets = this.m_buttons[2].buttonInstance.gameObject.GetComponentsInChildren<UIWidget>(true);
		// Recorded alphas are matched to widgets by index, so the child widgets must come back in
		// the same order as in Start. When disabled, an alpha of 0.8 becomes about 0.314.
		for ( int i = 0; i < m_button2_alphas.Count; ++i )
		{
			widgets[i].alpha = flag ? m_button2_alphas[i] : m_button2_alphas[i] * 0.39215686f; // 100 / 255f
		}
	}

	/// <summary>
	/// 文字入力の決定
	/// </summary>
	private void OnInputChangeEnd()
	{
		StartCoroutine(_CoroutineOnInputChangeEnd());
	}
	private IEnumerator _CoroutineOnInputChangeEnd()
	{
		// Waits 0.17 s before checking, then clears a value that fails the check and refreshes the
		// button state through OnInputChange.
		yield return new WaitForSeconds(0.17f);
		if (!BCF_OutGame_Utility.IsCheckStr(m_input.value))
		{
			m_input.value = string.Empty; // 勝手に全角から半角に変換されるから
		}
		OnInputChange();
	}
	
	/// <summary>
	/// 決定ボタン
	/// </summary>
	private void OnInputSubmit()
	{
		// 通信中に処理すると危ないと思うから
		if (this.m_connecting == true) { return; }

		string userName = this.m_input.value;
		// An empty name does nothing, and a name that fails IsCheckStr is cleared without sending
		// any request.
		if (userName.Length > 0)
		{
			// 半角だと弾く
			if (!BCF_OutGame_Utility.IsCheckStr(userName))
			{
				m_input.value = string.Empty;
				return;
			}
			
			// m_connecting and the disabled global input hold until the complete or error handler
			// resets them, so repeated presses send one request.
			this.m_connecting = true;

			BCR_NetworkInterface.RequestUserRegist(userName, OnNetwork_RegistNameComplete, OnNetwork_RegistNameError);
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
		}
	}

	/// <summary>
	/// 登録した結果　成功
	/// </summary>
	/// <param name="_res"></param>
	void OnNetwork_RegistNameComplete(ResponseParamBase _res)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		BCR_PopupManager.Instance.Close();

		List<BCR_UserData_Armour> armours = BCR_UserData.Instance.Armour().GetArmours();
		List<BCR_UserData_Loadout> loadouts = BCR_UserData.Instance.Loadout().GetLoadouts();

		// Every armour ID goes into both armour records, and every loadout ID and the character ID
		// into theirs, so local save holds what the account has at registration.
		for (int i = 0; i < armours.Count; ++i)
		{
			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddArmour(armours[i].GetID());
			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddArmourGacha(armours[i].GetID());
		}
		for (int i = 0; i < loadouts.Count; ++i)
		{
			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddLoadout(loadouts[i].GetID());
		}

		int marshalID = BCR_UserData.Instance.Character().GetID();

		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddReleaseMarshaling(marshalID);


		BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.NameRegist, false);

		//	@coding 特別な処理がないので必要ないかもしれませんが
		//	それでも他から呼ばれている処理と統一したタイミングで生成・解放されたほうが軸がブレずにいいので
		BCR_PopupManager.Instance.OpenWindow0012(m_input.value, OnWindowSignup);

		this.m_connecting = false;

		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.BCF_FoxLTV6444();
	}


	/// <summary>
	/// 登録した結果　失敗した時
	/// </summary>
	/// <param name="code"></param>
	void OnNetwork_RegistNameError(int code)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		this.m_connecting = false;

		// Only these two codes show the inline error; any other failure just unlocks input and
		// leaves the field as it is.
		if( code == 120123 || code == 120122 )
		{
			m_label_input_error.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// ポップアップを消した時のイベント
	/// </summary>
	void OnWindowSignup()
	{
		BCR_PopupManager.Instance.Close();
		
		
		// Delegates added through Setup run only after the follow-up window is closed.
		EventDelegate.Execute( this.m_end_delegate );
	}
	
	#endregion
	
}
