/*
 * An effect driven by the Animation component on its object that fires muzzle flashes at every
 * locator on a fixed interval, during a window of the animation's timeline. OnAwake creates one
 * flash instance per locator, and OnPlay starts the animation with the first shot at m_startTime.
 * Each OnUpdate reads the clip's current time and, while it is below m_endTime, plays all flashes
 * once it reaches the next shot time, then advances that time by m_interval. The effect counts as
 * playing while the animation plays.
 */
using UnityEngine;

public class BCR_TPS_Effect_AirRaid : BCR_TPS_Effect {
	//-------------------------------------------------------------------------
	// private variable
	//-------------------------------------------------------------------------
	[SerializeField]
	private BCR_TPS_MuzzleFlash		m_muzzleFlashPrefab;
	[SerializeField]
	private Transform[]				m_muzzleLocatorList;
	[SerializeField]
	private float					m_startTime;
	[SerializeField]
	private float					m_endTime = 5.0f;
	[SerializeField]
	private float					m_interval = 0.5f;

	private BCR_TPS_MuzzleFlash[]	m_muzzleFlashList;
	private Animation				m_animation;
	private AnimationState			m_animationState;
	private float					m_nextShootTime;

	//-------------------------------------------------------------------------
	// BCR_TPS_Effectの再生制御関数
	//-------------------------------------------------------------------------
	protected override void OnPlay()
	{
		m_animation.Play();
		m_nextShootTime = m_startTime;
	}
	protected override void OnStop()
	{
		m_animation.Stop();
	}
	protected override bool IsSelfPlaying()
	{
		return m_animation.isPlaying;
	}

	protected override void OnAwake()
	{
		m_animation = this.GetComponent<Animation>();
		// The state of the default clip, whose time is read each update to schedule shots.
		m_animationState = m_animation[m_animation.clip.name];

		m_muzzleFlashList = new BCR_TPS_MuzzleFlash[m_muzzleLocatorList.Length];
		for(int i=0; i<m_muzzleFlashList.Length; i++)
		{
			GameObject	flashObject = UnityEngine.Object.Instantiate(m_muzzleFlashPrefab.gameObject) as GameObject;
			m_muzzleFlashList[i] = flashObject.GetComponent<BCR_TPS_MuzzleFlash>();
			// Each flash is bound to the locator at the same index, so the flash list and locator
			// list stay the same length.
			m_muzzleFlashList[i].Setup(m_muzzleLocatorList[i], 0);
		}

		// Without play-on-awake, the animation is stopped so it starts only when the effect is
		// played.
		m_animation.playAutomatically = m_playOnAwake;
		if(!m_playOnAwake)
		{
			m_animation.Stop();
		}
		
		base.OnAwake();
	}
	protected override void OnStart()
	{
		base.OnStart();
	}
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if(!this.IsPlaying()) return;
		float	time = m_animationState.time;
		if(time < m_endTime)
		{
			if(time >= m_nextShootTime)
			{
				for(int i=0; i<m_muzzleFlashList.Length; i++)
				{
					m_muzzleFlashList[i].Play();
				}
				// Shots follow the clip time, e.g. start 0, interval 0.5 and end 5 give volleys at
				// 0, 0.5, and so on up to 4.5, ten in all; after a long frame it fires at most one
				// volley per update while catching up.
				m_nextShootTime += m_interval;
			}
		}
	}
}
