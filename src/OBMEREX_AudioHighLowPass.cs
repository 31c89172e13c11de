/*
 * Drives a timed cutoff sweep on a Unity AudioLowPassFilter or AudioHighPassFilter component.
 * LowpassFilter or HighpassFilter stores the component, records which kind is active and schedules
 * the fade-in through the base class's SetTime. End schedules the fade-out. Update, called each
 * frame, moves through the LowPass states back to None and lerps the cutoff between 22000 Hz and
 * the target. All timing reads Time.realtimeSinceStartup against the base in, out and end times,
 * so time scale has no effect.
 */
using UnityEngine;

public class OBMEREX_AudioHighLowPass : OBMEREX_AudioFilter
{
	public class Parameter
	{
		public float cutoffFrequency;

		public float lowpassResonanceQ;

		public float inDuration;

		public float outDuration;

		public Parameter()
		{
			this.cutoffFrequency = 5000f;
			this.lowpassResonanceQ = 1f;
			this.inDuration = 0f;
			this.outDuration = 0f;
		}

		public Parameter(float _cutoffFrequency, float _lowpassResonanceQ, float _inDuration, float _outDuration)
		{
			this.cutoffFrequency = _cutoffFrequency;
			this.lowpassResonanceQ = _lowpassResonanceQ;
			this.inDuration = _inDuration;
			this.outDuration = _outDuration;
		}

		/// <summary>
		/// With a null filter, cutoff and Q stay at the float default 0, not the 5000 and 1 of the
		/// parameterless constructor.
		/// </summary>
		public Parameter(AudioLowPassFilter _filter, float _inDuration, float _outDuration)
		{
			if (_filter != null)
			{
				this.cutoffFrequency = _filter.cutoffFrequency;
				this.lowpassResonanceQ = _filter.lowpassResonaceQ;
			}
			this.inDuration = _inDuration;
			this.outDuration = _outDuration;
		}
	}

	public enum Filter
	{
		Low,
		High
	}

	public enum State
	{
		None,
		LowPassIn,
		LowPass,
		LowPassOut,
		HighPassIn,
		HighPass,
		HighPassOut
	}

	/// <summary>
	/// This is the fully open cutoff. Sweeps start and finish here, and GetFrequency falls back to
	/// it.
	/// </summary>
	public const float CutoffRequencyDafult = 22000f;

	/// <summary>
	/// Target cutoff that the sweep reaches and holds during LowPass.
	/// </summary>
	public float cutoffFrequency;

	/// <summary>
	/// Selects which component SetFrequency, GetFrequency, EnableFilter and DisableFilter touch.
	/// </summary>
	private OBMEREX_AudioHighLowPass.Filter m_filter;

	private float m_frequency;

	private OBMEREX_AudioHighLowPass.State m_state;

	private AudioLowPassFilter lowpassFilter;

	private AudioHighPassFilter highpassFilter;

	public OBMEREX_AudioHighLowPass(float _cutoffFrequency, float _inDuration, float _outDuration) : base(_inDuration, _outDuration)
	{
		this.cutoffFrequency = _cutoffFrequency;
	}

	public AudioLowPassFilter GetLowpassFilter()
	{
		return this.lowpassFilter;
	}

	public AudioHighPassFilter GetHighpassFilter()
	{
		return this.highpassFilter;
	}

	public OBMEREX_AudioHighLowPass.State GetState()
	{
		return this.m_state;
	}

	public bool IsLowpass()
	{
		return this.m_state == OBMEREX_AudioHighLowPass.State.LowPassIn || this.m_state == OBMEREX_AudioHighLowPass.State.LowPass || this.m_state == OBMEREX_AudioHighLowPass.State.LowPassOut;
	}

	public bool IsHighpass()
	{
		return this.m_state == OBMEREX_AudioHighLowPass.State.HighPassIn || this.m_state == OBMEREX_AudioHighLowPass.State.HighPass || this.m_state == OBMEREX_AudioHighLowPass.State.HighPassOut;
	}

	/// <summary>
	/// Neither component is null-checked here, so LowpassFilter or HighpassFilter must have
	/// assigned the selected one before Update runs.
	/// </summary>
	public void SetFrequency(float _frequency)
	{
		this.m_frequency = _frequency;
		if (this.m_filter != OBMEREX_AudioHighLowPass.Filter.Low)
		{
			if (this.m_filter == OBMEREX_AudioHighLowPass.Filter.High)
			{
				this.highpassFilter.cutoffFrequency = this.m_frequency;
			}
		}
		else
		{
			this.lowpassFilter.cutoffFrequency = this.m_frequency;
		}
	}

	/// <summary>
	/// Returns 22000 when the selected component is missing or disabled, for example after
	/// LowPassOut completes and DisableFilter runs.
	/// </summary>
	public float GetFrequency()
	{
		if (this.m_filter == OBMEREX_AudioHighLowPass.Filter.Low && this.lowpassFilter != null && this.lowpassFilter.enabled)
		{
			return this.lowpassFilter.cutoffFrequency;
		}
		if (this.m_filter == OBMEREX_AudioHighLowPass.Filter.High && this.highpassFilter != null && this.highpassFilter.enabled)
		{
			float cutoffFrequency = this.m_frequency;
			this.highpassFilter.cutoffFrequency = cutoffFrequency;
			return cutoffFrequency;
		}
		return 22000f;
	}

