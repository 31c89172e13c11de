/*
 * Shows one user's status panel above a message text. Setup builds the panel from a prefab placed
 * under m_UserStatusTrans, and OnButtonSwitchView toggles it between Comment and Burst views, so
 * Setup has to run before any switch.
 */
using UnityEngine;

public class BCR_Popup_FriendAgree : BCR_PopupController {
	[SerializeField]
	private GameObject m_UserStatusPrefab = null;
	[SerializeField]
	private Transform m_UserStatusTrans = null;
	[SerializeField]
	private OBMEREX_UILabel m_LabelBody = null;

	private BCR_UIPanelUserStatusButton m_UserStatus = null;
	/// <summary>
	/// Starts at Comment, so the first switch shows Burst.
	/// </summary>
	private BCR_UIPanelUserStatusButton.View m_view = BCR_UIPanelUserStatusButton.View.Comment;

	public void Setup( BCR.Network.Task.SupportUser _supportUser, string body ) {
		GameObject userstatus_obj = Instantiate( m_UserStatusPrefab ) as GameObject;
		OBMEREX_Utility_Function.SetLayerInChildren( userstatus_obj, m_UserStatusTrans.gameObject.layer );
		userstatus_obj.transform.parent = m_UserStatusTrans;
		userstatus_obj.transform.localScale = Vector3.one;
		userstatus_obj.transform.localPosition = Vector3.zero;

		// Kept so OnButtonSwitchView can reach the panel; it stays null until Setup runs.
		m_UserStatus = userstatus_obj.GetComponent<BCR_UIPanelUserStatusButton>();
		m_UserStatus.SetupSendAndAgree( _supportUser );

		m_LabelBody.text = body;
	}

	private void Start() {
	}

	public void OnButtonSwitchView() {
		if( m_view == BCR_UIPanelUserStatusButton.View.Comment ) {
			m_view = BCR_UIPanelUserStatusButton.View.Burst;
		} else if( m_view == BCR_UIPanelUserStatusButton.View.Burst ) {
			m_view = BCR_UIPanelUserStatusButton.View.Comment;
		}
		m_UserStatus.SwitchView( m_view );
	}
}
