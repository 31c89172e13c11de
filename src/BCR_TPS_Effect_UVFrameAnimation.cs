/*
 * An effect that forwards play and stop to the OBMEREX_UVFrameAnimation required on its object and
 * counts as playing for as long as that component's IsPlaying returns true. Once it returns false,
 * the base class stops the effect and deactivates the object on its next Update.
 */
using UnityEngine;

[RequireComponent(typeof(OBMEREX_UVFrameAnimation))]
[AddComponentMenu("BCR/TPS/Effect/TPS_Effect_Animation")]
public class BCR_TPS_Effect_UVFrameAnimation : BCR_TPS_Effect {
	//-------------------------------------------------------------------------
	// private variable
	//-------------------------------------------------------------------------
	private OBMEREX_UVFrameAnimation	m_animation;
	
	//-------------------------------------------------------------------------
	// BCR_TPS_Effectの再生制御関数
	//-------------------------------------------------------------------------
	protected override void OnAwake()
	{
		m_animation = this.GetComponent<OBMEREX_UVFrameAnimation>();
	}
	protected override void OnStart()
	{
	}
	protected override void OnUpdate()
	{
	}
	protected override void OnPlay()
	{
		m_animation.Play();
	}
	protected override void OnStop()
	{
		m_animation.Stop();
	}
	protected override bool IsSelfPlaying()
	{
		bool	isPlaying = m_animation.IsPlaying();
		return isPlaying;
	}
}
