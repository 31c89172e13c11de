using UnityEngine;

/// <summary>
/// Moves the value of the slider on this object from one fraction to another over the tween's
/// duration.
/// </summary>
[RequireComponent(typeof(UISlider))]
public class BCR_UITweenSlider : UITweener
{
	public float from;
	public float to;

	private UISlider m_slider;

	public float value
	{
		get { return (GetSlider() != null) ? m_slider.value : 0f; }
		set
		{
			if (GetSlider() != null)
			{
				m_slider.value = value;
			}
		}
	}

	private UISlider GetSlider()
	{
		if (m_slider == null)
		{
			m_slider = GetComponent<UISlider>();
		}
		return m_slider;
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}
}
