/*
 * Shows one bonus icon panel that animates in, stays for a given time, animates out and then
 * deactivates itself. Awake creates the icon from a prefab under this object and drives that
 * copy's animation. One Play overload starts immediately and can hand in a score display that is
 * applied when the stay ends. The other overloads wait through a delay first, and a clear bonus is
 * mapped to an icon through a table. Callers poll IsEnd and CanCancel, and Initialize stops the
 * animation and hides the panel.
 */
using UnityEngine;

public class BCR_TPS_UIPlayBonusNotice : MonoBehaviour
{
	private enum State
	{
		Idle,
		Delay,
		In,
		Stay,
		Out,
	}
	
	public BCR_TPS_UIBonusIcon	m_bonusIconAsset = null;
	
	private State				m_state	= State.Idle;
	private float				m_displayTimer = 0.0f;
	private float				m_delayTimer = 0.0f;
	private BCR_TPS_UIBonusIcon		m_bonusIcon = null;
	private BCR_TPS_Animation	m_animation = null;
	private BCR_TPS_UIBonusScore	m_bonusScoreDisplay = null;
	
	private void Awake()
	{
		// The copy is parented here with an identity local transform, so it sits at the panel's
		// origin. The notice controls this instance, not the prefab asset.
		GameObject iconObject = Instantiate( m_bonusIconAsset.gameObject ) as GameObject;
		iconObject.transform.parent = transform;
		iconObject.transform.localPosition = Vector3.zero;
		iconObject.transform.localRotation = Quaternion.identity;
		iconObject.transform.localScale = Vector3.one;
		m_bonusIcon = iconObject.GetComponent<BCR_TPS_UIBonusIcon>();
		m_animation	= iconObject.GetComponent<BCR_TPS_Animation>();
		m_state = State.Idle;
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		switch( m_state )
		{
		case State.Delay:
			// The delay counts down in real time. For example, with a 0.5 s delay the icon starts
			// its In animation on the first frame the timer reaches zero or below.
			m_delayTimer -= BCR_TPS_Time.GetRealDeltaTime();
			if( m_delayTimer <= 0.0f )
			{
				In();
			}
			break;
		case State.In:
			if( m_animation.isPlaying == false )
			{
				m_state = State.Stay;
			}
			break;
		case State.Stay:
			m_displayTimer -= BCR_TPS_Time.GetRealDeltaTime();
			if( m_displayTimer <= 0.0f )
			{
				// The score display is applied once, just before the Out animation starts. The
				// delayed Play overloads clear it, so only the immediate overload ever sets one.
				if( m_bonusScoreDisplay != null )
				{
					m_bonusScoreDisplay.Apply();
				}
				m_animation.Play( "anim_UI_KillPanel_Out" );
				m_state = State.Out;
			}
			break;
		case State.Out:
			if( m_animation.isPlaying == false )
			{
				// Deactivation and Idle together make IsEnd return true.
				gameObject.SetActive( false );
				m_state = State.Idle;
			}
			break;
		}
	}
	
	public void Play( BCR_TPS_UIBonusIcon.BonusType a_iconType, float a_displayTime, BCR_TPS_UIBonusScore a_bonusScoreDisplay )
	{
		gameObject.SetActive( true );
		m_bonusIcon.SetBonusType( a_iconType );
		m_displayTimer = a_displayTime;
		m_bonusScoreDisplay = a_bonusScoreDisplay;
		if( m_bonusScoreDisplay != null )
		{
			Transform panelTransform = GetComponent<Transform>();
			// The score display is given this panel's transform with a zero offset.
			m_bonusScoreDisplay.SetParent( panelTransform, Vector3.zero, false );
		}
		In();
	}
	
	/// <summary>
	/// Indexed by the integer value of a BCR_TPS_ClearBonus, so the entries must follow that enum's
	/// order. An index outside the 14 entries throws IndexOutOfRangeException.
	/// </summary>
	private static readonly BCR_TPS_UIBonusIcon.BonusType[] ClearBonusToIconType = new BCR_TPS_UIBonusIcon.BonusType[] {
		BCR_TPS_UIBonusIcon.BonusType.HandGunMaster,
		BCR_TPS_UIBonusIcon.BonusType.AssaultRifleMaster,
		BCR_TPS_UIBonusIcon.BonusType.MachineGunMaster,
		BCR_TPS_UIBonusIcon.BonusType.SubMachineGunMaster,
		BCR_TPS_UIBonusIcon.BonusType.SniperRifleMaster,
		BCR_TPS_UIBonusIcon.BonusType.ShotGunMaster,
		BCR_TPS_UIBonusIcon.BonusType.RocketLauncherMaster,
		BCR_TPS_UIBonusIcon.BonusType.GrenadeMaster,
		BCR_TPS_UIBonusIcon.BonusType.NoDamageClear,
		BCR_TPS_UIBonusIcon.BonusType.SkullFullComplete,
		BCR_TPS_UIBonusIcon.BonusType.DemolitionMan,
		BCR_TPS_UIBonusIcon.BonusType.Terminator,
		BCR_TPS_UIBonusIcon.BonusType.ComboMaster,
		BCR_TPS_UIBonusIcon.BonusType.Assassin,
	};

	public void Play( BCR_TPS_ClearBonus a_clearBonus, float a_displayTime, float a_delay )
	{
		Play( ClearBonusToIconType[(int)a_clearBonus], a_displayTime, a_delay );
	}
	
	public void Play( BCR_TPS_UIBonusIcon.BonusType a_iconType, float a_displayTime, float a_delay )
	{
		gameObject.SetActive( true );
		m_bonusIcon.SetBonusType( a_iconType );
		// The icon stays hidden through the delay, and In shows it again.
		m_bonusIcon.gameObject.SetActive( false );
		m_displayTimer = a_displayTime;
		m_delayTimer = a_delay;
		m_bonusScoreDisplay = null;
		m_state = State.Delay;
	}
	
	private void In()
	{
		m_bonusIcon.gameObject.SetActive( true );
		m_animation.Play( "anim_UI_KillPanel_In" );
		BCR_TPS_Audio.Instance.Play( "sys_get01" );
		m_state = State.In;
	}
	
	public bool IsEnd()
	{
		return m_state == State.Idle;
	}
	
	public bool CanCancel()
	{
		// Returns true in Idle, Delay and Out, and false only while the icon is animating in or
		// staying.
		return ( ( m_state != State.In ) && ( m_state != State.Stay ) );
	}
	
	public void	Initialize()
	{
		m_state = State.Idle;
		m_animation.Stop();
		// This forces Idle without running the Out animation or applying any score display.
		gameObject.SetActive( false );
	}
}
