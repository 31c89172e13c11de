using UnityEngine;

/// <summary>
/// Black button of a large window, with a badge showing how many new things wait behind it, e.g.
/// the unread titles behind the profile's title button.
/// </summary>
[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIWindowBlackButton : MonoBehaviour
{
	[SerializeField]
	private GameObject m_newObj;

	[SerializeField]
	private OBMEREX_UILabel m_numLabel;

	private BCR_UIButton m_button;

	/// <summary>
	/// The lookup is lazy, so callers can use the button before Start has run.
	/// </summary>
	public BCR_UIButton GetButton()
	{
		if (m_button == null)
		{
			m_button = GetComponent<BCR_UIButton>();
		}
		return m_button;
	}

	/// <summary>
	/// A count of 0 or less hides the badge.
	/// </summary>
	public void Setup(int _num)
	{
		if (m_newObj != null)
		{
			m_newObj.SetActive(_num > 0);
		}
		if (m_numLabel != null)
		{
			m_numLabel.text = _num.ToString();
		}
	}
}
