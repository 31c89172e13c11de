/*
 * Runs the in-game pause menu. LoadAsset fills in the mission text and the character and accessory
 * details. Open shows the buttons, starts the caption and background animations, and schedules the
 * Active state after the wipe-in delay. Update counts down a real-time delay, then applies any
 * pending state, and while Active it sends the first touch to the continue and exit buttons as a
 * camera ray. The button callbacks lead to ContinueDecision, or to a retire popup whose agree
 * answer leads to ExitDecision. Callers poll IsContinue and IsRetire and then call Close, which
 * returns the menu to Idle.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_UIPause")]
public class BCR_TPS_UIPause : MonoBehaviour
{
	private enum State
	{
		None,
		Idle,
		Delay,
		Active,
		ExitCheck,
		ContinueDecision,
		ExitDecision,
	}
	
	[System.Serializable]
	private class CharacterInfo
	{
		public BCR_UIRequestImage		characterIcon;
		
		public BCR_UIRequestImage		accessoryIcon;
		public OBMEREX_UILabel				accessoryName;
		
		public OBMEREX_UILabel				burstName;
		public BCR_UIScrollText			burstHelp;

		/// <summary>
		/// The character icon is always requested. When the accessory is null, the accessory and
		/// burst widgets keep whatever they showed before.
		/// </summary>
		public void		Load( BCR_List_Character a_character, BCR_List_Armour a_accessory )
		{
			characterIcon.Request( a_character.icon_atlas, a_character.icon );

			if( a_accessory != null )
			{
				accessoryIcon.Request( a_accessory.icon_atlas, a_accessory.icon );
				accessoryName.text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Armour, a_accessory.key_name );

				// The burst is looked up by the accessory's burst_id, and its name and help text
				// both come from the Skill sheet.
				var burstInfo       = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst( a_accessory.burst_id );
	            burstName.text      = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, burstInfo.key_name);
	            burstHelp.Setup(    OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill, burstInfo.key_help) );
			}
		}
	}

	[SerializeField]
	private	Camera				m_camera		= null;
	[SerializeField]
	private	BCR_TPS_UIPauseButton 	m_pauseButton	= null;
	[SerializeField]
	private	GameObject				m_buttonRoot	= null;
	[SerializeField]
	private	BCR_TPS_Animation		m_captionAnimation = null;
	[SerializeField]
	private	BCR_TPS_Animation		m_bgAnimation		= null;
	[SerializeField]
	private	BCR_TPS_UIButton		m_continueButton	= null;
	[SerializeField]
	private	BCR_TPS_UIButton		m_exitButton		= null;
	[SerializeField]
	private	float					m_wipeInTime		= 0.0f;
	[SerializeField]
	private	float					m_wipeOutTime		= 0.0f;
	
	[SerializeField]
	private OBMEREX_UILabel				m_missionGoal 		= null;
	[SerializeField]
	private CharacterInfo			m_self;
	[SerializeField]
	private CharacterInfo			m_friend;

	private	State				m_state				= State.None;
	/// <summary>
	/// A state waiting to be applied by Update once m_delayTimer runs out. None means nothing is
	/// pending.
	/// </summary>
	private	State				m_nextState			= State.None;
	/// <summary>
	/// Seconds left before Update does anything beyond counting down. It is reduced by
	/// BCR_TPS_Time's real delta time.
	/// </summary>
	private	float				m_delayTimer		= 0.0f;
	
	private BCR_TPS_UIButton[]	m_buttonList		= null;
	
	public	void	LoadAsset( string a_missionGoalText, BCR_List_Character a_character, BCR_List_Armour a_accessory, BCR_List_Character a_friendCharacter, BCR_List_Armour a_friendAccessory )
	{
		m_missionGoal.text	= a_missionGoalText;
		m_self.Load( a_character, a_accessory );
		// Friend details load only when both a friend character and a friend accessory are given.
		// Otherwise the friend widgets are left untouched.
		if( a_friendCharacter != null && a_friendAccessory != null )
		{
			m_friend.Load( a_friendCharacter, a_friendAccessory );
		}
	}

	public	void	Open( bool a_exitEnabled )
	{
		gameObject.SetActive( true );
		m_buttonRoot.SetActive( true );

		m_pauseButton.On();
		m_continueButton.gameObject.SetActive( true );
		m_continueButton.SetEventCallback( OnContinueButtonEvent );
		m_continueButton.Enter();
		m_exitButton.gameObject.SetActive( a_exitEnabled );
		if( a_exitEnabled == true )
		{
			m_exitButton.SetEventCallback( OnExitButtonEvent );
			m_exitButton.Enter();
		}

		m_captionAnimation.gameObject.SetActive( true );
		m_captionAnimation.Play();
		m_bgAnimation.Play();
		// m_state keeps its current value until the wipe-in delay has passed. For example, with
		// m_wipeInTime at 0.3, Active takes effect on the first Update after about 0.3 s of real
		// time.
		SetNextState( State.Active, m_wipeInTime );
	}

	public	void	Close()
	{
		m_pauseButton.Off();
		m_buttonRoot.SetActive( false );
		gameObject.SetActive( false );
		
		m_pauseButton.SetVisible( true );
		// SetState switches the state at once, so IsContinue and IsRetire report false right after
		// Close.
		SetState( State.Idle, 0.0f );
	}
	
	public	bool	IsContinue()
	{
		return m_state == State.ContinueDecision;
	}
	
	public	bool	IsRetire()
	{
		return m_state == State.ExitDecision;
	}
	
	private	void	Awake()
	{
		// The button order is continue first, then exit. UpdateActive walks this array.
		m_buttonList = new BCR_TPS_UIButton[]
		{
			m_continueButton,
			m_exitButton,
		};
		m_state			= State.None;
		m_nextState		= State.None;
	}

	private	void	Start()
	{
	}
	
	
	private	void	Update()
	{
		// None appears only before the first Update. That frame hides the menu and its buttons and
		// parks the state at Idle.
		if( m_state == State.None )
		{
			gameObject.SetActive( false );
			m_buttonRoot.SetActive( false );
			m_state = State.Idle;
			return;
		}

		// While the delay is positive, neither the pending state nor touch handling runs. At 0.016
		// s per frame, a 0.3 s delay skips about 19 frames.
		if( 0.0f < m_delayTimer )
		{
			m_delayTimer -= BCR_TPS_Time.GetRealDeltaTime();
			return;
		}
		
		if( m_nextState != State.None )
		{
			// A pending state is applied once and then cleared.
			m_state = m_nextState;
			m_nextState = State.None;
		}
			
		switch( m_state )
		{
			case	State.Active:
				UpdateActive();
				break;
		}	
	}

	/// <summary>
	/// This changes the state at once, and the delay only holds Update back. SetNextState instead
	/// keeps the old state until the delay ends.
	/// </summary>
	private	void	SetState( State a_state, float a_delayTime )
	{
		m_state = a_state;
		m_delayTimer = a_delayTime;
	}
	
	private	void	SetNextState( State a_state, float a_delayTime )
	{
		m_nextState = a_state;
		m_delayTimer = a_delayTime;
	}
	
	private	void	UpdateActive()
	{
		// Only the first touch is used. Every button gets the same ray and touch phase and decides
		// for itself whether it was hit.
		if( 0 < BCR_TPS_Input.GetTouchCount() )
		{
			BCR_TPS_Input.Touch	touch	= BCR_TPS_Input.GetTouch( 0 );
			Ray	ray	= m_camera.ScreenPointToRay( touch.position );
			
			for( int i = 0 ; i < m_buttonList.Length ; ++i )
			{
				m_buttonList[i].Control( ray, touch.phase );
			}
		}
	}
	
	private	void	OnContinueButtonEvent( BCR_TPS_UIButton.Event a_event )
	{
		switch( a_event )
		{
			case	BCR_TPS_UIButton.Event.DecisionStart:
				m_pauseButton.SetVisible( false );
				break;
				
			case	BCR_TPS_UIButton.Event.DecisionEnd:
				// The caption and buttons hide at once. ContinueDecision, which IsContinue
				// reports, follows after the wipe-out delay.
				m_captionAnimation.gameObject.SetActive( false );
				m_buttonRoot.SetActive( false );
				SetNextState( State.ContinueDecision, m_wipeOutTime );
				break;
		}
	}
	
	private	void	OnExitButtonEvent( BCR_TPS_UIButton.Event a_event )
	{
		switch( a_event )
		{
			case	BCR_TPS_UIButton.Event.DecisionStart:
				m_pauseButton.SetVisible( false );
				break;
				
			case	BCR_TPS_UIButton.Event.DecisionEnd:
				// Leaving Active right away stops UpdateActive from sending touches to the buttons
				// while the retire popup is open.
				SetState( State.ExitCheck, 0.0f );
				BCR_TPS_PopupWindow.OpenRetireCheckWindow(OnExitAgree,OnExitDisagree);
				break;
		}
	}
	
	private	void	OnExitDisagree()
	{
		// Both popup answers act only in ExitCheck, so a repeated or late answer is ignored.
		switch( m_state )
		{
			case	State.ExitCheck:
				BCR_TPS_PopupWindow.Close();
				m_pauseButton.SetVisible( true );
				// Returning to Active with no delay turns button touch handling back on
				// immediately.
				SetState( State.Active, 0.0f );
				break;
		}
	}
	
	private	void	OnExitAgree()
	{
		switch( m_state )
		{
			case	State.ExitCheck:
				BCR_TPS_PopupWindow.Close();
				m_buttonRoot.SetActive( false );
				// ExitDecision, which IsRetire reports, takes effect once m_wipeInTime has passed.
				SetNextState( State.ExitDecision, m_wipeInTime );
				break;
		}
	}
}
