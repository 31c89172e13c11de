/*
 * An effect that wraps the ParticleSystem on its object and counts as playing while the system
 * plays. OnPlay clears old particles, advances the simulation by 0.005 seconds and then plays;
 * OnStop stops and clears.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/Effect/TPS_Effect_ParticleSystem")]
[RequireComponent(typeof(ParticleSystem))]
public class BCR_TPS_Effect_ParticleSystem : BCR_TPS_Effect {
	private ParticleSystem	m_particle;
	
	protected override void OnAwake()
	{
		m_particle = this.GetComponent<ParticleSystem>();
		// Stopped and cleared at setup, so nothing shows before the first Play.
		m_particle.Stop();
		m_particle.Clear();
		m_particle.playOnAwake = m_playOnAwake;
	}
	protected override void OnStart()
	{
	}
	protected override void OnUpdate()
	{
	}
	protected override void OnPlay()
	{
		m_particle.Clear();
		m_particle.Simulate(0.005f);
		m_particle.Play();
	}
	protected override void OnStop()
	{
		m_particle.Stop();
		m_particle.Clear();
	}
	protected override bool IsSelfPlaying()
	{
		return m_particle.isPlaying;
	}
}
