using UnityEngine;

/// <summary>
/// Counts the label on this object from one whole number to another over the tween's duration.
/// Without a message key the label shows the number grouped by thousands; with one, the UI message
/// is shown with the number in place of [VALUE1] and replace2String in place of [VALUE2].
/// </summary>
public class BCR_UITweenScore : UITweener
{
	public int from;
	public int to;

	/// <summary>
	/// Text put in place of [VALUE2], e.g. the experience needed for the next level.
	/// </summary>
	public string replace2String = string.Empty;

	[SerializeField]
	private string m_messageKey = string.Empty;

	private UILabel m_label;
	private int m_value;

	public int value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			if (m_label == null)
			{
				m_label = GetComponent<UILabel>();
			}
			if (m_label == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(m_messageKey))
			{
				m_label.text = m_value.ToStringBCR();
			}
			else
			{
				string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, m_messageKey);
				m_label.text = message.Replace("[VALUE1]", m_value.ToString()).Replace("[VALUE2]", replace2String);
			}
		}
	}

	/// <summary>
	/// The end values are set exactly, since a float step can miss a large whole number.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (factor >= 1f)
		{
			value = to;
		}
		else if (factor <= 0f)
		{
			value = from;
		}
		else
		{
			value = (int)(from + ((double)to - from) * factor);
		}
	}
}
