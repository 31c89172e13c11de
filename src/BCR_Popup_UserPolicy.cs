/*
 * Shows the terms-of-use consent popup. Start fills the title and the disagree and agree buttons.
 * The details button fetches the terms text and opens it in another window, disagreeing opens a
 * warning, and agreeing stores consent locally and runs the delegates given to Setup. While
 * another window is open over this one, its buttons stay disabled; they are enabled again when
 * that window closes or the fetch fails.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;
using OBMEREX.Network.Task;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;

/// <summary>
/// ポップアップ[規約同意]
/// </summary>
public class BCR_Popup_UserPolicy : BCR_PopupController {

	#region Variables
	[SerializeField]
	private BCR_UIButton		m_button_policy;
	#endregion

	#region Private Variables
	
	private List<EventDelegate> m_end_delegate = new List<EventDelegate>();

	#endregion
	#region Public Methods

	private void Start()
	{
		BCR_ParamMessageManager messageMgr = BCR_ParamMessageManager.Instance;

		string button2 = messageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0016_Button2");
		string button3 = messageMgr.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0016_Button3");

		List<BCR_PopupButtonParam> args = new List<BCR_PopupButtonParam>();
		// Slot 0 stays empty; SetEnableButton relies on disagree and agree sitting at indices 1
		// and 2.
		args.Add(null);
		args.Add(new BCR_PopupButtonParam() { onClick = OnButtonWindowUserPolicyNG, text = button2 });
		args.Add(new BCR_PopupButtonParam() { onClick = OnButtonWindowUserPolicyOK, text = button3 });
		
		base.SetupButton(args);

		string title = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_UserPolicy");
		base.SetupTitle(title);
	}
	
	/// <summary>
	/// パラメータ設定
	/// </summary>
	/// <param name="_onEnd"></param>
	public void Setup(EventDelegate _onEnd)
	{
		// Delegates accumulate: each Setup call adds one, and FinishEvent runs them all.
		this.m_end_delegate.Add(_onEnd);
	}
	
	#endregion

	#region Private Methods

	/// <summary>
	/// ボタンの有効無効切り替え
	/// </summary>
	/// <param name="flag">Flag.</param>
	private void SetEnableButton( bool flag )
	{
		this.m_buttons[1].buttonInstance.enabled = flag;
		this.m_buttons[2].buttonInstance.enabled = flag;
		this.m_button_policy.enabled = flag;
	}

	/// <summary>
	/// 「詳細を見る」ボタン
	/// </summary>
	public void OnButton_Open()
	{
		this.SetEnableButton(false);

		// The buttons stay disabled until the request fails or the opened terms window is closed.
		BCR_NetworkInterface.RequestRootText(1, OnNetwork_TextUserPolicyComplete, OnNetwork_TextUserPolicyError);
	}

	/// <summary>
	/// 利用規約を見るために通信終わった結果です
	/// </summary>
	/// <param name="_res"></param>
	private void OnNetwork_TextUserPolicyComplete(ResponseParamBase _res)
	{
		// The generic response is cast to the root-text response so its msg text can be read.
		var response = (TaskRootText.HttpResponseParam)_res;

		BCR_PopupManager.Instance.OpenWindow0013(response.msg, OnClosePolicy);
		this.SetEnableButton(false);
	}

	/// <summary>
	/// 利用規約を見るための失敗通信結果
	/// </summary>
	/// <param name="code"></param>
	private void OnNetwork_TextUserPolicyError(int code)
	{
		Debug.Log("OnNetwork_TextUserPolicyError = " + code);
		this.SetEnableButton(true);
	}

	/// <summary>
	/// 利用規約を閉じる
	/// </summary>
	void OnClosePolicy()
	{
		BCR_PopupManager.Instance.Close();
		this.SetEnableButton(true);
	}

	/// <summary>
	/// 「同意しない」ボタン
	/// </summary>
	void OnButtonWindowUserPolicyNG()
	{
		this.SetEnableButton(false);
		// The warning's close handler enables the buttons again, which returns the user to this
		// choice.
		BCR_PopupManager.Instance.OpenWindow0017(OnButtonWindowUserPolicyWarnning);
	}


	/// <summary>
	/// 利用規定認めない警告を閉じる
	/// </summary>
	void OnButtonWindowUserPolicyWarnning()
	{
		BCR_PopupManager.Instance.Close();
		this.SetEnableButton(true);
	}

	/// <summary>
	/// 「同意する」ボタン
	/// </summary>
	void OnButtonWindowUserPolicyOK()
	{
		// Closes the popup on top, then records consent before the end delegates run.
		BCR_PopupManager.Instance.Close();
		

		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetAgreement(true);

		FinishEvent();
	}

	/// <summary>
	/// 呼び出し側で設定された終わるジャンプ先を実行
	/// </summary>
	private void FinishEvent()
	{
		EventDelegate.Execute(this.m_end_delegate);
	}

	#endregion
}
