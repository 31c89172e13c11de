using UnityEngine;

/// <summary>
/// アニメーション再生. Plays the clips of the Animation on this object forward or in reverse; with
/// m_realTimePlaying the clip is advanced by real time, so it also plays while game time is
/// stopped (popups, pause screen).
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_Animation")]
public class BCR_TPS_Animation : MonoBehaviour
{
	public bool				m_realTimePlaying	= false;

	private Animation		m_animation;
	private AnimationState	m_realTimeState;		// the clip advanced by Update while real-time playing
	private float			m_realTimeSpeed;		// 1 forward, -1 reverse
	private float			m_realTime;				// its time in the clip
	private float			m_lastRealTime;
	private string			m_queuedName;

	public bool isPlaying
	{
		get
		{
			if( m_realTimeState != null || m_queuedName != null )
			{
				return true;
			}
			Animation anim = GetAnimation();
			return anim != null && anim.isPlaying;
		}
	}

	/// <summary>
	/// Plays the default clip.
	/// </summary>
	public void Play()
	{
		Animation anim = GetAnimation();
		if( anim != null && anim.clip != null )
		{
			Play( anim.clip.name, 1.0f );
		}
	}

	public void Play( string a_name )
	{
		Play( a_name, 1.0f );
	}

	public void PlayReverse( string a_name )
	{
		Play( a_name, -1.0f );
	}

	/// <summary>
	/// Plays the clip when the one playing now has ended.
	/// </summary>
	public void PlayQueued( string a_name )
	{
		if( isPlaying )
		{
			m_queuedName = a_name;
		}
		else
		{
			Play( a_name, 1.0f );
		}
	}

	/// <summary>
	/// Applies the pose of the clip at a normalized time (0 start, 1 end) without playing it.
	/// </summary>
	public void Sample( string a_name, float a_normalizedTime )
	{
		Animation anim = GetAnimation();
		AnimationState state = ( anim != null ) ? anim[a_name] : null;
		if( state == null )
		{
			return;
		}
		state.enabled			= true;
		state.weight			= 1.0f;
		state.normalizedTime	= a_normalizedTime;
		anim.Sample();
		state.enabled			= false;
	}

	public void Stop()
	{
		m_realTimeState	= null;
		m_queuedName	= null;
		Animation anim = GetAnimation();
		if( anim != null )
		{
			anim.Stop();
		}
	}

	private void Play( string a_name, float a_speed )
	{
		m_realTimeState	= null;
		m_queuedName	= null;
		Animation anim = GetAnimation();
		AnimationState state = ( anim != null ) ? anim[a_name] : null;
		if( state == null )
		{
			return;
		}
		anim.Stop();
		state.time = ( a_speed < 0.0f ) ? state.length : 0.0f;
		anim.Play( a_name );
		if( m_realTimePlaying )
		{
			// The engine does not advance it; Update does, by real time.
			state.speed		= 0.0f;
			m_realTimeState	= state;
			m_realTimeSpeed	= a_speed;
			m_realTime		= state.time;
			m_lastRealTime	= Time.realtimeSinceStartup;
			anim.Sample();
		}
		else
		{
			state.speed = a_speed;
		}
	}

	private Animation GetAnimation()
	{
		if( m_animation == null )
		{
			m_animation = GetComponent<Animation>();
		}
		return m_animation;
	}

	private void Update()
	{
		if( m_realTimeState != null )
		{
			float now = Time.realtimeSinceStartup;
			AnimationState state = m_realTimeState;
			m_realTime += ( now - m_lastRealTime ) * m_realTimeSpeed;
			m_lastRealTime = now;

			bool end = ( m_realTimeSpeed < 0.0f ) ? ( m_realTime <= 0.0f ) : ( m_realTime >= state.length );
			state.enabled	= true;
			state.time		= Mathf.Clamp( m_realTime, 0.0f, state.length );
			m_animation.Sample();
			if( end )
			{
				m_animation.Stop();
				m_realTimeState = null;
			}
		}

		if( m_queuedName != null && m_realTimeState == null && !m_animation.isPlaying )
		{
			string name = m_queuedName;
			Play( name, 1.0f );
		}
	}
}
