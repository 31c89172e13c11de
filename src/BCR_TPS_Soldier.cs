/*
 * Runs one soldier in a path-based third-person shooter. Public calls such as Move, Attack,
 * Reload, UseItem and Charge only record a pending ActionRequest. On the next OnUpdate, the
 * PreUpdate callback of the current state accepts that request or ignores it and queues a
 * transition in BCR_TPS_StateController. Each state drives its own clips through
 * BCR_TPS_SoldierAnimation and its travel through BCR_TPS_PathPlayer, which calls back into the
 * TargetHandler methods to place the transform. LateUpdate then layers aim IK, platform velocity
 * and rim-light blending on top of the animated pose. Damage passes through Damage and _Damage
 * into endurance and life, and on into the Damage, Dead or Dying states. The lifecycle is OnAwake,
 * then Setup, then Entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using BCR;
using BCR.Network.WsTask;
using LitJson;

public class BCR_TPS_Soldier : BCR_TPS_Actor, BCR_TPS_PathPlayer.TargetHandler
{
	/// <summary>
	/// Largest angle the aim point may swing around the spine, in degrees per second.
	/// UpdateAimPosition multiplies it by the frame delta, so at 60 frames per second the aim moves
	/// at most 6 degrees per frame, both horizontally and vertically.
	/// </summary>
	private const float AimDirectionLerpSpeed = 360.0f;
	private const float AimHeightLerpSpeed = 10.0f;
	/// <summary>
	/// Rim power used while enhanced. ApplyRimLight blends each material's own power toward this
	/// value by m_rimLightChangeRate.
	/// </summary>
	private const float EnhanceRimPower = 2.0f;
	/// <summary>
	/// Rim power used while charging. The blink drives the blend, so the power moves between the
	/// material's base value and this one.
	/// </summary>
	private const float ChargeRimPower = 0.5f;
	/// <summary>
	/// Change in the enhance rim blend per unscaled second, in both directions. A full fade in or
	/// out takes 0.5 seconds, and game time scaling does not affect it.
	/// </summary>
	private const float EnhanceRimLightChangeSpeed = 2.0f;
	/// <summary>
	/// Length of one charge blink, measured in accelerated time. rimTime is wrapped into this range
	/// before the sine is taken.
	/// </summary>
	private const float ChargeRimLightBlinkCycle = 1;
	private const float ChargeRimLightBlinkSpeedMin = 0.5f;
	/// <summary>
	/// Blink speed multiplier at full charge. The multiplier is 1 at the start of a charge.
	/// </summary>
	private const float ChargeRimLightBlinkSpeedMax = 2.0f;
	/// <summary>
	/// Fade time between the running aim clips. It is also the end tolerance for weapon change
	/// clips and the stand or cover fade used after Reload or WeaponChange.
	/// </summary>
	private const float MoveAimAnimationFadeDuration = 0.1f;
	/// <summary>
	/// Aim IK weight change per second. Going from 0 to 1 takes 0.2 seconds, and a stationary
	/// attack waits that long in IsAimCompleted before the first shot.
	/// </summary>
	private const float AimIKWeightChangeSpeed = 5.0f;
	/// <summary>
	/// Fade length into the aim or running aim pose when an attack starts. The same value goes into
	/// m_attackAnimAnimationEndTime, so Prepare waits for the fade to finish.
	/// </summary>
	private const float AttackAimAnimationDuration = 0.2f;
	/// <summary>
	/// State time after which the Skill state applies the item or burst, unless the skill type
	/// makes it wait for the whole clip.
	/// </summary>
	private const float SkillInvokeTiming = 1.5f;
	/// <summary>
	/// Delay between this soldier's own burst and the InvokeFriendBurst call made from the
	/// FirendBurst substate.
	/// </summary>
	private const float FriendBurstInvokeTiming = 0.25f;
	private const float CoverAnimationDuration = 0.2f;
	private const float StandAimationDuration = 0.2f;
	
	// Unity Editor で値が指定される rootBone
	public Transform		m_upperRoot;
	/// <summary>
	/// Hand attachment point. OnWeaponChange parents the equipped weapon here.
	/// </summary>
	public Transform		m_weaponLocator;
	/// <summary>
	/// Pivot of the aim point, centre reported by GetCenter, bone bent by aim IK, and first choice
	/// for the ragdoll body that receives the death impulse.
	/// </summary>
	public Transform		m_spine;
	public Transform		m_headLocator;
	public Transform		m_lockOnLocator;
	/// <summary>
	/// Offsets added to the root position for the HUD top and centre anchors. The bottom anchor is
	/// the root position itself.
	/// </summary>
	public Vector3			m_hudTopOffset;
	public Vector3			m_hudCenterOffset;
	public Collider			m_bodyCollider;
	public Collider			m_headCollider;
	public BCR_TPS_SoldierAnimationParameter m_animationParameter;
	/// <summary>
	/// Ragdoll bodies. A null or empty array makes IsRagdollUsable false, so deaths fall back to
	/// animation-only actions.
	/// </summary>
	public RagdollJoint[]						m_ragdollJointList;
	public BCR_TPS_SoldierRagdollTrigger[]		m_ragdollTriggerList;
	public Vector3			m_throwPointOffset;
	/// <summary>
	/// Chooses whether the run sound plays once when movement starts (StartMove) or on every step
	/// animation event (OnStep).
	/// </summary>
	public MoveAudioPlayType	m_moveAudioPlayType;
	public string				m_runAudioId;
	public string				m_walkStepAudioId;
	public string				m_ladderStepAudioId;
	public string				m_standupAudioId;
	public string				m_crouchAudioId;
	public string				m_damageAudioId;
	public string				m_criticalAudioId;
	public string				m_deadAudioId;
	public string				m_tumble1AudioId;
	public string				m_tumble2AudioId;
	public string				m_tumble3AudioId;
	public string				m_turnBackAudioId;
	public string				m_weaponChangeAudioId;
	public	string				m_crouchDyingAudioId;
	public	string				m_standDyingAuidoId;
	public	string				m_runDyingAudioId;
	public	string				m_reviveAudioId;
	public	string				m_voiceMissionSuccessAudioId;
	public	string				m_voiceMissionFaildAudioId;
	public	string				m_voiceCriticalDamageAudioId;
	public	string				m_voiceDeadAudioId;
	public	string				m_voiceReviveAudioId;
	/// <summary>
	/// Optional sheathing points. OnAwake replaces a missing one with the hidden hanger.
	/// OnWeaponChange uses each one only while it has no child, so a second weapon of the same kind
	/// goes to the hidden hanger.
	/// </summary>
	public Transform		m_weaponHangerBack;
	public Transform		m_weaponHangerWaist;
	
	public enum MoveAudioPlayType
	{
		Step,
		MoveStart,
	}
	
	// Unity Editor から値が指定される
	public BCR_TPS_ActorWeakPoint [] m_weakPointList;

	// Code から値が指定される
	private BCR_TPS_Manager				m_manager;
	private BCR_TPS_Actor.Parameter		m_parameter;
	private BCR_TPS_StateController		m_stateController;
	private BCR_TPS_SoldierAnimation	m_animation;
	private BCR_TPS_PathPlayer			m_pathPlayer;
	/// <summary>
	/// Weapon slots in the order given to Setup. Entry and cutscene start equip index 0.
	/// </summary>
	private List<BCR_TPS_SoldierWeapon> m_weaponList;
	/// <summary>
	/// Created in OnAwake and kept inactive, so any weapon parented here is not rendered.
	/// </summary>
	private Transform					m_weaponHangerHide;
	private int							m_equipWeaponIndex;
	/// <summary>
	/// Slot stored by ChangeWeapon and applied when the WeaponChange state starts.
	/// </summary>
	private int							m_nextWeaponIndex;
	public	List<BCR_TPS_Accessory>			m_accessoryList;
	/// <summary>
	/// Number of accessories not yet fully broken. It stays -1 until the first ResetAccessory.
	/// </summary>
	private int							m_remainAccessoryCount;
	
	private enum ActionRequest
	{
		None,
		Cover,
		Stand,
		Move,
		Aim,
		Attack,
		AttackCancel,
		Reload,
		WeaponChange,
		Skill,
		Charge,
	}
	
	public enum State
	{
		None,
		Stay,
		Move,
		TurnBack,
		Attack,
		Reload,
		WeaponChange,
		Skill,
		Damage,
		Dead,
		Dying,
		Revive,
		Idle,
		Walk,
		Charge,
	}
	
	/// <summary>
	/// Values reported by the Can* queries. ResetActionAcceptFlag clears them every frame before
	/// the state update, and the Accept helpers called by the current state set them again. During
	/// the controller's OnUpdate they therefore describe the state as of this frame.
	/// </summary>
	bool													m_moveAccepting;
	bool													m_attackAccepting;
	bool													m_reloadAccepting;
	bool													m_weaponChangeAccepting;
	bool													m_burstInvokeAccepting;
	bool													m_itemUseAccepting;

	/// <summary>
	/// The single pending request. A later call in the same frame overwrites an earlier one.
	/// OnUpdate clears it after the state update, so each request is seen by at most one PreUpdate
	/// pass.
	/// </summary>
	private ActionRequest									m_actionRequest;
	private BCR_TPS_Direction								m_moveRequest_direction;

	private enum  Posture
	{
		Cover,
		Stand,
		Move,
		MovePause,
	}
	/// <summary>
	/// Combat run speed, tweened over time by ChangeMoveSpeed and read through CalcDeltaMoveSpeed.
	/// </summary>
	private BCR_TPS_TweenFloat								m_moveSpeed;

	/// <summary>
	/// Running aim clip currently blended in, so a cross-fade to another direction or back to Run
	/// starts from the correct clip.
	/// </summary>
	private BCR_TPS_SoldierAnimationId						m_lastMoveAimAnimationId;

	/// <summary>
	/// Tween component created in OnAwake. It turns the root over time at move end, during revive
	/// and at skill start.
	/// </summary>
	BCR_TPS_TweenTransform									m_tween;
	
	// Run AimIK
	private Vector3											m_aimPosition;
	/// <summary>
	/// Aim target. m_aimPosition follows it at a bounded angular speed, unless SetAimPosition snaps
	/// both together.
	/// </summary>
	private Vector3											m_aimPositionGoal;
	/// <summary>
	/// One-frame aim request. UpdateAimIK clears it after reading, so any caller must set it again
	/// every frame while it wants to aim.
	/// </summary>
	private bool											m_aimEnable;
	/// <summary>
	/// Parent position from the previous frame, used to derive m_velocity while the soldier rides a
	/// moving node.
	/// </summary>
	private Vector3											m_lastParentPosition;
	private Vector3											m_velocity;
	
	private static readonly Color							EnhanceRimColor = new Color(0.14f, 0.33f, 1.00f);
	private static readonly Color							ChargeRimtColor = new Color(0.00f, 0.84f, 1.00f);
	/// <summary>
	/// Blend factor between each material's base rim look (0) and the override colour and power
	/// (1).
	/// </summary>
	private float											m_rimLightChangeRate;
	private List<Material>									m_materialList = null;
	private List<RimLightController>						m_rimLightControllerList = null;
	private int												m_materialPropertyId_rimColor;
	private int												m_materialPropertyId_rimPower;
	
	// Ragdoll
	private bool											m_ragdollEnabled			= true;
	/// <summary>
	/// Body that receives the impulse when the ragdoll switches on.
	/// </summary>
	private Rigidbody										m_ragdollRigidbody;
	private bool											m_ragdollTriggerEnabled;

	[Serializable]
	public class RagdollJoint
	{
		public	Collider			collider;
		public	Rigidbody			rigidbody;
		public	CharacterJoint		joint;

		public void Enable()
		{
			collider.enabled		 = true;
			rigidbody.detectCollisions = true;
			rigidbody.isKinematic	 = false;
		}

		public void Disable()
		{
			collider.enabled		 = false;
			rigidbody.detectCollisions = false;
			rigidbody.isKinematic	 = true;
		}
	}
	
	// キャラクタシェーダー
	private class RimLightController
	{
		public Material	material;
		public Color	baseColor;
		public float	basePower;
	}

	private BCR_Character	m_character;
	
	/// <summary>
	/// Override rim colour and power. They keep their last charge or enhance values while fading
	/// back, so the fade-out returns from whichever effect was last active.
	/// </summary>
	private Color			m_changedRimColor = Color.black;
	private float			m_changedRimPower = 1.0f;

	/// <summary>
	/// Aim IK weight, clamped to 0..1. It rises only on frames where both m_aimEnable and
	/// m_aimIKEnable were set, and falls on all other frames.
	/// </summary>
	private bool			m_aimIKEnable;
	private float			m_aimIKWeight;
	
	/// <summary>
	/// Game time until which gunshots are ignored after the soldier takes cover. See
	/// IsGunshotDamageDisable.
	/// </summary>
	private float			m_gunshotDamageDiableEndTime;
	
	// シーン移行
	private State			m_cutSceneBeforeState;

	// 攻撃
	private AttackState						m_attackState;
	/// <summary>
	/// State time at which the opening aim fade ends and Prepare may fire.
	/// </summary>
	private float							m_attackAnimAnimationEndTime;
	/// <summary>
	/// State time at which a grenade leaves the hand.
	/// </summary>
	private float							m_attackThrowingTime;
	/// <summary>
	/// State time at which the current attack clip ends and Recoil may finish.
	/// </summary>
	private float							m_attackRecoilTime;
	/// <summary>
	/// True while shooting on the move with the running aim clips. It is cleared when travel stops
	/// or when the aim angle leaves the range of plus or minus 160 degrees.
	/// </summary>
	private bool							m_moveAttacking;
	/// <summary>
	/// Remembers a Move request made during an attack, because the request itself is cleared each
	/// frame. UpdateStateAttack_ChoiceNextAction reads it when the attack ends.
	/// </summary>
	private bool							m_moveRequestdOnAttacking;
	/// <summary>
	/// Signed horizontal angle from the travel direction to the aim point, positive to the right.
	/// Beyond 70 degrees either way, the side-running aim clips are used.
	/// </summary>
	private float							m_moveAimAngle;

	private enum AttackState
	{
		None,
		Prepare,
		Aim,
		Shoot,
		Throw,
		Recoil,
	}
	
	// チャージショット
	private bool							m_charging;
	/// <summary>
	/// Game time at which charging began. It drives both the charge progress and the blink phase.
	/// </summary>
	private float							m_chargeStartTime;
	/// <summary>
	/// Number of charges since Entry. It is passed to the network lookup that assigns weak point
	/// ids.
	/// </summary>
	private int								m_chargeCount;
	/// <summary>
	/// Breaks still needed to end the charge. This is the weak point array length, or 1 when the
	/// shared gauge is used instead.
	/// </summary>
	private int								m_remainWeakPoint;
	private BCR_TPS_Effect					m_chargeEffect;
	private BCR_TPS_UIWeakPointGauge		m_weakPointGauge;
	
	// ダメージ
	private float							m_damageEndTime;
	/// <summary>
	/// Posture when damage started. With Move, the soldier keeps travelling during the damage clip.
	/// </summary>
	private Posture							m_damagePosture;
	
	// 死亡
	private DeadAction						m_deadAction;
	/// <summary>
	/// State time after which the dead soldier is deactivated.
	/// </summary>
	private float							m_deadEndTime;
	private bool							m_deadRagdollRequested;
	/// <summary>
	/// Impulse given to the ragdoll when it switches on.
	/// </summary>
	private Vector3							m_deadRagdollForce = Vector3.zero;
	private float							m_deadRagdollStartTime;

	private enum DeadAction
	{
		Normal,
		Collapse,
		Ragdoll,
		FallToRagdoll,
		RunToRagdoll,
	}

	// リロード
	private static readonly BCR_TPS_SoldierAnimationId[,]	ReloadAnimationIdTable =
	{
		{ BCR_TPS_SoldierAnimationId.ReloadCrouch, BCR_TPS_SoldierAnimationId.ReloadCrouch_In, BCR_TPS_SoldierAnimationId.ReloadCrouch_Loop, BCR_TPS_SoldierAnimationId.ReloadCrouch_Out },
		{ BCR_TPS_SoldierAnimationId.ReloadStand , BCR_TPS_SoldierAnimationId.ReloadStand_In , BCR_TPS_SoldierAnimationId.ReloadStand_Loop , BCR_TPS_SoldierAnimationId.ReloadStand_Out  },
		{ BCR_TPS_SoldierAnimationId.ReloadRun   , BCR_TPS_SoldierAnimationId.ReloadRun_In   , BCR_TPS_SoldierAnimationId.ReloadRun_Loop   , BCR_TPS_SoldierAnimationId.ReloadRun_Out    },
	};
	
	/// <summary>
	/// Row index into ReloadAnimationIdTable (Cover 0, Stand 1, Move 2). The column comes from
	/// m_reloadState (All 0, In 1, Loop 2, Out 3), so Move with Loop reads row 2, column 2, which
	/// is ReloadRun_Loop.
	/// </summary>
	private ReloadPosture		m_reloadPosture;
	private ReloadState			m_reloadState;
	/// <summary>
	/// Expected total reload time, used only by GetReloadProgress.
	/// </summary>
	private float				m_reloadDuration;
	
	private enum ReloadPosture
	{
		None = -1,
		Cover,
		Stand,
		Move,
	}
	
	private enum ReloadState
	{
		All,
		In,
		Loop,
		Out,
	}
	
	// 復帰
	private ReviveState			m_reviveState;

	private enum ReviveState
	{
		Dying_Crouch,
		Dying_Turn,
		RunDying_Crouch,
		RunDying_Turn,
	}

	// スキル発動
	private SkillState					m_skillState;
	/// <summary>
	/// State time at which the current skill step fires.
	/// </summary>
	private float						m_skillInvokeTime;
	private BCR_TPS_SoldierAnimationId	m_skillAnimationId;
	/// <summary>
	/// Item queued by UseItem. StartStateSkill moves it into m_usedItem, where null means a burst
	/// rather than an item.
	/// </summary>
	private BCR_List_Item				m_usedItemRequest = null;
	private BCR_List_Item				m_usedItem = null;
	/// <summary>
	/// Last position of the lock-on target. It keeps its old value while there is no target.
	/// </summary>
	private Vector3						m_skillTargetPosition = Vector3.zero;
	private enum SkillState
	{
		Invoke,
		FirendBurst,
		Stiffen,
	}
	
	// 遮蔽
	private bool						m_covering;
	/// <summary>
	/// Set when cover is to be resumed after an action that stood the soldier up, or when an
	/// arrival node asks for cover. Stay, Reload and WeaponChange read it.
	/// </summary>
	private bool						m_autoCoverRequested;
	
	// 武器変更
	private static readonly BCR_TPS_SoldierAnimationId[]
										WeaponChangeAnimationTypeTable =
	{
		BCR_TPS_SoldierAnimationId.WeaponChangeCrouch,
		BCR_TPS_SoldierAnimationId.WeaponChangeStand,
		BCR_TPS_SoldierAnimationId.WeaponChangeRun,
	};
	
	private enum WeaponChangePosture
	{
		None = -1,
		Cover,
		Stand,
		Move,
	}
	/// <summary>
	/// Current weapon change posture. Its int value indexes WeaponChangeAnimationTypeTable (Cover
	/// 0, Stand 1, Move 2).
	/// </summary>
	private WeaponChangePosture			m_weaponChangeState = WeaponChangePosture.None;

	/// <summary>
	/// Set by OnWeaponChange. EndStateWeaponChange attaches the weapons itself if the animation
	/// event never set it during the state.
	/// </summary>
	private bool						m_weaponChanged;

	/// <summary>
	/// MonoBehaviour constructor. It sets the defaults that must exist before OnAwake; the rest
	/// comes from OnAwake, Setup and Entry.
	/// </summary>
	public BCR_TPS_Soldier()
	{
		m_parameter		 = BCR_TPS_Actor.DefaultParameter;
		m_weaponList		 = new List<BCR_TPS_SoldierWeapon>(3);
		m_accessoryList = new List<BCR_TPS_Accessory>();
		m_remainAccessoryCount = -1;
		m_moveSpeed		 = new BCR_TPS_TweenFloat();
		m_lastParentPosition = Vector3.one;
		m_velocity		 = Vector3.one;
		
		m_changedRimColor = Color.black;
		m_changedRimPower = 1.0f;
	}

	/// <summary>
	/// Called when the path player parents the soldier to a node. Velocity is reset so the jump to
	/// a new parent is not read as platform motion. Dynamic bones then simulate relative to that
	/// node.
	/// </summary>
	void BCR_TPS_PathPlayer.TargetHandler.OnNodeSet(Transform a_attachNode, Vector3 a_position, Quaternion a_rotation)
	{
		m_transform.parent   = a_attachNode;
		m_transform.position = a_position;
		m_transform.rotation = a_rotation;
		ResetVelocity();
		
		if(m_character != null)
		{
			m_character.SetDynamicBoneSimulationRoot(a_attachNode);
		}
	}

	/// <summary>
	/// In combat, position and facing snap through UpdatePositionAndDirection. Outside combat only
	/// the controller is told, and OnMove handles turning.
	/// </summary>
	void BCR_TPS_PathPlayer.TargetHandler.OnMoveStart(Vector3 a_position, Quaternion a_rotation)
	{
		if(IsInCombat())
		{
			UpdatePositionAndDirection(a_position, true);
		}
		
		m_controller.OnMoveStart();
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnMove(Vector3 a_position, Quaternion a_rotation)
	{
		if(IsInCombat())
		{
			UpdatePositionAndDirection(a_position, true);
		}
		else
		{
			// Outside combat the body turns 75% of the remaining way toward the horizontal step
			// direction on each call, which smooths corners. It keeps its rotation when
			// DirectionToRotation rejects the step.
			Vector3 sub = a_position - m_transform.position;
			sub.y	 = 0;
			
			Quaternion rotation;
			if(DirectionToRotation(sub, out rotation))
			{
				m_transform.rotation = Quaternion.Slerp(m_transform.rotation, rotation, 0.75f);
			}
			
			m_transform.position = a_position;
		}
	}

	/// <summary>
	/// Ends path travel. A dead soldier keeps its pose. Others are placed on the node, and either
	/// aligned at once (combat) or turned at 720 degrees per second. Auto-cover is then recomputed,
	/// and a player soldier reports its arrival to the manager.
	/// </summary>
	void BCR_TPS_PathPlayer.TargetHandler.OnMoveEnd(Vector3 a_position, Quaternion a_rotation)
	{
		if(!IsDead())
		{
			m_transform.position = a_position;
			if(IsInCombat())
			{
				m_transform.rotation = a_rotation;
			}
			else
			{
				// 非戦闘時は最終的に向かうべき方向を向くまで旋回させる
				m_tween.TurnToSpeed(a_rotation, 720, BCR_TPS_Interpolation.Type.EaseInOut2);
			}
			
			if(m_character != null)
			{
				m_character.ResetDynamicBone();
			}
		}
		
		// Forced, so the node's cover-on-arrival flag replaces any earlier auto-cover request.
		ApplyAutoCovering(true);
		m_controller.OnMoveEnd();
		
		if(m_parameter.ownerType == OwnerType.Player)
		{
			m_manager.ReportPlayerArrivesNode(this);
		}
	}

	/// <summary>
	/// Ladder callbacks have no soldier-side behaviour.
	/// </summary>
	void BCR_TPS_PathPlayer.TargetHandler.OnLadderMoveStart(Vector3 a_position, Quaternion a_rotation)
	{
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnLadderSection(BCR_TPS_PathPlayer.LadderMoveState a_state)
	{
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnLadderSectionMove(Vector3 a_position, float a_progress)
	{
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnLadderMoveEnd(Vector3 a_position, Quaternion a_rotation)
	{
	}

	/// <summary>
	/// Builds the animation and tween components, the hidden hanger, the ragdoll and the state
	/// machine. Setup relies on all of these, so it must come after this.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		// Animation
		m_animation = gameObject.AddComponent<BCR_TPS_SoldierAnimation>();
		m_animation.Setup(this, m_animationParameter);
		m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Aim);

		// 武器格納場所
		m_weaponHangerHide = new GameObject("WeaponHangerHide").transform;
		m_weaponHangerHide.SetParentKeepLocalTransform(m_transform);
		m_weaponHangerHide.gameObject.SetActive(false);
		
		// A missing hanger falls back to the hidden one, so weapons sheathed there stay invisible.
		if(m_weaponHangerBack == null)
		{
			m_weaponHangerBack = m_weaponHangerHide;
		}
		
		if(m_weaponHangerWaist == null)
		{
			m_weaponHangerWaist = m_weaponHangerHide;
		}

		// Tween
		m_tween = gameObject.AddComponent<BCR_TPS_TweenTransform>();

		// Ragdoll
		if(IsRagdollUsable())
		{
			// Prefers a rigidbody on the spine, and otherwise uses the first ragdoll joint's body.
			m_ragdollRigidbody = m_spine.GetComponent<Rigidbody>();
			if(m_ragdollRigidbody == null)
			{
				m_ragdollRigidbody = m_ragdollJointList[0].rigidbody;
			}
		}
		
		// m_ragdollEnabled starts true, so this call actually runs: every joint becomes kinematic
		// with its collider off, and the hit colliders come on.
		DisableRagdoll();
		SetupRagdollTrigger();
		
		// コリジョン集計
		CollectCollider(m_transform, true);
		
		// chara
		m_character = GetComponent<BCR_Character>();
		if(m_character != null)
		{
			m_character.SetBodyDynamicBoneEnable(false);
		}

		// ステートマシン
		m_stateController = new BCR_TPS_StateController(this);
		// Priorities handed to the controller rise in groups: None 0; Stay, Idle and Charge 1;
		// Move and Walk 2; WeaponChange 3; Attack 4; Reload 5; TurnBack 6; Skill 7; Damage 8; Dead
		// and Dying 9; Revive 10.
		int priority = 0;
		
		// None has no callbacks. It marks an inactive soldier (see IsActive).
		m_stateController.EntryState((int)State.None,
									 priority, null, null, null);

		priority++;
		m_stateController.EntryState((int)State.Stay,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateStay),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateStay),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateStay),
									 new BCR_TPS_StateObject.EndFunction(EndStateStay));
		m_stateController.EntryState((int)State.Idle,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateIdle),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateIdle),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateIdle),
									 new BCR_TPS_StateObject.EndFunction(EndStateIdle));
									 
		m_stateController.EntryState((int)State.Charge,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateCharge),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateCharge),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateCharge),
									 new BCR_TPS_StateObject.EndFunction(EndStateCharge));

		priority++;
		m_stateController.EntryState((int)State.Move,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateMove),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateMove),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateMove),
									 new BCR_TPS_StateObject.EndFunction(EndStateMove));
		m_stateController.EntryState((int)State.Walk,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateWalk),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateWalk),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateWalk),
									 new BCR_TPS_StateObject.EndFunction(EndStateWalk));

		priority++;
		m_stateController.EntryState((int)State.WeaponChange,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateWeaponChange),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateWeaponChange),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateWeaponChange),
									 new BCR_TPS_StateObject.EndFunction(EndStateWeaponChange));

		priority++;
		m_stateController.EntryState((int)State.Attack,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateAttack),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateAttack),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateAttack),
									 new BCR_TPS_StateObject.EndFunction(EndStateAttack));

		priority++;
		m_stateController.EntryState((int)State.Reload,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateReload),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateReload),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateReload),
									 new BCR_TPS_StateObject.EndFunction(EndStateReload));

		priority++;
		m_stateController.EntryState((int)State.TurnBack,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateTurnBack),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateTurnBack),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateTurnBack),
									 new BCR_TPS_StateObject.EndFunction(EndStateTurnBack));

		priority++;
		m_stateController.EntryState((int)State.Skill,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateSkill),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateSkill),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateSkill),
									 new BCR_TPS_StateObject.EndFunction(EndStateSkill));

		priority++;
		m_stateController.EntryState((int)State.Damage,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateDamage),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateDamage),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateDamage),
									 new BCR_TPS_StateObject.EndFunction(EndStateDamage));

		priority++;
		m_stateController.EntryState((int)State.Dead,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateDead),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateDead),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateDead),
									 new BCR_TPS_StateObject.EndFunction(EndStateDead));
		m_stateController.EntryState((int)State.Dying,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateDying),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateDying),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateDying),
									 new BCR_TPS_StateObject.EndFunction(EndStateDying));

		priority++;
		m_stateController.EntryState((int)State.Revive,
									 priority,
									 new BCR_TPS_StateObject.StartFunction(StartStateRevive),
									 new BCR_TPS_StateObject.UpdateFunction(PreUpdateStateRevive),
									 new BCR_TPS_StateObject.UpdateFunction(UpdateStateRevive),
									 new BCR_TPS_StateObject.EndFunction(EndStateRevive));
		
		// Starts inactive. Entry moves the soldier to Stay.
		SetState(State.None);
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	/// <summary>
	/// The order within a frame matters. The controller prepares; the aim catches up; the accept
	/// flags clear; the state callbacks consume the request made during the previous frame's
	/// controller update; the request is cleared; and finally the controller issues new requests,
	/// which the next frame handles.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// While paused nothing advances, and a pending request survives until the pause ends.
		if(IsPause())
		{
			return;
		}
		
		m_controller.OnPreUpdate();

		UpdateAimPosition();
		ResetActionAcceptFlag();
		
		// ステート
		m_stateController.Update(BCR_TPS_Time.GetDeltaTime());
		
		m_actionRequest = ActionRequest.None;
		
		m_controller.OnUpdate();
	}

	/// <summary>
	/// Runs after animation, so the corrections below act on the animated pose.
	/// </summary>
	protected override void OnLateUpdate()
	{
		base.OnLateUpdate();
		
		// XY面に対して、直立させる
		Vector3 forward = m_transform.forward;
		// Removes pitch and roll coming from animation or parents, keeping the body upright. Only
		// the yaw of the forward vector survives.
		if(!Mathf.Approximately(forward.y, 0))
		{
			forward.y = 0;
			m_transform.rotation = Quaternion.LookRotation(forward);
		}
		
		// エイム
		UpdateAimIK();
		
		if(!IsPause())
		{
			UpdateVelocity();
			UpdateRimLightChange();
			m_controller.OnPostUpdate();
		}
	}
	
	/// <summary>
	/// Rim effects exist only if Setup found materials that have both rim properties.
	/// </summary>
	private bool IsRimLightEnable()
	{
		return(m_rimLightControllerList != null && m_rimLightControllerList.Count > 0);
	}
	
	private void ResetRimLightChange()
	{
		if(!IsRimLightEnable())
		{
			return;
		}
		
		m_rimLightChangeRate = 0.0f;
		ApplyRimLight();
	}
	
	/// <summary>
	/// Chooses a target blend: charging forces a sine blink, enhance fades up, and anything else
	/// fades down. ApplyRimLight runs only when the value actually changed.
	/// </summary>
	private void UpdateRimLightChange()
	{
		if(!IsRimLightEnable())
		{
			return;
		}
		
		float nextChangeRate = m_rimLightChangeRate;
		if(m_charging)
		{
			// チャージ中のエフェクト
			float progress = GetChargeProgress();
			
			// 0〜1秒のアニメーションを加速する。完了時は2倍の倍率で実行される
			float rimTime = ((BCR_TPS_Time.GetTime() - m_chargeStartTime) * Mathf.Lerp(1.0f, ChargeRimLightBlinkSpeedMax, progress));
			rimTime %= ChargeRimLightBlinkCycle;
			
			// sin
			const float RimPhase = -0.25f;
			// The -0.25 phase starts each cycle at the sine's minimum: rimTime 0 gives rate 0,
			// 0.25 gives 0.5, 0.5 gives 1, and 0.75 gives 0.5 again.
			float rad = Mathf.PI * 2.0f * (RimPhase + rimTime);
			nextChangeRate = (Mathf.Sin(rad) + 1.0f) * 0.5f;
			
			m_changedRimColor = ChargeRimtColor;
			m_changedRimPower = ChargeRimPower;

			if(m_chargeEffect != null)
			{
				// Charge effect playback speeds up from 0.5 at the start to 1.5 at full charge.
				float speed = Mathf.Lerp(0.5f,1.50f, progress);
				m_chargeEffect.SetSpeed(speed);
			}
		}
		else
		if(IsEnhance())
		{
			// 覚醒状態
			nextChangeRate = Mathf.Min(nextChangeRate + (EnhanceRimLightChangeSpeed * BCR_TPS_Time.GetUnscaledDeltaTime()), 1.0f);
			
			m_changedRimColor = EnhanceRimColor;
			m_changedRimPower = EnhanceRimPower;
		}
		else
		{
			// 通常状態
			nextChangeRate = Mathf.Max(nextChangeRate - (EnhanceRimLightChangeSpeed * BCR_TPS_Time.GetUnscaledDeltaTime()), 0.0f);
		}
		
		// An exact comparison works here because the clamped fades settle at exactly 0 or 1, so
		// idle frames skip writing to the materials.
		if(nextChangeRate == m_rimLightChangeRate)
		{
			return;
		}
		
		m_rimLightChangeRate = nextChangeRate;
		ApplyRimLight();
	}
	
	/// <summary>
	/// Writes colour and power into every collected material. At rate 0 these are the original
	/// values captured in Setup.
	/// </summary>
	private void ApplyRimLight()
	{
		for(int i = 0; i < m_rimLightControllerList.Count; i++)
		{
			RimLightController material = m_rimLightControllerList[i];
			
			Color color = Color.Lerp(material.baseColor, m_changedRimColor, m_rimLightChangeRate);
			float power = Mathf.Lerp(material.basePower, m_changedRimPower, m_rimLightChangeRate);
			
			material.material.SetVector(m_materialPropertyId_rimColor, color);
			material.material.SetFloat(m_materialPropertyId_rimPower, power);
		}
	}
	
	/// <summary>
	/// 指定ステートの開始時コールバックを追加する
	/// </summary>
	/// <param name="a_callback">コールバック</param>
	public void AddStateStartCallback(State a_state, BCR_TPS_StateObject.StateCallback a_callback)
	{
		m_stateController.AddStartCallback((int)a_state, a_callback);
	}
	
	/// <summary>
	/// 指定ステートの開始時コールバックを外す
	/// </summary>
	/// <param name="a_callback">コールバック</param>
	public void RemoveStateStartCallback(State a_state, BCR_TPS_StateObject.StateCallback a_callback)
	{
		m_stateController.RemoveStartCallback((int)a_state, a_callback);
	}

	private void ResetActionAcceptFlag()
	{
		m_moveAccepting = false;
		m_attackAccepting = false;
		m_reloadAccepting = false;
		m_weaponChangeAccepting = false;
		m_burstInvokeAccepting = false;
		m_itemUseAccepting = false;
	}
	
	/// <summary>
	/// Moves m_aimPosition toward m_aimPositionGoal in two steps: a yaw around the spine, then a
	/// pitch. Each step is limited to AimDirectionLerpSpeed times delta. A zero delta, as during a
	/// pause, leaves the aim unchanged.
	/// </summary>
	private void UpdateAimPosition()
	{
		float deltaTime = BCR_TPS_Time.GetDeltaTime();
		if(deltaTime == 0)
		{
			return;
		}
		
		float moveAngle = (AimDirectionLerpSpeed * deltaTime);
		Vector3 center = m_spine.position;
		
		// 水平回転
		Vector3 current  = new Vector3(m_aimPosition.x     - center.x, 0, m_aimPosition.z	   - center.z);
		Vector3 goal	 = new Vector3(m_aimPositionGoal.x - center.x, 0, m_aimPositionGoal.z - center.z);
		
		float   currentD = current.magnitude;
		if(currentD > 0)
		{
			// Normalised so the rotation below can rescale it to the goal's horizontal distance.
			current /= currentD;
		}
		float goalD = goal.magnitude;
		
		float normalAngle = Vector3.Angle(current, goal);
		if(normalAngle > 0.05f)
		{
			// Limits the step. With a 90 degree gap at 60 frames per second, the aim moves 6
			// degrees this frame and covers the rest over later frames, while its horizontal
			// distance jumps to the goal distance at once.
			normalAngle = Mathf.Min(moveAngle, normalAngle);
			
			// The sign of the cross product picks the shorter way round the vertical axis.
			Vector3 axis		= (Vector3.Cross(current, goal).y >= 0) ? Vector3.up : Vector3.down;
			Vector3 rotatedGoal = Quaternion.AngleAxis(normalAngle, axis) * (current * goalD);
			
			m_aimPosition.x = rotatedGoal.x + center.x;
			m_aimPosition.z = rotatedGoal.z + center.z;
		}
		else
		{
			// Within 0.05 degrees the aim snaps to the goal.
			m_aimPosition.x = m_aimPositionGoal.x;
			m_aimPosition.z = m_aimPositionGoal.z;
		}
		
		// 垂直回転
		current  = new Vector3(0, m_aimPosition.y	  - center.y, currentD);
		// Pitch is measured in a plane with height on y and horizontal distance on z. currentD is
		// still the distance from before this frame's yaw step.
		goal	 = new Vector3(0, m_aimPositionGoal.y - center.y, goalD);
		goalD	 = goal.magnitude;
		
		float verticalAngle = Vector3.Angle(current, goal);
		if(verticalAngle > 0.05f)
		{
			verticalAngle = Mathf.Min(moveAngle, verticalAngle);
			
			Vector3 axis		= (Vector3.Cross(current, goal).x >= 0) ? Vector3.right : Vector3.left;
			Vector3 rotatedGoal = Quaternion.AngleAxis(verticalAngle, axis) * (current.normalized * goalD);
			
			m_aimPosition.y = rotatedGoal.y + center.y;
		}
		else
		{
			m_aimPosition.y = m_aimPositionGoal.y;
		}
	}

	/// <summary>
	/// If no aim was requested this frame, the weight does not hold back firing. Otherwise the IK
	/// must be fully blended in.
	/// </summary>
	private bool IsAimCompleted()
	{
		return(!m_aimEnable || m_aimIKWeight == 1.0f);
	}

	/// <summary>
	/// 元となっているオブジェクトの速度を取得する
	/// </summary>
	/// <returns>元となっているオブジェクトの速度</returns>
	public override Vector3 GetVelocity()
	{
		return m_velocity;
	}

	/// <summary>
	/// Called on reparenting, so the next UpdateVelocity measures from the new parent's position.
	/// </summary>
	private void ResetVelocity()
	{
		Transform parent = m_transform.parent;
		if(parent != null)
		{
			m_lastParentPosition = parent.position;
		}
		m_velocity = Vector3.zero;
	}

	/// <summary>
	/// Velocity is the parent's displacement over the frame: a parent that moved 0.5 units in 0.02
	/// seconds gives 25 units per second. Without a parent, the previous value is kept.
	/// </summary>
	private void UpdateVelocity()
	{
		Transform parent = m_transform.parent;
		if(parent != null)
		{
			Vector3 current = parent.position;
			
			float	deltaTime = BCR_TPS_Time.GetDeltaTime();
			if(deltaTime > 0)
			{
				m_velocity = (current - m_lastParentPosition) / deltaTime;
			}
			
			m_lastParentPosition = current;
		}
	}

	/// <summary>
	/// Ramps the weight, clears the one-frame requests, and then bends the body. While running, it
	/// bends only when a running aim clip is on the upper body; while stopped, it uses
	/// AdjustNodeAim. During a pause the weight is frozen but still applied.
	/// </summary>
	private void UpdateAimIK()
	{
		// m_aimIKWeightを更新する
		if(!IsPause())
		{
			if(m_aimEnable && m_aimIKEnable)
			{
				// エイム有効状態
				m_aimIKWeight = Mathf.Min(m_aimIKWeight + AimIKWeightChangeSpeed * BCR_TPS_Time.GetDeltaTime(), 1);
			}
			else
			{
				// エイム無効状態
				m_aimIKWeight = Mathf.Max(m_aimIKWeight - AimIKWeightChangeSpeed * BCR_TPS_Time.GetDeltaTime(), 0);
			}
			
			// Cleared here after use, which is why each frame's state update or EnableAimPosition
			// has to set them again.
			m_aimEnable = false;
			m_aimIKEnable = false;
		}
		
		if(m_aimIKWeight > 0)
		{
			// m_aimIKWeightが上がっていたら、エイムする
			if(m_pathPlayer.IsMoving() && !m_pathPlayer.IsPause())
			{
				// 移動中のエイム動作を適用する
				if(IsMoveAimEffectiveAnimation())
				{
					// 移動時専用の回転モーションを再生中
					
					// モーションを切り替える
					BCR_TPS_SoldierAnimationId animationId = SelectMoveAimAnimationId();
					if(animationId != m_lastMoveAimAnimationId)
					{
						m_animation.CrossFadeAnimation(m_lastMoveAimAnimationId, animationId, MoveAimAnimationFadeDuration);
						m_lastMoveAimAnimationId = animationId;
					}
					
					AdjustNodeRunAim();
				}
			}
			else
			{
				// 停止中のエイム動作を適用する
				AdjustNodeAim();
			}
		}
	}

	/// <summary>
	/// Turns the root horizontally toward the aim. Only while an aim or attack clip is on the upper
	/// body does it also pitch the spine. Grenades only yaw the root toward the aim point.
	/// </summary>
	private void AdjustNodeAim()
	{
		BCR_TPS_SoldierWeapon weapon = _GetEquipWeapon();
		if(weapon == null || weapon.GetWeaponHoldType() != BCR_TPS_WeaponHoldType.Grenade)
		{
		
			// 通常武器時の回転計算
			Vector3 handPosition;
			Vector3 handDirection;
			m_animation.CalcAimHandPositionAndDirection(out handPosition, out handDirection);
			m_transform.rotation *= CalcAimAdjustRotation(m_transform, handPosition, handDirection, true, m_aimIKWeight);
			
			if(CanVerticalAiming())
			{
				// The hand is read again because turning the root moved it.
				m_animation.CalcAimHandPositionAndDirection(out handPosition, out handDirection);
				Quaternion verticalSpine = CalcAimAdjustRotation(m_spine, handPosition, handDirection, false, m_aimIKWeight);
				m_spine.Rotate(verticalSpine.eulerAngles, Space.World);
			}
		
		}
		else
		{
		
			// グレネード時の回転計算
			Vector3 forward = m_transform.forward;
			forward.y = 0;
			Vector3 goal = m_aimPosition - m_transform.position;
			goal.y = 0;
			Quaternion rotation = Quaternion.FromToRotation(forward, goal);
			rotation = Quaternion.Slerp(Quaternion.identity, rotation, m_aimIKWeight);
			m_transform.rotation *= rotation;

		}
	}

	/// <summary>
	/// Running variant. The root keeps the path heading, so both the yaw and the pitch corrections
	/// are applied to the spine.
	/// </summary>
	private void AdjustNodeRunAim()
	{
		BCR_TPS_SoldierWeapon weapon = _GetEquipWeapon();
		if(weapon.GetWeaponHoldType() != BCR_TPS_WeaponHoldType.Grenade)
		{
		
			// 通常武器時の回転計算
			Vector3 handPosition;
			Vector3 handDirection;

			m_animation.CalcRunAimHandPositionAndDirection(out handPosition, out handDirection);
			Quaternion leftHand = CalcAimAdjustRotation(m_spine, handPosition, handDirection, true, m_aimIKWeight);
			m_spine.Rotate(leftHand.eulerAngles, Space.World);

			m_animation.CalcRunAimHandPositionAndDirection(out handPosition, out handDirection);
			Quaternion rightHand = CalcAimAdjustRotation(m_spine, handPosition, handDirection, false, m_aimIKWeight);
			m_spine.Rotate(rightHand.eulerAngles, Space.World);

		}
		else
		{
		
			// グレネード時の回転計算
			Vector3 forward = m_transform.forward;
			forward.y = 0;
			Vector3 goal = m_aimPosition - m_spine.position;
			goal.y = 0;
			Quaternion rotation = Quaternion.FromToRotation(forward.normalized, goal);
			rotation = Quaternion.Slerp(Quaternion.identity, rotation, m_aimIKWeight);
			m_spine.Rotate(rotation.eulerAngles, Space.World);

		}
	}

	/// <summary>
	/// Extends the hand along its pointing direction by the hand's distance to the aim, which gives
	/// the point the weapon currently points at. It returns the rotation about a_target that
	/// carries that point onto the aim, scaled by a_weight. With a_ignoreVertial, all heights are
	/// zeroed, so only a yaw results.
	/// </summary>
	private Quaternion CalcAimAdjustRotation(Transform a_target, Vector3 a_handPosition, Vector3 a_handDirection, bool a_ignoreVertial, float a_weight)
	{
		Vector3 upperPosition = a_target.position;
		Vector3 aimPosition   = m_aimPosition;
		if(a_ignoreVertial)
		{
			upperPosition.y  = 0;
			aimPosition.y    = 0;
			a_handPosition.y = 0;
			a_handDirection.y = 0;
		}
		
		Vector3 diffAim   = aimPosition - upperPosition;
		Vector3 diffHand  = (a_handPosition + (a_handDirection * (aimPosition - a_handPosition).magnitude)) - upperPosition;
		
		return Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(diffHand, diffAim), a_weight);
	}
	
	private bool CanVerticalAiming()
	{
		// 縦方向の回転を行って良いかを判定する
		
		// 射撃エイム中
		if(m_animation.IsPlayingUpper(BCR_TPS_SoldierAnimationId.Aim, false))
		{
			return true;
		}
		
		// 射撃中
		if(m_animation.IsPlayingUpper(BCR_TPS_SoldierAnimationId.Attack, false))
		{
			return true;
		}
		
		return false;
	}

	// Move時射撃に使える再生中のモーションを取得する
	private bool IsMoveAimEffectiveAnimation()
	{
		// 射撃エイム中
		if(m_animation.IsPlayingUpper(BCR_TPS_SoldierAnimationId.RunAim, false))
		{
			return true;
		}
		
		// 射撃エイム左中
		if(m_animation.IsPlayingUpper(BCR_TPS_SoldierAnimationId.RunAimL, false))
		{
			return true;
		}
		
		// 射撃エイム右中
		if(m_animation.IsPlayingUpper(BCR_TPS_SoldierAnimationId.RunAimR, false))
		{
			return true;
		}
		
		// 射撃中
		if(m_animation.IsPlayingUpper(BCR_TPS_SoldierAnimationId.RunAttack, false))
		{
			return true;
		}
		
		return false;
	}
	

	/// <summary>
	/// Aim more than 70 degrees to the right of travel selects RunAimR, more than 70 degrees to the
	/// left selects RunAimL, and anything else selects RunAim.
	/// </summary>
	private BCR_TPS_SoldierAnimationId SelectMoveAimAnimationId()
	{
		if(m_moveAimAngle > 70)
		{
			return BCR_TPS_SoldierAnimationId.RunAimR;
		}
		
		if(m_moveAimAngle < -70)
		{
			return BCR_TPS_SoldierAnimationId.RunAimL;
		}
		
		return BCR_TPS_SoldierAnimationId.RunAim;
	}
	
	protected override BCR_TPS_Actor.Parameter GetParameter()
	{
		return m_parameter;
	}
	
	/// <summary>
	/// オブジェクトの属性値を取得する
	/// </summary>
	/// <returns>オブジェクトの属性値</returns>
	public override BCR_TPS_Object.Attribute GetAttribute()
	{
		return (m_parameter.ownerType == OwnerType.Enemy ? Attribute.Enemy : Attribute.Player);
	}

	/// <summary>
	/// オブジェクトの中央のTransformを取得する
	/// </summary>
	public override Transform GetCenter()
	{
		return m_spine;
	}

	/// <summary>
	/// 目線のtransformを取得する
	/// </summary>
	public override Transform GetEyeTransform()
	{
		return m_headLocator;
	}
	
	/// <summary>
	/// HUDの上側の位置を取得する
	/// </summary>
	public override Vector3 GetHUDTop()
	{
		return (m_transform.position + m_hudTopOffset);
	}

	/// <summary>
	/// HUDの中央の位置を取得する
	/// </summary>
	public override Vector3 GetHUDCenter()
	{
		return (m_transform.position + m_hudCenterOffset);
	}

	/// <summary>
	/// HUDの下側の位置を取得する
	/// </summary>
	public override Vector3 GetHUDBottom()
	{
		return m_transform.position;
	}
	
	/// <summary>
	/// 主判定のコリジョンを取得する
	/// </summary>
	public override Collider GetMainCollider()
	{
		return m_bodyCollider;
	}

	/// <summary>
	/// 稼働中かを取得する
	/// </summary>
	public override bool IsActive()
	{
		return(GetState() != State.None);
	}

	/// <summary>
	/// 攻撃中か取得する
	/// </summary>
	public override bool IsAttacking()
	{
		return(GetState() == State.Attack);
	}
	
	/// <summary>
	/// 次の射撃を実行できる瞬間か取得する
	/// </summary>
	public override bool IsAttackReady()
	{
		// Ready from Aim onward, meaning Prepare has finished waiting for the aim.
		return((IsAttacking() && m_attackState != AttackState.None && m_attackState != AttackState.Prepare));
	}
	
	/// <summary>
	/// 攻撃直後の硬直などか取得する
	/// </summary>
	public override bool IsAttackAfter()
	{
		return(IsAttacking() && m_attackState == AttackState.Recoil);
	}
	
	/// <summary>
	/// 装備している武器がリロード中かどうかを取得する
	/// </summary>
	/// <returns>リロード中の場合は1、そうでなければ0</returns>
	public override bool IsReloading()
	{
		return(GetState() == State.Reload);
	}
	
	/// <summary>
	/// リロードを要求できる瞬間かを取得する
	/// </summary>
	public override bool CanReload()
	{
		return m_reloadAccepting;
	}
	
	/// <summary>
	/// リロードが要求されているかを取得する
	/// </summary>
	public override bool MustReload()
	{
		BCR_TPS_Weapon weapon = GetEquipWeapon();
		return((weapon != null && weapon.IsOutOfBullet() && !IsReloading()));
	}

	/// <summary>
	/// 武器変更中かを取得する
	/// </summary>
	public override bool IsWeaponChanging()
	{
		return(GetState() == State.WeaponChange);
	}
	
	/// <summary>
	/// Records a burst request with no item. The skill target is sampled now and refreshed every
	/// frame in the Skill state.
	/// </summary>
	public override void InvokeBurst()
	{
		m_actionRequest = ActionRequest.Skill;
		m_usedItemRequest = null;
		UpdateSkillTargetPosition();
	}
	
	public override bool CanBurstInvoke()
	{
		return m_burstInvokeAccepting;
	}
	
	public override void Charge()
	{
		m_actionRequest = ActionRequest.Charge;
	}
	
	public override bool IsCharging()
	{
		return m_charging;
	}
	
	/// <summary>
	/// Not clamped: with a 2 second duration, 3 seconds of charging gives 1.5. It returns 0 when
	/// not charging or when the duration is zero or negative.
	/// </summary>
	public override float GetChargeProgress()
	{
		if(m_charging && m_parameter.chargeDuration > 0)
		{
			return((BCR_TPS_Time.GetTime() - m_chargeStartTime) / m_parameter.chargeDuration);
		}
		
		return(0);
	}
	
	/// <summary>
	/// A null item is ignored, and any pending request stays in place.
	/// </summary>
	public override void UseItem(BCR_List_Item a_item)
	{
		if(a_item == null)
		{
			return;
		}
		m_actionRequest = ActionRequest.Skill;
		m_usedItemRequest = a_item;
		UpdateSkillTargetPosition();
	}
	
	public override bool CanItemUse()
	{
		return m_itemUseAccepting;
	}
	
	/// <summary>
	/// スキル発動中か
	/// </summary>
	public override bool IsSkillInvoking()
	{
		return (GetState() == State.Skill);
	}
	
	/// <summary>
	/// A Skill state with no item is the burst path.
	/// </summary>
	public override bool IsBurstInvoking()
	{
		return (IsSkillInvoking() && m_usedItem == null);
	}
	
	/// <summary>
	/// ダメージ中かを取得する
	/// </summary>
	public override bool IsDamaging()
	{
		if(GetState() == State.Damage)
		{
			return true;
		}
		
		if(GetNextState() == State.Damage)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// ロックオンされている場所のtransformを取得する
	/// </summary>
	/// <returns>ロックオンされている場所のtransform</returns>
	public override Transform GetLockOnLocator()
	{
		return m_lockOnLocator;
	}

	/// <summary>
	/// ロックオンされている場所を世界座標系で取得する
	/// </summary>
	/// <returns>ロックオンされている場所</returns>
	public override Vector3 GetLockOnPosition()
	{
		return m_lockOnLocator.position;
	}
	
	/// <summary>
	/// 銃撃時のダメージを無効化するか
	/// </summary>
	public override bool IsGunshotDamageDisable()
	{
		// Gunshots are ignored only while standing still in Stay, WeaponChange or Reload, and only
		// before the window opened by StartGunshotDamageDiable ends.
		if(!IsMoving())
		{
			BCR_TPS_Soldier.State state = GetState();
			if(state == State.Stay || state == State.WeaponChange || state == State.Reload)
			{
				return(BCR_TPS_Time.GetTime() < m_gunshotDamageDiableEndTime);
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Opens a 0.2 second window for soldiers that are not enemies. Enemies never get one.
	/// </summary>
	private void StartGunshotDamageDiable()
	{
		if(m_parameter.ownerType != OwnerType.Enemy)
		{
			m_gunshotDamageDiableEndTime = BCR_TPS_Time.GetTime() + 0.2f;
		}
	}
	
	public override bool HasNightVision()
	{
		return false;
	}
	
	/// <summary>
	/// セットアップを行う
	/// </summary>
	/// <param name="a_parameter">パラメタ</param>
	/// <param name="a_weaponList">装備させる武器</param>
	public void Setup(BCR_TPS_Actor.Parameter a_parameter, List<BCR_TPS_SoldierWeapon> a_weaponList)
	{
		// Binds the manager, parameters and weapons and prepares the rim lighting. This must run
		// after OnAwake, which creates m_animation and the hidden hanger, and before Entry, which
		// needs m_pathPlayer and the weapons.
		m_manager				   = BCR_TPS_Manager.Instance;
		m_parameter				   = a_parameter;

		m_materialPropertyId_rimColor = Shader.PropertyToID("_RimColor");
		m_materialPropertyId_rimPower = Shader.PropertyToID("_RimPower");
		m_materialList				 = (m_character != null ? m_character.CollectMaterial() : null);
		if(m_materialList != null)
		{
			m_rimLightControllerList = new List<RimLightController>(m_materialList.Count);
			for(int i = 0; i < m_materialList.Count; i++)
			{
				Material material = m_materialList[i];
				// Materials missing either rim property are skipped, so their rim never changes.
				if(!material.HasProperty(m_materialPropertyId_rimColor) ||
				   !material.HasProperty(m_materialPropertyId_rimPower))
				{
					continue;
				}
				
				RimLightController controller = new RimLightController();
				controller.material 		= material;
				controller.baseColor		= material.GetColor(m_materialPropertyId_rimColor);
				controller.basePower		= material.GetFloat(m_materialPropertyId_rimPower);
				m_rimLightControllerList.Add(controller);
			}
		}
		
		m_animation.SetRunSpeed(m_parameter.moveSpeed);
		
		m_pathPlayer			   = new BCR_TPS_PathPlayer(this);
		m_pathPlayer.SetGravityEnable(true);

		// 武器の設定
		m_weaponList			   = a_weaponList;
		foreach(BCR_TPS_SoldierWeapon soldierWeapon in m_weaponList)
		{
			soldierWeapon.SetOwner(this);
			// Every weapon starts on the hidden hanger. Entry's EquipWeapon then places each one.
			soldierWeapon.Attach(m_weaponHangerHide);
		}
		
		// 出撃前に実行するページ対策
		if(m_character != null)
		{
			m_character.StopAnimation();
		}

		SetupWeakPoint();
	}

	/// <summary>
	/// 出現
	/// </summary>
	public override void Entry(int a_uniqueId, string a_name, BCR_TPS_PathNode a_entryPoint)
	{
		// Activates the soldier at a path node: life, endurance, speed and accessories are reset,
		// slot 0 is equipped, every magazine is filled, the charge count is cleared, and the state
		// becomes Stay.
		base.Entry(a_uniqueId, a_name, a_entryPoint);
		
		SetLife(m_parameter.life);
		ResetEndurance();
		ResetMoveSpeed();
		SetCurrentPathNode(a_entryPoint);
		ResetAccessory();
		
		// 武器
		EquipWeapon(0);
		// EquipWeapon(0) has just attached the weapons without animation. This loop fills every
		// magazine.
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			m_weaponList[i].Reload();
		}

		// チャージ回数
		m_chargeCount = 0;
		
		// ステートを設定する
		SetState(State.Stay);
		
		// Event
		m_controller.OnActivate();
	}

	/// <summary>
	/// 消滅
	/// </summary>
	public override void Exit(bool a_includeSubObjects)
	{
		// When requested, shots already fired by the weapons are cleared first. Life is set to 0
		// before deactivation.
		if(a_includeSubObjects)
		{
			for(int i = 0; i < m_weaponList.Count; i++)
			{
				m_weaponList[i].ClearShoot();
			}
		}
		
		m_controller.OnDeactivate();
		
		SetLife(0);
		Deactivate();
	}

	protected override void OnPause(bool a_paused)
	{
		m_animation.enabled = !a_paused;
	}

	/// <summary>
	/// Returns the soldier to a dormant state: weak points and ragdoll off, weapons hidden,
	/// accessories back under the root, path cleared, GameObject inactive and state None.
	/// </summary>
	private void Deactivate()
	{
		// 弱点
		DeactiveWeakPoint();
		
		// Ragdoll
		DisableRagdoll();

		// 武器
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			m_weaponList[i].Attach(m_weaponHangerHide);
		}
		
		for(int i = 0; i < m_accessoryList.Count; i++)
		{
			m_accessoryList[i].transform.parent = m_transform;
		}

		// 移動停止
		m_pathPlayer.Clear();
		m_animation.Stop ();

		gameObject.SetActive(false);
		SetState(State.None);
	}

	/// <summary>
	/// カメラを関連づける
	/// </summary>
	/// <param name="a_cameraHandler">カメラ</param>
	public override void AttachCamera(BCR_TPS_PathPlayer.CameraHandler a_cameraHandler)
	{
		m_pathPlayer.AttachCamera(a_cameraHandler);
	}

	/// <summary>
	/// カメラとの関連付けを解除する
	/// </summary>
	public override BCR_TPS_PathPlayer.CameraHandler DetachCamera()
	{
		return m_pathPlayer.DetachCamera();
	}

	/// <summary>
	/// 装備している武器を取得する
	/// </summary>
	/// <returns>武器</returns>
	public override BCR_TPS_Weapon GetEquipWeapon()
	{
		return _GetEquipWeapon();
	}
	
	/// <summary>
	/// Returns null for an index outside the list, for example index 0 when there are no weapons.
	/// </summary>
	private BCR_TPS_SoldierWeapon _GetEquipWeapon()
	{
		return(0 <= m_equipWeaponIndex && m_equipWeaponIndex < m_weaponList.Count ? m_weaponList[m_equipWeaponIndex] : null);
	}
	
	/// <summary>
	/// 装備している武器のインデックスを取得する
	/// </summary>
	/// <returns>装備している武器のインデックス</returns>
	public override int GetEquipWeaponIndex()
	{
		return m_equipWeaponIndex;
	}

	/// <summary>
	/// 装備している武器の数を得る
	/// </summary>
	public override int GetWeaponNum()
	{
		return m_weaponList.Count;
	}

	/// <summary>
	/// 武器を取得する
	/// </summary>
	public override BCR_TPS_Weapon GetWeapon(int a_weaponIndex)
	{
		return m_weaponList[a_weaponIndex];
	}

	/// <summary>
	/// 武器を切り替えて装着する（武器変更アニメーションも行わない）
	/// </summary>
	public void EquipWeapon(int a_weaponIndex)
	{
		// Applies the slot at once, without an animation: upper-body subset, attachment of every
		// weapon, then the controller event.
		m_equipWeaponIndex = a_weaponIndex;
		ChangeWeaponHoldType();
		OnWeaponChange(false);
		
		m_controller.OnWeaponChange();
	}

	/// <summary>
	/// 武器を切り替える
	/// </summary>
	public override void ChangeWeapon(int a_weaponIndex)
	{
		// Only records the slot. The switch happens when a state accepts the WeaponChange request.
		m_nextWeaponIndex = a_weaponIndex;
		
		m_actionRequest = ActionRequest.WeaponChange;
	}

	/// <summary>
	/// 武器変更ができるか
	/// </summary>
	public override bool CanWeaponChange()
	{
		return m_weaponChangeAccepting;
	}
	
	/// <summary>
	/// 装飾品の数を得る
	/// </summary>
	public override int GetAccessoryNum()
	{
		return m_accessoryList.Count;
	}
	
	/// <summary>
	/// 装飾品をゲットしている場合、残数を取得する
	/// </summary>
	public override int GetRemainAccessoryCount()
	{
		return m_remainAccessoryCount;
	}
	
	private void ResetAccessory()
	{
		for(int i = 0; i < m_accessoryList.Count; i++)
		{
			BCR_TPS_Accessory accessory = m_accessoryList[i];
			
			BCR_TPS_Breakable breakable = accessory.GetBreakable();
			if(breakable != null)
			{
				breakable.Initialize();
				breakable.SetBreakDelegate(OnAccessoryBreak);
			}
			
			accessory.Attach(m_transform);
		}
		
		m_remainAccessoryCount = m_accessoryList.Count;
	}
	
	/// <summary>
	/// Breakable callback. An accessory counts as gone once its remaining break level reaches 0.
	/// Every hit, final or not, triggers a Damage reaction unless reactions are disabled.
	/// </summary>
	private void OnAccessoryBreak(int a_remainBreakLevel, Vector3 a_hitPoint)
	{
		if(a_remainBreakLevel == 0)
		{
			m_remainAccessoryCount--;
		}
		
		if(!IsDamageReactionDisable())
		{
			ChangeState(State.Damage);
		}
	}

	/// <summary>
	/// 現在起点となっているノードを設定する
	/// </summary>
	/// <param name="a_node">現在起点となっているノード</param>
	public override void SetCurrentPathNode(BCR_TPS_PathNode a_node)
	{
		m_pathPlayer.SetCurrentNode(a_node);
	}
	
	/// <summary>
	/// 現在起点となっているノードを取得する
	/// </summary>
	/// <returns>現在起点となっているノード</returns>
	public override BCR_TPS_PathNode GetCurrentPathNode()
	{
		return m_pathPlayer.GetCurrentNode();
	}
	
	/// <summary>
	/// 遮蔽を要求する
	/// </summary>
	public override void Cover()
	{
		m_actionRequest = ActionRequest.Cover;
	}
	
	/// <summary>
	/// 立ち上がるよう要求する
	/// </summary>
	public override void Stand()
	{
		m_actionRequest = ActionRequest.Stand;
	}

	/// <summary>
	/// 待機中かを取得する
	/// </summary>
	public override bool IsStaying()
	{
		State state = GetState();
		return(state == State.Stay || state == State.Idle);
	}
	
	/// <summary>
	/// 遮蔽中かを取得する
	/// </summary>
	/// <returns>遮蔽中であれば1、そうでなければ0</returns>
	public override bool IsCovering()
	{
		return m_covering;
	}
	
	/// <summary>
	/// 向いている位置を取得する
	/// </summary>
	/// <returns>向いている位置</returns>
	public override Vector3 GetAimPosition()
	{
		return m_aimPosition;
	}
	
	/// <summary>
	/// 向いている位置を変更する
	/// </summary>
	/// <param name="a_position">向いている位置</param>
	public override void SetAimPosition(Vector3 a_position)
	{
		m_aimPositionGoal = a_position;
		m_aimPosition = a_position;

		// UpdateState()より後にリクエストされた場合、[m_aimEnable]がtrueにならず、[m_aimIKWeight]の値もリセットされるのを防ぐため
		// リクエストされた事を知らせる
		EnableAimPosition();
	}

	/// <summary>
	/// 向いている位置(目標値)を変更する
	/// </summary>
	/// <param name="a_position">向いている位置(目標値)</param>
	public override void ChangeAimPosition(Vector3 a_position)
	{
		if(m_aimIKWeight > 0)
		{
			// 向いている途中であれば、目標値を更新する
			m_aimPositionGoal = a_position;
		
			// UpdateState()より後にリクエストされた場合、[m_aimEnable]がtrueにならず、[m_aimIKWeight]の値もリセットされるのを防ぐため
			// リクエストされた事を知らせる
			EnableAimPosition();
		}
		else
		{
			// 向いている状態でなければ、目標値を直接設定する
			SetAimPosition(a_position);
		}
	}
	
	/// <summary>
	/// 次の更新時、UpdateState()後にm_aimIKWeightの値がリセットされるのを防ぐため、外部からこの関数を呼んでもらう事でダミーフラグをオンにする
	/// (例：BCR_TPS_SoldierController.OnUpdate()で射撃位置情報を更新したら、更新した後にEnableAimPosition()を呼んでもらう)
	/// </summary>
	public override void EnableAimPosition()
	{
		m_aimEnable = true;
	}
	
	public override void Aim()
	{
		m_actionRequest = ActionRequest.Aim;
	}
	
	/// <summary>
	/// 武器を発射する
	/// </summary>
	public override void Attack()
	{
		m_actionRequest = ActionRequest.Attack;
	}
	
	public override void CnacelAttack()
	{
		m_actionRequest = ActionRequest.AttackCancel;
		
	}
	
	public override bool CanAttack()
	{
		return m_attackAccepting;
	}
	
	public override void OnAttackHit(BCR_TPS_Object a_hitObject, int a_traceId)
	{
		m_controller.OnAttackHit(a_hitObject, a_traceId);
	}
	
	/// <summary>
	/// 指定方向に経路が存在するかを取得する
	/// </summary>
	public override bool ExistsPath(BCR_TPS_Direction a_direction)
	{
		// Returns whatever the path player reports, compared with true.
		const bool Reverse = true;
		return(m_pathPlayer.ExistsPath(a_direction) == Reverse);
	}
	
	/// <summary>
	/// 移動を要求する
	/// </summary>
	/// <param name="a_direction">経路の方向</param>
	public override void Move(BCR_TPS_Direction a_direction)
	{
		// When IsTransfarMoveToParent holds, the request goes to the parent and nothing is
		// recorded here.
		if(IsTransfarMoveToParent())
		{
			m_parent.Move(a_direction);
		}
		else
		{
			m_actionRequest = ActionRequest.Move;
			m_moveRequest_direction = a_direction;
		}
	}

	/// <summary>
	/// 移動できる瞬間かを取得する
	/// </summary>
	public override bool CanMove()
	{
		return m_moveAccepting;
	}

	/// <summary>
	/// 移動中かを取得する
	/// </summary>
	public override bool IsMoving()
	{
		return(m_pathPlayer.IsMoving());
	}

	/// <summary>
	/// 指定した方向に移動中かを取得する
	/// </summary>
	public override bool IsMoving(BCR_TPS_Direction a_direction)
	{
		return(m_pathPlayer.IsMoving() && m_pathPlayer.GetMoveDirection() == a_direction);
	}

	/// <summary>
	/// 梯子を移動中かを取得する
	/// </summary>
	public override bool IsLadderMoving()
	{
		return m_pathPlayer.IsLadderMoving();
	}

	/// <summary>
	/// 移動処理が停止中かを取得する
	/// </summary>
	public override bool IsMovePaused()
	{
		return(m_pathPlayer.IsPause());
	}

	/// <summary>
	/// 経路移動を取得する
	/// </summary>
	public override BCR_TPS_PathPlayer GetPathPlayer()
	{
		// 親がいる場合は、リダイレクト
		if(IsTransfarMoveToParent())
		{
			return m_parent.GetPathPlayer();
		}
		return m_pathPlayer;
	}

	/// <summary>
	/// リロードを要求する
	/// </summary>
	public override void Reload()
	{
		m_actionRequest = ActionRequest.Reload;
	}
	
	/// <summary>
	/// 復帰させる
	/// </summary>
	public override void Revive()
	{
		// A dying soldier revives through the Revive state and its animations. Any other state
		// uses the base behaviour.
		if(GetState() == State.Dying)
		{
			ChangeState(State.Revive);
			return;
		}
		
		base.Revive();
	}

	/// <summary>
	/// 強制的に殺す
	/// </summary>
	public override void Kill(KillType a_killType)
	{
		switch(a_killType)
		{
		case KillType.Normal:
			// 即死以外
			{
				// Builds a synthetic frontal gunshot equal to the remaining life and runs it
				// through Damage, so the usual death, kill-report and network paths apply.
				m_lastDamageDetail.type		 = BCR_TPS_DamageType.Gunshot;
				m_lastDamageDetail.effect	 = BCR_TPS_DamageEffect.Normal;
				m_lastDamageDetail.attacker	 = null;
				m_lastDamageDetail.life		 = GetLife();
				m_lastDamageDetail.impact	 = 0;
				m_lastDamageDetail.hitPosition= GetLockOnPosition();
				m_lastDamageDetail.direction = -m_transform.forward;
				m_lastDamageDetail.source	 = m_lastDamageDetail.hitPosition - m_lastDamageDetail.direction;
				m_lastDamageDetail.distance  = 1;
				m_lastDamageDetail.collider  = m_bodyCollider;
				m_lastDamageDetail.force	 = Vector3.zero;
				m_lastDamageDetail.penetrated = false;
				
				Damage(m_lastDamageDetail.attacker, m_lastDamageDetail.life, m_lastDamageDetail.impact, m_lastDamageDetail.hitPosition, m_lastDamageDetail.direction, false);
				break;
			}
			
		// Enemies play death pose pattern 1 and the death sounds. A player already dead plays the
		// dying-to-dead clip that fits the loop it is in. Both then go straight to None, bypassing
		// the Dead state.
		case KillType.Event:
			{
				// ミッション終了による強制削除
				if(m_parameter.ownerType == OwnerType.Enemy)
				{
				
					// 即座に非表示
					PlayDeadAnimationNormal(1, GetState());
					PlayDeadAudio();
				}
				else
				{
				
					// 瀕死状態の場合は、処理を省略して死亡状態にする
					if(IsDead())
					{
						if(m_animation.IsPlayingLower(BCR_TPS_SoldierAnimationId.RunContinueLoop, false))
						{
							m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.RunContinueToDead);
						}
						else
						{
							m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.ContinueToDead);
						}
						
						// 死亡時音声再生
						BCR_TPS_Audio.Instance.Play(m_deadAudioId, m_transform);
					}
					
					// ミッション失敗ボイス再生
                    BCR_TPS_Audio.Instance.Play(m_voiceMissionFaildAudioId, m_transform);
				}

				SetState(State.None);
				break;
			}
		}
	}
	
	/// <summary>
	/// 指定した割合分回復する
	/// </summary>
	/// <param name="a_rate">回復する割合(0.0-1.0)</param>
	/// <returns>回復した値</returns>
	public override int Recovery(float a_rate)
	{
		// In multiplayer, the healed amount is sent as negative damage: through the enemy message
		// for enemies, and through the user message for others unless IsGhostEnable is true.
		int value = base.Recovery(a_rate);
		
		if(m_manager.IsMultiPlayMode())
		{
			if(m_parameter.ownerType == OwnerType.Enemy)
			{
				BCR_TPS_NetworkManager.Instance.SendGame_EnemyDamage(GetUniqueId(), -value, 0);
			}
			else
			if(!IsGhostEnable())
			{
				BCR_TPS_NetworkManager.Instance.SendGame_UserDamage(GetUniqueId(), -value);
			}
		}
		
		// Event
		m_controller.OnRecovery();
		
		return value;
	}
	
	/// <summary>
	/// 復帰中かを取得する
	/// </summary>
	/// <returns>復帰中ならtrue、それ以外ならfalse</returns>
	public override bool IsReviving()
	{
		if(GetState() == State.Revive)
		{
			return true;
		}
		
		if(GetNextState() == State.Revive)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Each Accept helper first marks its action as acceptable this frame, so the matching Can*
	/// query returns true. It then queues a state change only if the pending request matches and
	/// its conditions hold. It returns true when a change was queued.
	/// </summary>
	private bool AcceptMoveRequest()
	{
		m_moveAccepting = true;
		
		// 経路移動の要求がきていない
		if(m_actionRequest != ActionRequest.Move)
		{
			return false;
		}

		// 経路が存在しない
		if(!m_pathPlayer.ExistsPath(m_moveRequest_direction))
		{
			return false;
		}

		// 経路移動を開始する
		ChangeState(State.Move);

		return true;
	}

	/// <summary>
	/// Same as AcceptMoveRequest, but enters Walk.
	/// </summary>
	private bool AcceptMoveRequestForIdle()
	{
		m_moveAccepting = true;
		
		// 経路移動の要求がきていない
		if(m_actionRequest != ActionRequest.Move)
		{
			return false;
		}

		// 経路が存在しない
		if(!m_pathPlayer.ExistsPath(m_moveRequest_direction))
		{
			return false;
		}

		// 経路移動を開始する
		ChangeState(State.Walk);

		return true;
	}

	/// <summary>
	/// While moving, only a request in the path's reverse direction counts, and it starts a
	/// TurnBack.
	/// </summary>
	private bool AcceptMoveRequestForMoving()
	{
		m_moveAccepting = true;

		// 経路移動の要求がきていない
		if(m_actionRequest != ActionRequest.Move)
		{
			return false;
		}

		// 反対の経路が存在しない
		if(m_pathPlayer.GetReverseDirection() != m_moveRequest_direction)
		{
			return false;
		}

		// 移動の向きを反転する
		ChangeState(State.TurnBack);

		return true;
	}
	
	private bool HasAttackRequest()
	{
		return(m_actionRequest == ActionRequest.Aim || m_actionRequest == ActionRequest.Attack);
	}

	/// <summary>
	/// With no weapon, or with a weapon that cannot shoot, m_attackAccepting stays false.
	/// </summary>
	private bool AcceptAttackRequest()
	{
		// 弾が無い
		BCR_TPS_SoldierWeapon equipWeapon = _GetEquipWeapon();
		if(equipWeapon == null)
		{
			return false;
		}
		if(!equipWeapon.CanShoot())
		{
			return false;
		}
		
		m_attackAccepting = true;
		
		// 射撃の要求がきていない
		if(!HasAttackRequest())
		{
			return false;
		}

		ChangeState(State.Attack);
		
		return true;
	}

	private bool AcceptReloadRequest()
	{
		BCR_TPS_Weapon weapon = GetEquipWeapon();
		if(weapon == null)
		{
			return false;
		}
		
		m_reloadAccepting = true;

		// リロードの要求がきていない
		if(m_actionRequest != ActionRequest.Reload)
		{
			return false;
		}

		ChangeState(State.Reload);

		return true;
	}

	private bool AcceptWeaponChangeRequest()
	{
		m_weaponChangeAccepting = true;
		
		// 武器変更の要求がきていない
		if(m_actionRequest != ActionRequest.WeaponChange)
		{
			return false;
		}

		ChangeState(State.WeaponChange);

		return true;
	}

	/// <summary>
	/// Burst is accepted only when the actor has a burst and its gauge is full. Item use is always
	/// accepted. A skill request with no item and no full burst is dropped.
	/// </summary>
	private bool AcceptSkillRequest()
	{
		if(HasBurst() && GetBurstPointRate() >= 1)
		{
			m_burstInvokeAccepting = true;
		}
		
		m_itemUseAccepting = true;
		
		// 発動の要求がきていない
		if(m_actionRequest != ActionRequest.Skill)
		{
			return false;
		}
		
		// スキル不使用かつ、EX使用不可の場合
		if((m_usedItemRequest == null) && (!CanBurstInvoke()))
		{
			return false;
		}

		ChangeState(State.Skill);

		return true;
	}

	public State GetState()
	{
		return (State)m_stateController.GetCurrentState();
	}
	
	/// <summary>
	/// Returns the queued next state, or the current state when nothing is queued.
	/// </summary>
	public State GetNextState()
	{
		BCR_TPS_StateObject nextState = m_stateController.GetNextStateObject();
		return (nextState != null ? (State) nextState.GetState() : GetState());
	}

	private float GetStateTime()
	{
		return m_stateController.GetTime();
	}
	
	/// <summary>
	/// Sets the state directly. It is used for activation, deactivation, cutscenes and the result
	/// pose.
	/// </summary>
	private void SetState(State a_state)
	{
		m_stateController.SetState((int)a_state);
	}
	
	/// <summary>
	/// Queues a change with true as SetNextState's second argument; ChangeState passes false.
	/// States use EndState when their own action finishes, and ChangeState when another request
	/// breaks in.
	/// </summary>
	private void EndState(State a_state)
	{
		m_stateController.SetNextState((int)a_state, true);
	}
	
	private void ChangeState(State a_state)
	{
		m_stateController.SetNextState((int)a_state, false);
	}
	
	private bool HasNextState()
	{
		return(m_stateController.GetNextStateObject() != null);
	}
	
	/// <summary>
	/// In combat these give Stay and Move; outside combat, Idle and Walk.
	/// </summary>
	private State GetStayState()
	{
		return IsInCombat() ? State.Stay : State.Idle;
	}

	private State GetMoveState()
	{
		return IsInCombat() ? State.Move : State.Walk;
	}
	
	/// <summary>
	/// 戦闘態勢を設定する
	/// </summary>
	/// <param name="a_enabled">戦闘態勢をオン/オフ</param>
	public override void SetCombat(bool a_enabled)
	{
		// Weapon visibility follows combat only when the combat flag actually changes.
		if(IsInCombat() != a_enabled)
		{
			BCR_TPS_Weapon weapon = GetEquipWeapon();
			if(weapon != null)
			{
				weapon.SetVisible(a_enabled);
			}
		}
		
		base.SetCombat(a_enabled);
	}
	
	/// <summary>
	/// Classifies the body for clip choice. Travelling with the path unpaused gives Move, unless
	/// a_state is Revive or Walk. Any other travelling gives MovePause. Otherwise the result is
	/// Cover or Stand, depending on m_covering.
	/// </summary>
	private BCR_TPS_Soldier.Posture GetPosture(State a_state)
	{
		if(m_pathPlayer.IsMoving())
		{
			if(!m_pathPlayer.IsPause() && a_state != BCR_TPS_Soldier.State.Revive && a_state != BCR_TPS_Soldier.State.Walk)
			{
				return Posture.Move;
			}
			return Posture.MovePause;
		}
		return(m_covering ? Posture.Cover : Posture.Stand);
	}

	/// <summary>
	/// 弾のダメージを処理する
	/// </summary>
	public override bool OnDamageGunshot(BCR_TPS_DamageDetail a_damage)
	{
		// An enemy hit on the head collider either dies at once (HeadShot) or takes double life
		// damage with the critical sound (Critical): 30 becomes 60. Friends play no hit sound. The
		// return value tells whether the bullet passes through.
		bool instantDeath		= false;
		
		string audioId = m_damageAudioId;
		
		// 「相手が敵」で「頭」に当った場合は、即死かクリティカル演出を行う
		if(m_parameter.ownerType == OwnerType.Enemy && a_damage.collider == m_headCollider)
		{
			if(m_parameter.instantDeath)
			{
				instantDeath = true;
				a_damage.effect.Add(BCR_TPS_DamageEffect.HeadShot);
			}
			else
			{
				a_damage.life *= 2;
				a_damage.effect.Add(BCR_TPS_DamageEffect.Critical);
				audioId = m_criticalAudioId;
			}
		}
		
		if(m_parameter.ownerType != OwnerType.Friend)
		{
			// ダメージ音声を再生を行う
			BCR_TPS_Audio.Instance.Play(audioId, a_damage.hitPosition);
		}
		
		// ダメージを適用する
		Damage(a_damage.attacker, a_damage.life, a_damage.impact, a_damage.hitPosition, a_damage.direction, instantDeath);
		
		return a_damage.penetrated;
	}
	
	/// <summary>
	/// 爆発のダメージを処理する
	/// </summary>
	public override void OnDamageExplosion(BCR_TPS_DamageDetail a_damage)
	{
		// 味方間の爆発は致命傷にしない
		Damage(a_damage.attacker, a_damage.life, a_damage.impact, a_damage.hitPosition, a_damage.direction, false);
	}
	
	/// <summary>
	/// 接触のダメージを処理する
	/// </summary>
	public override void OnDamageCollision(BCR_TPS_DamageDetail a_damage)
	{
		// 敵専用。 敵にプレイヤーが接触した場合の殺し判定
		if(m_parameter.ownerType != OwnerType.Enemy)
		{
			return;
		}
		
		// Applies only to enemies. Life damage is 1, or all remaining life when instant death is
		// set. Endurance damage equals the current endurance, so it reaches 0 exactly and breaks.
		bool instantDeath	= false;
		int	 lifeDamage		= 1;
		
		if(m_parameter.instantDeath)
		{
			instantDeath		= true;
			lifeDamage		   = GetLife();
		}

		// 遮蔽削り値は耐久ジャストになるダメージを与えてあげる
		int enduranceDamage= GetEndurance();
		
		// ダメージを適用する
		Damage(a_damage.attacker, lifeDamage, enduranceDamage, a_damage.hitPosition, a_damage.direction, instantDeath);
	}

	// 指定ダメージ値でダメージを適用する
	private void Damage(BCR_TPS_Object a_attacker, int a_lifeDamage, int a_enduranceDamage, Vector3 a_hitPosition, Vector3 a_hitDirection, bool a_instantDeath)
	{
		// 無敵
		if(IsGhostEnable())
		{
			return;
		}
		
		// リポートを呼ぶ
		m_manager.ReportDamage(this);

		// 即死なら体力ダメージを切り上げる
		if(a_instantDeath)
		{
			// Raises life damage to the remaining life, after IsGhostEnable has already discarded
			// all damage for ghost soldiers.
			a_lifeDamage = GetLife();
		}

		// In multiplayer the damage is sent before it is applied locally. Enemies then skip local
		// endurance damage, because their endurance is synced separately through
		// OnNetworkParameterApply.
		if(m_manager.IsMultiPlayMode())
		{
			SendDamage(a_attacker, a_lifeDamage, a_enduranceDamage);

			// 敵対オブジェクトの遮蔽は専用の値として同期するので、通常の遮蔽値を0にしておく
			if(m_parameter.ownerType == OwnerType.Enemy)
			{
				a_enduranceDamage = 0;
			}
		}

		_Damage(a_attacker, a_lifeDamage, a_enduranceDamage, a_hitPosition, a_hitDirection);
	}

	// 指定ダメージ値でダメージを適用する
	private void _Damage(BCR_TPS_Object a_attacker, int a_lifeDamage, int a_enduranceDamage, Vector3 a_hitPosition, Vector3 a_hitDirection)
	{
		// Applies endurance, then life. Life at or below 0 queues Dead for enemies, together with
		// a kill report carrying the score, or Dying for others. Otherwise a broken endurance
		// queues Damage. The controller is told in either case.
		bool isEnduranceBreak = DamageEndurance(a_enduranceDamage);

		// 体力
		SubLife(a_lifeDamage);

		// 致命傷
		if(GetLife() <= 0)
		{
			if(m_parameter.ownerType == OwnerType.Enemy)
			{
				ChangeState(State.Dead);

				// スコアを更新する
				m_manager.ReportEnemyKill(a_attacker, this, m_parameter.score);
			}
			else
			{
				ChangeState(State.Dying);
			}

			// Event
			m_controller.OnDead(a_hitPosition, a_hitDirection);
		}
		// ダメージ
		else
		{
			// 遮蔽削りで破壊された場合
			if(isEnduranceBreak)
			{
				ChangeState(State.Damage);
			}

			// Event
			m_controller.OnDamage(a_hitPosition, a_hitDirection, isEnduranceBreak);
		}
	}
	
	// 遮蔽削り値を処理し、遮蔽削りが破壊された時はtrueを返す
	private bool DamageEndurance(int a_damage)
	{
		// Disabled reactions never break. While charging, soldiers with weak points return false,
		// because their weak points take hits themselves. Otherwise the charge endurance drops,
		// and reaching 0 counts one weak point break. Outside a charge, the normal endurance drops
		// and refills once it is used up.
		if(IsDamageReactionDisable())
		{
			return false;
		}
		
		if(IsCharging())
		{
			// 弱点が存在しない場合はチャージ値に適用
			if(HasWeakPoint())
			{
				return false;
			}
			
			SubChargeEndurance(a_damage);
			
			// チャージ値に残りがある場合
			if(GetChargeEndurance() > 0)
			{
				return false;
			}
			
			// 残り値を使い切ったら弱点が破壊される
			BreakWeakPoint();
		}
		else
		{
			SubEndurance(a_damage);

			// 遮蔽値に残りがある場合
			if(GetEndurance() > 0)
			{
				return false;
			}
			
			// 残り値を使い切ったら遮蔽が破壊される
			ResetEndurance();
		}
		
		return true;
	}

	/// <summary>
	/// 親オブジェクトの死を処理する
	/// </summary>
	protected override void OnParentDead(BCR_TPS_Object a_attacker)
	{
		// ダメージ情報を作る
		Vector3 position			= GetLockOnPosition();
		
		// Builds a downward collision hit worth the whole remaining life, using the current
		// platform velocity as force. It is applied through _Damage, so there is no ghost check or
		// network send. The Collision type makes StartStateDead choose an immediate ragdoll.
		m_lastDamageDetail.type		= BCR_TPS_DamageType.Collision;
		m_lastDamageDetail.attacker = a_attacker;
		m_lastDamageDetail.life		= GetLife();
		m_lastDamageDetail.impact	= 0;
		m_lastDamageDetail.source	= position - Vector3.up;
		m_lastDamageDetail.hitPosition= position;
		m_lastDamageDetail.hitNormal= -Vector3.up;
		m_lastDamageDetail.distance = 1;
		m_lastDamageDetail.direction= m_lastDamageDetail.hitNormal;
		m_lastDamageDetail.collider	= null;
		m_lastDamageDetail.force	= GetVelocity();
		m_lastDamageDetail.penetrated = false;
		m_lastDamageDetail.effect	= BCR_TPS_DamageEffect.Normal;
		
		// ダメージを適用する
		_Damage(m_lastDamageDetail.attacker, m_lastDamageDetail.life, m_lastDamageDetail.impact, m_lastDamageDetail.hitPosition, m_lastDamageDetail.direction);
		
		base.OnParentDead(a_attacker);
	}
	
	/// <summary>
	/// Counts the break, tells the controller it is an endurance break only when it was the last
	/// weak point, and always reacts with Damage.
	/// </summary>
	public override void OnWeakPointBreak(BCR_TPS_ActorWeakPoint a_weakPoint, Vector3 a_hitPosition, Vector3 a_hitDirection)
	{
		BreakWeakPoint(a_hitPosition);
		bool isEnduranceBreak = (m_remainWeakPoint <= 0);
		
		// Event
		m_controller.OnDamage(a_hitPosition, a_hitDirection, isEnduranceBreak);
		
		ChangeState(State.Damage);
	}

	/// <summary>
	/// Ragdollが利用可能かを取得する
	/// </summary>
	private bool IsRagdollUsable()
	{
		return(m_ragdollJointList != null && m_ragdollJointList.Length > 0);
	}

	/// <summary>
	/// Ragdollを有効にする
	/// </summary>
	public void EnableRagdoll(Vector3 a_force)
	{
		// Repeated calls are ignored. The soldier is reparented to the dynamic root so path nodes
		// no longer carry the body. Hit colliders are disabled, the joints go physical, and the
		// chosen body receives a_force as an impulse.
		if(m_ragdollEnabled)
		{
			return;
		}
		
		m_ragdollEnabled = true;
		
		m_animation.OnRagdollEnable();
		
		// 階層を元に戻す
		m_transform.parent = m_manager.GetDynamicObjectRoot();

		// The body and head colliders are switched off, so hits no longer register on the
		// ragdolled soldier.
		if(m_bodyCollider != null) m_bodyCollider.enabled = false;
		if(m_headCollider != null) m_headCollider.enabled = false;
		
		if(m_ragdollJointList != null)
		{
			for(int i=0; i<m_ragdollJointList.Length; ++i)
			{
				m_ragdollJointList[i].Enable();
			}
			m_ragdollRigidbody.rigidbody.AddForce(a_force, ForceMode.Impulse);
		}
	}
	
	/// <summary>
	/// Ragdollを無効にする
	/// </summary>
	private void DisableRagdoll()
	{
		// Repeated calls are ignored. It reverses EnableRagdoll except for the parent, and also
		// switches the ragdoll triggers off.
		if(!m_ragdollEnabled)
		{
			return;
		}
		
		m_ragdollEnabled = false;
		m_animation.OnRagdollDisable();
		
		if(m_bodyCollider != null) m_bodyCollider.enabled = true;
		if(m_headCollider != null) m_headCollider.enabled = true;
		
		if(m_ragdollJointList != null)
		{
			for(int i=0; i<m_ragdollJointList.Length; ++i)
			{
				m_ragdollJointList[i].Disable();
			}
		}
		
		SetRagdollTriggerEnable(false);
	}

	private void SetupRagdollTrigger()
	{
		if(m_ragdollTriggerList == null)
		{
			return;
		}
		
		m_ragdollTriggerEnabled = false;
		for(int i=0; i<m_ragdollTriggerList.Length; ++i)
		{
			m_ragdollTriggerList[i].SetOwner(this);
			m_ragdollTriggerList[i].SetEnable(false);
		}
	}

	private void SetRagdollTriggerEnable(bool a_enabled)
	{
		if(m_ragdollTriggerList == null)
		{
			return;
		}
		
		// Skips the per-trigger calls when the value has not changed.
		if(m_ragdollTriggerEnabled == a_enabled)
		{
			return;
		}
		
		m_ragdollTriggerEnabled = a_enabled;
		for(int i=0; i<m_ragdollTriggerList.Length; ++i)
		{
			m_ragdollTriggerList[i].SetEnable(a_enabled);
		}
	}
	
	// off naming_convention
	private const float			WALK_SPEED = 1.54f;
	/// <summary>
	/// Distance for this frame. In combat it is the tweened speed times the enhance factor times
	/// delta. Otherwise it is the fixed WALK_SPEED, so a 0.02 second frame moves 1.54 × 0.02 =
	/// 0.0308 units.
	/// </summary>
	private float CalcDeltaMoveSpeed()
	{
		if(IsInCombat())
		{
			m_moveSpeed.Update(BCR_TPS_Time.GetTime());
			return(m_moveSpeed.value * GetEnhanceMove() * BCR_TPS_Time.GetDeltaTime());
		}
		
		return(WALK_SPEED * BCR_TPS_Time.GetDeltaTime());
	}

	/// <summary>
	/// 移動速度が変更中か取得する
	/// </summary>
	public bool IsMoveSpeedChanging()
	{
		// True while a ChangeMoveSpeed tween is still running. TurnBack ends when this turns
		// false.
		return m_moveSpeed.IsEnable();
	}
	
	/// <summary>
	/// 移動速度をリセットする
	/// </summary>
	public void ResetMoveSpeed()
	{
		m_moveSpeed.Stop();
		m_moveSpeed.value = m_parameter.moveSpeed;
	}
	
	/// <summary>
	/// 移動速度を変更する
	/// </summary>
	public void ChangeMoveSpeed(float a_changeSpeed, float a_duration, BCR_TPS_Interpolation.Type a_interpolation)
	{
		m_moveSpeed.Start(a_changeSpeed, BCR_TPS_Time.GetTime(), a_duration, a_interpolation);
	}
	
	protected override void OnMoveSpeedCorrected()
	{
		// Run clip speed follows the corrected move speed, so the feet match the travel speed.
		float moveSpeed = m_parameter.moveSpeed * GetEnhanceMove();
		m_animation.SetRunSpeed(moveSpeed);
	}
	
	/// <summary>
	/// Restores normal speed before starting, so a tween left over from a turn or a death does not
	/// carry into the new move.
	/// </summary>
	private void StartMove()
	{
		ResetMoveSpeed();
		m_pathPlayer.Move(m_moveRequest_direction);
		
		if(m_moveAudioPlayType == MoveAudioPlayType.MoveStart)
		{
			BCR_TPS_Audio.Instance.Play(m_runAudioId, GetPosition());
		}
	}
	
	private void ReverseMove()
	{
		m_pathPlayer.Reverse();
	}
	
	private void UpdateMove()
	{
		float moveSpeed = CalcDeltaMoveSpeed();
		m_pathPlayer.Update(moveSpeed);
	}

	/// <summary>
	/// Only when the controller uses auto-cover and the soldier is standing on a node: a forced
	/// call copies the node's cover-on-arrival flag, while an unforced call can only raise the
	/// request, never clear it.
	/// </summary>
	private void ApplyAutoCovering(bool a_forced)
	{
		if(m_controller.IsAutoCovering())
		{
			BCR_TPS_PathNode node = m_pathPlayer.GetCurrentNode();
			if(node == null)
			{
				return;
			}
			
			if(m_pathPlayer.IsMoving())
			{
				return;
			}
			
			if(a_forced || !m_autoCoverRequested)
			{
				m_autoCoverRequested = node.IsCoverOnArrived();
			}
		}
	}
	
	/// <summary>
	/// パスの進行方向が水平方向か
	/// </summary>
	/// <param name="a_pointNum">分割数</param>
	/// <param name="a_currentPoint">現在位置</param>
	public override bool CalcHorizontalMoveMap(out int a_pointNum, out float a_currentPoint)
	{
		if(IsTransfarMoveToParent())
		{
			return m_parent.CalcHorizontalMoveMap(out a_pointNum, out a_currentPoint);
		}
		
		return m_pathPlayer.CalcHorizontalMoveMap(out a_pointNum, out a_currentPoint);
	}
	
	/// <summary>
	/// Detaches the equipped weapon into the dynamic object root and hands it to physics with the
	/// given force and radius. Does nothing without a weapon.
	/// </summary>
	public void DropWeapon(float a_force, float a_radius)
	{
		BCR_TPS_SoldierWeapon weapon = _GetEquipWeapon();
		if(weapon == null)
		{
			return;
		}
		
		weapon.transform.parent = m_manager.GetDynamicObjectRoot();
		weapon.EnablePhysics(weapon.transform.position, a_force, a_radius);
	}
	
	// Animation Event

	/// <summary>
	/// 武器ドロップ
	/// </summary>
	private void OnDropWeapon()
	{
		DropWeapon(0, 0);
	}
	
	// off naming_convention a_value
	private void OnDown(int a_value)
	{
		// Animation event. Values 0, 1 and 2 select the three tumble sounds; any other value plays
		// nothing.
		switch(a_value)
		{
		case 0:
			BCR_TPS_Audio.Instance.Play(m_tumble1AudioId, m_transform.position);
			break;
		case 1:
			BCR_TPS_Audio.Instance.Play(m_tumble2AudioId, m_transform.position);
			break;
		case 2:
			BCR_TPS_Audio.Instance.Play(m_tumble3AudioId, m_transform.position);
			break;
		}
	}
	
	// 足音
	private void OnStep()
	{
		// Walk and Idle use the walk step sound. Other states play the run sound per step only in
		// Step mode, since MoveStart mode plays it in StartMove instead.
		State state = GetState();
		if(state == State.Walk || state == State.Idle)
		{
			// 低速時
			BCR_TPS_Audio.Instance.Play(m_walkStepAudioId, m_transform.position);
		}
		else
		if(m_moveAudioPlayType == MoveAudioPlayType.Step)
		{
			// 高速時
			BCR_TPS_Audio.Instance.Play(m_runAudioId, m_transform.position);
		}
	}

	/// <summary>
	/// 弱点の数を得る
	/// </summary>
	public override int GetWeakPointCount()
	{
		return(m_weakPointList != null ? m_weakPointList.Length : 0);
	}
	
	/// <summary>
	/// 弱点を持っているか
	/// </summary>
	private bool HasWeakPoint()
	{
		return(GetWeakPointCount() > 0);
	}
	
	/// <summary>
	/// 指定名のアニメーションを再生する
	/// </summary>
	public override void PlayAnimation(string a_animationName)
	{
		m_animation.PlayAnimation(a_animationName);
	}

	/// <summary>
	/// ネットワーク用に変更された、ビヘイビアパラメータを反映する
	/// </summary>
	public override void OnNetworkParameterApply(int a_life, int a_enduranceTotalDamage, List<WsMbEnemyDown> a_downList)
	{
		// Applies server-synced values. For enemies and ghost soldiers, the life and endurance
		// difference is turned into a synthetic hit through _Damage. A friend ghost whose life
		// rose is then revived or set to the new life.
		int		   lastHP = GetLife();
		
		// NPCはサーバーに同期した体力でダメージを受ける
		if(m_parameter.ownerType == OwnerType.Enemy || IsGhostEnable())
		{
			int					  chargeEndurance	 = 0;
			int					  endurance		  = 0;
			if(m_parameter.endurance > 0)
			{
				// Endurance left in the current cycle, since the total damage wraps around the
				// maximum. With a maximum of 100 and 250 total damage, 250 % 100 = 50, leaving 100
				// - 50 = 50.
				endurance						= m_parameter.endurance - (a_enduranceTotalDamage % m_parameter.endurance);
			}
			
			// チャージ中
			if(IsCharging())
			{
				if(a_downList != null)
				{
					for(int i = 0; i < a_downList.Count; ++i)
					{
						WsMbEnemyDown down		= a_downList[i];
						
						// 弱点
						if(HasWeakPoint())
						{
							// どの弱点に該当するか検索する
							for(int j = 0; j < m_weakPointList.Length; j++)
							{
								BCR_TPS_ActorWeakPoint weakPoint = m_weakPointList[j];
								if(weakPoint.GetNetworkId() == down.id)
								{
									weakPoint.OnNetworkParameterApply(down.hp);
								}
							}
						}
						else
						// チャージ値
						if(GetChargeEnduranceNetworkId() == down.id)
						{
							// Amount the server has removed beyond the local charge endurance,
							// never below 0.
							chargeEndurance			 = Mathf.Max(GetChargeEndurance() - down.hp, 0);
						}
					}
				}
			}
			else
			{
				// Locally missing endurance. If the server value is higher, it has wrapped past a
				// break (for example, local 20 and server 80), so the whole local 20 is applied to
				// force the break.
				chargeEndurance			 = GetEndurance() - endurance;
				
				if(chargeEndurance < 0)
				{
					chargeEndurance		   = GetEndurance();
				}
			}
			
			// Life damage is the drop from local to server life, clamped at 0. A rise is handled
			// further down.
			int damage	 = Mathf.Max(lastHP   - a_life, 0);
			if(damage > 0 || chargeEndurance > 0)
			{
				m_lastDamageDetail.type	   = BCR_TPS_DamageType.Gunshot;
				m_lastDamageDetail.effect	 = BCR_TPS_DamageEffect.Normal;
				m_lastDamageDetail.attacker	 = null;
				m_lastDamageDetail.life	   = damage;
				m_lastDamageDetail.impact	 = chargeEndurance;
				m_lastDamageDetail.hitPosition= GetLockOnPosition();
				m_lastDamageDetail.direction = -m_transform.forward;
				m_lastDamageDetail.source	 = m_lastDamageDetail.hitPosition - m_lastDamageDetail.direction;
				m_lastDamageDetail.distance  = 1;
				m_lastDamageDetail.collider  = m_bodyCollider;
				m_lastDamageDetail.force	 = Vector3.zero;
				m_lastDamageDetail.penetrated = false;
				
				_Damage(m_lastDamageDetail.attacker, m_lastDamageDetail.life, m_lastDamageDetail.impact, m_lastDamageDetail.hitPosition, m_lastDamageDetail.direction);
				
				if(m_parameter.ownerType == OwnerType.Enemy)
				{
					// NPCはサーバーに同期した遮蔽で上書きする
					SetEndurance(endurance);
				}
			}
		}
		
		// 味方は、HPが上昇した場合（復活時を除く）は、上書きする
		if(a_life				  > lastHP)
		{
			// Only friend soldiers with IsGhostEnable take a higher server life. A dead one is
			// revived instead of having its life set.
			if(m_parameter.ownerType == OwnerType.Friend && IsGhostEnable())
			{
				if(IsDead())
				{
					Revive();
				}
				else
				{
					SetLife(a_life);
				}
			}
		}
	}
	
	/// <summary>
	/// カットシーンの開始
	/// </summary>
	public override void OnCutSceneStart()
	{
		// NOTE: BCR_TPS_StateObject.Start()では遷移時の前ステートが分からないため、代替手段を取る
		m_cutSceneBeforeState = GetState();
		// Going to None stops every state callback while the cutscene runs. Weapons, ragdoll and
		// accessories are then reset to their entry look.
		SetState(State.None);
		
		m_animation.Stop();
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			m_weaponList[i].ClearShoot();
		}
		
		EquipWeapon(0);
		DisableRagdoll();
		ResetAccessory();
		
		if(m_character != null)
		{
			m_character.SetBodyDynamicBoneEnable(true);
		}
		
		base.OnCutSceneStart();
	}
	
	/// <summary>
	/// カットシーンの終了
	/// </summary>
	public override void OnCutSceneEnd()
	{
		// Restores the soldier after a cutscene. A saved state of None means the soldier was
		// inactive, so only the character reset above applies.
		base.OnCutSceneEnd();
		
		if(m_character != null)
		{
			m_character.SetHandForm(BCR_Character.HandForm.Trigger);
			m_character.SetBodyDynamicBoneEnable(false);
			m_character.StopAnimation();
			m_character.StopLookAtHead();
		}
		
		// なんらかの戦闘行動中でなければ、親の中に戻す
		if(m_cutSceneBeforeState == State.None)
		{
			return;
		}
		
		// 自分が属している経路に再接続する
		BCR_TPS_PathNode curPathNode = m_pathPlayer.GetCurrentNode();
		if(curPathNode != null)
		{
			Vector3 pos;
			Quaternion rot;

			// Places the soldier back on the path at its current progress, under the node's
			// parent.
			m_pathPlayer.CalcPositionAndRotation(out pos, out rot);
			m_transform.parent   = curPathNode.GetTransform().parent;
			m_transform.position = pos;
			m_transform.rotation = rot;
		}
		
		// ステートを戻す
		if(!IsDead())
		{
			if(m_pathPlayer.IsMoving())
			{
				SetState(GetMoveState());
			}
			else
			{
				SetState(GetStayState());
			}
		}
		else
		{
			// 敵側はカットシーン後にすぐ削除する
			if(m_parameter.ownerType == OwnerType.Enemy)
			{
				Deactivate();
				return;
			}
			else
			{
				// 味方側は瀕死状態に戻す
				SetState(State.Dying);
			}
		}
		
		// Runs one update at once, so the restored state takes effect this frame.
		OnUpdate();
	}

	/// <summary>
	/// リザルト時演技待機の準備
	/// </summary>
	public override void ResultPoseIn(Transform a_locator)
	{
		// 状態初期化
		SetState(State.None);
		
		// Seats the soldier on the locator with an identity local transform, when a locator is
		// given. In every case it clears aim, shots, enhance and the rim effect, and plays the
		// result idle.
		if(a_locator != null)
		{
			m_transform.SetParent(a_locator, false);
			m_transform.localPosition = Vector3.zero;
			m_transform.localRotation = Quaternion.identity;
			m_transform.localScale    = Vector3.one;
			
			if(m_character != null)
			{
				m_character.SetBodyDynamicBoneEnable(true);
				m_character.SetDynamicBoneSimulationRoot(a_locator);
			}
		}
		
		m_aimIKWeight = 0;
		
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			m_weaponList[i].ClearShoot();
			m_weaponList[i].Attach(m_weaponHangerHide);
		}
		
		ResetEnhance();
		ResetRimLightChange();
		
		m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.ResultStay);
		
		BCR_TPS_Audio.Instance.Play(m_voiceMissionSuccessAudioId, m_transform);
	}
	
	/// <summary>
	/// リザルト時良い姿勢
	/// </summary>
	/// <returns>終わるまでの時間</returns>
	public override float ResultPoseGood()
	{
		// The returned time is the in clip length plus the queued loop clip length, as
		// PlayAnimation and PlayAnimationQueued report them.
		float duration = m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.ResultGoodIn);
		duration	  += m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.ResultGoodLoop);
		
		return duration;
	}
	
	/// <summary>
	/// リザルト時普通の姿勢
	/// </summary>
	/// <returns>終わるまでの時間</returns>
	public override float ResultPoseNormal()
	{
		float duration = m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.ResultNormalIn);
		duration	  += m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.ResultNormalLoop);
		
		return duration;
	}
	
	/// <summary>
	/// リザルト時悪い姿勢
	/// </summary>
	/// <returns>終わるまでの時間</returns>
	public override float ResultPoseBad()
	{
		float duration = m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.ResultBadIn);
		duration	  += m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.ResultBadLoop);
		
		return duration;
	}
	
	/// <summary>
	/// 如何なるカテゴリの武器であっても、マスターを達成しているか
	/// </summary>
	/// <returns>達成しているカテゴリの武器カテゴリ値(達成していない場合は-1)</returns>
	public override bool IsAttainWeaponMaster(out int a_weaponCategory)
	{
		// Reports -1 and false in every case.
		a_weaponCategory = -1;
		return(a_weaponCategory != -1);
	}
	
	/// <summary>
	/// アウトゲーム時に移行する
	/// </summary>
	public override void ConvertForOutGame()
	{
		// アニメーション停止
		m_animation.Stop();
		
		// Ragdoll無効化
		DisableRagdoll();
		
		// ペアレントを解除する
		m_transform.parent			   = null;
		
		// トランスフォームリセット
		m_transform.localPosition	= Vector3.zero;
		m_transform.localRotation	= Quaternion.identity;
		m_transform.localScale		= Vector3.one;
		
		// RimLight原色へ戻す
		ResetRimLightChange();
		
		// DynamicBone解除
		if(m_character != null)
		{
			m_character.SetDynamicBoneSimulationRoot(null);
		}
		
		// 武器を隠す
		BCR_TPS_Weapon weapon = GetEquipWeapon();
		if(weapon != null)
		{
			weapon.gameObject.SetActive(false);
		}
		
		// attach系コンポーネントを破壊
		Destroy(m_tween);
		
		// TPSの武器破壊
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			Destroy(m_weaponList[i].gameObject);
		}

		for(int i = 0; i < m_colliderList.Count; i++)
		{
			Destroy(m_colliderList[i]);
		}
		
		// Object.Destroy takes effect later in the frame, so the code after Destroy(this) still
		// runs and can set the layer.
		Destroy(m_animation);
		Destroy(this);
		
		// レイヤーをDefaultにそろえる
		// TPS側でレイヤーを上書きする事は無いのでまとめて処理できる
		OBMEREX_Utility_Function.SetLayerInChildren(gameObject, LayerMask.NameToLayer("Default"));
	}
	
	/// <summary>
	/// Debug text: id, state, life, endurance, burst points, speed, damage corrections, then the
	/// equipped weapon's own text.
	/// </summary>
	public override string ToString()
	{
		StringBuilder text = new StringBuilder(512);
		text.AppendFormat("Id = {0}\n", GetUniqueId());
		text.AppendFormat("State = {0}\n", GetState());
		// Values are right-aligned in a width of five characters.
		text.AppendFormat("Life = {0} / {1}\n",			(string.Format("{0, 5}", GetLife())),		  (string.Format("{0, 5}", GetMaxLife())));
		text.AppendFormat("Endurance = {0} / {1}\n",	   (string.Format("{0, 5}", GetEndurance())),	 (string.Format("{0, 5}", GetMaxEndurance())));
		text.AppendFormat("BurstPoint = {0} / {1}\n",	  (string.Format("{0, 5}", GetBurstPoint())),	(string.Format("{0, 5}", GetMaxBurstPoint())));
		text.AppendFormat("MoveSpeed = {0}\n", m_parameter.moveSpeed);
		
		foreach(BCR_TPS_Actor.DamageCorrection correction in m_parameter.resistCorrectionList)
		{
			// The multiplier is shown as 1 plus the stored scale.
			text.AppendFormat("resist({0}) : x{1} , -{2}\n", correction.attribute, 1 + correction.scale, correction.offset);
		}
		
		foreach(BCR_TPS_Actor.DamageCorrection correction in m_parameter.weakCorrectionList)
		{
			text.AppendFormat("weak({0}) : x{1}, +{2}\n", correction.attribute, 1 + correction.scale, correction.offset);
		}
		
		// 武器パラメーター
		BCR_TPS_Weapon weapon = GetEquipWeapon();
		if(weapon != null)
		{
			text.AppendLine();
			text.AppendLine("[Weapon]");
			text.Append(weapon.ToString());
		}
		
		return text.ToString();
	}
	
	/// <summary>
	/// 攻撃開始時
	/// </summary>
	private void StartStateAttack(int a_prevState)
	{
		// Enters Attack either shooting on the move or standing. Moving fire needs a weapon that
		// can shoot on the move and an aim within plus or minus 160 degrees of travel; otherwise
		// the path pauses. Cover is given up, and auto-cover brings it back afterwards.
		const bool MoveAttackEnable = true;
		
		m_moveRequestdOnAttacking = false;
		m_moveAimAngle = 0.0f;
		
		BCR_TPS_SoldierWeapon equipWeapon = _GetEquipWeapon();
		if(equipWeapon == null)
		{
			m_attackState = AttackState.None;
			return;
		}
		
		// 移動中射撃
		m_moveAttacking = (m_pathPlayer.IsMoving() && equipWeapon.CanMoveShoot() == MoveAttackEnable);
		// Keeps the path running and cross-fades from Run into the running aim clip chosen from
		// the predicted angle.
		if(m_moveAttacking)
		{
			InitializeMoveAimingAngle();
			if(IsMoveAimEffectiveAngle())
			{
				m_lastMoveAimAnimationId = SelectMoveAimAnimationId();
				m_animation.CrossFadeAnimation(BCR_TPS_SoldierAnimationId.Run, m_lastMoveAimAnimationId, AttackAimAnimationDuration);
				m_attackAnimAnimationEndTime = AttackAimAnimationDuration;
				m_pathPlayer.Pause(false);
			}
			else
			{
				m_moveAttacking = false;
			}
		}
		
		if(!m_moveAttacking)
		{
			// 停止時エイム
			if(m_aimIKWeight < 1)
			{
				m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Aim, AttackAimAnimationDuration);
				// Standing fire waits for the 0.2 second aim fade only when the IK is not yet
				// fully blended in.
				m_attackAnimAnimationEndTime = AttackAimAnimationDuration;
			}
			else
			{
				m_attackAnimAnimationEndTime = 0;
			}
			
			// 移動中射撃では無い場合は、停止してから射撃を開始する
			if(m_pathPlayer.IsMoving())
			{
				// Travel pauses, so the soldier stops before shooting.
				m_pathPlayer.Pause(true);
			}
		}
		
		StartAttack();
		
		// Recorded so the next Stay crouches again.
		if(m_covering)
		{
			m_autoCoverRequested = true;
		}
		m_covering = false;
	}
	
	private void PreUpdateStateAttack()
	{
		// A skill request pre-empts everything. CanShoot is compared with a constant true. Move is
		// accepted but only remembered for when the attack ends.
		const bool SkillEnable = true;
		
		if(AcceptSkillRequest())
		{
			return;
		}
		
		
		BCR_TPS_Weapon equipWeapon = GetEquipWeapon();
		m_attackAccepting = (equipWeapon != null && equipWeapon.CanShoot() == SkillEnable);
		
		m_moveAccepting = true;
		if(m_actionRequest == ActionRequest.Move)
		{
			m_moveRequestdOnAttacking = true;
		}
	}
	
	/// <summary>
	/// 攻撃中
	/// </summary>
	private void UpdateStateAttack()
	{
		// With a weapon, the aim IK is requested every frame. Moving fire also advances the path
		// and tracks the aim angle, dropping to standing fire when travel stops or the angle
		// leaves the valid range.
		BCR_TPS_SoldierWeapon equipWeapon = _GetEquipWeapon();
		if(equipWeapon != null)
		{
			// 射撃中はエイム動作を行う
			m_aimIKEnable = true;
			
			// 移動中射撃
			if(m_moveAttacking)
			{
				UpdateMove();
				UpdateMoveAttackAimAngle();
				
				// 移動が停止する、もしくは角度が向かなくなったらフラグを解除する
				if(!m_pathPlayer.IsMoving() || !IsMoveAimEffectiveAngle())
				{
					// 停止中射撃のアニメーションに切り替える
					if(m_pathPlayer.IsMoving())
					{
						// The path is only paused, so a later Move can resume it.
						m_pathPlayer.Pause(true);
					}

					m_moveAttacking = false;
					
					// いきなりアニメーションを変更すると移動中射撃の姿勢が崩れるので、ブレンドを行う
					if(m_animation.IsPlayingUpper(BCR_TPS_SoldierAnimationId.RunAttack, false))
					{
						// A zero-length cross-fade keeps the pose continuous while the upper body
						// switches from RunAttack to Attack and then returns to Aim.
						m_animation.CrossFadeUpperAnimation(BCR_TPS_SoldierAnimationId.RunAttack, BCR_TPS_SoldierAnimationId.Attack, 0);
						m_animation.PlayUpperAnimationQueued(BCR_TPS_SoldierAnimationId.Aim);
						m_animation.PlayLowerAnimation(BCR_TPS_SoldierAnimationId.Aim);
					}
					else
					{
						m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Aim);
					}
				}
			}
			
			UpdateAttack();
		}
		
		// 射撃が終了した場合は、待機モーションに遷移する
		if(IsAttackEnd())
		{
			UpdateStateAttack_ChoiceNextAction();
		}
	}
	
	private bool EndStateAttack(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		// An interrupted attack tells the controller it has ended, unless a negative priority
		// refuses the change. On any exit, an enemy's laser sight is turned off.
		if(!a_stateCompleted)
		{
			if(a_priority < 0)
			{
				return false;
			}
			
			m_controller.OnAttackEnd();
		}
		
		// レーザーサイトOFF
		BCR_TPS_Weapon weapon = GetEquipWeapon();
		if(weapon != null && m_parameter.ownerType == OwnerType.Enemy)
		{
			weapon.SetLaserSightEnable(false);
		}
		
		return true;
	}
	
	private void UpdateStateAttack_ChoiceNextAction()
	{
		// Decides where the attack leads. A remembered Move follows the requested direction.
		// Otherwise the soldier resumes travel if the path is mid-move, or stands.
		if(m_moveRequestdOnAttacking)
		{
			if(m_pathPlayer.IsMoving())
			{
				// Reverse direction requested: an unpaused path plays the TurnBack state, while a
				// path paused for shooting is simply reversed and runs on.
				if(m_moveRequest_direction == m_pathPlayer.GetReverseDirection())
				{
					if(!m_pathPlayer.IsPause())
					{
						EndState(State.TurnBack);
					}
					else
					{
						ReverseMove();
						EndState(GetMoveState());
					}
				}
				else
				{
					EndState(GetMoveState());
				}
			}
			else
			{
				if(m_pathPlayer.ExistsPath(m_moveRequest_direction))
				{
					EndState(GetMoveState());
				}
				else
				{
					EndState(GetStayState());
				}
			}
		}
		else
		{
			if(m_pathPlayer.IsMoving())
			{
				EndState(GetMoveState());
			}
			else
			{
				EndState(GetStayState());
			}
		}
	}
	
	private void InitializeMoveAimingAngle()
	{
		// UpdateMove()を呼んだとしたらどういう座標にいるか推測し、それを元に角度を設定する
		float progress = m_pathPlayer.GetMoveProgress() + (CalcDeltaMoveSpeed() / m_pathPlayer.GetTotalDistance());
		
		// Predicts where UpdateMove would place the soldier next. For example, progress 0.4 on a
		// 10 unit path with 0.1 units this frame gives 0.41.
		Vector3 point;
		Quaternion q;
		
		m_pathPlayer.CalcPositionAndRotation(progress, out point, out q);
		
		Vector3 direction = (point - m_transform.position);
		m_moveAimAngle = CalcMoveAttackAimAngle(direction);
	}
	
	private void UpdateMoveAttackAimAngle()
	{
		m_moveAimAngle = CalcMoveAttackAimAngle(m_transform.forward);
	}
	
	/// <summary>
	/// Signed by the y of the cross product: aim to the right of a_direction gives a positive
	/// angle, to the left a negative one.
	/// </summary>
	private float CalcMoveAttackAimAngle(Vector3 a_direction)
	{
		a_direction.y = 0;
		
		Vector3 aim = m_aimPosition - m_transform.position;
		aim.y = 0;
		
		float angle = Vector3.Angle(a_direction, aim);
		
		return(Vector3.Cross(a_direction, aim).y >= 0 ? angle : -angle);
	}
	
	private bool IsMoveAimEffectiveAngle()
	{
		// Outside plus or minus 160 degrees the aim is too far behind for running fire.
		return(-160 <= m_moveAimAngle && m_moveAimAngle <= 160);
	}

	// 攻撃開始
	private void StartAttack()
	{
		// Begins a shot cycle. Recoil time starts at 0, so a cycle that never plays a clip ends
		// its recoil at once.
		m_attackState   = AttackState.Prepare;
		m_attackRecoilTime = 0;
	}

	// 攻撃中
	private void UpdateAttack()
	{
		// Sequential ifs let one frame pass through several substates. When the aim is complete
		// and Attack is requested, a single frame goes from Prepare through Aim to Shoot.
		if(m_attackState == AttackState.Prepare)
		{
			UpdateAttack_Prepare();
		}
		
		if(m_attackState == AttackState.Aim)
		{

			UpdateAttack_Aim();
		}
		
		if(m_attackState == AttackState.Shoot)
		{
			UpdateAttack_Shoot();
		}

		if(m_attackState == AttackState.Throw)
		{
			UpdateAttack_Throw();
		}

		if(m_attackState == AttackState.Recoil)
		{
			UpdateAttack_Recoil();
		}
	}

	// 攻撃が終了したか
	private bool IsAttackEnd()
	{
		return(m_attackState == AttackState.None);
	}

	// 射撃開始
	private void UpdateAttack_Prepare()
	{
		// 射撃時アニメーションの再生終了を待つ
		if(GetStateTime() < m_attackAnimAnimationEndTime)
		{
			return;
		}
		
		// エイムが完了するまでは撃たない
		if(!IsAimCompleted())
		{
			return;
		}
		
		// Waiting is over: the controller hears the attack start, and enemies show their laser
		// sight.
		m_controller.OnAttackStart();
		
		// レーザーサイトON
		BCR_TPS_SoldierWeapon weapon = _GetEquipWeapon();
		if(m_parameter.ownerType == OwnerType.Enemy)
		{
			weapon.SetLaserSightEnable(true);
		}
		
		m_attackState = AttackState.Aim;
	}

	// 射撃待機中
	private void UpdateAttack_Aim()
	{
		// キャンセル
		if(m_actionRequest == ActionRequest.AttackCancel)
		{
			// A cancel during Aim ends the cycle without firing.
			m_controller.OnAttackEnd();
			m_attackState = AttackState.None;
			return;
		}
		
		// A held Aim keeps waiting. Any other request, including none, fires once.
		if(m_actionRequest == ActionRequest.Aim)
		{
			return;
		}
		
		BCR_TPS_SoldierWeapon weapon = _GetEquipWeapon();
		if(m_parameter.ownerType == OwnerType.Enemy)
		{
			weapon.SetLaserSightEnable(false);
		}
		
		// Starts the shot. A grenade then plays the throw clip and releases 0.29 seconds of state
		// time later; any other weapon goes to Shoot.
		weapon.StartShoot();

		if(weapon.GetWeaponHoldType() == BCR_TPS_WeaponHoldType.Grenade)
		{
			UpdateAttack_PlayAnimation();
			m_attackThrowingTime = GetStateTime() + 0.29f;
			
			m_attackState = AttackState.Throw;
		}
		else
		{
			m_attackState = AttackState.Shoot;
		}
	}

	// 射撃中
	private void UpdateAttack_Shoot()
	{
		BCR_TPS_SoldierWeapon weapon = _GetEquipWeapon();
		
		// ShootAt reports whether a shot left on this frame. Only then are the clip and the
		// controller event triggered.
		if(weapon.ShootAt(m_aimPosition))
		{
			UpdateAttack_PlayAnimation();
			m_controller.OnAttack();
		}
		
		// 弾切れ、弾幕モードでボタンを離した、連射モードで射撃し終わった、いずれかで終了状態に遷移する
		if(weapon.IsOutOfBullet() || (!HasAttackRequest() && !weapon.IsBurstShooting()))
		{
			weapon.EndShoot();
			m_attackState = AttackState.Recoil;
		}
	}

	// グレネード投球中
	private void UpdateAttack_Throw()
	{
		// Waits for the release time, then throws from CalcThrowingPoint toward the aim position.
		if(GetStateTime() < m_attackThrowingTime)
		{
			return;
		}
		
		// 投げる
		Vector3 throwingPoint   = CalcThrowingPoint();
		Vector3 throwingTarget  = m_aimPosition;
		
		BCR_TPS_SoldierWeapon weapon = _GetEquipWeapon();
		weapon.ThrowAt(throwingPoint, throwingTarget);
		weapon.EndShoot();
		m_controller.OnAttack();
		
		m_attackState = AttackState.Recoil;
	}
	
	// 射撃終了中
	private void UpdateAttack_Recoil()
	{
		// Waits for the clip to end. A request still held with bullets left starts another cycle
		// at Prepare; otherwise the attack ends.
		if(GetStateTime() < m_attackRecoilTime)
		{
			return;
		}
		
		// 武器のOff
		m_controller.OnAttackEnd();

		BCR_TPS_SoldierWeapon weapon = _GetEquipWeapon();
		if(HasAttackRequest() && !weapon.IsOutOfBullet())
		{
			StartAttack();
		}
		else
		{
			m_attackState = AttackState.None;
		}
	}

	private void UpdateAttack_PlayAnimation()
	{
		// The recoil end is the current state time plus the clip length returned by play. The aim
		// clip is queued to follow. Moving fire uses only the upper-body running clips.
		if(m_moveAttacking)
		{
			m_attackRecoilTime = GetStateTime() + m_animation.PlayUpperAnimation(BCR_TPS_SoldierAnimationId.RunAttack);
			m_animation.PlayUpperAnimationQueued(BCR_TPS_SoldierAnimationId.RunAim);
		}
		else
		{
			m_attackRecoilTime = GetStateTime() + m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Attack);
			m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.Aim);
		}
	}
	
	private Vector3 CalcThrowingPoint()
	{
		// m_throwPointOffset is rotated into the body's frame and added to the root position.
		Vector3 throwingPoint = m_transform.position + (m_transform.rotation * m_throwPointOffset);
		return throwingPoint;
	}

	/// <summary>
	/// 現在撃つと命中するであろう位置を取得する
	/// </summary>
	public override bool CalcThrowingParameter(out Vector3 a_throwingPoint, out Vector3 a_throwingVelocity, out float a_throwingDuration)
	{
		// Uses the same launch point as the real throw and the weapon's range to solve for
		// velocity and flight time. The result tells whether a solution was found.
		a_throwingPoint	 = CalcThrowingPoint();

		Vector3   target	 = m_aimPosition;
		BCR_TPS_SoldierWeapon weapon   = _GetEquipWeapon();

		return BCR_TPS_Grenade.CalcThrowVelocityAndTime(a_throwingPoint, target, weapon.CalcRange(), out a_throwingVelocity, out a_throwingDuration);
	}

	//
	// State_Charge
	//

	private void StartStateCharge(int a_prevState)
	{
		// Enters the aim pose and starts the charge. Cover is given up and marked for return.
		m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Aim, AttackAimAnimationDuration);
		
		StartCharge();
		
		if(m_covering)
		{
			m_autoCoverRequested = true;
		}
		m_covering = false;
	}

	private void PreUpdateStateCharge()
	{
		// 射撃要求
		if(AcceptAttackRequest())
		{
			return;
		}
		
		// The Charge request must be repeated every frame. Without it the soldier returns to Stay
		// or Idle, and Attack releases into the Attack state.
		if(m_actionRequest != ActionRequest.Charge)
		{
			ChangeState(GetStayState());
			return;
		}
	}

	private void UpdateStateCharge()
	{
	}
	
	private bool EndStateCharge(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		// Moving into Damage keeps the charge alive. Any other exit ends it.
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}

		// ダメージ状態以外に遷移したら溜め攻撃終了扱いとする
		if(a_nextState != (int) State.Damage)
		{
			EndCharge();
		}
		
		return true;
	}
	
	private void SetupWeakPoint()
	{
		// Binds each weak point to this soldier and hides it until a charge starts.
		if(m_weakPointList != null)
		{
			for(int i = 0; i < m_weakPointList.Length; i++)
			{
				m_weakPointList[i].Setup(this, true);
				m_weakPointList[i].Deactivate();
			}
		}
	}
	
	private void ActivateWeakPoint()
	{
		if(m_weakPointList != null)
		{
			for(int i = 0; i < m_weakPointList.Length; i++)
			{
				// In multiplayer each weak point's id comes from the network manager using the
				// charge count and index. Single play uses 0.
				int networkId = m_manager.IsMultiPlayMode() ? BCR_TPS_NetworkManager.Instance.FindEnemyDownId(GetUniqueId(), m_chargeCount, 1, i) : 0;
				
				// NOTE: 弱点の耐久には嘘の数値を与える。体力ゲージはダメージを食らうまで表示しないので気付かれない
				m_weakPointList[i].Activate(m_parameter.chargeEndurance, networkId);
			}
		}
	}
	
	private void DeactiveWeakPoint()
	{
		if(m_weakPointList != null)
		{
			for(int i = 0; i < m_weakPointList.Length; i++)
			{
				m_weakPointList[i].Deactivate();
			}
		}
	}
	
	private void StartCharge()
	{
		// Does nothing while a charge is already running. Soldiers with weak points activate them
		// all. Others get one shared gauge that shows GetChargeEnduranceRate, and a charge
		// endurance with its network id.
		if(m_charging)
		{
			return;
		}
		
		m_charging			  = true;
		m_chargeStartTime	 = BCR_TPS_Time.GetTime();

		m_chargeCount++;
		
		if(HasWeakPoint())
		{
			m_remainWeakPoint = m_weakPointList.Length;
			
			ActivateWeakPoint();
		}
		else
		{
			m_remainWeakPoint = 1;
			
			m_weakPointGauge  = m_manager.PopWeakPointGauge();
			m_weakPointGauge.Play(GetLockOnLocator(), GetChargeEnduranceRate);
			
			int networkId = m_manager.IsMultiPlayMode() ? BCR_TPS_NetworkManager.Instance.FindEnemyDownId(GetUniqueId(), m_chargeCount, 0, 0) : 0;
			ResetChargeEndurance(networkId);
		}
		
		m_chargeEffect = m_manager.PopEffect("ChargeShot00");
		m_chargeEffect.Play(m_transform);
	}

	private void EndCharge()
	{
		// Does nothing when no charge is running. Otherwise it stops the effect and the gauge and
		// hides the weak points.
		if(!m_charging)
		{
			return;
		}
		
		m_charging = false;
		if(m_chargeEffect != null)
		{
			m_chargeEffect.Stop();
			m_chargeEffect = null;
		}
		
		if(m_weakPointGauge != null)
		{
			m_weakPointGauge.Stop();
			m_weakPointGauge = null;
		}
		
		DeactiveWeakPoint();
	}
	
	private void BreakWeakPoint()
	{
		// Shared-gauge break at the lock-on point. The gauge plays its break and is released.
		BreakWeakPoint(GetLockOnPosition());
		
		if(m_weakPointGauge != null)
		{
			m_weakPointGauge.Break();
			m_weakPointGauge = null;
		}
	}
	
	private void BreakWeakPoint(Vector3 a_position)
	{
		// The charge ends on the last break, and each break plays an effect at its position.
		m_remainWeakPoint--;
		if(m_remainWeakPoint <= 0)
		{
			EndCharge();
		}
		
		BCR_TPS_Effect breakEffect = m_manager.PopEffect("ChargeShot_Blocking");
		breakEffect.Play(a_position);
	}
	
	//
	// State_Damage
	//
	private void StartStateDamage(int a_prevState)
	{
		// 推測されるダメージの種類から、アニメーションを選択し再生する
		BCR_TPS_SoldierAnimationId animationId = BCR_TPS_SoldierAnimationId.DamageAim;
		// Chooses the damage clip from the posture held in the previous state: crouched in cover,
		// standing when still or paused, running when moving.
		m_damagePosture = GetPosture((State)a_prevState);
		switch(m_damagePosture)
		{
		case Posture.Cover:
			animationId = BCR_TPS_SoldierAnimationId.DamageCrouch;
			break;
		case Posture.Stand:
		case Posture.MovePause:
			animationId = BCR_TPS_SoldierAnimationId.DamageAim;
			break;
		case Posture.Move:
			animationId = BCR_TPS_SoldierAnimationId.DamageRun;
			break;
		}
		
		// Damage ends after the clip's length in state time.
		float duration = m_animation.PlayAnimation(animationId);
		m_damageEndTime = GetStateTime() + duration;
		
		// ダメージボイス 専用のボイスを追加
		BCR_TPS_Audio.Instance.Play(m_voiceCriticalDamageAudioId, m_transform);
	}

	private void PreUpdateStateDamage()
	{
	}

	private void UpdateStateDamage()
	{
		// ダメージ中に体を更新する
		if(m_damagePosture == Posture.Move)
		{
			// 移動時
			UpdateMove();
			
			// 移動が終わってしまった場合は、停止モーションに切り替える
			if(!m_pathPlayer.IsMoving())
			{
				EndState(GetStayState());
			}
			// ダメージモーション終了時は、通常モーションに切り替える
			else
			if(GetStateTime() >= m_damageEndTime)
			{
				EndState(GetMoveState());
			}
		}
		else
		{
			// ダメージモーション終了時は、通常モーションに切り替える
			if(GetStateTime() >= m_damageEndTime)
			{
				// 射撃中であれば、射撃モーションに切り替える
				BCR_TPS_Weapon weapon = GetEquipWeapon();
				// Once the clip ends, a held attack with a usable weapon resumes Attack first;
				// travel resumes Move; anything else returns to standing.
				if(weapon != null && weapon.CanShoot() && HasAttackRequest())
				{
					EndState(State.Attack);
				}
				else
				// 移動中であれば、移動モーションに切り替える
				if(m_pathPlayer.IsMoving())
				{
					EndState(GetMoveState());
				}
				// 移動していない場合は、停止モーションに切り替える
				else
				{
					EndState(GetStayState());
				}
			}
		}
	}

	private bool EndStateDamage(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		// Refreshes the auto-cover request on any allowed exit.
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		// 遮蔽モーション情報を更新要求
		ApplyAutoCovering(false);
		
		return true;
	}
	
	//
	// State_Dead
	//

	private void StartStateDead(int a_prevState)
	{
		// 死亡時のイベント
		OnDead();
		
		// ダメージの種類
		if(m_lastDamageDetail.type == BCR_TPS_DamageType.Explosion ||
		   m_lastDamageDetail.type == BCR_TPS_DamageType.Collision)
		{
			// Explosion and Collision deaths become a ragdoll at once, using the recorded force.
			m_deadAction = DeadAction.Ragdoll;
			m_deadRagdollForce = m_lastDamageDetail.force;
		}
		else
		{
			// Other damage types start from an animated death. Gunshots then refine the choice by
			// ladder, movement, hit angle and the ground ahead.
			m_deadAction = DeadAction.Normal;
			m_deadRagdollForce = Vector3.zero;
			
			if(m_lastDamageDetail.type == BCR_TPS_DamageType.Gunshot)
			{
				if(m_pathPlayer.IsLadderMoving())
				{
					// 梯子の場合はRagdollにする
					m_deadAction = DeadAction.Ragdoll;
				}
				else if(GetPosture((State)a_prevState) == Posture.Move)
				{
					// 走り撃たれ死亡
					m_deadAction = DeadAction.RunToRagdoll;
				}
				else
				{
					// For unit vectors, a dot product below -0.5 means more than 120 degrees
					// between the facing and the hit direction.
					float dot = Vector3.Dot(m_transform.forward, m_lastDamageDetail.direction);
					if(dot < -0.5f)
					{
						// 背後から撃たれた
						// 後ろに地面が無いかを確認する
						Vector3 position = m_transform.position;
						Vector3 direction = m_transform.forward;
						
						// Checks the ground one unit ahead. If it lies at least 2 units below the
						// feet and the soldier is not in cover, the body falls forward with an
						// impulse of 100 along its facing.
						Vector3 targetPosition = position + direction;
						float targetGroundHeight = m_manager.MeasureGroundHeight(targetPosition);
						
						Posture posture = GetPosture((State)a_prevState);
						
						// 遮蔽中でなく、足元が十分に低い場合は落下させる
						if(posture != Posture.Cover && targetGroundHeight <= position.y - 2)
						{
							m_deadAction = DeadAction.FallToRagdoll;
							m_deadRagdollForce = direction * 100;
						}
					}
					else
					{
						// 正面から撃たれた
						m_deadAction = DeadAction.Collapse;
					}
				}
			}
		}
		
		// 死亡時音声再生
		PlayDeadAudio();
		
		// 武器持ち手を指定し、武器を落とす
		DropWeapon(5.0f, 0.5f);
		
		// 死亡アニメーションを再生し、死亡時間を取得する
		float deadEndwait	 = 0.0f;
		// Timing by action: an immediate ragdoll ends after 5 seconds; fall and run deaths switch
		// to ragdoll when their clip ends and end 3 seconds later; collapse and normal deaths end
		// 1 second after their clips. Ragdoll actions need IsRagdollUsable, and otherwise use the
		// normal death.
		float deadRagdollStartwait = 0.0f;
		if(m_deadAction == DeadAction.Ragdoll && IsRagdollUsable())
		{
			m_deadRagdollRequested = true;
			
			deadRagdollStartwait = 0;
			deadEndwait = 5.0f;
		}
		else
		if(m_deadAction == DeadAction.FallToRagdoll && IsRagdollUsable())
		{
			m_deadRagdollRequested = true;
			
			deadRagdollStartwait = PlayDeadAnimationFall();
			deadEndwait = deadRagdollStartwait + 3.0f;
		}
		else
		if(m_deadAction == DeadAction.RunToRagdoll && IsRagdollUsable())
		{
			m_deadRagdollRequested = true;
			
			deadRagdollStartwait = PlayDeadAnimationRun();
			deadEndwait = deadRagdollStartwait + 3.0f;
			
			// A running death slows from run speed to 0 over the whole wait.
			ChangeMoveSpeed(0, deadEndwait, BCR_TPS_Interpolation.Type.EaseOut2);
		}
		else
		if(m_deadAction == DeadAction.Collapse)
		{
			deadEndwait = PlayDeadAnimationCollapse() + 1;
		}
		else
		{
			// Random.Range with ints excludes the upper bound, so the pattern is 0 to 4.
			int pattern = UnityEngine.Random.Range(0, 5);
			deadEndwait = PlayDeadAnimationNormal(pattern, (State)a_prevState) + 1;
		}

		// Both times are absolute state times.
		m_deadEndTime = GetStateTime() + deadEndwait;
		m_deadRagdollStartTime = GetStateTime() + deadRagdollStartwait;
		
		m_aimIKWeight = 0.0f;
		
		ResetEnhance();
		
		// ラグドールを即時有効にしない場合は、物理判定を有効にする
		if(!m_deadRagdollRequested || m_deadRagdollStartTime > 0)
		{
			// Unless the ragdoll starts at state time 0, the ragdoll triggers and animation
			// physics stay on while the death clip plays.
			SetRagdollTriggerEnable(true);
			m_animation.SetPhysicsEnable(true);
		}
		
		// Any charge still running ends on death.
		EndCharge();
	}

	private void PreUpdateStateDead()
	{
	}

	private void UpdateStateDead()
	{
		// Switches to ragdoll once its start time is reached, and only once.
		if(m_deadRagdollRequested && GetStateTime() >= m_deadRagdollStartTime)
		{
			m_deadRagdollRequested = false;
			EnableRagdoll(m_deadRagdollForce);
		}
		
		// 移動を伴う場合は、移動を行う
		if(!m_ragdollEnabled && m_deadAction == DeadAction.RunToRagdoll)
		{
			// A running death keeps moving forward at the decaying speed, and switches to ragdoll
			// if the ground drops more than 0.1 below the feet.
			float moveSpeed = CalcDeltaMoveSpeed();
			Vector3 position = m_transform.position;
			position += m_transform.forward * moveSpeed;
			m_transform.position = position;
			
			// 地面がない場合は落下を開始する
			float groundHeight = m_manager.MeasureGroundHeight(position);
			const float Threshold = 0.1f;
			if(groundHeight < position.y - Threshold)
			{
				EnableRagdoll(Vector3.zero);
			}
		}
		
		// ラグドール化していない場合は、空中にいないか判定し、落下させるか判定を行う
		if(!m_ragdollEnabled)
		{
			Vector3 position = m_transform.position;
			Vector3 upperPosition = m_spine.position;
			
			// Root and spine within 0.5 units in height means the body lies flat. The triggers
			// then switch off, and the body drops into ragdoll if the ground under the spine is
			// more than 0.1 below the root.
			float dist = Mathf.Abs(position.y - upperPosition.y);
			const float Threshold = 0.5f;
			if(dist <= Threshold)
			{
				SetRagdollTriggerEnable(false);
				const float GroundThreshold = 0.1f;
				float groundHeight = m_manager.MeasureGroundHeight(upperPosition);
				if(groundHeight < position.y - GroundThreshold)
				{
					EnableRagdoll(Vector3.zero);
				}
			}
		}
		
		// Deactivation moves the state to None.
		if(GetStateTime() >= m_deadEndTime)
		{
			Deactivate();
		}
	}

	private bool EndStateDead(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		// Animation physics turns off on any allowed exit from Dead.
		m_animation.SetPhysicsEnable(false);
		return true;
	}
	
	private float PlayDeadAnimationNormal(int a_pattern, State a_prevState)
	{
		// In cover it always plays DeadSit, with a one-in-two chance of queuing DeadSitExtra.
		// Otherwise the pattern falls back through Dead5 to Dead until a valid clip is found.
		m_animation.Stop();
		
		if(GetPosture(a_prevState) == Posture.Cover)
		{
			float result = m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.DeadSit);
			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				result += m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.DeadSitExtra);
			}
			return result;
		}
		else
		{
			// Each missing clip drops to the next lower pattern. Pattern 4 with only Dead2 and
			// Dead valid plays Dead2.
			if(a_pattern == 4)
			{
				if(m_animation.IsLowerAnimationValid(BCR_TPS_SoldierAnimationId.Dead5))
				{
					return m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Dead5);
				}
				--a_pattern;
			}
			
			if(a_pattern == 3)
			{
				if(m_animation.IsLowerAnimationValid(BCR_TPS_SoldierAnimationId.Dead4))
				{
					return m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Dead4);
				}
				--a_pattern;
			}
			
			if(a_pattern == 2)
			{
				if(m_animation.IsLowerAnimationValid(BCR_TPS_SoldierAnimationId.Dead3))
				{
					return m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Dead3);
				}
				--a_pattern;
			}
			
			if(a_pattern == 1)
			{
				if(m_animation.IsLowerAnimationValid(BCR_TPS_SoldierAnimationId.Dead2))
				{
					return m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Dead2);
				}
				--a_pattern;
			}

			if(a_pattern == 0 && m_animation.IsLowerAnimationValid(BCR_TPS_SoldierAnimationId.Dead))
			{
				float result = m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Dead);
				if(UnityEngine.Random.Range(0, 2) == 0)
				{
					result += m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.DeadExtra);
				}
				return result;
			}
		}
		
		// Returns 0 when no standing death clip is valid.
		return 0;
	}
	
	private float PlayDeadAnimationFall()
	{
		m_animation.Stop();
		return m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.DeadFall);
	}
	
	private float PlayDeadAnimationRun()
	{
		m_animation.Stop();
		return m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.DeadRun);
	}
	
	private float PlayDeadAnimationCollapse()
	{
		m_animation.Stop();
		return m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.DeadCollapse);
	}

	private void PlayDeadAudio()
	{
		BCR_TPS_Audio.Instance.Play(m_deadAudioId, m_transform);
		BCR_TPS_Audio.Instance.Play(m_voiceDeadAudioId, m_transform);
	}

	//
	// State_Dying
	//

	private void StartStateDying(int a_prevState)
	{
		// 瀕死アニメーション
		switch(GetPosture((State)a_prevState))
		{
		// Cover and standing play a transition into ContinueLoop. Running plays into
		// RunContinueLoop and slows to a stop over the transition clip.
		case Posture.Cover:
			m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.CrouchToContinue);
			m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.ContinueLoop);
			
			BCR_TPS_Audio.Instance.Play(m_crouchDyingAudioId, m_transform);
			break;
		case Posture.Stand:
		case Posture.MovePause:
			m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.AimToContinue);
			m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.ContinueLoop);
			
			BCR_TPS_Audio.Instance.Play(m_standDyingAuidoId, m_transform);
			break;
		case Posture.Move:
			float duration = m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.RunToContinue);
			m_animation.PlayAnimationQueued(BCR_TPS_SoldierAnimationId.RunContinueLoop);
			
			BCR_TPS_Audio.Instance.Play(m_runDyingAudioId, m_transform);
			ChangeMoveSpeed(0, duration, BCR_TPS_Interpolation.Type.EaseOut2);
			break;
		}
		
		// Aim IK drops to 0 at once instead of fading out.
		m_aimIKWeight = 0.0f;
		
		// 死亡時に一時的に髪が靡く時間を１回発動させるために、髪フラグをON
		if(m_character != null && m_character.wig != null)
		{
			// Lets the hair's dying force act. EndStateRevive switches it off again.
			m_character.wig.SetDynamicBoneDyingForceEnable(true); 
		}
		
		ResetEnhance();

		// ダメージ時音声再生
		BCR_TPS_Audio.Instance.Play(m_voiceDeadAudioId, m_transform);
	}

	/// <summary>
	/// Keeps the path moving while the run speed decays, so a running collapse slides to a stop.
	/// </summary>
	private void PreUpdateStateDying()
	{
		// 移動を更新する
		UpdateMove();
	}

	private void UpdateStateDying()
	{
	}
	
	private bool EndStateDying(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		return true;
	}
	
	//
	// State_Idle
	//
	
	private void StartStateIdle(int a_prevState)
	{
		// Idle is the non-combat standing pose. Cover is given up and marked for return.
		m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Stand, StandAimationDuration);
		
		if(m_covering)
		{
			m_autoCoverRequested = true;
		}
		m_covering = false;
	}
	
	private void PreUpdateStateIdle()
	{
		// 待機中に戦闘態勢が有効に戻った場合は、直ちにアイドルを終了する
		if(IsInCombat())
		{
			// Combat switches Idle to Stay at once. Otherwise only Move requests are handled, and
			// they lead to Walk.
			ChangeState(State.Stay);
			return;
		}
		
		// 停止中に移動要求がきた。
		if(AcceptMoveRequestForIdle())
		{
			return;
		}
	}
	
	private void UpdateStateIdle()
	{
	}
	
	private bool EndStateIdle(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		return true;
	}
	
	//
	// State_Move
	//
	
	private void StartStateMove(int a_prevState)
	{
		// Chooses the entry clip from the previous state, and starts travel only when the path is
		// not already moving.
		bool runetring = m_pathPlayer.IsMoving();
		if(a_prevState == (int)State.TurnBack)
		{
			// After TurnBack, a running path is reversed. A path that ended during the turn starts
			// travelling back the other way.
			if(runetring)
			{
				ReverseMove();
			}
			else
			{
				m_moveRequest_direction = BCR_TPS_PathNode.GetInverseMoveDirection(m_pathPlayer.GetMoveDirection());
				m_pathPlayer.Move(m_moveRequest_direction);
			}
			
			// Ramps from the slowed TurnBack speed to full speed over 0.25 seconds.
			ChangeMoveSpeed(m_parameter.moveSpeed, 0.25f, BCR_TPS_Interpolation.Type.EaseIn2);
			m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Run);
		}
		else
		if(a_prevState == (int)State.Reload && runetring)
		{
			m_animation.CrossFadeAnimation(BCR_TPS_SoldierAnimationId.ReloadRun, BCR_TPS_SoldierAnimationId.Run, 0.2f);
		}
		else
		if(a_prevState == (int)State.WeaponChange && runetring)
		{
			m_animation.CrossFadeAnimation(BCR_TPS_SoldierAnimationId.WeaponChangeRun, BCR_TPS_SoldierAnimationId.Run, 0.2f);
		}
		else
		if(a_prevState == (int)State.Damage)
		{
			m_animation.CrossFadeAnimation(BCR_TPS_SoldierAnimationId.DamageRun, BCR_TPS_SoldierAnimationId.Run, 0.2f);
		}
		else
		{
			// From None the run clip starts at once; from anything else it fades in over 0.2
			// seconds.
			float duration = (a_prevState == (int)State.None) ? 0.0f : 0.2f;
			
			if(GetPosture((State)a_prevState) == Posture.Move && a_prevState == (int)State.Attack)
			{
				// 走り止め時のアニメーションを保存しておき、ブレンドする
				m_animation.CrossFadeAnimation(m_lastMoveAimAnimationId, BCR_TPS_SoldierAnimationId.Run, duration);
			}
			else
			{
				m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Run, duration);
			}
			
			// Starts a fresh move only when the path is not already travelling, as it is after a
			// pause.
			if(!runetring)
			{
				StartMove();
			}
		}
		
		// Clears any pause left by Attack, Skill or Damage.
		m_pathPlayer.Pause(false);
		
		if(m_covering)
		{
			m_autoCoverRequested = true;
		}
		m_covering = false;
	}
	
	/// <summary>
	/// Order of priority: skill, reverse, attack, reload, then weapon change. The first to queue a
	/// change ends the check.
	/// </summary>
	private void PreUpdateStateMove()
	{
		// スキル発動
		if(AcceptSkillRequest())
		{
			return;
		}
		
		// 反対方向への移動要求がきた
		if(AcceptMoveRequestForMoving())
		{
			return;
		}
		
		// 射撃要求が来た
		if(AcceptAttackRequest())
		{
			return;
		}
		
		// リロード要求が来た
		if(AcceptReloadRequest())
		{
			return;
		}
		
		// 武器変更要求が来た
		if(AcceptWeaponChangeRequest())
		{
			return;
		}
	}
	
	private void UpdateStateMove()
	{
		// 移動
		UpdateMove();
		
		// 移動が終わった
		if(!m_pathPlayer.IsMoving())
		{
			EndState(GetStayState());
		}
	}

	private bool EndStateMove(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// リロード進捗を取得する
	/// </summary>
	public override float GetReloadProgress()
	{
		// Example: 1.2 seconds into a 2.4 second reload gives 0.5. Progress is capped at 1, and
		// the base value is used outside Reload or with no duration.
		if(IsReloading() && m_reloadDuration > 0)
		{
			return Mathf.Min(GetStateTime() / m_reloadDuration, 1);
		}
		
		return base.GetReloadProgress();
	}
	
	private void StartStateReload(int a_prevStateId)
	{
		// The per-clip duration comes from the weapon. A shotgun reloads shell by shell through
		// In, Loop and Out; other weapons use one All clip.
		BCR_TPS_SoldierWeapon equipWeapon = _GetEquipWeapon();
		if(equipWeapon != null)
		{
			float duration = equipWeapon.CalcReloadDuration();
			m_animation.SetReloadDuration(duration);
			
			// ショットガン
			if(equipWeapon.GetWeaponHoldType() == BCR_TPS_WeaponHoldType.ShotGun1)
			{
				m_reloadState	   = ReloadState.In;
				// Shells missing times the per-shell duration, plus the standing In and Out clip
				// lengths. At 0.5 per shell with 8 capacity and 3 loaded, the shells take 2.5
				// seconds.
				m_reloadDuration	= duration * (equipWeapon.GetBulletCapacity() - equipWeapon.GetBulletNum()) + m_animation.GetAnimationLegnth(BCR_TPS_SoldierAnimationId.ReloadStand_In) + m_animation.GetAnimationLegnth(BCR_TPS_SoldierAnimationId.ReloadStand_Out);
			}
			// ショットガン以外
			else
			{
				m_reloadState	   = ReloadState.All;
				m_reloadDuration	= duration;
			}
		}
		
		// 遮蔽モーション情報を更新する
		ApplyAutoCovering(false);
		
		// Moving or paused travel reloads while moving. Cover or a pending auto-cover request
		// reloads crouched; otherwise the soldier reloads standing.
		m_reloadPosture = ReloadPosture.None;
		Posture posture = GetPosture((State)a_prevStateId);
		if(posture == Posture.Move || posture == Posture.MovePause)
		{
			m_pathPlayer.Pause(false);
			StartReload(ReloadPosture.Move);
		}
		else
		if(posture == Posture.Cover || m_autoCoverRequested)
		{
			// The auto-cover request is used up here.
			m_autoCoverRequested = false;
			StartReload(ReloadPosture.Cover);
		}
		else
		{
			StartReload(ReloadPosture.Stand);
		}
	}
	
	private void PreUpdateStateReload()
	{
		// Skill and weapon change can interrupt a reload at any time.
		if(AcceptSkillRequest())
		{
			return;
		}
		
		if(AcceptWeaponChangeRequest())
		{
			return;
		}
		
		// 遷移間にまたぐ事がある処理
		if(HasNextState())
		{
			// While a change is already queued, only Move is handled, and a Cover or Stand request
			// sets m_covering to true for the next state. Otherwise the posture handlers let the
			// soldier switch posture mid-reload.
			if(AcceptMoveRequest())
			{
				return;
			}
			
			if(m_actionRequest == ActionRequest.Cover)
			{
				m_covering = true;
			}
			else
			if(m_actionRequest == ActionRequest.Stand)
			{
				m_covering = true;
			}
		}
		else
		{
			switch(m_reloadPosture)
			{
			case ReloadPosture.Cover:
				PreUpdateStateReload_Cover();
				break;
			case ReloadPosture.Stand:
				PreUpdateStateReload_Stand();
				break;
			case ReloadPosture.Move:
				PreUpdateStateReload_Move();
				break;
			}
		}
	}
	
	private void UpdateStateReload()
	{
		switch(m_reloadPosture)
		{
		case ReloadPosture.Cover:
			UpdateStateReload_Cover();
			break;
		case ReloadPosture.Stand:
			UpdateStateReload_Stand();
			break;
		case ReloadPosture.Move:
			UpdateStateReload_Move();
			break;
		}
	}
	
	private bool EndStateReload(int a_nextStateId, bool a_stateCompleted, int a_priority)
	{
		// WeaponChange and Move may interrupt a reload even when another state would be refused.
		if(!a_stateCompleted && a_priority < 0 && a_nextStateId != (int)State.WeaponChange && a_nextStateId != (int)State.Move)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns true while the reload continues. A playing clip waits. All refills everything and
	/// finishes. In goes to Loop. Each Loop adds one round and replays, moving to Out once
	/// CanReload fails. Out finishes when its clip ends.
	/// </summary>
	private bool UpdateReload()
	{
		// 再生完了待ち
		if(m_animation.IsPlayingUpper(GetReloadAnimationId(), true))
		{
			return true;
		}
		
		// 次のアニメーションを再生する
		bool result = false;
		switch(m_reloadState)
		{
		case ReloadState.All:
			{
				// 弾丸リロード
				BCR_TPS_Weapon equipWeapon = GetEquipWeapon();
				if(equipWeapon != null)
				{
					equipWeapon.Reload();
				}
				result = false;
				break;
			}
		case ReloadState.In:
			{
				// In終了、Loop始め
				m_reloadState = ReloadState.Loop;
				// GetReloadAnimationId now returns the Loop clip.
				m_animation.PlayUpperAnimation(GetReloadAnimationId());
				result = true;
				break;
			}
		case ReloadState.Loop:
			{
				// 弾丸リロード
				BCR_TPS_Weapon equipWeapon = GetEquipWeapon();
				if(equipWeapon != null)
				{
					// One round per loop cycle.
					equipWeapon.Reload(1);
					
					// 弾丸が装填しきったら終了する
					if(!equipWeapon.CanReload())
					{
						// The next replay below plays the Out clip.
						m_reloadState = ReloadState.Out;
					}
				}
				else
				{
					m_reloadState = ReloadState.Out;
				}
				
				m_animation.PlayUpperAnimation(GetReloadAnimationId());
				result = true;
				break;
			}
		case ReloadState.Out:
			{
				// Reached only after the Out clip has finished playing.
				result = false;
				break;
			}
		}

		return result;
	}
	
	// リロード：遮蔽中
	private void PreUpdateStateReload_Cover()
	{
		// A Stand or Move request changes the posture without restarting the reload.
		m_moveAccepting = true;
		
		switch(m_actionRequest)
		{
		case ActionRequest.Stand:
			ChangeReload(ReloadPosture.Stand);
			break;
		case ActionRequest.Move:
			ChangeReload(ReloadPosture.Move);
			break;
		}
	}

	/// <summary>
	/// A finished reload returns to standing or idle.
	/// </summary>
	private void UpdateStateReload_Cover()
	{
		// リロードを更新する
		if(!UpdateReload())
		{
			EndState(GetStayState());
			return;
		}
	}
	
	// リロード：立ち上がって射撃態勢
	private void PreUpdateStateReload_Stand()
	{
		m_moveAccepting = true;
		
		switch(m_actionRequest)
		{
		case ActionRequest.Cover:
			ChangeReload(ReloadPosture.Cover);
			break;
		case ActionRequest.Move:
			ChangeReload(ReloadPosture.Move);
			break;
		}
	}
	
	private void UpdateStateReload_Stand()
	{
		// リロードを更新する
		if(!UpdateReload())
		{
			EndState(GetStayState());
			return;
		}
	}
	
	// リロード：移動中
	private void PreUpdateStateReload_Move()
	{
		// Only a reverse-direction request is handled while reloading on the move, and it leads to
		// TurnBack.
		AcceptMoveRequestForMoving();
	}
	
	/// <summary>
	/// Runs the reload while travelling. When the path stops, the soldier crouches if auto-cover is
	/// pending and stands otherwise.
	/// </summary>
	private void UpdateStateReload_Move()
	{
		// リロードを更新する
		if(!UpdateReload())
		{
			EndState(GetMoveState());
			return;
		}
		
		// 移動中はリロードしながら移動する
		UpdateMove();
		
		// 移動停止エリアに入っていたら遮蔽もしくは立ち上がる
		if(!m_pathPlayer.IsMoving())
		{
			// The auto-cover request is used up when crouching here.
			if(m_autoCoverRequested)
			{
				m_autoCoverRequested = false;
				ChangeReload(ReloadPosture.Cover);
			}
			else
			{
				ChangeReload(ReloadPosture.Stand);
			}
		}
	}
	
	/// <summary>
	/// Sets the posture first, because the clip id depends on it.
	/// </summary>
	private void StartReload(ReloadPosture a_posture)
	{
		SetReloadPosture(a_posture);
		
		m_animation.PlayAnimation(GetReloadAnimationId(), 0.2f);
	}
	
	private void ChangeReload(ReloadPosture a_posture)
	{
		// Same posture means nothing to do. Otherwise the clip cross-fades to the same reload
		// phase in the new posture.
		if(m_reloadPosture == a_posture)
		{
			return;
		}
		
		m_animation.CrossFadeAnimation(GetReloadAnimationId(), GetReloadAnimationId(a_posture, m_reloadState), AttackAimAnimationDuration);
		
		SetReloadPosture(a_posture);
	}
	
	private void SetReloadPosture(ReloadPosture a_posture)
	{
		switch(a_posture)
		{
		case ReloadPosture.Cover:
			// Crossing into cover opens the short gunshot immunity window. Move starts travel if
			// the path is idle.
			if (!m_covering)
			{
				StartGunshotDamageDiable();
				m_covering = true;
			}
			break;
		case ReloadPosture.Stand:
			m_covering = false;
			break;
		case ReloadPosture.Move:
			m_covering = false;
			if(!IsMoving())
			{
				StartMove();
			}
			break;
		}
		m_reloadPosture = a_posture;
	}
	
	private BCR_TPS_SoldierAnimationId GetReloadAnimationId()
	{
		return GetReloadAnimationId(m_reloadPosture, m_reloadState);
	}
	
	private BCR_TPS_SoldierAnimationId GetReloadAnimationId(ReloadPosture a_posture, ReloadState a_state)
	{
		// Indexed by posture row and reload phase column.
		return ReloadAnimationIdTable[(int)a_posture, (int)a_state];
	}

	//
	// State_Revive
	//

	private void StartStateRevive(int a_prevState)
	{
		// A running collapse revives by crouching. Other collapses play ContinueToCrouch and may
		// begin the turn at once when the path is still travelling.
		if(m_animation.IsPlayingLower(BCR_TPS_SoldierAnimationId.RunContinueLoop, false))
		{
			// 走り撃たれからの復帰
			m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Crouch, 0.2f);
			m_reviveState = ReviveState.RunDying_Crouch;
		}
		else
		{
			// しゃがみ撃たれからの復帰
			m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.ContinueToCrouch);
			
			BCR_TPS_Audio.Instance.Play(m_reviveAudioId, m_transform);
			
			// 立ち上がった時に前向きの状態で移動する為、しゃがんで終了する前に振り向き始めるようにする
			if(m_pathPlayer.IsMoving())
			{
				m_reviveState = ReviveState.Dying_Turn;
			}
			else
			{
				m_reviveState = ReviveState.Dying_Crouch;
			}
		}
		
		BCR_TPS_Audio.Instance.Play(m_voiceReviveAudioId, m_transform);
		
		// Revive restores full life, makes the soldier immune to damage until the state ends, and
		// refills every weapon.
		Recovery(1.0f);
		SetDamageDisable(true);
		
		// 弾丸をリロードする
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			m_weaponList[i].Reload();
		}
	}
	
	private void PreUpdateStateRevive()
	{
	}
	
	private void UpdateStateRevive()
	{
		switch(m_reviveState)
		{
		case ReviveState.Dying_Crouch:
			{
				AnimationState animation = m_animation.GetLowerAnimationState(BCR_TPS_SoldierAnimationId.ContinueToCrouch);
				// Once the clip time reaches 0.94 seconds or the clip stops, the soldier turns to
				// the node's heading over the clip's remaining time.
				if(!animation.enabled || animation.time >= 0.94f)
				{
					float duration = animation.length - animation.time;
					ReviveTurnToFront(duration);
					m_reviveState = ReviveState.Dying_Turn;
				}
				break;
			}
			
		case ReviveState.Dying_Turn:
			{
				if(!m_animation.IsPlayingLower(BCR_TPS_SoldierAnimationId.ContinueToCrouch, true))
				{
					if(m_pathPlayer.IsMoving())
					{
						ReviveToMove();
					}
					else
					{
						ReviveToStay();
					}
				}
				break;
			}
			
		case ReviveState.RunDying_Crouch:
			{
				// A running revive waits 0.2 seconds crouched, then runs on or turns to the node
				// while playing CrouchToCrouch.
				const float CrouchStaySeconds = 0.2f;
				const float FadeDuration	  = 0.2f;
				
				if(GetStateTime() >= CrouchStaySeconds)
				{
					if(m_pathPlayer.IsMoving())
					{
						ReviveToMove();
					}
					else
					{
						float duration = m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.CrouchToCrouch, FadeDuration);
						ReviveTurnToFront(duration);
						m_reviveState = ReviveState.RunDying_Turn;
					}
				}
					
				break;
			}
			
		case ReviveState.RunDying_Turn:
			// Ends 0.2 seconds before CrouchToCrouch finishes, to leave room for the fade.
			if(m_animation.IsEnd(BCR_TPS_SoldierAnimationId.CrouchToCrouch, AttackAimAnimationDuration))
			{
				ReviveToStay();
			}
			break;
		}
	}
	
	private bool EndStateRevive(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		// Clears the hair's dying force and resets dynamic bones, then lifts the damage immunity.
		if(m_character != null)
		{
			if(m_character.wig != null)
			{
				m_character.wig.SetDynamicBoneDyingForceEnable(false); 	
			} 
			m_character.ResetDynamicBone();
		}
		
		SetDamageDisable(false);
		
		return true;
	}
	
	private void ReviveTurnToFront(float a_duration)
	{
		BCR_TPS_PathNode node = m_pathPlayer.GetCurrentNode();
		// Snaps onto the current node, with gravity applied to its position, then turns to the
		// node's rotation over a_duration.
		Transform nodeTransform = node.GetTransform();
		
		m_transform.position = m_pathPlayer.CalcApplyGravityPosition(nodeTransform.position);
		m_tween.TurnToTime(nodeTransform.rotation, a_duration, BCR_TPS_Interpolation.Type.EaseInOut2);
	}
	
	private void ReviveToStay()
	{
		// 復帰後に遮蔽させる
		m_covering = true;
		// The soldier stays in cover after reviving.
		EndState(GetStayState());
	}
	
	private void ReviveToMove()
	{
		// Restores normal speed and unpauses the path before running on.
		ResetMoveSpeed();
		m_pathPlayer.Pause(false);
		EndState(GetMoveState());
	}
	
	//
	// State_Skill
	//
	
	private void StartStateSkill(int a_prevState)
	{
		// Takes ownership of the queued item and makes the soldier immune to damage until the
		// state ends.
		m_usedItem				= m_usedItemRequest;
		m_usedItemRequest		= null;
		
		SetDamageDisable(true);
		
		// 後退中にスキル発動してきた場合は、後退を次回に持ち越す
		if(a_prevState == (int)State.TurnBack && m_pathPlayer.IsMoving())
		{
			// A skill used mid-turn reverses the path back, so the turn is redone later.
			ReverseMove();
		}
		
		// 移動中にスキル発動した場合は、立ち止まってから発動する
		if(m_pathPlayer.IsMoving())
		{
			m_pathPlayer.Pause(true);
			
			// Moving soldiers pause and face the aim goal over 0.2 seconds.
			Vector3 direction = (m_aimPositionGoal - GetPosition());
			direction.y = 0;
			
			Quaternion rotation;
			if(DirectionToRotation(direction, out rotation))
			{
				m_tween.TurnToTime(rotation, 0.2f, BCR_TPS_Interpolation.Type.EaseInOut2);
			}
		}
		
		// A cover posture uses the crouched skill clip; any other posture uses the standing clip.
		m_skillAnimationId		= (GetPosture((State)a_prevState) == Posture.Cover) ? BCR_TPS_SoldierAnimationId.CrouchSkill : BCR_TPS_SoldierAnimationId.StandSkill;
		
		float duration = m_animation.PlayAnimation(m_skillAnimationId);
		
		if(!IsGhostEnable())
		{
			// The effect fires 1.5 seconds in, or when the clip ends if the used skill's type
			// equals 13.
			float invokeTiming = SkillInvokeTiming;
			
			// スキルを使用した場合は真っ直ぐ発動させる
			if(m_usedItem != null)
			{
				BCR_List_Skill skill = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSkill(m_usedItem.skill);
				if(skill.type == 13)
				{
					invokeTiming = duration;
				}
			}
			
			m_skillInvokeTime	 = GetStateTime() + invokeTiming;
			m_skillState		 = SkillState.Invoke;
			
			if(m_usedItem != null)
			{
				m_controller.OnItemUse(m_usedItem);
			}
			else
			{
				m_controller.OnBurstStart();
			}
		}
		else
		{
			// With IsGhostEnable, the effect is skipped and the state only waits for the clip. A
			// burst still empties the gauge and refills the weapons.
			m_skillState = SkillState.Stiffen;
			
			if(m_usedItem != null)
			{
				m_controller.OnItemUse(m_usedItem);
			}
			else
			{
				m_controller.OnBurstStart();
				
				SetBurstPoint(0);
				BurstReload();
			}
		}
	}
	
	private void PreUpdateStateSkill()
	{
	}
	
	private void UpdateStateSkill()
	{
		// The target position is refreshed every frame, so the effect lands at the latest lock-on
		// position.
		UpdateSkillTargetPosition();
		
		switch(m_skillState)
		{
		case SkillState.Invoke:
			// 発動演出
			if(GetStateTime() >= m_skillInvokeTime)
			{
				// Items fire once through the manager and then wait for the clip.
				if(m_usedItem != null)
				{
					m_manager.UseItem(this, m_usedItem, GetLockOnTarget(), m_skillTargetPosition);
					m_skillState = SkillState.Stiffen;
				}
				else
				{
					m_manager.InvokeBurst(this, m_parameter.burst, GetLockOnTarget(), m_skillTargetPosition);
					
					// A burst empties the gauge, refills every weapon, and schedules the friend
					// burst 0.25 seconds later.
					SetBurstPoint(0);
					BurstReload();
					m_skillInvokeTime	= GetStateTime() + FriendBurstInvokeTiming;
					m_skillState		= SkillState.FirendBurst;
				}
			}
			break;
		case SkillState.FirendBurst:
			// 味方のEXを自分から実行する
			if(GetStateTime() >= m_skillInvokeTime)
			{
				m_manager.InvokeFriendBurst(GetLockOnTarget(), m_skillTargetPosition);
				m_skillState = SkillState.Stiffen;
			}
			break;
		case SkillState.Stiffen:
			// 硬直の終了待ち
			if(!m_animation.IsPlaying(m_skillAnimationId, true))
			{
				// When the clip ends, travel resumes if the path was moving; otherwise the soldier
				// stands.
				if(m_pathPlayer.IsMoving())
				{
					m_pathPlayer.Pause(false);
					EndState(GetMoveState());
				}
				else
				{
					EndState(GetStayState());
				}
			}
			break;
		}
	}
	
	private bool EndStateSkill(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		// The controller hears a burst end only for bursts. Immunity is lifted on every allowed
		// exit.
		if(m_usedItem == null)
		{
			m_controller.OnBurstEnd();
		}

		m_usedItem = null;
		
		SetDamageDisable(false);
		
		return true;
	}
	
	private void UpdateSkillTargetPosition()
	{
		BCR_TPS_Object lockOnTarget = GetLockOnTarget();
		// Without a target, the previous position is kept.
		if(lockOnTarget != null)
		{
			m_skillTargetPosition = lockOnTarget.GetPosition();
		}
	}
	
	private void BurstReload()
	{
		// Refills every weapon, not just the equipped one.
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			m_weaponList[i].Reload();
		}
	}
	
	//
	// State_Stay
	//
	
	private void StartStateStay(int a_prevState)
	{
		// Cover is entered when it was held or requested. The fade length depends on the state
		// being left.
		if(m_covering || m_autoCoverRequested)
		{
			m_autoCoverRequested = false;
			
			float fadeDuration = GetCoverAnimationFadeDuration((State)a_prevState);
			StartCover(fadeDuration);
		}
		else
		{
			float fadeDuration = GetStandAnimationFadeDuration((State)a_prevState);
			StartAim(fadeDuration);
		}
	}
	
	private void PreUpdateStateStay()
	{
		// Stayに移行する間に戦闘態勢が無効になった場合は、直ちにステートを変更する
		if(!IsInCombat())
		{
			// Order of priority: non-combat Idle, charge, skill, attack, move, reload, weapon
			// change, and last the in-place stand or cover toggle.
			ChangeState(State.Idle);
			return;
		}
		
		// 溜め攻撃
		if(m_actionRequest == ActionRequest.Charge)
		{
			ChangeState(State.Charge);
			return;
		}
	
		// スキル発動
		if(AcceptSkillRequest())
		{
			return;
		}
	
		// 射撃要求
		if(AcceptAttackRequest())
		{
			return;
		}
		
		// 移動要求
		if(AcceptMoveRequest())
		{
			return;
		}
		
		// リロード要求
		if(AcceptReloadRequest())
		{
			return;
		}
		
		// 武器変更要求
		if(AcceptWeaponChangeRequest())
		{
			return;
		}
		
		// Standing up or crouching happens inside Stay, with its sound, and does not change the
		// state.
		if(m_covering)
		{
			if(m_actionRequest == ActionRequest.Stand)
			{
				StartAim(StandAimationDuration);
				BCR_TPS_Audio.Instance.Play(m_standupAudioId, m_transform);
			}
		}
		else
		{
			if(m_actionRequest == ActionRequest.Cover)
			{
				StartCover(CoverAnimationDuration);
				BCR_TPS_Audio.Instance.Play(m_crouchAudioId, m_transform);
			}
		}
	}
	
	private void UpdateStateStay()
	{
		// Aim IK applies only while standing. A crouched soldier lets the weight fall.
		m_aimIKEnable = !m_covering;
	}
	
	private bool EndStateStay(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		return true;
	}

	private float GetCoverAnimationFadeDuration(State a_prevState)
	{
		// The full fade applies after most states. Reload and WeaponChange use the shorter fade,
		// and unlisted states such as None switch at once.
		switch(a_prevState)
		{
		case State.Stay:
		case State.Move:
		case State.TurnBack:
		case State.Attack:
		case State.Skill:
		case State.Damage:
		case State.Revive:
		case State.Charge:
			return CoverAnimationDuration;
		case State.Reload:
		case State.WeaponChange:
			return MoveAimAnimationFadeDuration;
		}
		
		return 0.0f;
	}

	private float GetStandAnimationFadeDuration(State a_prevState)
	{
		switch(a_prevState)
		{
		case State.Stay:
		case State.Move:
		case State.TurnBack:
		case State.Attack:
		case State.Skill:
		case State.Damage:
		case State.Revive:
		case State.Charge:
			return StandAimationDuration;
		case State.Reload:
		case State.WeaponChange:
			return MoveAimAnimationFadeDuration;
		}
		
		return 0.0f;
	}
	
	private void StartCover(float a_duration)
	{
		// Entering cover from standing opens the short immunity window.
		if(!m_covering)
		{
			StartGunshotDamageDiable();
		}
		m_covering = true;
		m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Crouch, a_duration);
	}
	
	private void StartAim(float a_duration)
	{
		// Leaves cover and plays the aim pose with the given fade.
		m_covering = false;
		m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Aim, a_duration);
	}

	//
	// State_TurnBack
	//

	private void StartStateTurnBack(int a_prevState)
	{
		// Slows to 5% of the current speed over 0.25 seconds (4 becomes 0.2) while the turn clip
		// plays.
		ChangeMoveSpeed(m_moveSpeed.value * 0.05f, 0.25f, BCR_TPS_Interpolation.Type.EaseIn2);
		m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.TurnBack);
		
		BCR_TPS_Audio.Instance.Play(m_turnBackAudioId, m_transform);
	}
	
	private void PreUpdateStateTurnBack()
	{
		// スキル発動
		if(AcceptSkillRequest())
		{
			return;
		}
	}
	
	private void UpdateStateTurnBack()
	{
		UpdateMove();
		// Ends when the slowdown finishes or the path stops. StartStateMove then reverses
		// direction.
		if(!IsMoveSpeedChanging() || !m_pathPlayer.IsMoving())
		{
			EndState(GetMoveState());
		}
	}

	private bool EndStateTurnBack(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		// An interrupted turn restores normal speed.
		if(!a_stateCompleted)
		{
			if(a_priority < 0)
			{
				return false;
			}
			
			ResetMoveSpeed();
		}
		
		return true;
	}

	//
	// State_Walk
	//
	
	private void StartStateWalk(int a_prevState)
	{
		// Walks along the requested path, or resumes a paused one. Cover is given up and marked
		// for return.
		m_animation.PlayAnimation(BCR_TPS_SoldierAnimationId.Walk, 0.2f);
		
		// 停止中はこのステートに遷移しないので、移動中の場合の処理のみ考慮されている
		if(!m_pathPlayer.IsMoving())
		{
			m_pathPlayer.Move(m_moveRequest_direction);
		}
		else if( m_pathPlayer.IsPause() )
		{
			m_pathPlayer.Pause( false );
		}
		
		
		if(m_covering)
		{
			m_autoCoverRequested = true;
		}
		m_covering = false;
	}
	
	private void PreUpdateStateWalk()
	{
		// 戦闘態勢の状態が変わったら状態を変更する
		if(IsInCombat())
		{
			// Combat switches Walk to Move.
			ChangeState(State.Move);
		}
	}
	
	private void UpdateStateWalk()
	{
		// 移動
		UpdateMove();
		
		// 移動が終わった
		if(!m_pathPlayer.IsMoving())
		{
			// The end of the path goes to Idle directly, not through GetStayState.
			EndState(State.Idle);
		}
	}

	private bool EndStateWalk(int a_nextState, bool a_stateCompleted, int a_priority)
	{
		if(!a_stateCompleted && a_priority < 0)
		{
			return false;
		}
		
		return true;
	}
	
	//
	// State_WeaponChange
	//

	private void StartStateWeaponChange(int a_prevStateId)
	{
		// Posture is reset, so the table lookups in the update handlers wait until
		// StartWeaponChange sets it.
		m_weaponChangeState = WeaponChangePosture.None;
		
		// With no weapons, the soldier returns to the previous state.
		if(m_weaponList == null || m_weaponList.Count == 0)
		{
			EndState((State)a_prevStateId);
			return;
		}
		
		m_weaponChanged = false;
		
		// 以前の武器を隠す
		BCR_TPS_SoldierWeapon equipWeapon = _GetEquipWeapon();
		// Hides the current weapon at once. The new one is attached when the OnChangeWeapon
		// animation event fires, or by EndStateWeaponChange.
		equipWeapon.transform.parent = m_weaponHangerHide;
		
		// 次の武器を装備する
		m_equipWeaponIndex = m_nextWeaponIndex;
		// The upper-body subset follows the new weapon right away.
		ChangeWeaponHoldType();
		
		// 武器変更置換
		Posture posture = GetPosture((State)a_prevStateId);
		// Moving or paused travel changes weapons while moving. Cover or a pending auto-cover
		// request changes crouched; otherwise standing.
		if(posture == Posture.Move || posture == Posture.MovePause)
		{
			// 移動中の場合は一時停止を解除し、移動しながら武器を変更する
			m_pathPlayer.Pause(false);
			
			StartWeaponChange(WeaponChangePosture.Move);
		}
		else
		if(posture == Posture.Cover || m_autoCoverRequested)
		{
			StartWeaponChange(WeaponChangePosture.Cover);
		}
		else
		{
			StartWeaponChange(WeaponChangePosture.Stand);
		}
		
		BCR_TPS_Audio.Instance.Play(m_weaponChangeAudioId, m_transform);
		
		m_controller.OnWeaponChange();
	}
	
	private void PreUpdateStateWeaponChange()
	{
		if(AcceptSkillRequest())
		{
			return;
		}
		
		if(AcceptAttackRequest())
		{
			return;
		}
		
		if(AcceptReloadRequest())
		{
			return;
		}
		
		if(AcceptWeaponChangeRequest())
		{
			return;
		}
		
		// 遷移間にからませなければいけない処理
		if(HasNextState())
		{
			// While a change is already queued, only Move is handled, and a Cover or Stand request
			// sets m_covering to true. Otherwise the posture handlers may switch posture
			// mid-change.
			if(AcceptMoveRequest())
			{
				return;
			}
			
			if(m_actionRequest == ActionRequest.Cover)
			{
				m_covering = true;
			}
			else
			if(m_actionRequest == ActionRequest.Stand)
			{
				m_covering = true;
			}
		}
		// 同一ステートでの切り替えで始めて通過していい
		else
		{
			switch(m_weaponChangeState)
			{
			case WeaponChangePosture.Cover:
				PreUpdateStateWeaponChange_Cover();
				break;
			case WeaponChangePosture.Stand:
				PreUpdateStateWeaponChange_Stand();
				break;
			case WeaponChangePosture.Move:
				PreUpdateStateWeaponChange_Move();
				break;
			}
		}
	}
	
	private void UpdateStateWeaponChange()
	{
		switch(m_weaponChangeState)
		{
		case WeaponChangePosture.Cover:
			UpdateStateWeaponChange_Cover();
			break;
		case WeaponChangePosture.Stand:
			UpdateStateWeaponChange_Stand();
			break;
		case WeaponChangePosture.Move:
			UpdateStateWeaponChange_Move();
			break;
		}
	}
	
	private bool EndStateWeaponChange(int a_nextStateId, bool a_stateCompleted, int a_priority)
	{
		// Move may interrupt a weapon change even when another state would be refused.
		if(!a_stateCompleted && a_priority < 0 && a_nextStateId != (int)State.Move)
		{
			return false;
		}
		
		// 使用武器が変更されていない場合は、変更する
		if(!m_weaponChanged)
		{
			// Attaches the weapons without animation if the event did not fire during the state.
			OnWeaponChange(false);
		}
		
		return true;
	}
	
	// WeaponChange：遮蔽中
	private void PreUpdateStateWeaponChange_Cover()
	{
		m_moveAccepting = true;
		
		switch(m_actionRequest)
		{
		case ActionRequest.Stand:
			ChangeWeaponChange(WeaponChangePosture.Stand);
			break;
		case ActionRequest.Move:
			ChangeWeaponChange(WeaponChangePosture.Move);
			break;
		}
	}

	private void UpdateStateWeaponChange_Cover()
	{
		// 武器変更モーション
		if(m_animation.IsEndUpper(WeaponChangeAnimationTypeTable[(int)m_weaponChangeState], MoveAimAnimationFadeDuration))
		{
			// Ends when the upper-body change clip is within the short fade of its end.
			EndState(GetStayState());
			return;
		}
	}
	
	// WeaponChange：立ち上がって射撃態勢
	private void PreUpdateStateWeaponChange_Stand()
	{
		m_moveAccepting = true;
		
		switch(m_actionRequest)
		{
		case ActionRequest.Cover:
			ChangeWeaponChange(WeaponChangePosture.Cover);
			break;
		case ActionRequest.Move:
			ChangeWeaponChange(WeaponChangePosture.Move);
			break;
		}
	}
	
	private void UpdateStateWeaponChange_Stand()
	{
		// 武器変更モーション
		if(m_animation.IsEndUpper(WeaponChangeAnimationTypeTable[(int)m_weaponChangeState], MoveAimAnimationFadeDuration))
		{
			EndState(GetStayState());
			return;
		}
	}
	
	// WeaponChange：移動中
	private void PreUpdateStateWeaponChange_Move()
	{
		// Only a reverse-direction request is handled while changing weapons on the move.
		AcceptMoveRequestForMoving();
	}
	
	private void UpdateStateWeaponChange_Move()
	{
		// 武器変更モーション
		if(m_animation.IsEndUpper(WeaponChangeAnimationTypeTable[(int)m_weaponChangeState], MoveAimAnimationFadeDuration))
		{
			// Ends when the change clip finishes. Otherwise the soldier travels, and when travel
			// stops it crouches or stands depending on auto-cover.
			EndState(GetMoveState());
			return;
		}
		
		// 移動中は武器変更しながら移動する
		UpdateMove();
		
		// 移動停止エリアに入っていたら遮蔽もしくは立ち上がる
		if(!m_pathPlayer.IsMoving())
		{
			// Unlike the reload path, this keeps the auto-cover request for the following Stay.
			if(m_autoCoverRequested)
			{
				ChangeWeaponChange(WeaponChangePosture.Cover);
			}
			else
			{
				ChangeWeaponChange(WeaponChangePosture.Stand);
			}
		}
	}
	
	private void StartWeaponChange(WeaponChangePosture a_posture)
	{
		BCR_TPS_Weapon weapon = GetEquipWeapon();
		// The clip speed comes from the weapon, and is 1 without one.
		float changeSpeed	 = (weapon != null ? weapon.GetChangeSpeed() : 1.0f);
		
		m_animation.PlayAnimation(WeaponChangeAnimationTypeTable[(int)a_posture], 0.0f, changeSpeed, 0.2f);
		SetWeaponChangePosture(a_posture);
	}
	
	private void ChangeWeaponChange(WeaponChangePosture a_posture)
	{
		// Same posture means nothing to do. Otherwise the change clip cross-fades between the
		// posture variants.
		if(m_weaponChangeState == a_posture)
		{
			return;
		}
		
		m_animation.CrossFadeAnimation(WeaponChangeAnimationTypeTable[(int)m_weaponChangeState], WeaponChangeAnimationTypeTable[(int)a_posture], 0.2f);
		SetWeaponChangePosture(a_posture);
	}
	
	private void SetWeaponChangePosture(WeaponChangePosture a_posture)
	{
		switch(a_posture)
		{
		case WeaponChangePosture.Cover:
			// Crossing into cover opens the short immunity window. Move starts travel if the path
			// is idle.
			if (!m_covering)
			{
				StartGunshotDamageDiable();
				m_covering = true;
			}
			break;
		case WeaponChangePosture.Stand:
			m_covering = false;
			break;
		case WeaponChangePosture.Move:
			m_covering = false;
			if(!IsMoving())
			{
				StartMove();
			}
			break;
		}
		m_weaponChangeState = a_posture;
	}

	private void ChangeWeaponHoldType()
	{
		// Picks the upper-body clip set that matches the equipped weapon's hold type.
		BCR_TPS_SoldierWeapon equipWeapon = _GetEquipWeapon();
		BCR_TPS_WeaponHoldType weaponHoldType = equipWeapon.GetWeaponHoldType();
		m_animation.SetUpperSubset(weaponHoldType);
	}
	
	// 使用武器を更新する
	// off naming_convention a_animationEnabled
	private void OnWeaponChange(bool a_animationEnabled)
	{
		// Re-hangs every weapon starting from the equipped slot. The first goes to the hand; the
		// others go to a free back or waist hanger, or else to the hidden one. Physics is switched
		// off for all of them.
		m_weaponChanged = true;
		
		// 全ての武器を所持しなおさせる
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			m_weaponList[i].Detach();
		}
		
		// 武器をセットする
		for(int i = 0; i < m_weaponList.Count; i++)
		{
			// Rotates through the list from the equipped slot: with 3 weapons and slot 1 equipped,
			// the order is 1, 2, 0.
			int weaponIndex = ((m_equipWeaponIndex + i) % m_weaponList.Count);
			BCR_TPS_SoldierWeapon weapon = m_weaponList[weaponIndex];
			
			// 先頭にある武器を、使用武器にする
			if(i == 0)
			{
				weapon.Attach(m_weaponLocator);
				
				if(a_animationEnabled)
				{
					weapon.ChangeEquipForm();
				}
				else
				{
					weapon.SetEquipForm();
				}
			}
			else
			{
				// Each sheathing hanger takes only one weapon. A second weapon of the same kind
				// falls back to the hidden hanger.
				Transform dstParent = m_weaponHangerHide;
				if(weapon.IsHangerBack())
				{
					if(m_weaponHangerBack.childCount == 0)
					{
						dstParent = m_weaponHangerBack;
					}
				}
				else
				if(weapon.IsHangerWaist())
				{
					if(m_weaponHangerWaist.childCount == 0)
					{
						dstParent = m_weaponHangerWaist;
					}
				}
				
				weapon.AttachShoulderLocator(dstParent);
				weapon.SetShoulderForm();
			}
			
			// Clears the physics that DropWeapon may have enabled, so a re-hung weapon stays in
			// place.
			weapon.DisablePhysics();
		}
	}
	
	//武器入れ替えアニメーション再生時実行するメソッド
	private void OnChangeWeapon()
	{
		// Animation event in the weapon change clip, which attaches the weapons with the equip
		// animation.
		OnWeaponChange(true);
	}
}
