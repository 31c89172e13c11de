using UnityEngine;

/// <summary>
/// Help message shown on a button under the overlay, e.g. on the status bar's menu and shop
/// buttons. The text is the UI message m_messageKey.
/// </summary>
public class BCR_OverlayMessage : MonoBehaviour
{
	[SerializeField]
	private OBMEREX_UILabel m_label;

	[SerializeField]
	private string m_messageKey;

	public void SetMessage()
	{
		if (m_label != null)
		{
			m_label.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, m_messageKey);
		}
	}
}
