using UnityEngine;

/// <summary>
/// Moves the value of the scroll bar on this object from one fraction to another over the tween's
/// duration, which scrolls the view the bar is attached to.
/// </summary>
[RequireComponent(typeof(UIScrollBar))]
public class BCR_UITweenScrollBar : UITweener
{
	public float from;
	public float to = 1f;

	private UIScrollBar m_scrollBar;

	public float value
	{
		get { return (GetScrollBar() != null) ? m_scrollBar.value : 0f; }
		set
		{
			if (GetScrollBar() != null)
			{
				m_scrollBar.value = value;
			}
		}
	}

	private UIScrollBar GetScrollBar()
	{
		if (m_scrollBar == null)
		{
			m_scrollBar = GetComponent<UIScrollBar>();
		}
		return m_scrollBar;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}
}
