/// <summary>
/// 数値をTweenさせる
/// </summary>
public class BCR_TPS_TweenFloat
{
	public float value;

	private bool m_enabled;

	private float m_from;
	private float m_to;
	private float m_startTime;
	private float m_duration;

	private float m_progress;

	private BCR_TPS_Interpolation.Type m_interpolationType;

	public BCR_TPS_TweenFloat()
	{
		Stop();
	}

	public void Start(float a_to, float a_startTime, float a_duration, BCR_TPS_Interpolation.Type a_type)
	{
		m_enabled = true;
		// The tween starts from the current value, so one tween can carry on smoothly from where
		// another left off.
		m_from = value;
		m_to = a_to;
		m_startTime = a_startTime;
		m_duration = a_duration;

		m_interpolationType = a_type;
	}

	public void Stop()
	{
		m_enabled = false;
	}

	public void Update(float a_time)
	{
		if (m_enabled == false)
		{
			return;
		}

		// Progress is elapsed time divided by duration, clamped to 0..1: a start of 2, a duration
		// of 4 and a time of 3 give 0.25.
		m_progress = UnityEngine.Mathf.Clamp01((a_time - m_startTime) / m_duration);

		if (m_progress < 1f)
		{
			value = BCR_TPS_Interpolation.Lerp(m_from, m_to, m_progress, m_interpolationType);
		}
		else
		{
			// At the end, value snaps exactly to the target and further updates do nothing.
			value = m_to;
			m_enabled = false;
		}
	}

	public bool IsEnable()
	{
		return m_enabled;
	}

	public float GetProgress()
	{
		return m_progress;
	}
}
