/*
 * An effect that plays the Animation component on its object and counts as playing while that
 * animation runs. OnAwake applies the play-on-awake setting to the Animation and stops it when the
 * setting is off. OnPlay rewinds before playing, so every play starts at the beginning, and
 * SetSpeed sets the default clip's speed after forwarding the speed to child effects.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
[AddComponentMenu("BCR/TPS/Effect/TPS_Effect_Animation")]
public class BCR_TPS_Effect_Animation : BCR_TPS_Effect {
	//-------------------------------------------------------------------------
	// private variable
	//-------------------------------------------------------------------------
	private Animation	m_animation;
	
	//-------------------------------------------------------------------------
	// BCR_TPS_Effectの再生制御関数
	//-------------------------------------------------------------------------
	protected override void OnAwake()
	{
		m_animation = this.GetComponent<Animation>();
		m_animation.playAutomatically = m_playOnAwake;
		if(!m_playOnAwake)
		{
			m_animation.Stop();
		}
	}
	protected override void OnStart()
	{
	}
	protected override void OnUpdate()
	{
	}
	protected override void OnPlay()
	{
		m_animation.Rewind();
		m_animation.Play();
	}
	protected override void OnStop()
	{
		m_animation.Stop();
	}
	protected override bool IsSelfPlaying()
	{
		return m_animation.isPlaying;
	}
	public override void SetSpeed(float a_speed)
	{
		base.SetSpeed(a_speed);
		// Without a default clip, only child effects receive the speed.
		if(m_animation.clip != null)
		{
			m_animation[m_animation.clip.name].speed = a_speed;
		}
	}
}
