/*
 * Drives one actor through a state machine of AI behaviours: idle, stay, weapon change, aim,
 * attack, reload, charge, charge attack and move. The owner must call SetAIParameter before
 * attaching an actor, and SetRandomSeed before OnActivate. Each frame OnPreUpdate updates aim or
 * the non-combat check, runs the state controller, then records what the locked-on target was
 * doing. Whenever a state finishes, ChooseNextAction picks the next one. Outside combat it chooses
 * between patrol and stay; in combat it chooses a charge attack or cycles through weapon choice,
 * reload and an action lottery. Damage and warning callbacks set flags that the running state
 * reads on its next pre-update.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class BCR_TPS_AIController : MonoBehaviour, BCR_TPS_ActorController
{
	protected  BCR_TPS_Actor m_controlTarget;
	protected BCR_TPS_StateController m_stateController;
	protected BCR_TPS_AIParameter m_aiParameter;
	/// <summary>
	/// Fallback tuning used when the equipped weapon index has no entry in the parameter's weapon
	/// list.
	/// </summary>
	private static readonly BCR_TPS_AIParameter.Weapon DummyWeaponAIParameter = new BCR_TPS_AIParameter.Weapon
	{
		delay = 0.5f,
	};
	/// <summary>
	/// Where the combat decision cycle resumes; NextAIStep advances it and ResetAIStep rewinds it.
	/// </summary>
	private AIStep m_aiStep = AIStep.WeaponChoice;
	private OBMEREX_Lottery m_actionLottery;
	private OBMEREX_Lottery m_weaponUseLottery;
	/// <summary>
	/// Target weapon index for the WeaponChange state, set by RequestWeaponChange.
	/// </summary>
	private int m_nextWeaponIndex;
	/// <summary>
	/// Nesting counter: the AI is enabled only at zero, so each SetEnable(false) needs a matching
	/// SetEnable(true).
	/// </summary>
	private int m_controlDisableCount = 0;
	/// <summary>
	/// Shots fired in the current attack phase, raised by OnAttack and compared with the weapon's
	/// attackCount.
	/// </summary>
	private int m_attackCount = 0;
	private int m_randomSeed = 0;
	private System.Random m_random;
	/// <summary>
	/// What the locked-on target was doing at the end of the previous OnPreUpdate; TryReactionMove
	/// compares it with the target's current activity.
	/// </summary>
	private TargetState m_prevTargetState = TargetState.None;
	private bool m_reactionMoveEnabled;
	private bool m_reactionMoveRequested;
	/// <summary>
	/// Unique id of the destination path node for the Move state.
	/// </summary>
	private int m_movePoint;
	private bool m_moveAttack;
	/// <summary>
	/// Time the move-attack may start firing; -1 means "not yet scheduled".
	/// </summary>
	private float m_moveAttackStartTime;
	private bool m_warning;
	private Vector3 m_warningPosition;
	private bool m_patrol;
	private ChargeState m_chargeState = ChargeState.Stop;
	/// <summary>
	/// Index of the next untriggered entry in chargeAttackTimingList, so each life threshold starts
	/// a charge at most once per life.
	/// </summary>
	private int m_chargeAttackTimingNext = 0;
	private bool m_actionCancelRequested;
	private BCR_TPS_UILife m_lifeGauge;
	private bool m_aimEnabled = true;
	/// <summary>
	/// Scratch buffer reused by ChooseMovePoint to avoid allocating each call.
	/// </summary>
	private List<int> m_movePointList = new List<int>(4);
	private float m_stayEndTime;
	private bool m_covering;
	private bool m_attackReady;
	private bool m_accurateAiming;
	private float m_aimEndTime;
	/// <summary>
	/// Scratch buffer reused by ChooseAttackTarget.
	/// </summary>
	private List<BCR_TPS_Actor> m_attackTargetChoiceList = new List<BCR_TPS_Actor>(16);
	/// <summary>
	/// Offset applied to the aim point in the shooter's view frame; zero for accurate shots.
	/// </summary>
	private Vector3 m_aimOffset = Vector3.zero;

	/// <summary>
	/// Needs SetAIParameter to have run first. Weapon slots beyond what the actor carries are
	/// excluded from the weapon lottery. For example, 3 parameter entries and 2 weapons leave only
	/// indices 0 and 1 selectable.
	/// </summary>
	void BCR_TPS_ActorController.OnAttach(BCR_TPS_Actor a_target)
	{
		m_controlTarget = a_target;
		for ( int i = 0; i < m_aiParameter.weaponList.Length; ++i )
		{
			bool enabled = i < m_controlTarget.GetWeaponNum();
			m_weaponUseLottery.SetElementEnable(i, enabled);
		}
	}

	void BCR_TPS_ActorController.OnDetach(BCR_TPS_Actor a_target)
	{
		if (m_controlTarget == a_target)
		{
			m_controlTarget = null;
		}
	}

	void BCR_TPS_ActorController.OnDeactivate()
	{
		if (m_lifeGauge != null)
		{
			m_lifeGauge.ClearTarget();
		}
		// Forces the counter to exactly one disable, whatever its previous nesting, and drops the
		// AI to Idle.
		m_controlDisableCount = 1;
		OnControlDisable();
	}

	void BCR_TPS_ActorController.OnMoveStart(){}
	void BCR_TPS_ActorController.OnMoveEnd(){}
	void BCR_TPS_ActorController.OnAttackStart(){}
	void BCR_TPS_ActorController.OnAttack()
	{
		// Counts each shot so the attack, move-attack and charge-attack states stop at the
		// weapon's attackCount.
		m_attackCount += 1;
	}

	void BCR_TPS_ActorController.OnAttackHit(BCR_TPS_Object a_hitObject, int a_traceId){}
	void BCR_TPS_ActorController.OnAttackEnd(){}
	void BCR_TPS_ActorController.OnPostUpdate(){}
	void BCR_TPS_ActorController.OnWeaponChange(){}
	void BCR_TPS_ActorController.OnBurstEnd(){}
	void BCR_TPS_ActorController.OnItemUse(BCR_List_Item a_item){}

	void BCR_TPS_ActorController.OnWarning(Vector3 a_position, float a_radius, float a_duration)
	{
		float distance = Vector3.Magnitude(m_controlTarget.GetPosition() - a_position);
		// The warning is only recorded here; AvoidWarning consumes it during the Stay state. The
		// avoidRate percent roll makes some actors ignore it.
		if (distance <= a_radius && IsSuccessFromPercent(m_aiParameter.avoidRate))
		{
			m_warning = true;
			m_warningPosition = a_position;
		}
	}

	void BCR_TPS_ActorController.OnDamage(Vector3 a_hitPosition, Vector3 a_damageDirection, bool a_damageReaction)
	{
		// Each threshold in chargeAttackTimingList, scanned from the next untriggered one, that
		// the life percent has fallen to or below is consumed. For example, with thresholds {70,
		// 30} and life dropping to 25%, both are consumed and the next index becomes 2. A charge
		// is queued only if none is already in progress.
		int lifeRatePercent = Mathf.FloorToInt(m_controlTarget.GetLifeRate() * 100.0f);
		for (int i = m_chargeAttackTimingNext; i < m_aiParameter.chargeAttackTimingList.Length; ++i)
		{
			if (lifeRatePercent <= m_aiParameter.chargeAttackTimingList[i])
			{
				++m_chargeAttackTimingNext;
				if (m_chargeState == ChargeState.Stop)
				{
					m_chargeState = ChargeState.Prepare;
				}
			}
		}

		if (a_damageReaction)
		{
			// A damage reaction breaks an active charge and cancels the current action; a charge
			// still in Prepare survives and is retried by ChooseNextAction_Combat.
			if (m_chargeState == ChargeState.Charging)
			{
				m_chargeState = ChargeState.Stop;
			}
			m_actionCancelRequested = true;
		}

		if (m_lifeGauge != null)
		{
			m_lifeGauge.OnDamage(m_controlTarget.GetLastDamageDetail());
		}
	}
	void BCR_TPS_ActorController.OnRecovery(){}
	bool BCR_TPS_ActorController.IsAutoCovering()
	{
		return false;
	}

	protected virtual void Awake()
	{
    	// Registers each state with its start, pre-update, update and end callbacks. Move gets
    	// High priority, Idle Low, and the rest Default.
    	m_stateController = new BCR_TPS_StateController(this);
    	m_stateController.EntryState((int)State.Idle, 			(int)StatePriority.Low, 	StartStateIdle, 			PreUpdateStateIdle, 		UpdateStateIdle, 			EndStateIdle);
    	m_stateController.EntryState((int)State.Stay, 			(int)StatePriority.Default, StartStateStay, 			PreUpdateStateStay,			UpdateStateStay,			EndStateStay);
    	m_stateController.EntryState((int)State.WeaponChange, 	(int)StatePriority.Default, StartStateWeaponChange, 	PreUpdateStateWeaponChange, UpdateStateWeaponChange, 	EndStateWeaponChange);
    	m_stateController.EntryState((int)State.Aim, 			(int)StatePriority.Default, StartStateAim, 				PreUpdateStateAim, 			UpdateStateAim, 			EndStateAim);
    	m_stateController.EntryState((int)State.Attack, 		(int)StatePriority.Default, StartStateAttack, 			PreUpdateStateAttack, 		UpdateStateAttack, 			EndStateAttack);
    	m_stateController.EntryState((int)State.Reload, 		(int)StatePriority.Default, StartStateReload, 			PreUpdateStateReload, 		UpdateStateReload, 			EndStateReload);
    	m_stateController.EntryState((int)State.Charge, 		(int)StatePriority.Default, StartStateCharge, 			PreUpdateStateCharge, 		UpdateStateCharge, 			EndStateCharge);
    	m_stateController.EntryState((int)State.ChargeAttack,	(int)StatePriority.Default, StartStateChargeAttack, 	PreUpdateStateChargeAttack, UpdateStateChargeAttack, 	EndStateChargeAttack);
    	m_stateController.EntryState((int)State.Move, 			(int)StatePriority.High, 	StartStateMove, 			PreUpdateStateMove, 		UpdateStateMove, 			EndStateMove);
	}

	private void Start(){}
	private void Update(){}

	/// <summary>
	/// Rebuilds both lotteries from the parameter's ratios. Lottery element ids are the Action enum
	/// values, and the weapon lottery ids are the weapon list indices.
	/// </summary>
	public void SetAIParameter(BCR_TPS_AIParameter a_aiParameter)
	{
		m_aiParameter = a_aiParameter;

		m_actionLottery = new OBMEREX_Lottery();
		m_actionLottery.Add((int)Action.Stand, m_aiParameter.actionRatio_stand);
		m_actionLottery.Add((int)Action.Cover, m_aiParameter.actionRatio_cover);
		m_actionLottery.Add((int)Action.Move,  m_aiParameter.actionRatio_move);
		m_actionLottery.Add((int)Action.Attack,m_aiParameter.actionRatio_attack);

		m_weaponUseLottery = new OBMEREX_Lottery();
		for ( int i = 0; i < m_aiParameter.weaponList.Length; ++i )
		{
			m_weaponUseLottery.Add(i, m_aiParameter.weaponList[i].useRatio);
		}
	}

	public BCR_TPS_AIParameter GetAIParameter()
	{
		return m_aiParameter;
	}

	public void SetRandomSeed(int a_seed)
	{
		m_randomSeed = a_seed;
	}

	/// <summary>
	/// Upper bound is exclusive, as with System.Random.Next. m_random exists only after OnActivate,
	/// so no random helper may run before it.
	/// </summary>
	private int GetRandom(int a_min, int a_max)
	{
		return m_random.    Next(a_min, a_max);
	}
	private float GetRandom(float a_min, float a_max)
	{
		// Scales a uniform draw in [0,1) onto the range. The bounds may be reversed, as
		// CalcUnaccurateAimOffset does, giving values between a_max and a_min.
		return a_min + ((float)m_random.NextDouble() * (a_max - a_min));
	}
	
	public void SetEnable(bool a_enabled)
	{
		// Enable and disable callbacks fire only when the counter crosses zero. For example, two
		// disables then one enable leave the count at 1, so the AI stays disabled and nothing
		// fires.
		bool oldEnabled = IsEnable();
		if (a_enabled)
		{
			m_controlDisableCount = Mathf.Max(m_controlDisableCount - 1, 0);
		}
		else
		{
			++m_controlDisableCount;
		}
    	bool newEnabled = IsEnable();
    	if (newEnabled != oldEnabled)
    	{
	    	if (newEnabled)
    		{
    			OnControlEnable();
			}
			else
			{
				OnControlDisable(); 
			}
    	}
	}

	public bool IsEnable()
	{
		return m_controlDisableCount == 0;
	}

	public void SetAimEnable(bool a_enabled)
	{
		m_aimEnabled = a_enabled;
	}

	public void SetCombat(bool a_enabled)
	{
		// The early return keeps the manager's non-combat enemy tally from being changed twice for
		// the same transition.
		if (m_controlTarget.IsInCombat() == a_enabled)
		{
			return;
		}
		m_controlTarget.SetCombat(a_enabled);
		if (a_enabled)
		{
			BCR_TPS_Manager.Instance.RemoveNonCombatEnemy();
		}
		else
		{
			BCR_TPS_Manager.Instance.AddNonCombatEnemy();
		}
	}

	public bool IsInCombat()
	{
		return m_controlTarget.IsInCombat();
	}

	public void SetPatrolEnable(bool a_enabled)
	{
		m_patrol = a_enabled;
	}

	public virtual void OnActivate()
	{
		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		// Only enemies get a life gauge; the boss flag selects the gauge kind from the manager's
		// UI.
		if ( m_controlTarget.ContainAttribute(BCR_TPS_Object.Attribute.Enemy) )
		{
			bool isBoss = m_controlTarget == manager.GetEnemyBoss();
			var ui = manager.GetUI();
			m_lifeGauge = ui.PopEnemyLifeGauge(isBoss);
			m_lifeGauge.SetTarget(m_controlTarget, BCR_TPS_Camera.WorldToUIPoint);
		}
		// Seeding here makes the AI's random decisions repeat for the same seed. SetRandomSeed
		// must therefore be called before activation.
		m_random = new System.Random(m_randomSeed);
		m_actionLottery.SetRandomFunction(GetRandom);
		// Activation clears any nested disables and restores aiming before the first action is
		// chosen.
		m_controlDisableCount = 0;
		m_aimEnabled = true;
		OnControlEnable();
		ChooseNextAction();
	}

	private void OnControlEnable()
	{
	}

	private void OnControlDisable()
	{
		SetState(State.Idle);
	}

	public BCR_TPS_Actor GetTarget()
	{
		return m_controlTarget;
	}

	public virtual void OnPreUpdate()
	{
		// This is the MonoBehaviour enabled flag, separate from the IsEnable counter.
		if (!enabled)
		{
			return;
		}

		// Captured before the state update so a lock-on change during this frame can be detected
		// below.
		var prevTarget = m_controlTarget.GetLockOnTarget() as BCR_TPS_Actor;
		
		if (IsInCombat())
		{
			if (m_aimEnabled)
			{
				UpdateAim();
			}
		}
		else if (JudgeNonCombatModeExit())
		{
			// Noticing the player ends sneaking in the manager; this method does not itself switch
			// the actor into combat.
			BCR_TPS_Manager.Instance.SetSneaking(false);
		}

		m_stateController.Update(BCR_TPS_Time.GetDeltaTime());

		var newTarget = m_controlTarget.GetLockOnTarget() as BCR_TPS_Actor;
		// The target's activity is recorded only if the lock-on target is unchanged. Otherwise the
		// state becomes None, so a reaction move never fires on the first frame after a target
		// switch.
		if (prevTarget == newTarget && newTarget != null)
		{
			if (newTarget.IsAttacking())
			{
				m_prevTargetState = TargetState.Attack;
			}
			else if (newTarget.IsMoving())
			{
				m_prevTargetState = TargetState.Move;
			}
			else if (newTarget.IsStaying())
			{
				m_prevTargetState = newTarget.IsCovering() ? TargetState.Crouch : TargetState.Stand;
			}
		}
		else
		{
			m_prevTargetState = TargetState.None;
		}
	}

	public virtual void OnUpdate()
	{
	}
	
	public virtual void OnBurstStart()
	{
	}

	/// <summary>
	/// Clears the charge schedule so thresholds apply afresh, forces combat on, and parks in Idle.
	/// UpdateStateIdle does not restart while the actor is dead.
	/// </summary>
	public virtual void OnDead(Vector3 a_hitPosition, Vector3 a_damageDirection)
	{
		m_chargeState = ChargeState.Stop;
		m_chargeAttackTimingNext = 0;
		SetCombat(true);
		SetState(State.Idle);
	}

	protected void UpdateAim()
	{
		BCR_TPS_Object attackTarget = m_controlTarget.GetLockOnTarget();
		// An invalid or missing lock-on target is replaced with a random valid one, which may be
		// null.
		if ( !IsLockOnTargetValid(attackTarget) )
		{
			attackTarget = ChooseAttackTarget();
		}
		if ( attackTarget != null )
		{
			Vector3 aimPosition = CalcAimPosition(m_aimOffset);
			m_controlTarget.ChangeAimPosition(aimPosition);
		}
		m_controlTarget.SetLockOnTarget(attackTarget);
	}

	/// <summary>
	/// The base point is the lock-on target's position, or else a point 1 m ahead of and 1.5 m
	/// above the current path node, or else the origin. The offset is rotated into a frame looking
	/// from the shooter's lock-on position toward that point, so offset x and y shift it sideways
	/// and vertically across the line of sight.
	/// </summary>
	private Vector3 CalcAimPosition(Vector3 a_offset)
	{
		Vector3 baseAimPosition = Vector3.zero;
		BCR_TPS_Object target = m_controlTarget.GetLockOnTarget();
		if ( target != null )
		{
			baseAimPosition = target.GetLockOnPosition();
		}
		else
		{
			var currentNode = m_controlTarget.GetCurrentPathNode();
			if ( currentNode != null )
			{
				baseAimPosition = currentNode.transform.position + currentNode.transform.forward + new Vector3(0, 1.5f, 0);
			}
		}
		var dir = baseAimPosition - m_controlTarget.GetLockOnPosition();
		baseAimPosition += (Quaternion.LookRotation(dir) * a_offset);
		return baseAimPosition;
	}

	private bool IsSuccessFromPercent(int a_rate)
	{
		// GetRandom(0, 100) yields 0 to 99, so a rate of 30 succeeds on 30 of 100 values. A rate
		// of 0 never succeeds, and 100 or more always does.
		var value = GetRandom(0, 100);
		return value < a_rate;
	}

	protected bool IsLockOnTargetValid(BCR_TPS_Object a_target)
	{
		if ( a_target == null )
		{
			return false;
		}
		if ( !a_target.CanLockOn() )
		{
			return false;
		}
		var myArea = m_controlTarget.GetArea();
		var targetArea = a_target.GetArea();
		// Areas are bit masks, and zero on either side matches everything. For example, areas 0b01
		// and 0b10 share no bit and are rejected, while 0b11 and 0b10 pass.
		if ( (myArea != 0) && (targetArea != 0) && (myArea & targetArea) == 0 )
		{
			return false;
		}
		return true;
	}

	private BCR_TPS_Object ChooseAttackTarget()
	{
		LinkedList<BCR_TPS_Actor> candidateList = null;
		// Players target enemies; everyone else targets players.
		if ( m_controlTarget.ContainAttribute(BCR_TPS_Object.Attribute.Player) )
		{
			candidateList = BCR_TPS_Manager.Instance.GetEnemyList();
		}
		else
		{
			candidateList = BCR_TPS_Manager.Instance.GetPlayerList();
		}

		m_attackTargetChoiceList.Clear();
		CollectAttackTarget(candidateList,  m_attackTargetChoiceList);

		if ( m_attackTargetChoiceList.Count > 0 )
		{
			// Picks uniformly among valid candidates; returns null when none qualify.
			int index = GetRandom(0, m_attackTargetChoiceList.Count);
			return m_attackTargetChoiceList[index];
		}
		return null;
	}

	protected virtual void CollectAttackTarget(LinkedList<BCR_TPS_Actor> a_targetList, List<BCR_TPS_Actor> a_collection)
	{
		for ( var node = a_targetList.First; node != null; node = node.Next )
		{
			var actor = node.Value;
			if ( !IsLockOnTargetValid(actor) )
			{
				continue;
			}
			a_collection.Add(actor);
		}
	}

	private BCR_TPS_AIParameter.Weapon GetEquipWeaponAIParameter()
	{
		var index = m_controlTarget.GetEquipWeaponIndex();
		// An index outside the list, such as -1 or one past the last entry, uses the dummy
		// parameter.
		if ( (0 <= index) && (index < m_aiParameter.weaponList.Length) )
		{
			return m_aiParameter.weaponList[index];
		}
		return DummyWeaponAIParameter;
	}

	/// <summary>
	/// Collects the stay points reachable in each requested direction from the current path node,
	/// which must not be null, and picks one uniformly. Returns false and point 0 when no direction
	/// has one.
	/// </summary>
	private bool ChooseMovePoint( bool a_left, bool a_right, bool a_foward, bool a_back, out int a_point )
	{
		var currentPoint = m_controlTarget.GetCurrentPathNode();

		BCR_TPS_PathNode nextPoint = null;
		m_movePointList.Clear();
		if ( a_left )
		{
			if ( (nextPoint = currentPoint.FindNextStayPoint( BCR_TPS_Direction.Left )) != null )
			{
				m_movePointList.Add(nextPoint.GetUniqueId());
			}
		}
		if ( a_right )
		{
			if ( (nextPoint = currentPoint.FindNextStayPoint( BCR_TPS_Direction.Right )) != null )
			{
				m_movePointList.Add(nextPoint.GetUniqueId());
			}
		}
		if ( a_foward )
		{
			if ( (nextPoint = currentPoint.FindNextStayPoint( BCR_TPS_Direction.Forward )) != null )
			{
				m_movePointList.Add(nextPoint.GetUniqueId());
			}
		}
		if ( a_back )
		{
			if ( (nextPoint = currentPoint.FindNextStayPoint( BCR_TPS_Direction.Back )) != null )
			{
				m_movePointList.Add(nextPoint.GetUniqueId());
			}
		}
		if ( m_movePointList.Count > 0 )
		{
			int index = GetRandom(0, m_movePointList.Count);
			a_point = m_movePointList[index];
			return true;
		}
		a_point = 0;
		return false;
	}

	public void SetReactionMoveEnable( bool a_enabled )
	{
		m_reactionMoveEnabled = a_enabled;
	}

	private bool IsReactionMoveEnable()
	{
		// Reaction moves are used only in combat.
		return m_reactionMoveEnabled && m_controlTarget.IsInCombat();
	}

	private bool JudgeReactionMove()
	{
		return IsReactionMoveEnable() && IsSuccessFromPercent(m_aiParameter.reactionMoveRate);
	}

	private bool JudgeNonCombatModeExit()
	{
		if ( m_controlTarget.ContainAttribute(BCR_TPS_Object.Attribute.Enemy) )
		{
			// A wounded enemy that is no longer in its damage reaction leaves non-combat mode even
			// if it saw nothing.
			if ( m_controlTarget.GetLifeRate() < 1.0f && !m_controlTarget.IsDamaging() )
			{
				return true;
			}

			// Sight checks run only when both the view distance and the half-angle are positive;
			// either at zero disables them.
			if ( (m_aiParameter.viewDistance > 0f) && (m_aiParameter.viewAngleHalf > 0f) )
			{
				var eyeTransform = m_controlTarget.GetEyeTransform();
				if ( BCR_TPS_Manager.Instance.IsPlayerViewing( eyeTransform, m_aiParameter.viewDistance, m_aiParameter.viewAngleHalf ) )
				{
					return true;
				}

				if ( BCR_TPS_Manager.Instance.IsDeadEnemyViwing( eyeTransform, m_aiParameter.viewDistance, m_aiParameter.viewAngleHalf ) )
				{
					return true;
				}
			}
		}
		return false;
	}

	public State GetState()
	{
		return (State)m_stateController.GetCurrentState();
	}

	private float GetStateTime()
	{
		return m_stateController.GetTime();
	}

	/// <summary>
	/// Switches immediately, unlike ChangeState and EndState, which queue the next state. EndState
	/// flags the current state as completed; ChangeState does not.
	/// </summary>
	protected void SetState( State a_state )
	{
		m_stateController.SetState((int)a_state);
	}

	protected void ChangeState( State a_state )
	{
		m_stateController.SetNextState((int)a_state, false);
	}

	protected void EndState( State a_state )
	{
		m_stateController.SetNextState((int)a_state, true);
	}

	private void ResetAIStep()
	{
		m_aiStep = AIStep.WeaponChoice;
	}

	protected void ChooseNextAction()
	{
		ChooseNextAction(GetState());
	}

	/// <summary>
	/// Clears any pending cancel first, so a cancel raised before this point does not carry into
	/// the newly chosen state.
	/// </summary>
	protected void ChooseNextAction( State a_prevState )
	{
		m_actionCancelRequested = false;

		if ( !IsEnable() )
		{
			EndState(State.Idle);
		}
		else if ( !IsInCombat() )
		{
			ChooseNextAction_NonCombat(a_prevState);
		}
		else
		{
			ChooseNextAction_Combat();
		}
	}

	private void ChooseNextAction_NonCombat( State a_prevState )
	{
		if (!TryPatrolMove(a_prevState))
		{
			m_covering = false;
			EndState(State.Stay);
		}
	}

	private bool TryPatrolMove( State a_prevState )
	{
		if (!m_patrol)
		{
			return false;
		}

		// A patrol never chains two moves: after arriving it always stays once before it may move
		// again.
		if (a_prevState == State.Move)
		{
			return false;
		}

		// 移動する確率。
		if (!IsSuccessFromPercent(50))
		{
			return false;
		}

		var pathPlayer = m_controlTarget.GetPathPlayer();
		var currentPoint = pathPlayer.GetCurrentNode();
		if (currentPoint == null)
		{
			return false;
		}

		BCR_TPS_PathNode nextPoint = null;
		// Prefers to keep going in the last move direction; only if that leads nowhere does it try
		// left or right.
		if ( (nextPoint = currentPoint.FindNextStayPoint( pathPlayer.GetLastMoveDirection() )) != null )
		{
			m_movePoint = nextPoint.GetUniqueId();
		}
		else if ( !ChooseMovePoint( true, true, false, false, out m_movePoint ) )
		{
			return false;
		}

		EndState(State.Move);
		return true;
	}

	protected virtual bool AvoidWarning()
	{
		// The warning flag is consumed whether or not a move results. Left and right stay points
		// are compared by squared distance from the warning origin, and only one farther than the
		// actor's current position wins. For example, at 4 m² with left at 9 and right at 16,
		// right is chosen.
		if (m_warning)
		{
			m_warning = false;
			var currentPoint = m_controlTarget.GetCurrentPathNode();
			var position = m_controlTarget.GetPosition();
			var distance = Vector3.SqrMagnitude(position - m_warningPosition);
			var moveRequest = false;
			BCR_TPS_PathNode node = null;
			if ((node = currentPoint.FindNextStayPoint(BCR_TPS_Direction.Left)) != null)
			{
				var d = Vector3.SqrMagnitude(node.GetTransform().position - m_warningPosition);
				if (d > distance)
				{
					distance = d;
					moveRequest = true;
					m_movePoint = node.GetUniqueId();
				}
			}
			if ((node = currentPoint.FindNextStayPoint(BCR_TPS_Direction.Right)) != null)
			{
				var d = Vector3.SqrMagnitude(node.GetTransform().position - m_warningPosition);
				if (d > distance)
				{
					distance = d;
					moveRequest = true;
					m_movePoint = node.GetUniqueId();
				}
			}
			if (moveRequest)
			{
				EndState(State.Move);
				return true;
			}
		}
		return false;
	}

	protected virtual bool TryReactionMove()
	{
		var target = m_controlTarget.GetLockOnTarget() as BCR_TPS_Actor;
		if (target != null)
		{
			var exec = false;
			// Reacts when a target that was standing or crouching starts moving, or when one that
			// was attacking stops. The request stays pending until such a change is seen.
			switch (m_prevTargetState)
			{
			case TargetState.Crouch:
			case TargetState.Stand:
				if (target.IsMoving())
				{
					exec = true;
				}
				break;
			case TargetState.Attack:
				if (!target.IsAttacking())
				{
					exec = true;
				}
				break;
			}

			if (exec)
			{
				m_reactionMoveRequested = false;
				if ( ChooseMovePoint( true, true, true, false, out m_movePoint ) )
				{
					EndState(State.Move);
					return true;
				}
			}
		}
		return false;
	}

	private void NextAIStep()
	{
		// Wraps around through Max, so the step after Action is WeaponChoice again.
		m_aiStep = (AIStep)((int)(m_aiStep + 1) % (int)AIStep.Max);
	}

	protected virtual void ChooseNextAction_Combat()
	{
		if ( m_chargeState == ChargeState.Prepare )
		{
			// A charge attack uses the last weapon slot, for example index 2 with three weapons.
			// It switches to that weapon first; the next ChooseNextAction then finds Prepare still
			// set and starts the charge.
			var index = Mathf.Max(m_controlTarget.GetWeaponNum() - 1, 0);
			if ( m_controlTarget.GetEquipWeaponIndex() != index )
			{
				RequestWeaponChange(index);
			}
			else
			{
				RequestChargeAttack();
			}
		}
		else
		{
			// Each step advances m_aiStep before judging, so at most one full cycle runs. Action
			// always returns true, so the loop ends there at the latest. For example, starting at
			// Reload with no reload needed leads to Action, and the next call starts at
			// WeaponChoice.
			for ( int i = 0; i < (int)AIStep.Max; ++i )
			{
				if (m_aiStep == AIStep.WeaponChoice)
				{
					if ( ChooseNextAction_Combat_WeaponChoice() )
					{
						break;
					}
				}
				else if (m_aiStep == AIStep.Reload)
				{
					if ( ChooseNextAction_Combat_Reload() )
					{
						break;
					}
				}
				else if (m_aiStep == AIStep.Action)
				{
					if ( ChooseNextAction_Combat_Action() )
					{
						break;
					}
				}
			}
		}
	}

	private bool ChooseNextAction_Combat_WeaponChoice()
	{
		NextAIStep();

		int index = 0;
		if ( m_weaponUseLottery.Choose(out index) )
		{
			var weaponNum = m_controlTarget.GetWeaponNum();
			// A drawn index the actor does not carry, or the one already equipped, yields no
			// change and falls through to the next step.
			if ( index < weaponNum )
			{
				var equipIndex = m_controlTarget.GetEquipWeaponIndex();
				if ( index != equipIndex )
				{
					RequestWeaponChange(index);
					return true;
				}
			}
		}
		return false;
	}

	private bool ChooseNextAction_Combat_Reload()
	{
		NextAIStep();

		var equipWeapon = m_controlTarget.GetEquipWeapon();
		if ( equipWeapon != null && equipWeapon.CanReload() )
		{
			// A forced reload bypasses the reloadRate roll.
			if ( m_controlTarget.MustReload() || IsSuccessFromPercent(m_aiParameter.reloadRate) )
			{
				RequestReload();
				return true;
			}
		}
		return false;
	}

	private bool JudgeMoveAttack()
	{
		if ( !IsInCombat() )
		{
			return false;
		}
		if ( !m_aiParameter.moveAttackEnabled )
		{
			return false;
		}
		int result = 0;
		// Draws again from the action lottery with the element enables set by the caller; only an
		// Attack result enables firing while moving.
		if ( m_actionLottery.Choose(out result) )
		{
			return result == (int)Action.Attack;
		}
		return false;
	}

	private bool ChooseNextAction_Combat_Action()
	{
		NextAIStep();

		var attackTarget = ChooseAttackTarget();
		// The chosen target becomes the lock-on target even when it is null, which clears the
		// lock.
		m_controlTarget.SetLockOnTarget(attackTarget);

		var movable = m_controlTarget.CanMove();
		var attackable = attackTarget != null && m_controlTarget.CanAttack();

		var move = false;
		var movePoint = 0;
		if ( movable )
		{
			move = ChooseMovePoint( true, true, false, false, out movePoint );
		}

		var action = Action.Stand;
		// Attack is excluded without a target or attack ability, and Move without a reachable stay
		// point. If the draw fails, the actor stands.
		m_actionLottery.SetElementEnable((int)Action.Attack, attackable);
		m_actionLottery.SetElementEnable((int)Action.Move,   move);

		var result = 0;
		if ( m_actionLottery.Choose( out result ) )
		{
			action = (Action)result;
		}

		switch ( action )
		{
		default:
		case Action.Stand:
			RequestStand();
			break;
		case Action.Cover:
			RequestCover();
			break;
		case Action.Move:
			{
				var moveAttack = JudgeMoveAttack();
				// The accuracy roll decides whether shots get a random miss offset in the Aim and
				// Move states.
				var attackSucceed = IsSuccessFromPercent(m_aiParameter.attackAccuracyRate);
				RequestMove(movePoint, moveAttack, attackSucceed);
			}
			break;
		case Action.Attack:
			{
				var attackSucceed = IsSuccessFromPercent(m_aiParameter.attackAccuracyRate);
				RequestAttack(attackSucceed);
			}
			break;
		}

		return true;
	}

	protected virtual void RequestStand()
	{
		m_covering = false;
		EndState(State.Stay);
	}

	protected virtual void RequestCover()
	{
		m_covering = true;
		EndState(State.Stay);
	}

	protected virtual void RequestWeaponChange(int a_nextWeaponIndex)
	{
		m_nextWeaponIndex = a_nextWeaponIndex;
		EndState(State.WeaponChange);
	}

	protected virtual void RequestReload()
	{
		EndState(State.Reload);
	}

	protected virtual void RequestMove( int a_movePoint, bool a_attack, bool a_attackSucceed )
	{
		m_movePoint = a_movePoint;
		m_moveAttack = a_attack;
		m_accurateAiming = a_attackSucceed;
		EndState(State.Move);
	}

	protected virtual void RequestAttack( bool a_succeed )
	{
		m_accurateAiming = a_succeed;
		EndState(State.Aim);
	}

	protected virtual void RequestChargeAttack()
	{
		EndState(State.Charge);
	}

	private void StartStateIdle( int a_prevState )
	{
	}

	private void PreUpdateStateIdle()
	{
	}

	private void UpdateStateIdle()
	{
		if (IsEnable() && !m_controlTarget.IsDead())
		{
			ResetAIStep();
			ChooseNextAction();
		}
	}

	private bool EndStateIdle( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		// Refuses the switch only when the current state has not completed and the request
		// priority is negative; every other request is accepted. Every state's end handler applies
		// this same rule.
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		return true;
	}
	
	private void StartStateStay( int a_prevState )
	{
		if ( m_covering )
		{
			m_controlTarget.Cover();
		}
		else
		{
			m_controlTarget.Stand();
		}
		// The stay length is compared against the controller's state time in PreUpdateStateStay.
		m_stayEndTime = m_aiParameter.stayDuration;
		// The reaction move is rolled once on entry; TryReactionMove then waits for the target's
		// behaviour to change.
		m_reactionMoveRequested = JudgeReactionMove();
	}

	private void PreUpdateStateStay()
	{
		// Order matters: the timeout or cancel wins, then avoiding a warning, then a reaction
		// move.
		if ( GetStateTime() >= m_stayEndTime || m_actionCancelRequested )
		{
			ChooseNextAction();
			return;
		}

		if (AvoidWarning())
		{
			return;
		}

		if (m_reactionMoveRequested)
		{
			if (TryReactionMove())
			{
				return;
			}
		}
	}

	private void UpdateStateStay()
	{
	}

	private bool EndStateStay( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		return true;
	}
	
	private void StartStateMove( int a_prevState )
	{
		// Scheduling is deferred by the -1 sentinel until the actor actually starts moving.
		if ( m_moveAttack )
		{
			m_moveAttackStartTime = -1;
			m_attackCount = 0;
			if ( !m_accurateAiming )
			{
				m_aimOffset = CalcUnaccurateAimOffset();
			}
			else
			{
				m_aimOffset = Vector3.zero;
			}
		}
	}

	private void PreUpdateStateMove()
	{
		var currentPoint = m_controlTarget.GetCurrentPathNode();
		// The move ends only once the actor has reached the destination node and settled there.
		if ( currentPoint.GetUniqueId() == m_movePoint && m_controlTarget.IsStaying() )
		{
			ChooseNextAction();
		}
	}

	private void UpdateStateMove()
	{
		var currentPoint = m_controlTarget.GetCurrentPathNode();
		if ( !m_controlTarget.IsMoving() )
		{
			// Issues one step at a time toward the destination while idle between nodes. If no
			// route exists, the current node becomes the destination so PreUpdateStateMove ends
			// the move.
			if ( currentPoint.GetUniqueId() != m_movePoint )
			{
				BCR_TPS_Direction dir;
				if ( currentPoint.SearchDirectionToDestination(m_movePoint, out dir) )
				{
					m_controlTarget.Move(dir);
				}
				else
				{
					m_movePoint = currentPoint.GetUniqueId();
				}
			}
		}
		else
		{
			if ( m_moveAttack )
			{
				var aiParam = GetEquipWeaponAIParameter();
				// On the first moving frame the start time becomes now plus the weapon delay. For
				// example, at time 10.0 with delay 0.5, firing begins at 10.5 and continues until
				// OnAttack has counted attackCount shots.
				if ( m_moveAttackStartTime < 0 )
				{
					m_moveAttackStartTime = BCR_TPS_Time.GetTime() + aiParam.delay;
				}
				if ( (0f <= m_moveAttackStartTime) && (m_moveAttackStartTime <= BCR_TPS_Time.GetTime())
				  && (m_attackCount < aiParam.attackCount) )
				{
					m_controlTarget.Attack();
				}
			}
		}
	}

	private bool EndStateMove( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		return true;
	}

	private Vector3 CalcUnaccurateAimOffset()
	{
		// Magnitude falls in 0.8 to 1.0 and the angle between 0 and -π, so the sine is never
		// positive and the offset sits on the lower half-circle of the aim frame. For example,
		// angle -π/2 with magnitude 0.9 gives (0, -0.9, 0).
		var mag = 0.8f + GetRandom(0f, 0.2f);
		var angle = GetRandom(0f, -Mathf.PI);
		return new Vector3( Mathf.Cos(angle) * mag, Mathf.Sin(angle) * mag, 0f );
	}

	private void StartStateWeaponChange( int a_prevState )
	{
	}

	private void PreUpdateStateWeaponChange()
	{
		// The change is finished only when the equipped index matches and the actor is no longer
		// mid-change.
		var weaponChangeEnd = (m_controlTarget.GetEquipWeaponIndex() == m_nextWeaponIndex) && !m_controlTarget.IsWeaponChanging();
		if ( weaponChangeEnd || m_actionCancelRequested )
		{
			ChooseNextAction();
		}
	}

	private void UpdateStateWeaponChange()
	{
		if ( m_controlTarget.GetEquipWeaponIndex() != m_nextWeaponIndex )
		{
			// Requested every update while the index differs, so an interrupted change is retried.
			m_controlTarget.ChangeWeapon(m_nextWeaponIndex);
		}
	}

	private bool EndStateWeaponChange( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		return true;
	}

	private void StartStateAim( int a_prevState )
	{
		m_attackReady = false;

		if ( !m_accurateAiming )
		{
			m_aimOffset = CalcUnaccurateAimOffset();
		}
		else
		{
			m_aimOffset = Vector3.zero;
		}
	}

	private void PreUpdateStateAim()
	{
		var equipWeapon = m_controlTarget.GetEquipWeapon();
		// Aiming is abandoned when there is no weapon or it is out of bullets.
		var reloadAvailable = equipWeapon != null && !equipWeapon.IsOutOfBullet();

		if ( !IsEnable() || m_actionCancelRequested || !reloadAvailable )
		{
			ChooseNextAction();
			return;
		}

		if ( !m_attackReady )
		{
			if ( m_controlTarget.IsAttackReady() )
			{
				// The delay starts counting only once the actor reports it is ready to attack. For
				// example, ready at state time 0.3 with delay 0.5 fires at 0.8.
				m_attackReady = true;
				var aiParam = GetEquipWeaponAIParameter();
				m_aimEndTime = GetStateTime() + aiParam.delay;
				if ( m_accurateAiming )
				{
					// The attack sign is shown only for shots rolled as accurate.
					BCR_TPS_Manager.Instance.PopAttackSign(m_controlTarget, m_controlTarget.GetLockOnTarget());
				}
			}
		}
		else
		{
			if ( GetStateTime() >= m_aimEndTime )
			{
				EndState(State.Attack);
			}
		}
	}
	
	private void UpdateStateAim()
	{
		m_controlTarget.Aim();
	}

	private bool EndStateAim( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		return true;
	}

	private void StartStateAttack( int a_prevState )
	{
		m_attackCount = 0;
		// Rolled on entry; PreUpdateStateAttack uses it once the burst ends, and only if the
		// target is covering.
		m_reactionMoveRequested = JudgeReactionMove();
	}

	private void PreUpdateStateAttack()
	{
		if ( !IsEnable() || m_actionCancelRequested )
		{
			ChooseNextAction();
			return;
		}

		if ( !m_controlTarget.IsAttacking() )
		{
			if (m_reactionMoveRequested)
			{
				var target = m_controlTarget.GetLockOnTarget() as BCR_TPS_Actor;
				// A reaction here flanks a target that is staying in cover, choosing left, right
				// or forward; otherwise the next action is chosen.
				if ( target != null && target.IsStaying() && target.IsCovering() )
				{
					if (ChooseMovePoint( true, true, true, false, out m_movePoint ))
					{
						m_reactionMoveRequested = false;
						EndState(State.Move);
						return;
					}
				}
			}
			ChooseNextAction();
		}
	}

	private void UpdateStateAttack()
	{
		var data = GetEquipWeaponAIParameter();
		if ( m_attackCount < data.attackCount )
		{
			m_controlTarget.Attack();
		}
	}

	private bool EndStateAttack( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		return true;
	}
	
	private void StartStateReload( int a_prevState )
	{
	}

	private void PreUpdateStateReload()
	{
		var reloadable = false;
		var equipWeapon = m_controlTarget.GetEquipWeapon();
		if ( equipWeapon != null && equipWeapon.CanReload() )
		{
			reloadable = true;
		}
		
		// Reloading ends once the weapon can no longer reload and the actor is not still
		// reloading.
		var canceled = ( !reloadable && !m_controlTarget.IsReloading() );
		if ( canceled || m_actionCancelRequested )
		{
			ChooseNextAction();
		}
	}

	private void UpdateStateReload()
	{
		var equipWeapon = m_controlTarget.GetEquipWeapon();
		if ( equipWeapon != null && equipWeapon.CanReload() )
		{
			m_controlTarget.Reload();
		}
	}

	private bool EndStateReload( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		return true;
	}
	
	private void StartStateCharge( int a_prevState )
	{
	}

	private void PreUpdateStateCharge()
	{
		if ( m_actionCancelRequested )
		{
			ChooseNextAction();
			return;
		}

		switch ( m_chargeState )
		{
		case ChargeState.Prepare:
			// Prepare waits until the actor reports it is charging, then notifies the manager
			// whether the actor has weak points.
			if ( m_controlTarget.IsCharging() )
			{
				var isWeakPoint = m_controlTarget.GetWeakPointCount() > 0;
				BCR_TPS_Manager.Instance.OnChargeStart(isWeakPoint);
				m_chargeState = ChargeState.Charging;
			}
			break;
		case ChargeState.Charging:
			// A full charge stops the charge cycle and moves to the charge attack.
			if ( m_controlTarget.GetChargeProgress() >= 1.0f )
			{
				m_chargeState = ChargeState.Stop;
				EndState(State.ChargeAttack);
			}
			break;
		}
	}

	private void UpdateStateCharge()
	{
		m_controlTarget.Charge();
	}

	private bool EndStateCharge( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		return true;
	}

	private void StartStateChargeAttack( int a_prevState )
	{
		m_attackCount = 0;
		// The charge attack ignores damage reactions, so OnDamage cannot cancel it. It starts with
		// a reloaded weapon and a fixed aim point 60 degrees upward from the actor's facing
		// instead of the AI's own aiming.
		m_controlTarget.SetDamageReactionDisable(true);

		var equipWeapon = m_controlTarget.GetEquipWeapon();
		if ( equipWeapon != null )
		{
			equipWeapon.Reload();
		}

		SetAimEnable(false);
		var forward = m_controlTarget.GetRotation() * Quaternion.AngleAxis(-60.0f, Vector3.right) * Vector3.forward;
		var aimPosition = m_controlTarget.GetLockOnPosition() + forward;
		m_controlTarget.SetAimPosition( aimPosition );
	}

	private void PreUpdateStateChargeAttack()
	{
        if( !m_controlTarget.IsAttacking() )
        {
			ChooseNextAction();
		}
	}

	private void UpdateStateChargeAttack()
	{
		m_controlTarget.EnableAimPosition();
		// The first second of state time only aims; after that the actor fires up to the weapon's
		// attackCount.
		if ( GetStateTime() < 1.0f )
		{
			m_controlTarget.Aim();
		}
		else
		{
			var data = GetEquipWeaponAIParameter();
			if ( m_attackCount < data.attackCount )
			{
				m_controlTarget.Attack();
			}
		}
	}

	private bool EndStateChargeAttack( int a_nextState, bool a_stateCompleted, int a_priority )
	{
		if ( !a_stateCompleted && a_priority < 0 )
		{
			return false;
		}
		// Aim control and damage reactions are restored only when the transition is accepted.
		SetAimEnable(true);
		m_controlTarget.SetDamageReactionDisable(false);
		return true;
	}
	
	// For Debug
	public override string ToString()
	{
		StringBuilder text = new StringBuilder(512);

		// Each ratio is shown as a percentage of the sum of all four; weapon use ratios are shown
		// the same way below.
		var total = m_aiParameter.actionRatio_stand + m_aiParameter.actionRatio_cover + m_aiParameter.actionRatio_move + m_aiParameter.actionRatio_attack;
		text.AppendFormat("Stand : {0}%\n", (m_aiParameter.actionRatio_stand / total * 100f).ToString("f1"));
		text.AppendFormat("Cover : {0}%\n", (m_aiParameter.actionRatio_cover / total * 100f).ToString("f1"));
		text.AppendFormat("Move : {0}%\n",  (m_aiParameter.actionRatio_move  / total * 100f).ToString("f1"));
		text.AppendFormat("Attack : {0}%\n",(m_aiParameter.actionRatio_attack/total * 100f).ToString("f1"));
		text.AppendFormat("MoveAttack : {0}\n", m_aiParameter.moveAttackEnabled);
		text.AppendFormat("StayDuration : {0}sec\n", m_aiParameter.stayDuration);
		text.AppendFormat("AccuracyRate : {0}%\n", m_aiParameter.attackAccuracyRate);
		text.AppendFormat("ReloadRate : {0}%\n", m_aiParameter.reloadRate);
		text.AppendFormat("ReactionMoveRate : {0}%\n", m_aiParameter.reactionMoveRate);
		text.AppendFormat("AvoidRate : {0}%\n", m_aiParameter.avoidRate);
		text.AppendFormat("ViewAngle : {0}\n", m_aiParameter.viewAngleHalf * 2);
		text.AppendFormat("ViewDistance : {0}m\n", m_aiParameter.viewDistance);
		text.AppendLine();
		total = 0;
		for ( int i = 0; i < m_aiParameter.weaponList.Length; ++i )
		{
			total += m_aiParameter.weaponList[i].useRatio;
		}
		for ( int i = 0; i < m_aiParameter.weaponList.Length; ++i )
		{
			text.AppendFormat("Weapon {0} : {1}\n", i, (m_aiParameter.weaponList[i].useRatio / total * 100f).ToString("f1") );
		}
		text.AppendLine();
		text.AppendFormat("State : {0}\n", GetState());
		text.AppendFormat("StateTime : {0}\n", GetStateTime().ToString("f2"));
		return text.ToString();
	}

	private enum AIStep
	{
		WeaponChoice,
		Reload,
		Action,
		/// <summary>
		/// Count of real steps, used as the modulus in NextAIStep.
		/// </summary>
		Max
	}

	public enum Action
	{
		Stand,
		Cover,
		Move,
		Attack,
	}
	
	private enum ChargeState
	{
		Stop,
		Prepare,
		Charging
	}

	public enum State
	{
		Idle,
		WeaponChange,
		Stay,
		Move,
		Aim,
		Attack,
		Reload,
		Charge,
		ChargeAttack,
		CommandWait,
	}

	private enum TargetState
	{
		/// <summary>
		/// None means no stable target was observed last frame.
		/// </summary>
		None,
		Crouch,
		Stand,
		Move,
		Attack,
	}
}