	public AudioLowPassFilter LowpassFilter(AudioLowPassFilter _filter, float _cutoffFrequency, float _inDuaration, float _outDuaration)
	{
		this.lowpassFilter = _filter;
		this._FilterBegin(OBMEREX_AudioHighLowPass.Filter.Low, _cutoffFrequency, _inDuaration, _outDuaration);
		this.m_state = OBMEREX_AudioHighLowPass.State.LowPassIn;
		return this.lowpassFilter;
	}

	public AudioHighPassFilter HighpassFilter(AudioHighPassFilter _filter, float _cutoffFrequency, float _inDuaration, float _outDuaration)
	{
		this.highpassFilter = _filter;
		this._FilterBegin(OBMEREX_AudioHighLowPass.Filter.High, _cutoffFrequency, _inDuaration, _outDuaration);
		this.m_state = OBMEREX_AudioHighLowPass.State.LowPassIn;
		return this.highpassFilter;
	}

	public override void End()
	{
		// Only a fade-in or hold can be ended, so calling End again during the fade-out does not
		// restart it.
		if (this.m_state == OBMEREX_AudioHighLowPass.State.LowPassIn || this.m_state == OBMEREX_AudioHighLowPass.State.LowPass)
		{
			// A positive out time is what lets Update leave the LowPass hold.
			base.outTime = Time.realtimeSinceStartup;
			base.endTime = base.outTime + base.outDuration;
		}
	}

	public override void DisableFilter()
	{
		// Nothing is disabled while idle.
		if (this.GetState() == OBMEREX_AudioHighLowPass.State.None)
		{
			return;
		}
		if (this.m_filter == OBMEREX_AudioHighLowPass.Filter.Low)
		{
			if (this.lowpassFilter != null)
			{
				this.lowpassFilter.enabled = false;
			}
		}
		else if (this.m_filter == OBMEREX_AudioHighLowPass.Filter.High && this.highpassFilter != null)
		{
			this.highpassFilter.enabled = false;
		}
	}

	public override void EnableFilter()
	{
		if (this.m_filter == OBMEREX_AudioHighLowPass.Filter.Low)
		{
			if (this.lowpassFilter != null)
			{
				this.lowpassFilter.enabled = true;
			}
		}
		else if (this.m_filter == OBMEREX_AudioHighLowPass.Filter.High && this.highpassFilter != null)
		{
			this.highpassFilter.enabled = true;
		}
	}

	/// <summary>
	/// The in-time is computed from the new in-duration argument, so the new in-duration feeds the
	/// in-time.
	/// </summary>
	private void _FilterBegin(OBMEREX_AudioHighLowPass.Filter _filter, float _cutoffFrequency, float _inDuaration, float _outDuaration)
	{
		this.m_filter = _filter;
		this.cutoffFrequency = _cutoffFrequency;
		// The in time is the moment the fade-in finishes, inDuration seconds from now.
		this.SetTime(_inDuaration, _outDuaration, Time.realtimeSinceStartup + _inDuaration, -1f, -1f);
	}

	private void FilterForTime(OBMEREX_AudioHighLowPass.Filter _filter, float _cutoffFrequency, float _inDuaration, float _outDuaration, float _filterTime)
	{
		this.cutoffFrequency = _cutoffFrequency;
		this.SetTime(_inDuaration, _outDuaration, Time.realtimeSinceStartup + base.inDuration, base.inTime + _filterTime, base.outTime + base.outDuration);
	}

	public void Update(float _deltaTime)
	{
		// The _deltaTime argument is not used, and progress is measured against real time instead.
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		switch (this.m_state)
		{
		case OBMEREX_AudioHighLowPass.State.LowPassIn:
			if (realtimeSinceStartup <= this.GetInTime())
			{
				// The fraction runs from 1 down to 0 as the in time approaches. With a target of
				// 5000, an inDuration of 2 and 1 s remaining, t = 0.5 and the cutoff is 13500.
				float t = Mathf.Clamp01((this.GetInTime() - realtimeSinceStartup) / this.GetInDuration());
				float num = Mathf.Lerp(this.cutoffFrequency, 22000f, t);
				this.SetFrequency(num);
				return;
			}
			this.m_state = OBMEREX_AudioHighLowPass.State.LowPass;
			return;
		case OBMEREX_AudioHighLowPass.State.LowPass:
			this.SetFrequency(this.cutoffFrequency);
			// The out time must be positive and already reached before the fade-out starts.
			if (this.GetOutTime() > 0f && realtimeSinceStartup >= this.GetOutTime())
			{
				this.m_state = OBMEREX_AudioHighLowPass.State.LowPassOut;
				return;
			}
			break;
		case OBMEREX_AudioHighLowPass.State.LowPassOut:
			if (realtimeSinceStartup >= this.GetEndTime())
			{
				// The cutoff snaps to the target before the component is disabled and the state
				// returns to None.
				this.SetFrequency(this.cutoffFrequency);
				this.DisableFilter();
				this.m_state = OBMEREX_AudioHighLowPass.State.None;
				return;
			}
			if (realtimeSinceStartup >= this.GetOutTime())
			{
				// The fraction rises from 0 to 1 over the out duration. With a target of 5000, an
				// outDuration of 4 and 1 s elapsed, t = 0.25 and the cutoff is 9250.
				float t2 = Mathf.Clamp01((realtimeSinceStartup - this.GetOutTime()) / this.GetOutDuration());
				float num2 = Mathf.Lerp(this.cutoffFrequency, 22000f, t2);
				this.SetFrequency(num2);
				return;
			}
			break;
		default:
			return;
		}
	}
}
