/*
 * Shows a popup with two input boxes, an ID and a password, and sends both to the server to carry
 * data over. Setup builds the boxes, the error label and the buttons, then stores the two
 * callbacks. Each edit re-reads both fields and enables the submit button only when both are
 * non-empty. Submitting calls RequestUserInheritanceExe. On success another window opens whose
 * callback closes every popup and runs the stored close and go-to-top actions; on failure the
 * popup either shows its error label or opens a window that closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX.Network;
using OBMEREX.Network.Task;
using LitJson;

public class BCR_Popup_DataUpdate : BCR_PopupController
{
	[SerializeField]
	private GameObject				m_textbox_prefab;
	[SerializeField]
	private GameObject[]			m_textbox;
	
	private System.Action			m_close;
	private System.Action			m_go_top;
	
	private GameObject				m_error;

	/// <summary>
	/// Index 0 is the ID field and index 1 the password field, the order OnInputChange reads them
	/// in; the array has room for two boxes.
	/// </summary>
	private UIInput[]				m_input_obj;
	
	readonly int					INPUT_MAX		= 12;
	
	private string					m_inheritance_id;
	private string					m_inheritance_pass;
	
	/// <summary>
	/// True only while both fields are non-empty; UpdateSetButton copies it into the submit
	/// button's enabled flag and dimming.
	/// </summary>
	private bool					m_update_enable;
	
	/// <summary>
	/// Original alpha of each widget under button slot 2, captured in Setup; only its count is used
	/// later, to bound the dimming loop.
	/// </summary>
	private List<float> 			m_button2_alpha = new List<float>();
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void Setup(int in_id,System.Action in_close,System.Action in_go_top)
	{
		m_input_obj = new UIInput[2];
		
        // Both delegates target OnInputChange by name, so typing and submitting each re-check the
        // fields; renaming that method breaks the binding without a compile error.
        EventDelegate change = new EventDelegate(this, "OnInputChange");
        EventDelegate eventter = new EventDelegate(this, "OnInputChange");
		
		//入力オブジェクト用プレハブ生成
		GameObject instance = null;
        for (int i = 0; i < m_textbox.Length; ++i)
        {
			instance = (GameObject)GameObject.Instantiate(m_textbox_prefab);
			instance.transform.parent = m_textbox[i].transform;
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale = Vector3.one;
			
			m_input_obj[i] = instance.GetComponent<UIInput>();
			m_input_obj[i].onChange.Add(change);
			m_input_obj[i].onSubmit.Add(eventter);
			m_input_obj[i].characterLimit = INPUT_MAX;
			m_input_obj[i].defaultText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0004_Input");
			m_input_obj[i].keyboardType = UIInput.KeyboardType.EmailAddress;
		}
		
		//エラー文言用
		if(instance != null)
		{
			// The error label comes from the last box created, so it is the one inside that box.
			m_error = instance.transform.Find("BCR_Label_error").gameObject;	
		}
		
		// The label is switched on just long enough to set its text from the message sheet, then
		// hidden until an error code asks for it.
		m_error.SetActive(true);
		
		var text = m_error.GetComponent<OBMEREX_UILabel>();
		
		text.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TextBoxError5");
		
		m_error.SetActive(false);
		
		string button3Text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_5014_Button3");
		
		// Slot 0 closes, slot 1 is left empty and slot 2 submits; UpdateSetButton and DataUpdate
		// address slot 2 directly, so this order must hold.
		List<BCR_PopupButtonParam>	params_dialog = new List<BCR_PopupButtonParam>()
		{
			new BCR_PopupButtonParam{ onClick = OnCloseButton, text = string.Empty},
			null,
			new BCR_PopupButtonParam{ onClick = DataUpdate, text = button3Text}
		};
		
		SetupButton(params_dialog);
		
		m_update_enable = false;
		
		UIWidget[] widgets = m_buttons[2].buttonInstance.gameObject.GetComponentsInChildren<UIWidget>(true);
		
		for (int i = 0; i < widgets.Length; ++i) {
			m_button2_alpha.Add(widgets[i].alpha);
		}
		
		// Runs after the alphas are captured, so the button starts disabled and dimmed.
		UpdateSetButton();
		
		// The callbacks are stored last, so OnCloseButton and GoTop need Setup to have finished
		// first.
		m_close = in_close;
		m_go_top = in_go_top;
	}
	
	//////////////////
	// 入力処理
	void OnInputChange()
	{
		m_inheritance_id 	= m_input_obj[0].value;
		m_inheritance_pass 	= m_input_obj[1].value;
		
		int id_len = m_inheritance_id.Length;
		int pass_len = m_inheritance_pass.Length;
		// For example, ID "abc" with an empty password gives lengths 3 and 0, so the button stays
		// disabled.
		if(id_len > 0 && pass_len > 0)
		{
			m_update_enable = true;
		}
		else
		{
			m_update_enable = false;
		}
		
		UpdateSetButton();
	}

	/**
	* @param str	半角か全角かを判定する文字列
	* @return true : 半角のみ  false : 全角文字 が含まれている
	*/
	bool IsOneByteChar(string str)
	{
		// Shift_JISに変換できる文字なら半角とみなす
		// 全角文字を含む場合は、1 バイト半角文字と 2 バイト全角文字とが混在したバイト数になる。
		byte[] bytes = System.Text.Encoding.GetEncoding(932).GetBytes(str);
		
		// Code page 932 writes single-byte characters as one byte and full-width ones as two, so
		// "ab" gives 2 bytes for 2 characters (true), while one ASCII letter plus one kana gives 3
		// bytes for 2 characters (false).
		if (bytes.Length == str.Length) {
			return true;
		} else { // 混在
			return false;
		}
	}
	
	void UpdateSetButton()
	{
		//連続してタップしないように
		m_buttons[2].buttonInstance.enabled = m_update_enable;
		
		UIWidget[] widgets = m_buttons[2].buttonInstance.gameObject.GetComponentsInChildren<UIWidget>(true);
		
		for (int i = 0; i < m_button2_alpha.Count; ++i) {
			// Enabled widgets get alpha 1 and disabled ones 60/255, about 0.24.
			widgets[i].alpha = (m_update_enable == true)?1:60f/255f;
		}
	}
	
	private void OnCloseButton()
	{
		m_close();
		
		BCR_PopupManager.Instance.Close();
	}
	
	private void DataUpdate()
	{
		// The enabled flag is the value UpdateSetButton copies from m_update_enable, so a submit
		// is ignored until both fields hold text.
		if(m_buttons[2].buttonInstance.enabled == false)
		{
			return;
		}
		
		//引き継ぎ実行
		BCR_NetworkInterface.RequestUserInheritanceExe(m_inheritance_id,m_inheritance_pass,NetworkPassSuccess,NetworkPassError);
	}
	
	private void GoTop()
	{
		// Every popup is closed before the close callback and then the go-to-top callback run, in
		// that order.
		BCR_PopupManager.Instance.CloseAll();
		
		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetReview(true);
		
		m_close();
		
		m_go_top();
	}
	
	//////
	
	//引き継ぎ成功
	private void NetworkPassSuccess(HttpConnection.ResponseParamBase _res)
	{
		BCR_PopupManager.Instance.OpenWindow5022(GoTop);
	}
	
	//引き継ぎ失敗
	private void NetworkPassError(int _error)
	{
		//まだサーバーの通信中なら
		if(BCR_NetworkInterface.IsBusy())
		{
			//キャンセル
			BCR_NetworkInterface.CancelAllDelete();
		}

		// Codes 300060 and 300070 reveal the inline error label, 307010 opens window 5015 with
		// OnCloseButton as its callback, and any other code leaves the popup as it is.
		switch(_error)
		{
			case 300060:
			case 300070:
			{
				m_error.SetActive(true);	
				break;
			}
			
			case 307010:
			{
				BCR_PopupManager.Instance.OpenWindow5015(OnCloseButton);
				break;
			}
		}
	}
}
