/*
 * Turns a single finger's touch input into actions for one controlled actor, and keeps the battle
 * HUD in step with that actor. Each frame the actor-controller hooks run in order. OnPreUpdate
 * reads touch 0 through a TouchState machine that yields at most one InputRequest, updates the
 * sight or scope aim, and then sends the request to the actor. OnUpdate refreshes the reload
 * panel, ammo counters, burst gauge, throwing guide and network sender. OnPostUpdate gates buttons
 * and drives the scope camera. Aim state is shared between the input handlers and the aim
 * updaters, and nested SetEnable(false) calls can suspend control.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX.Network;
using BCR.Network.Task;
using BCR.Network;

public class BCR_TPS_PlayerController : MonoBehaviour, BCR_TPS_ActorController
{
	/// <summary>
	/// Row of BulletIconInfoList: the magazine UI model to show, and the UV frame passed to that
	/// model's SetUVFrame.
	/// </summary>
	private class BulletIconInfo
	{
		public BCR_TPS_PlayerController.BulletIconModelType modelType;
		public int frame;

		public BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType a_modelType, int a_frame)
		{
			this.modelType = a_modelType;
			this.frame = a_frame;
		}
	}

	/// <summary>
	/// Auto follows the lock-on target. SemiAuto offsets the sight or scope from a saved start
	/// point by the shoot-stick drag, and falls back to Auto once neither dragging nor attacking.
	/// Manual places the sight from a long press and clears lock-on.
	/// </summary>
	private enum AimMode
	{
		Auto,
		SemiAuto,
		Manual
	}

	/// <summary>
	/// Cast to int to index m_bulletMagazineUIList, so the first three values must match that
	/// array's element order.
	/// </summary>
	private enum BulletIconModelType
	{
		Small,
		Grenade,
		RocketLauncher,
		Max
	}

	/// <summary>
	/// UpdateInput produces one of these per frame, and OnPreUpdate may replace it with
	/// WeaponChange or Reload before dispatching it.
	/// </summary>
	private enum InputRequest
	{
		None,
		Cover,
		Stand,
		MoveLeft,
		MoveRight,
		Attack,
		AttackEnd,
		AttackCancel,
		Reload,
		Burst,
		ItemLeft,
		ItemCenter,
		ItemRight,
		WeaponChange
	}

	/// <summary>
	/// Cast to int to index m_itemButtonList, so Left, Center and Right map to elements 0, 1 and 2.
	/// </summary>
	private enum ItemSlot
	{
		Left,
		Center,
		Right
	}

	/// <summary>
	/// State of touch 0 across frames. Acception waits for a press and picks a hold state from the
	/// collider hit. Each hold state resolves on release. End ignores the rest of the touch until
	/// the finger lifts.
	/// </summary>
	private enum TouchState
	{
		Acception,
		GameHold,
		ShootStickHold,
		ShootStickDrag,
		WeaponPanelHold,
		ReloadPanelHold,
		AutoAimButtonHold,
		BurstButtonHold,
		ItemButtonLeftHold,
		ItemButtonCenterHold,
		ItemButtonRightHold,
		RescueButtonLeftHold,
		RescueButtonCenterHold,
		RescueButtonRightHold,
		End
	}

	[SerializeField]
	private BCR_TPS_UI m_ui;
	[SerializeField]
	private BCR_TPS_UISight m_sight;
	[SerializeField]
	private Collider m_sightCollider;
	[SerializeField]
	private GameObject m_scope;
	[SerializeField]
	private Animation m_scopeAnimation;
	/// <summary>
	/// Seconds the scope stays up after each shot. OnAttack pushes m_scopeEndTime forward by this
	/// amount.
	/// </summary>
	[SerializeField]
	private float m_scopeEndDelay = 1f;
	/// <summary>
	/// World-unit scale for the drag rate while scoped. A full drag rate of 1 moves the aim point
	/// 7.5 units from the saved scope start point.
	/// </summary>
	[SerializeField]
	private float m_scopeAimAdjustRange = 7.5f;
	[SerializeField]
	private BCR_TPS_UIBulletMagazine[] m_bulletMagazineUIList;
	[SerializeField]
	private Transform m_shootBlock;
	[SerializeField]
	private GameObject m_shootStick;
	[SerializeField]
	private Collider m_shootStickCollider;
	[SerializeField]
	private Transform m_weaponBlock;
	[SerializeField]
	private GameObject m_equipWeaponPanel;
	[SerializeField]
	private Collider m_equipWeaponPanelCollider;
	[SerializeField]
	private Animation[] m_weaponChangeAnimationList;
	[SerializeField]
	private OBMEREX_UVFrameAnimation[] m_weaponTabList;
	[SerializeField]
	private BCR_TPS_UIReloadPanel m_reloadPanel;
	[SerializeField]
	private BCR_TPS_UIDigitArray m_bulletRemainNumUI;
	[SerializeField]
	private BCR_TPS_UIDigitArray m_bulletLoadNumUI;
	[SerializeField]
	private OBMEREX_UVFrameAnimation m_autoAimButton;
	[SerializeField]
	private BCR_TPS_UILife m_lifeGauge;
	[SerializeField]
	private BCR_TPS_UIBurstButton m_burstButton;
	[SerializeField]
	private BCR_TPS_UIDeadEnd m_deadEnd;

	/// <summary>
	/// Sensitivity floor. GetShootingStickDragExchangeRange lerps from 1 down to this, so at top
	/// sensitivity a quarter of the screen width already gives a full drag rate.
	/// </summary>
	private const float m_shootingStickDragRangeMin = 0.25f;
	private const float m_shootingStickDragRangeMax = 1f;

	/// <summary>
	/// Indexed by (int)BCR_TPS_WeaponCartridgeIconType in SetEquipWeaponInfo, so entry order must
	/// follow that enum's values.
	/// </summary>
	private static readonly BCR_TPS_PlayerController.BulletIconInfo[] BulletIconInfoList = new BCR_TPS_PlayerController.BulletIconInfo[]
	{
		new BCR_TPS_PlayerController.BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType.Small, -1),
		new BCR_TPS_PlayerController.BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType.Small, 0),
		new BCR_TPS_PlayerController.BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType.Grenade, 0),
		new BCR_TPS_PlayerController.BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType.RocketLauncher, 0),
		new BCR_TPS_PlayerController.BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType.Small, 1),
		new BCR_TPS_PlayerController.BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType.Small, 4),
		new BCR_TPS_PlayerController.BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType.Small, 3),
		new BCR_TPS_PlayerController.BulletIconInfo(BCR_TPS_PlayerController.BulletIconModelType.Small, 2)
	};

	private BCR_TPS_PlayerCameraController m_playerCameraController;
	private BCR_TPS_ThrowingGuide m_throwingGuide;
	private BCR_TPS_Manager m_manager;
	private BCR_TPS_Actor m_controlTarget;
	/// <summary>
	/// Screen-pixel origin of the current shoot-stick drag. Drag rate = (touch − origin) / screen
	/// width / exchange range.
	/// </summary>
	private Vector2 m_shootStickDragStartPosition = Vector2.zero;
	/// <summary>
	/// Clamped to [-1, 1] per axis in UpdateInput_ShootStickDrag. It tilts the stick model and
	/// offsets the sight or scope aim.
	/// </summary>
	private Vector2 m_shootStickDragRate = Vector2.zero;
	private BCR_TPS_PlayerController.TouchState m_touchState;
	/// <summary>
	/// UI-space point that SemiAuto and Manual aim offset from. It is set when those modes start.
	/// </summary>
	private Vector2 m_sightAdjustStartPosition = Vector2.zero;
	/// <summary>
	/// Real time when the touch left Acception. UpdateInput_ManualAim needs 0.5 s since then before
	/// manual aim starts.
	/// </summary>
	private float m_touchStartTime;
	private BCR_TPS_PlayerController.AimMode m_aimMode;
	/// <summary>
	/// Aim point saved for scope aiming, kept in the actor's parent-local space when the actor has
	/// a parent so it moves with that parent.
	/// </summary>
	private Vector3 m_scopeStartAt = Vector3.zero;
	/// <summary>
	/// Look rotation captured when the scope camera mode starts. It turns the 2D drag rate into a
	/// world offset, and is reset to identity when scope mode ends.
	/// </summary>
	private Quaternion m_scopeAimAdjustRotation = Quaternion.identity;
	private float m_scopeEndTime;
	private BCR_TPS_PlayerController.BulletIconModelType m_bulletIconModelType;
	/// <summary>
	/// Nesting counter for SetEnable. Control counts as enabled only while this is zero.
	/// </summary>
	private int m_controlDisableCount;
	private bool m_moveEnabled = true;
	private bool m_attackEnabled = true;
	private bool m_aimEnabled = true;
	private bool m_reloadEnabled = true;
	private bool m_autoReloadEnabled = true;
	/// <summary>
	/// Lets IsReloadEnable pass even when the equipped weapon's own CanReload is false.
	/// </summary>
	private bool m_ineffectiveReloadEnable;
	private bool m_weaponChangeEnabled = true;
	private bool m_burstEnabled = true;
	private bool m_itemEnabled = true;
	private int m_burstInvokeCount;
	/// <summary>
	/// When true, ShootStickHold switches to drag at once, without the 3% movement threshold.
	/// </summary>
	private bool m_isSightHold;
	private BCR_TPS_UIItemButton[] m_itemButtonList;
	/// <summary>
	/// Weapon index the HUD shows. When it differs from the actor's index, OnPreUpdate sends
	/// WeaponChange with it.
	/// </summary>
	private int m_equipWeaponIndex;
	/// <summary>
	/// Created in Awake only in multiplayer mode; OnUpdate skips sending while it is null.
	/// </summary>
	private BCR_TPS_NetworkUserInfoSender m_userInfoSender;
	private BCR_TPS_PlayerActionLogger m_actionLogger;

	/// <summary>
	/// Binds the actor to the HUD. Weapon tabs with index below the actor's weapon count are shown
	/// and the rest hidden; for example, 2 weapons and 3 tabs hides tab 2. The HUD weapon index is
	/// then synced from the actor.
	/// </summary>
	void BCR_TPS_ActorController.OnAttach(BCR_TPS_Actor a_target)
	{
		this.m_controlTarget = a_target;
		this.m_lifeGauge.SetTarget(this.m_controlTarget);
		this.m_sight.SetActive(true);
		this.m_sight.SetOwner(this.m_controlTarget);
		this.m_scope.SetActive(false);
		this.m_throwingGuide.SetActive(false);
		int weaponNum = this.m_controlTarget.GetWeaponNum();
		for (int i = 0; i < this.m_weaponTabList.Length; i++)
		{
			this.m_weaponTabList[i].gameObject.SetActive(i < weaponNum);
		}
		this.SetEquipWeapon(this.m_controlTarget.GetEquipWeaponIndex());
		this.m_actionLogger.SetTarget(a_target);
	}

	/// <summary>
	/// Clears the binding only when the detached actor is the current one, so detaching some other
	/// actor leaves control as it is.
	/// </summary>
	void BCR_TPS_ActorController.OnDetach(BCR_TPS_Actor a_target)
	{
		if (this.m_controlTarget == a_target)
		{
			this.m_controlTarget = null;
			this.m_actionLogger.SetTarget(null);
		}
	}

	/// <summary>
	/// Centres the sight and points the actor's aim at whatever the ray through the centre hits. On
	/// a miss, the actor's aim position is left unchanged.
	/// </summary>
	void BCR_TPS_ActorController.OnActivate()
	{
		Vector3 position = this.CalcDefaultSightPosition();
		this.m_sight.SetPosition(position);
		RaycastHit raycastHit;
		if (this.SightToAimPoint(position, out raycastHit))
		{
			this.m_controlTarget.SetAimPosition(raycastHit.point);
		}
	}
	void BCR_TPS_ActorController.OnDeactivate()
	{
	}
	/// <summary>
	/// Does nothing while control is suspended or the actor is dead. Otherwise touch is read before
	/// aim is updated, so aim-mode and drag changes from this frame's touch take effect in the same
	/// frame.
	/// </summary>
	void BCR_TPS_ActorController.OnPreUpdate()
	{
		if (!this.IsEnable())
		{
			return;
		}
		if (this.m_controlTarget.IsDead())
		{
			return;
		}
		// Rescue buttons accept input only while the actor is staying.
		this.m_ui.SetRescueButtonInputEnable(this.m_controlTarget.IsStaying());
		BCR_TPS_PlayerController.InputRequest inputRequest = this.UpdateInput();
		this.UpdateAim();
		// A mismatch between the HUD index and the actor's index, caused by releasing on the
		// weapon panel, overrides any touch request this frame. It is re-sent each frame until the
		// actor reports the new index.
		if (this.m_equipWeaponIndex != this.m_controlTarget.GetEquipWeaponIndex())
		{
			inputRequest = BCR_TPS_PlayerController.InputRequest.WeaponChange;
		}
		else if (this.m_autoReloadEnabled)
		{
			// Auto reload only replaces None or Attack. Moving, cover, burst, item and other
			// requests from this frame are never overridden by it.
			if (inputRequest == BCR_TPS_PlayerController.InputRequest.None || inputRequest == BCR_TPS_PlayerController.InputRequest.Attack)
			{
				if (this.m_controlTarget.MustReload() && this.m_controlTarget.IsStaying())
				{
					inputRequest = BCR_TPS_PlayerController.InputRequest.Reload;
					this.m_actionLogger.OnAutoReload();
				}
			}
		}
		switch (inputRequest)
		{
		case BCR_TPS_PlayerController.InputRequest.Cover:
			this.m_controlTarget.Cover();
			break;
		case BCR_TPS_PlayerController.InputRequest.Stand:
			this.m_controlTarget.Stand();
			break;
		case BCR_TPS_PlayerController.InputRequest.MoveLeft:
			this.m_controlTarget.Move(BCR_TPS_Direction.Left);
			if (this.IsDeadEed(BCR_TPS_Direction.Left))
			{
				this.m_deadEnd.Left();
			}
			break;
		case BCR_TPS_PlayerController.InputRequest.MoveRight:
			this.m_controlTarget.Move(BCR_TPS_Direction.Right);
			if (this.IsDeadEed(BCR_TPS_Direction.Right))
			{
				this.m_deadEnd.Right();
			}
			break;
		case BCR_TPS_PlayerController.InputRequest.Reload:
			this.m_controlTarget.Reload();
			break;
		// For weapons that do not shoot on hold, pressing only aims and the shot fires on
		// AttackEnd. Hold-to-shoot weapons, or a null weapon, call Attack every frame the stick is
		// held.
		case BCR_TPS_PlayerController.InputRequest.Attack:
		{
			BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
			if (equipWeapon != null && !equipWeapon.IsShootOnButtonHold())
			{
				this.m_controlTarget.Aim();
			}
			else
			{
				this.m_controlTarget.Attack();
			}
			break;
		}
		case BCR_TPS_PlayerController.InputRequest.AttackEnd:
		{
			// On release, only non-hold weapons fire. Hold weapons simply stop receiving Attack.
			BCR_TPS_Weapon equipWeapon2 = this.m_controlTarget.GetEquipWeapon();
			if (equipWeapon2 != null && !equipWeapon2.IsShootOnButtonHold())
			{
				this.m_controlTarget.Attack();
			}
			break;
		}
		case BCR_TPS_PlayerController.InputRequest.AttackCancel:
			this.m_controlTarget.CnacelAttack();
			break;
		case BCR_TPS_PlayerController.InputRequest.Burst:
			this.m_controlTarget.InvokeBurst();
			break;
		case BCR_TPS_PlayerController.InputRequest.ItemLeft:
			this.UseItem(BCR_TPS_PlayerController.ItemSlot.Left);
			break;
		case BCR_TPS_PlayerController.InputRequest.ItemCenter:
			this.UseItem(BCR_TPS_PlayerController.ItemSlot.Center);
			break;
		case BCR_TPS_PlayerController.InputRequest.ItemRight:
			this.UseItem(BCR_TPS_PlayerController.ItemSlot.Right);
			break;
		case BCR_TPS_PlayerController.InputRequest.WeaponChange:
			this.m_controlTarget.ChangeWeapon(this.m_equipWeaponIndex);
			break;
		}
	}

	/// <summary>
	/// Runs without the IsEnable check, so the HUD keeps refreshing while control is suspended.
	/// </summary>
	void BCR_TPS_ActorController.OnUpdate()
	{
		// The reload panel closes during a reload or burst and reopens once both end. The IsClose
		// checks keep Open and Close from being called again every frame.
		if (this.m_controlTarget.IsReloading() || this.m_controlTarget.IsBurstInvoking())
		{
			if (!this.m_reloadPanel.IsClose())
			{
				this.m_reloadPanel.Close();
			}
		}
		else if (this.m_reloadPanel.IsClose())
		{
			this.m_reloadPanel.Open();
		}
		this.UpdateEquipWeaponInfo();
		this.m_burstButton.ChangeBurstPointRate(this.m_controlTarget.GetBurstPointRate());
		if (this.IsScopeEnable() && this.IsScopeEnd())
		{
			this.EndScopeAim();
		}
		Vector3 zero;
		Vector3 offset;
		float power;
		// Guide parameters are updated only while the guide is shown and the actor can compute
		// them; otherwise the last values stay.
		if (this.m_throwingGuide.IsActive() && this.m_controlTarget.CalcThrowingParameter(out zero, out offset, out power))
		{
			this.m_throwingGuide.SetParameter(zero, offset, power);
		}
		if (this.m_userInfoSender != null)
		{
			this.m_userInfoSender.Send(this.m_controlTarget);
		}
		this.m_actionLogger.Update();
	}

	void BCR_TPS_ActorController.OnPostUpdate()
	{
		// Burst and item buttons are enabled only while control is on and movement is allowed.
		// Each item button also needs IsItemEffective to pass.
		bool enabled = this.IsEnable() && this.m_moveEnabled == true;
		this.m_burstButton.SetEnable(enabled);
		for (int i = 0; i < this.m_itemButtonList.Length; i++)
		{
			bool flag = this.IsItemEffective(this.m_itemButtonList[i]);
			this.m_itemButtonList[i].SetEnable(enabled && flag);
		}
		this.UpdateScopeCamera();
		this.UpdateZonePoint();
	}

	void BCR_TPS_ActorController.OnMoveStart()
	{
		this.StartAutoAimMode();
	}
	void BCR_TPS_ActorController.OnMoveEnd()
	{
	}
	/// <summary>
	/// Scoped weapons enter scope aim. Other weapons show the throwing guide only if they are
	/// throwing weapons, and hide it otherwise.
	/// </summary>
	void BCR_TPS_ActorController.OnAttackStart()
	{
		BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
		if (equipWeapon != null)
		{
			if (equipWeapon.HasScope())
			{
				this.StartScopeAim();
			}
			else
			{
				this.m_throwingGuide.SetActive(equipWeapon.IsThrowing());
			}
		}
		this.m_actionLogger.OnAttackStart();
	}

	void BCR_TPS_ActorController.OnAttack()
	{
		if (this.m_throwingGuide.IsActive())
		{
			this.m_throwingGuide.SetActive(false);
		}
		// Each shot pushes the scope end forward. For example, a shot at t=10 with a delay of 1
		// keeps the scope until at least t=11, as IsScopeEnd checks.
		if (this.IsScopeEnable())
		{
			this.m_scopeEndTime = BCR_TPS_Time.GetTime() + this.m_scopeEndDelay;
		}
		BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
		// Firing without a suppressor ends sneaking for the whole manager.
		if (equipWeapon == null || !equipWeapon.HasSuppressor())
		{
			this.m_manager.SetSneaking(false);
		}
		List<BCR_TPS_Ammo> lastShootAmmoList = equipWeapon.GetLastShootAmmoList();
		// One dispersion mark is placed on the sight for each ammo fired in the last shot.
		for (int i = 0; i < lastShootAmmoList.Count; i++)
		{
			Vector2 dispersionAngle = lastShootAmmoList[i].GetDispersionAngle();
			this.m_sight.MarkDispersionGuide(dispersionAngle);
		}
		this.m_actionLogger.OnAttack();
	}
	void BCR_TPS_ActorController.OnAttackHit(BCR_TPS_Object a_hitObject, int a_traceId)
	{
		this.m_actionLogger.OnAttackHit(a_hitObject, a_traceId);
	}
	void BCR_TPS_ActorController.OnAttackEnd()
	{
		if (this.m_throwingGuide.IsActive())
		{
			this.m_throwingGuide.SetActive(false);
		}
	}
	void BCR_TPS_ActorController.OnWeaponChange()
	{
	}
	/// <summary>
	/// The counter, read by GetBurstInvokeCount, counts burst starts. Camera filter In here is
	/// undone by Out in OnBurstEnd.
	/// </summary>
	void BCR_TPS_ActorController.OnBurstStart()
	{
		this.m_manager.PlayBurstCutIn(this.m_controlTarget);
		this.m_burstInvokeCount++;
		this.m_manager.GetCameraFilter().In();
	}
	void BCR_TPS_ActorController.OnBurstEnd()
	{
		this.m_manager.GetCameraFilter().Out();
	}
	/// <summary>
	/// Consumes the item in the HUD and plays the use sound. When networked outside the tutorial,
	/// it sends a shop item-use request and pauses the game until OnItemUseSuccess resumes it; in
	/// single play the pause menu is also disabled while waiting.
	/// </summary>
	void BCR_TPS_ActorController.OnItemUse(BCR_List_Item a_item)
	{
		this.m_ui.ConsumeItem(a_item.id);
		BCR_TPS_Audio.Instance.PlayItemUse(this.m_manager.GetUserCharacterId(), this.m_controlTarget.GetTransform());
		if (BCR_TPS_Manager.IsNetworkEnable() && !this.m_manager.IsTutorial())
		{
			BCR_NetworkInterface.RequestShopItemUse(a_item.id, new OBMEREX.Network.Task.TaskBase.CallbackComplete(this.OnItemUseSuccess), null, true);
			if (!this.m_manager.IsMultiPlayMode())
			{
				this.m_manager.SetPauseMenuEnable(false);
			}
			this.m_manager.PauseGame(true);
		}
	}
	void BCR_TPS_ActorController.OnWarning(Vector3 a_position, float a_radius, float a_duration)
	{
	}
	/// <summary>
	/// Shows the Dying frame once the life rate is at or below 0.2 (see IsDying), and the Damage
	/// frame otherwise.
	/// </summary>
	void BCR_TPS_ActorController.OnDamage(Vector3 a_hitPosition, Vector3 a_damageDirection, bool a_damageReaction)
	{
		this.m_manager.PopupStainEffect();
		this.m_playerCameraController.VibrationCamera(a_damageDirection);
		if (this.IsDying())
		{
			this.m_ui.PlayFrameAnimation(BCR_TPS_UI.FrameAnimation.Dying);
		}
		else
		{
			this.m_ui.PlayFrameAnimation(BCR_TPS_UI.FrameAnimation.Damage);
		}
	}
	/// <summary>
	/// Returns to the Normal frame only when life is above the dying threshold, so a small heal at
	/// low life keeps the Dying frame.
	/// </summary>
	void BCR_TPS_ActorController.OnRecovery()
	{
		if (!this.IsDying())
		{
			this.m_ui.PlayFrameAnimation(BCR_TPS_UI.FrameAnimation.Normal);
		}
	}
	/// <summary>
	/// Death resets aiming to Auto and drops any touch in progress back to Acception.
	/// </summary>
	void BCR_TPS_ActorController.OnDead(Vector3 a_hitPosition, Vector3 a_damageDirection)
	{
		this.m_manager.PopupStainEffect();
		this.m_playerCameraController.VibrationCamera(a_damageDirection);
		this.StartAutoAimMode();
		this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
	}
	bool BCR_TPS_ActorController.IsAutoCovering()
	{
		return true;
	}
	private void Awake()
	{
		Debug.Log(this.m_sightCollider);
		Debug.Log(this.m_shootBlock);
		// Only the Small magazine UI starts active, matching m_bulletIconModelType.
		// SetEquipWeaponInfo relies on this to know which model to deactivate when the type
		// changes.
		this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		this.m_bulletIconModelType = BCR_TPS_PlayerController.BulletIconModelType.Small;
		for (int i = 0; i < this.m_bulletMagazineUIList.Length; i++)
		{
			bool active = i == (int)this.m_bulletIconModelType;
			this.m_bulletMagazineUIList[i].gameObject.SetActive(active);
		}
		// Elements 0, 1 and 2 are read as the Left, Center and Right item slots.
		this.m_itemButtonList = this.m_ui.GetItemButtonList();
		// A saved UI-layout preference mirrors the control layout before the first frame.
		if (BCR_LocalSaveManager.Instance != null && BCR_LocalSaveManager.Instance.IsInGameUiChange())
		{
			this.InverseLayout();
		}
		this.m_actionLogger = new BCR_TPS_PlayerActionLogger();
		this.m_manager = BCR_TPS_Manager.Instance;
		// Without a manager the component disables itself and returns before the multiplayer
		// sender would be created.
		if (this.m_manager == null)
		{
			base.enabled = false;
			return;
		}
		if (this.m_manager.IsMultiPlayMode())
		{
			this.m_userInfoSender = new BCR_TPS_NetworkUserInfoSender();
		}
	}
	/// <summary>
	/// Swaps the weapon block and reload panel positions, then moves the burst and auto-aim buttons
	/// into each other's parents with x mirrored; for example, burst at local x=120 ends at x=-120
	/// under auto-aim's old parent. SetParent(..., false) keeps local values, so the mirrored
	/// position applies in the new parent's space.
	/// </summary>
	private void InverseLayout()
	{
		Vector3 localPosition = this.m_weaponBlock.localPosition;
		this.m_weaponBlock.localPosition = this.m_reloadPanel.transform.localPosition;
		this.m_reloadPanel.transform.localPosition = localPosition;
		this.m_reloadPanel.InversePosition();
		localPosition = this.m_burstButton.transform.localPosition;
		Transform parent = this.m_burstButton.transform.parent;
		this.m_burstButton.transform.SetParent(this.m_autoAimButton.transform.parent, false);
		localPosition.x = -localPosition.x;
		this.m_burstButton.transform.localPosition = localPosition;
		localPosition = this.m_autoAimButton.transform.localPosition;
		this.m_autoAimButton.transform.SetParent(parent, false);
		localPosition.x = -localPosition.x;
		this.m_autoAimButton.transform.localPosition = localPosition;
	}
	/// <summary>
	/// Uses m_manager, which Awake caches, to look up the camera controller and throwing guide.
	/// </summary>
	private void Start()
	{
		this.m_playerCameraController = this.m_manager.GetPlayerCameraController();
		BCR_TPS_System system = this.m_manager.GetSystem();
		this.m_throwingGuide = system.GetThrowingGuide();
	}
	private void Update()
	{
	}
	private void LateUpdate()
	{
	}
	public BCR_TPS_Actor GetTarget()
	{
		return this.m_controlTarget;
	}
	/// <summary>
	/// Disables nest. Two SetEnable(false) calls need two SetEnable(true) calls to restore control,
	/// and extra enables clamp the count at 0. Side effects run only when the enabled state
	/// actually flips.
	/// </summary>
	public void SetEnable(bool a_enabled)
	{
		bool flag = this.IsEnable();
		if (a_enabled)
		{
			this.m_controlDisableCount = Mathf.Max(this.m_controlDisableCount - 1, 0);
		}
		else
		{
			this.m_controlDisableCount++;
		}
		bool flag2 = this.IsEnable();
		if (flag2 != flag)
		{
			this.m_sight.SetActive(this.IsAttackEnable());
			// On suspend: the scope ends, the throwing guide hides, and the touch machine resets
			// so no half-finished gesture resumes later. On resume: the HUD weapon index is
			// resynced from the actor.
			if (!flag2)
			{
				if (this.IsScopeEnable())
				{
					this.EndScopeAim();
				}
				this.m_throwingGuide.SetActive(false);
				this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
			}
			else
			{
				this.SetEquipWeapon(this.m_controlTarget.GetEquipWeaponIndex());
			}
		}
	}
	public bool IsEnable()
	{
		return this.m_controlDisableCount == 0;
	}
	public void SetMoveEnable(bool a_enabled)
	{
		this.m_moveEnabled = a_enabled;
	}
	private bool IsMoveEnable()
	{
		return this.IsEnable() && this.m_moveEnabled;
	}
	public void SetAttackEnable(bool a_enabled)
	{
		// The sight's visibility follows IsAttackEnable at once, not only on the next enable
		// transition.
		this.m_attackEnabled = a_enabled;
		this.m_sight.SetActive(this.IsAttackEnable());
	}
	/// <summary>
	/// False without an actor or weapon, while suspended, or when attacks are off. While movement
	/// is disabled, weapons that cannot shoot while moving are also refused.
	/// </summary>
	private bool IsAttackEnable()
	{
		if (this.m_controlTarget == null)
		{
			return false;
		}
		if (!this.IsEnable())
		{
			return false;
		}
		if (!this.m_attackEnabled)
		{
			return false;
		}
		BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
		if (equipWeapon == null)
		{
			return false;
		}
		if (!this.m_moveEnabled && !equipWeapon.CanMoveShoot())
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Only non-hold weapons can cancel, by dragging into the bottom 2% of the screen height; at
	/// 1080 px tall that is y ≤ 21.6, since touch y grows upward.
	/// </summary>
	private bool IsAttackCancel(Vector2 a_touchPosition)
	{
		BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
		return equipWeapon != null && !equipWeapon.IsShootOnButtonHold() && a_touchPosition.y <= (float)Screen.height * 0.02f;
	}
	public void SetAimEnable(bool a_enabled)
	{
		this.m_aimEnabled = a_enabled;
	}
	public bool IsAimEnabled()
	{
		return this.m_aimEnabled;
	}
	public void SetReloadEnable(bool a_enabled)
	{
		this.m_reloadEnabled = a_enabled;
	}
	/// <summary>
	/// Requires control on and the actor able to reload. The weapon must also allow reloading,
	/// unless m_ineffectiveReloadEnable overrides that. The m_reloadEnabled flag is checked last.
	/// </summary>
	private bool IsReloadEnable()
	{
		if (!this.IsEnable())
		{
			return false;
		}
		if (!this.m_controlTarget.CanReload())
		{
			return false;
		}
		BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
		if (!equipWeapon.CanReload() && !this.m_ineffectiveReloadEnable)
		{
			return false;
		}
		return this.m_reloadEnabled;
	}
	public void SetAutoReloadEnable(bool a_enabled)
	{
		this.m_autoReloadEnabled = a_enabled;
	}
	public void SetIneffectiveReloadEnable(bool a_enabled)
	{
		this.m_ineffectiveReloadEnable = a_enabled;
	}
	public void SetWeaponChangeEnable(bool a_enabled)
	{
		this.m_weaponChangeEnabled = a_enabled;
	}
	private bool IsWeaponChangeEnable()
	{
		return this.IsEnable() && this.m_weaponChangeEnabled;
	}
	public void SetBurstEnable(bool a_enabled)
	{
		this.m_burstEnabled = a_enabled;
	}
	/// <summary>
	/// Burst is blocked while the actor is moving with movement disabled, as well as when the actor
	/// cannot invoke it.
	/// </summary>
	private bool IsBurstEnable()
	{
		if (!this.IsEnable())
		{
			return false;
		}
		if (this.m_controlTarget.IsMoving() && !this.m_moveEnabled)
		{
			return false;
		}
		if (!this.m_controlTarget.CanBurstInvoke())
		{
			return false;
		}
		return this.m_burstEnabled;
	}
	public void SetItemEnable(bool a_enabled)
	{
		this.m_itemEnabled = a_enabled;
	}
	/// <summary>
	/// Same gating as IsBurstEnable, but based on the actor's CanItemUse.
	/// </summary>
	private bool IsItemEnable()
	{
		if (!this.IsEnable())
		{
			return false;
		}
		if (this.m_controlTarget.IsMoving() && !this.m_moveEnabled)
		{
			return false;
		}
		if (!this.m_controlTarget.CanItemUse())
		{
			return false;
		}
		return this.m_itemEnabled;
	}
	/// <summary>
	/// Without a skill the item is ineffective. Recovery items fail at full life (rate ≥ 1). Attack
	/// skills whose target_type is not 3 need a locked-on enemy. Any other skill type passes.
	/// </summary>
	private bool IsItemEffective(BCR_TPS_UIItemButton a_itemButton)
	{
		BCR_List_Skill itemSkill = a_itemButton.GetItemSkill();
		if (itemSkill == null)
		{
			return false;
		}
		BCR_Define_Skill skillType = (BCR_Define_Skill)itemSkill.type;
		if (skillType != BCR_Define_Skill.SKILLTYPE_atk)
		{
			if (skillType == BCR_Define_Skill.SKILLTYPE_recovery)
			{
				if (this.m_controlTarget.GetLifeRate() >= 1f)
				{
					return false;
				}
			}
		}
		else if (itemSkill.target_type != 3)
		{
			BCR_TPS_Object lockOnTarget = this.m_controlTarget.GetLockOnTarget();
			if (lockOnTarget == null || !lockOnTarget.ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// An empty slot triggers a purchase of that item instead of use. A stocked slot is used only
	/// if its effect would apply now.
	/// </summary>
	private void UseItem(BCR_TPS_PlayerController.ItemSlot a_itemSlot)
	{
		BCR_TPS_UIItemButton itemButton = this.m_itemButtonList[(int)a_itemSlot];
		if (itemButton.GetItemCount() > 0)
		{
			if (this.IsItemEffective(itemButton))
			{
				BCR_TPS_Audio.Instance.Play("sys_item_bt");
				this.m_controlTarget.UseItem(itemButton.GetItem());
			}
		}
		else
		{
			this.m_manager.PurchaseItem(itemButton.GetItem().id);
		}
	}
	/// <summary>
	/// When the actor moves with its parent, the parent's movement and paths are checked instead.
	/// True only when not moving and no path exists that way.
	/// </summary>
	private bool IsDeadEed(BCR_TPS_Direction a_direction)
	{
		BCR_TPS_Actor controlTarget = this.m_controlTarget;
		if (controlTarget.IsTransfarMoveToParent())
		{
			controlTarget = controlTarget.GetParent();
		}
		return !controlTarget.IsMoving() && !controlTarget.ExistsPath(a_direction);
	}
	/// <summary>
	/// Life rate of 0.2 or less counts as dying, for the damage and recovery frames.
	/// </summary>
	private bool IsDying()
	{
		return this.m_controlTarget.GetLifeRate() <= 0.2f;
	}
	/// <summary>
	/// The scope eye sits 0.2 units above the weapon's parent. The distance passed is 20% of the
	/// way to the aim point, capped at 90% of the first hit along that line under the camera's
	/// culling mask; for example, aim 50 away gives 10, and a hit at 8 caps it to 7.2.
	/// </summary>
	private void UpdateScopeCamera()
	{
		if (this.IsScopeEnable())
		{
			BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
			Transform parent = equipWeapon.transform.parent;
			Vector3 vector = parent.position + parent.up * 0.2f;
			Vector3 aimPosition = this.m_controlTarget.GetAimPosition();
			Vector3 direction = aimPosition - vector;
			float magnitude = direction.magnitude;
			float num = magnitude * 0.2f;
			Ray ray = new Ray(vector, direction);
			RaycastHit raycastHit;
			Camera camera = this.m_playerCameraController.GetCamera();
			int cullingMask = camera.cullingMask;
			if (Physics.Raycast(ray, out raycastHit, float.MaxValue, cullingMask))
			{
				num = Mathf.Min(num, raycastHit.distance * 0.9f);
			}
			// Entering scope mode captures the look rotation UpdateScopeAim uses for drag offsets,
			// and leaving it resets that rotation.
			if (!this.m_playerCameraController.IsScopeMode())
			{
				this.m_playerCameraController.StartScopeMode(vector, aimPosition);
				this.m_scopeAimAdjustRotation = Quaternion.LookRotation(direction);
			}
			this.m_playerCameraController.UpdateScopeMode(vector, aimPosition, num);
		}
		else if (this.m_playerCameraController.IsScopeMode())
		{
			this.m_playerCameraController.EndScopeMode();
			this.m_scopeAimAdjustRotation = Quaternion.identity;
		}
	}
	private void UpdateZonePoint()
	{
		int num = 0;
		float offsetRate = 0f;
		// The zone guide updates only when the actor can map its horizontal position; otherwise it
		// keeps its last state.
		if (this.m_controlTarget.CalcHorizontalMoveMap(out num, out offsetRate))
		{
			this.m_ui.UpdateZoneGuide(num, offsetRate);
		}
	}
	public int GetBurstInvokeCount()
	{
		return this.m_burstInvokeCount;
	}
	/// <summary>
	/// Completion of the item-use request resumes the pause set in OnItemUse and restores the pause
	/// menu in single play.
	/// </summary>
	private void OnItemUseSuccess(HttpConnection.ResponseParamBase a_response)
	{
		this.m_manager.PauseGame(false);
		if (!this.m_manager.IsMultiPlayMode())
		{
			this.m_manager.SetPauseMenuEnable(true);
		}
	}
	/// <summary>
	/// Only touch 0 is read. Began, Moved and Stationary count as pressed, and any other phase
	/// counts as release. With no touches the state is left unchanged and None is returned.
	/// </summary>
	private BCR_TPS_PlayerController.InputRequest UpdateInput()
	{
		if (BCR_TPS_Input.GetTouchCount() <= 0)
		{
			return BCR_TPS_PlayerController.InputRequest.None;
		}
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		BCR_TPS_Input.Touch touch = BCR_TPS_Input.GetTouch(0);
		Vector3 touchStartPosition = BCR_TPS_Input.GetTouchStartPosition(0);
		bool a_pressed = touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary;
		switch (this.m_touchState)
		{
		case BCR_TPS_PlayerController.TouchState.Acception:
			result = this.UpdateInput_Acception(a_pressed, touch.position);
			break;
		case BCR_TPS_PlayerController.TouchState.GameHold:
			result = this.UpdateInput_GameHold(a_pressed, touch.position, touchStartPosition);
			break;
		case BCR_TPS_PlayerController.TouchState.ShootStickHold:
			result = this.UpdateInput_ShootStickHold(a_pressed, touch.position, touchStartPosition);
			break;
		case BCR_TPS_PlayerController.TouchState.ShootStickDrag:
			result = this.UpdateInput_ShootStickDrag(a_pressed, touch.position);
			break;
		case BCR_TPS_PlayerController.TouchState.WeaponPanelHold:
			result = this.UpdateInput_WeaponPanelHold(a_pressed, touch.position, touchStartPosition);
			break;
		case BCR_TPS_PlayerController.TouchState.ReloadPanelHold:
			result = this.UpdateInput_ReloadPanelHold(a_pressed, touch.position, touchStartPosition);
			break;
		case BCR_TPS_PlayerController.TouchState.AutoAimButtonHold:
			result = this.UpdateInput_AutoAimButtonHold(a_pressed, touch.position, touchStartPosition);
			break;
		case BCR_TPS_PlayerController.TouchState.BurstButtonHold:
			result = this.UpdateInput_BurstButtonHold(a_pressed, touch.position, touchStartPosition);
			break;
		case BCR_TPS_PlayerController.TouchState.ItemButtonLeftHold:
			result = this.UpdateInput_ItemButtonHold(a_pressed, touch.position, touchStartPosition, BCR_TPS_PlayerController.InputRequest.ItemLeft);
			break;
		case BCR_TPS_PlayerController.TouchState.ItemButtonCenterHold:
			result = this.UpdateInput_ItemButtonHold(a_pressed, touch.position, touchStartPosition, BCR_TPS_PlayerController.InputRequest.ItemCenter);
			break;
		case BCR_TPS_PlayerController.TouchState.ItemButtonRightHold:
			result = this.UpdateInput_ItemButtonHold(a_pressed, touch.position, touchStartPosition, BCR_TPS_PlayerController.InputRequest.ItemRight);
			break;
		case BCR_TPS_PlayerController.TouchState.RescueButtonLeftHold:
			result = this.UpdateInput_RescueButtonHold(a_pressed, touch.position, touchStartPosition, 0);
			break;
		case BCR_TPS_PlayerController.TouchState.RescueButtonCenterHold:
			result = this.UpdateInput_RescueButtonHold(a_pressed, touch.position, touchStartPosition, 1);
			break;
		case BCR_TPS_PlayerController.TouchState.RescueButtonRightHold:
			result = this.UpdateInput_RescueButtonHold(a_pressed, touch.position, touchStartPosition, 2);
			break;
		// End yields no request. It only waits for release.
		case BCR_TPS_PlayerController.TouchState.End:
			this.UpdateInput_End(a_pressed);
			break;
		}
		return result;
	}
	/// <summary>
	/// Hit tests run in a fixed priority order, and the first match wins: shoot stick, weapon
	/// panel, reload panel, burst, items, rescue buttons, auto-aim button, then game area. A press
	/// that hits nothing stays in Acception and is tested again next frame.
	/// </summary>
	private BCR_TPS_PlayerController.InputRequest UpdateInput_Acception(bool a_pressed, Vector2 a_position)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (!a_pressed)
		{
			return result;
		}
		Ray ray = BCR_TPS_Camera.GetUICamera().ScreenPointToRay(a_position);
		bool flag = this.IsAttackEnable();
		bool flag2 = this.IsItemEnable();
		RaycastHit raycastHit;
		if (flag && this.m_shootStickCollider.Raycast(ray, out raycastHit, float.MaxValue))
		{
			// Pressing the stick with no lock-on first locks the nearest valid enemy, and Attack
			// is sent on the same frame as the press.
			if (this.m_controlTarget.GetLockOnTarget() == null)
			{
				BCR_TPS_Object nextTarget = this.SearchNextLockOnTarget(null);
				this.SetLockOnTarget(nextTarget);
			}
			this.m_touchState = BCR_TPS_PlayerController.TouchState.ShootStickHold;
			result = BCR_TPS_PlayerController.InputRequest.Attack;
		}
		else if (this.m_equipWeaponPanelCollider.Raycast(ray, out raycastHit, float.MaxValue))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.WeaponPanelHold;
		}
		else if (this.m_reloadPanel.Raycast(ray))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.ReloadPanelHold;
			this.m_reloadPanel.TouchBegan(a_position);
		}
		else if (this.IsBurstEnable() && this.m_burstButton.GetCollider().Raycast(ray, out raycastHit, float.MaxValue))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.BurstButtonHold;
		}
		else if (flag2 && this.m_itemButtonList[0].Raycast(ray))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.ItemButtonLeftHold;
		}
		else if (flag2 && this.m_itemButtonList[1].Raycast(ray))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.ItemButtonCenterHold;
		}
		else if (flag2 && this.m_itemButtonList[2].Raycast(ray))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.ItemButtonRightHold;
		}
		else if (this.m_ui.GetRescueButton(0).Raycast(ray))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.RescueButtonLeftHold;
		}
		else if (this.m_ui.GetRescueButton(1).Raycast(ray))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.RescueButtonCenterHold;
		}
		else if (this.m_ui.GetRescueButton(2).Raycast(ray))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.RescueButtonRightHold;
		}
		else if (flag && this.m_autoAimButton.collider.Raycast(ray, out raycastHit, float.MaxValue))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.AutoAimButtonHold;
		}
		else if (this.m_ui.GetGameArea().Raycast(ray, out raycastHit, float.MaxValue))
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.GameHold;
		}
		// The hold start time is taken only when a hold state was entered, for the manual-aim
		// long-press check.
		if (this.m_touchState != BCR_TPS_PlayerController.TouchState.Acception)
		{
			this.m_touchStartTime = BCR_TPS_Time.GetRealTime();
		}
		return result;
	}
	/// <summary>
	/// While held: a swipe moves or covers, and otherwise a long press starts manual aim. On a tap
	/// release (not while scoped), the tapped object that passes LockOnRaycastFilter becomes the
	/// lock-on target, in Auto mode.
	/// </summary>
	private BCR_TPS_PlayerController.InputRequest UpdateInput_GameHold(bool a_pressed, Vector2 a_nowPosition, Vector2 a_startPosition)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			if (!this.UpdateInput_MoveOrCover(a_nowPosition, a_startPosition, ref result))
			{
				if (this.m_aimEnabled)
				{
					this.UpdateInput_ManualAim(a_nowPosition);
				}
			}
		}
		else
		{
			if (this.m_aimEnabled && !this.IsScopeEnable())
			{
				BCR_TPS_Object tappedObject = this.m_manager.Tap(a_nowPosition, new BCR_TPS_Manager.ObjectEnumerateFilter(this.LockOnRaycastFilter));
				if (tappedObject != null)
				{
					this.StartAutoAimMode();
					this.SetLockOnTarget(tappedObject);
				}
			}
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}
	private BCR_TPS_PlayerController.InputRequest UpdateInput_ShootStickHold(bool a_pressed, Vector2 a_nowPosition, Vector2 a_startPosition)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			if (this.IsAttackEnable())
			{
				// Movement is measured as a fraction of screen width. Beyond 0.03 (about 32 px on
				// a 1080-wide screen), the hold becomes a drag.
				float num = (a_nowPosition - a_startPosition).magnitude / (float)Screen.width;
				if (this.m_isSightHold || num > 0.03f)
				{
					if (this.m_aimMode != BCR_TPS_PlayerController.AimMode.SemiAuto)
					{
						this.StartSemiAutoAimMode(a_nowPosition);
					}
					else
					{
						// Already in SemiAuto, the origin is moved back by the current rate in
						// pixels, so the drag resumes from its last offset without a jump.
						this.m_shootStickDragStartPosition = a_nowPosition - this.ShootingStickDragRateToPixel(this.m_shootStickDragRate);
					}
					this.m_touchState = BCR_TPS_PlayerController.TouchState.ShootStickDrag;
				}
				result = BCR_TPS_PlayerController.InputRequest.Attack;
			}
			else
			{
				// Leaves the hold with the finger still down, so next frame Acception classifies
				// the touch again by where it now lies.
				this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
			}
		}
		else
		{
			result = BCR_TPS_PlayerController.InputRequest.AttackEnd;
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}

	private BCR_TPS_PlayerController.InputRequest UpdateInput_ShootStickDrag(bool a_pressed, Vector2 a_position)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			if (this.IsAttackEnable())
			{
				// Dragging into the cancel strip cancels the pending shot, and End ignores the
				// rest of the touch.
				if (this.IsAttackCancel(a_position))
				{
					result = BCR_TPS_PlayerController.InputRequest.AttackCancel;
					this.m_touchState = BCR_TPS_PlayerController.TouchState.End;
				}
				else
				{
					Vector3 shootingStickDragRate = this.ShootingStickDragPixelToRate(a_position - this.m_shootStickDragStartPosition);
					shootingStickDragRate.x = Mathf.Clamp(shootingStickDragRate.x, -1f, 1f);
					shootingStickDragRate.y = Mathf.Clamp(shootingStickDragRate.y, -1f, 1f);
					this.SetShootingStickDragRate(shootingStickDragRate);
					result = BCR_TPS_PlayerController.InputRequest.Attack;
				}
			}
			else
			{
				this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
			}
		}
		else
		{
			result = BCR_TPS_PlayerController.InputRequest.AttackEnd;
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}
	private BCR_TPS_PlayerController.InputRequest UpdateInput_WeaponPanelHold(bool a_pressed, Vector2 a_nowPosition, Vector2 a_startPosition)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			this.UpdateInput_MoveOrCover(a_nowPosition, a_startPosition, ref result);
		}
		else
		{
			if (this.IsWeaponChangeEnable())
			{
				// Release steps the HUD index to the next weapon, wrapping at the count; for
				// example, 2 of 3 becomes 0. The actor is told on the next OnPreUpdate through the
				// index mismatch.
				this.ChangeEquipWeapon((this.m_equipWeaponIndex + 1) % this.m_controlTarget.GetWeaponNum());
			}
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}
	private BCR_TPS_PlayerController.InputRequest UpdateInput_ReloadPanelHold(bool a_pressed, Vector2 a_nowPosition, Vector2 a_startPosition)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			this.UpdateInput_MoveOrCover(a_nowPosition, a_startPosition, ref result);
		}
		else
		{
			// Reload is requested on release only if still allowed then, and it is logged as a
			// manual reload.
			if (this.IsReloadEnable())
			{
				result = BCR_TPS_PlayerController.InputRequest.Reload;
				this.m_actionLogger.OnManualReload();
			}
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}
	private BCR_TPS_PlayerController.InputRequest UpdateInput_AutoAimButtonHold(bool a_pressed, Vector2 a_nowPosition, Vector2 a_startPosition)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			this.UpdateInput_MoveOrCover(a_nowPosition, a_startPosition, ref result);
		}
		else if (this.m_aimEnabled)
		{
			// Release returns to Auto and steps to the next lock-on target by distance. If no
			// other target is found, the current lock stays.
			this.StartAutoAimMode();
			BCR_TPS_Object lockOnTarget = this.m_controlTarget.GetLockOnTarget();
			BCR_TPS_Object nextTarget = this.SearchNextLockOnTarget(lockOnTarget);
			if (nextTarget != null)
			{
				this.SetLockOnTarget(nextTarget);
			}
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		else
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}
	private BCR_TPS_PlayerController.InputRequest UpdateInput_BurstButtonHold(bool a_pressed, Vector2 a_nowPosition, Vector2 a_startPosition)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			this.UpdateInput_MoveOrCover(a_nowPosition, a_startPosition, ref result);
		}
		else
		{
			// Burst availability is checked again at release, since it may have changed during the
			// hold.
			if (this.IsBurstEnable())
			{
				result = BCR_TPS_PlayerController.InputRequest.Burst;
			}
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}
	private BCR_TPS_PlayerController.InputRequest UpdateInput_ItemButtonHold(bool a_pressed, Vector2 a_nowPosition, Vector2 a_startPosition, BCR_TPS_PlayerController.InputRequest a_request)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			// Dragging off an item button cancels it instead of moving or covering, unlike the
			// other buttons.
			this.UpdateInput_ButtonCancel(a_nowPosition, a_startPosition);
		}
		else
		{
			if (this.IsItemEnable())
			{
				result = a_request;
			}
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}
	private BCR_TPS_PlayerController.InputRequest UpdateInput_RescueButtonHold(bool a_pressed, Vector2 a_nowPosition, Vector2 a_startPosition, int a_buttonIndex)
	{
		BCR_TPS_PlayerController.InputRequest result = BCR_TPS_PlayerController.InputRequest.None;
		if (a_pressed)
		{
			this.UpdateInput_MoveOrCover(a_nowPosition, a_startPosition, ref result);
		}
		else
		{
			// Release always fires the button's Rescue, with no gating here, and also asks the
			// actor to take cover.
			BCR_TPS_UIRescueButton rescueButton = this.m_ui.GetRescueButton(a_buttonIndex);
			rescueButton.Rescue();
			result = BCR_TPS_PlayerController.InputRequest.Cover;
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
		return result;
	}
	private void UpdateInput_End(bool a_pressed)
	{
		if (!a_pressed)
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.Acception;
		}
	}
	private void UpdateInput_ButtonCancel(Vector2 a_nowPosition, Vector2 a_startPosition)
	{
		// Movement above 5% of screen width ends the touch, so the release that follows does not
		// use the item.
		float num = (a_nowPosition - a_startPosition).magnitude / (float)Screen.width;
		if (num > 0.05f)
		{
			this.m_touchState = BCR_TPS_PlayerController.TouchState.End;
		}
	}
	private bool IsSwipeReverse()
	{
		return BCR_LocalSaveManager.Instance.IsInGamePlayChange();
	}
	/// <summary>
	/// Returns true once the swipe passes 5% of screen width, and then ends the touch even if no
	/// request was set, for example a sideways swipe while movement is off. Within 60° of vertical
	/// gives Stand (up) or Cover (down); otherwise the swipe moves left or right. The saved
	/// swipe-reverse setting flips both axes.
	/// </summary>
	private bool UpdateInput_MoveOrCover(Vector2 a_nowPosition, Vector2 a_startPosition, ref BCR_TPS_PlayerController.InputRequest a_request)
	{
		Vector2 vector = a_nowPosition - a_startPosition;
		float num = vector.magnitude / (float)Screen.width;
		if (num > 0.05f)
		{
			// Dividing by num rescales the vector without changing its angle. For example, (100,
			// 20) on a 1000-wide screen has num ≈ 0.102 and an angle ≈ 78.7° from up, so it
			// becomes MoveRight.
			float num2 = Vector2.Angle(Vector2.up, vector / num);
			if (num2 < 60f || 120f < num2)
			{
				bool flag = vector.y >= 0f;
				if (this.IsSwipeReverse())
				{
					flag = !flag;
				}
				if (flag)
				{
					a_request = BCR_TPS_PlayerController.InputRequest.Stand;
				}
				else
				{
					a_request = BCR_TPS_PlayerController.InputRequest.Cover;
				}
			}
			else if (this.IsMoveEnable())
			{
				bool flag = vector.x >= 0f;
				if (this.IsSwipeReverse())
				{
					flag = !flag;
				}
				if (flag)
				{
					a_request = BCR_TPS_PlayerController.InputRequest.MoveRight;
				}
				else
				{
					a_request = BCR_TPS_PlayerController.InputRequest.MoveLeft;
				}
			}
			this.m_touchState = BCR_TPS_PlayerController.TouchState.End;
			return true;
		}
		return false;
	}
	private bool UpdateInput_ManualAim(Vector3 a_position)
	{
		// Manual aim starts only after 0.5 s of real time since the hold began, and never while
		// scoped. The touch then ends, so later movement does not count as a swipe.
		if (BCR_TPS_Time.GetRealTime() >= this.m_touchStartTime + 0.5f && !this.IsScopeEnable())
		{
			this.StartManualAimMode(a_position);
			this.m_touchState = BCR_TPS_PlayerController.TouchState.End;
			return true;
		}
		return false;
	}
	private float GetShootingStickDragExchangeRange()
	{
		// The sensitivity comes from the saved scope or normal setting. Mathf.Lerp clamps t to [0,
		// 1], so t=0 needs a full screen width for rate 1 and t=1 needs a quarter width.
		float t = (!this.IsScopeEnable()) ? BCR_LocalSaveManager.Instance.GetAimNormal() : BCR_LocalSaveManager.Instance.GetAimScope();
		return Mathf.Lerp(1f, m_shootingStickDragRangeMin, t);
	}
	private Vector2 ShootingStickDragPixelToRate(Vector2 a_dragPixel)
	{
		float shootingStickDragExchangeRange = this.GetShootingStickDragExchangeRange();
		return a_dragPixel / (float)Screen.width / shootingStickDragExchangeRange;
	}
	/// <summary>
	/// Exact inverse of ShootingStickDragPixelToRate, used to rebase the drag origin from a stored
	/// rate.
	/// </summary>
	private Vector2 ShootingStickDragRateToPixel(Vector2 a_dragRate)
	{
		float shootingStickDragExchangeRange = this.GetShootingStickDragExchangeRange();
		return a_dragRate * (float)Screen.width * shootingStickDragExchangeRange;
	}
	/// <summary>
	/// Tilts the stick model up to 45° per axis: rate (1, 0) gives yaw −45°, and rate (0, 1) gives
	/// pitch 45°.
	/// </summary>
	private void SetShootingStickDragRate(Vector2 a_rate)
	{
		this.m_shootStickDragRate = a_rate;
		float x = 45f * a_rate.y;
		float y = -45f * a_rate.x;
		this.m_shootStick.transform.localRotation = Quaternion.Euler(x, y, 0f);
	}
	/// <summary>
	/// Tap lock-on skips objects with the IndestructibleObject or Line attribute, and any object
	/// IsLockOnTargetValid rejects.
	/// </summary>
	private bool LockOnRaycastFilter(BCR_TPS_Object a_object)
	{
		BCR_TPS_Object.Attribute attribute = BCR_TPS_Object.Attribute.IndestructibleObject | BCR_TPS_Object.Attribute.Line;
		return !a_object.ContainAttribute(attribute) && this.IsLockOnTargetValid(a_object);
	}
	private bool IsShootStickHold()
	{
		return this.m_touchState == BCR_TPS_PlayerController.TouchState.ShootStickHold || this.m_touchState == BCR_TPS_PlayerController.TouchState.ShootStickDrag;
	}
	/// <summary>
	/// Stored in the actor parent's local space, and LoadScopeStartAt converts it back. A moving
	/// parent therefore carries the saved scope point with it.
	/// </summary>
	private void SaveScopeStartAt()
	{
		this.m_scopeStartAt = this.m_controlTarget.GetAimPosition();
		Transform parent = this.m_controlTarget.GetTransform().parent;
		if (parent != null)
		{
			this.m_scopeStartAt = parent.InverseTransformPoint(this.m_scopeStartAt);
		}
	}
	private Vector3 LoadScopeStartAt()
	{
		Vector3 scopeStartAt = this.m_scopeStartAt;
		Transform parent = this.m_controlTarget.GetTransform().parent;
		if (parent != null)
		{
			scopeStartAt = parent.TransformPoint(scopeStartAt);
		}
		return scopeStartAt;
	}
	/// <summary>
	/// Auto and SemiAuto show auto-aim frame 1 and Manual shows frame 0. Each mode change resets
	/// the drag rate and the stick tilt.
	/// </summary>
	private void StartAutoAimMode()
	{
		this.m_aimMode = BCR_TPS_PlayerController.AimMode.Auto;
		this.m_autoAimButton.SetFrame(1);
		this.SetShootingStickDragRate(Vector2.zero);
	}
	private void StartSemiAutoAimMode(Vector2 a_dragStartPosition)
	{
		this.m_aimMode = BCR_TPS_PlayerController.AimMode.SemiAuto;
		this.m_autoAimButton.SetFrame(1);
		// The offset origin is the saved scope point while scoped, and the current sight position
		// otherwise.
		if (this.IsScopeEnable())
		{
			this.SaveScopeStartAt();
		}
		else
		{
			this.m_sightAdjustStartPosition = this.m_sight.GetPosition();
		}
		this.m_shootStickDragStartPosition = a_dragStartPosition;
		this.SetShootingStickDragRate(Vector2.zero);
	}
	private void StartManualAimMode(Vector2 a_touchPosition)
	{
		this.m_aimMode = BCR_TPS_PlayerController.AimMode.Manual;
		this.m_autoAimButton.SetFrame(0);
		// The touch is converted to a UI-camera world point, so the sight starts under the finger.
		// Any lock-on is dropped.
		this.m_sightAdjustStartPosition = BCR_TPS_Camera.GetUICamera().ScreenToWorldPoint(a_touchPosition);
		this.SetShootingStickDragRate(Vector2.zero);
		this.SetLockOnTarget(null);
	}
	private void UpdateAim()
	{
		if (this.IsScopeEnable())
		{
			this.UpdateScopeAim();
		}
		else
		{
			this.UpdateSightAim();
		}
	}
	/// <summary>
	/// The scope object's active flag is the only record of scope state. StartScopeAim and
	/// EndScopeAim set it.
	/// </summary>
	private bool IsScopeEnable()
	{
		return this.m_scope.activeSelf;
	}
	private bool IsScopeEnd()
	{
		// The scope stays only while the actor is attacking, or staying without cover, and also
		// either the stick is held or the post-shot delay has not passed.
		if (this.m_controlTarget.IsAttacking() || (this.m_controlTarget.IsStaying() && !this.m_controlTarget.IsCovering()))
		{
			if (this.IsShootStickHold() || BCR_TPS_Time.GetTime() < this.m_scopeEndTime)
			{
				return false;
			}
		}
		return true;
	}
	private void StartScopeAim()
	{
		if (this.IsScopeEnable())
		{
			return;
		}
		// An active drag is folded into the origin and the rate zeroed, so scope aim starts with
		// no offset.
		if (this.m_aimMode != BCR_TPS_PlayerController.AimMode.Auto)
		{
			this.m_shootStickDragStartPosition += this.ShootingStickDragRateToPixel(this.m_shootStickDragRate);
			this.SetShootingStickDragRate(Vector3.zero);
		}
		this.m_sight.SetActive(false);
		this.m_scope.SetActive(true);
		// Play followed by Rewind restarts the scope animation from its first frame.
		this.m_scopeAnimation.Play();
		this.m_scopeAnimation.Rewind();
		this.SaveScopeStartAt();
		BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
		if (equipWeapon != null)
		{
			equipWeapon.SetVisible(false);
		}
		this.m_ui.SetRescueButtonVisible(false);
	}
	private void EndScopeAim()
	{
		this.m_scope.SetActive(false);
		this.m_sight.SetActive(true);
		this.StartAutoAimMode();
		BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
		if (equipWeapon != null)
		{
			equipWeapon.SetVisible(true);
		}
		this.m_ui.SetRescueButtonVisible(true);
	}
	private void UpdateScopeAim()
	{
		// Auto follows a lockable target and keeps saving its point, so losing the target holds
		// the last locked position.
		if (this.m_aimMode == BCR_TPS_PlayerController.AimMode.Auto)
		{
			BCR_TPS_Object lockOnTarget = this.m_controlTarget.GetLockOnTarget();
			if (lockOnTarget != null && lockOnTarget.CanLockOn())
			{
				Vector3 lockOnPosition = lockOnTarget.GetLockOnPosition();
				this.m_controlTarget.ChangeAimPosition(lockOnPosition);
				this.SaveScopeStartAt();
			}
			else
			{
				Vector3 scopeStartAt = this.LoadScopeStartAt();
				this.m_controlTarget.ChangeAimPosition(scopeStartAt);
			}
		}
		else if (this.m_playerCameraController.IsScopeMode())
		{
			Vector3 scopeStartAt2 = this.LoadScopeStartAt();
			// Other modes apply only once the scope camera is up, because they need the captured
			// rotation. For example, rate (0.5, 0) with range 7.5 moves the aim 3.75 units along
			// that rotation's right axis.
			Vector3 a_aimPosition = scopeStartAt2 + this.m_scopeAimAdjustRotation * (Vector3)this.m_shootStickDragRate * this.m_scopeAimAdjustRange;
			this.m_controlTarget.ChangeAimPosition(a_aimPosition);
		}
	}
	private void UpdateSightAim()
	{
		switch (this.m_aimMode)
		{
		case BCR_TPS_PlayerController.AimMode.Auto:
			this.UpdateSightAimAuto();
			break;
		case BCR_TPS_PlayerController.AimMode.Manual:
			this.UpdateSightAimManual();
			break;
		case BCR_TPS_PlayerController.AimMode.SemiAuto:
			// SemiAuto keeps manual offsetting while dragging or attacking. After that it turns
			// into Auto and locks the enemy closest to where the sight was left.
			if (this.m_touchState == BCR_TPS_PlayerController.TouchState.ShootStickDrag || this.m_controlTarget.IsAttacking())
			{
				this.UpdateSightAimManual();
			}
			else
			{
				this.StartAutoAimMode();
				Vector3 sightPosition = this.m_sight.GetPosition();
				BCR_TPS_Object lockOnTarget = this.SearchClosestLockOnTarget(sightPosition);
				this.SetLockOnTarget(lockOnTarget);
				this.UpdateSightAimAuto();
			}
			break;
		}
	}
	private Vector3 CalcDefaultSightPosition()
	{
		Camera camera = BCR_TPS_Camera.GetUICamera();
		Vector3 result = camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
		return result;
	}
	private void UpdateSightAimAuto()
	{
		// An invalid lock is dropped. A new target is searched for only when not attacking, so the
		// lock does not switch mid-attack.
		Vector3 vector = this.m_controlTarget.GetAimPosition();
		Vector3 vector2 = this.m_sight.GetPosition();
		BCR_TPS_Object lockOnTarget = this.m_controlTarget.GetLockOnTarget();
		if (lockOnTarget != null && !this.IsLockOnTargetValid(lockOnTarget))
		{
			lockOnTarget = null;
		}
		if (lockOnTarget == null && !this.m_controlTarget.IsAttacking())
		{
			lockOnTarget = this.SearchNextLockOnTarget(null);
		}
		this.SetLockOnTarget(lockOnTarget);
		if (lockOnTarget != null)
		{
			vector = lockOnTarget.GetLockOnPosition();
			vector2 = BCR_TPS_Camera.WorldToUIPoint(vector);
			this.m_sight.SetPosition(vector2);
		}
		else
		{
			// With no target the sight recentres unless attacking. The aim comes from a raycast
			// through the sight, and on a miss it stays at the actor's current aim position.
			if (!this.m_controlTarget.IsAttacking())
			{
				vector2 = this.CalcDefaultSightPosition();
				this.m_sight.SetPosition(vector2);
			}
			RaycastHit raycastHit;
			if (this.SightToAimPoint(vector2, out raycastHit))
			{
				vector = raycastHit.point;
			}
		}
		bool a_isEffective = this.IsEffectiveSight(vector2);
		this.m_sight.SetEffective(a_isEffective);
		this.m_controlTarget.ChangeAimPosition(vector);
	}
	public BCR_TPS_Object GetLockOnTarget()
	{
		return this.m_controlTarget.GetLockOnTarget();
	}
	/// <summary>
	/// Sight Lock and Unlock feedback runs only when the target actually changes, not on every
	/// per-frame call.
	/// </summary>
	private void SetLockOnTarget(BCR_TPS_Object a_newTarget)
	{
		BCR_TPS_Object lockOnTarget = this.m_controlTarget.GetLockOnTarget();
		if (lockOnTarget != a_newTarget)
		{
			if (a_newTarget != null)
			{
				this.m_sight.Lock();
			}
			else
			{
				this.m_sight.Unlock();
			}
			this.m_controlTarget.SetLockOnTarget(a_newTarget);
		}
	}
	private void UpdateSightAimManual()
	{
		// The offset is the UI render width times the drag rate; with width 2, rate (0.5, 0) moves
		// the sight +1 in x. The result is clamped to the UI rect.
		Vector3 vector = this.m_sightAdjustStartPosition + BCR_TPS_Camera.GetUIRenderRect().width * this.m_shootStickDragRate;
		vector = this.ClipSightPosition(vector);
		bool flag = false;
		RaycastHit raycastHit;
		if (this.SightToAimPoint(vector, out raycastHit))
		{
			this.m_controlTarget.ChangeAimPosition(raycastHit.point);
			flag = this._IsEffectiveSight(raycastHit.collider, raycastHit.distance);
		}
		else
		{
			// On a raycast miss the actor's aim position is re-enabled, rather than changed, and
			// the sight shows as ineffective.
			this.m_controlTarget.EnableAimPosition();
		}
		this.m_sight.SetEffective(flag);
		this.m_sight.SetPosition(vector);
	}
	private bool IsAutoLockOnEnable()
	{
		bool flag = true;
		// Auto lock-on is allowed except on low-visibility stages where the actor has no night
		// vision.
		return !this.m_manager.IsLowVisiblityStage() || this.m_controlTarget.HasNightVision() == flag;
	}
	/// <summary>
	/// Among valid enemies, each lock-on point is projected into UI space at z=0 and the one
	/// nearest the sight by squared distance is picked. Returns null when there are none.
	/// </summary>
	private BCR_TPS_Object SearchClosestLockOnTarget(Vector3 a_sightPosition)
	{
		Camera camera = this.m_playerCameraController.GetCamera();
		BCR_TPS_Object result = null;
		float num = 3.40282347E+38f;
		LinkedList<BCR_TPS_Object> objectList = this.m_manager.GetObjectList();
		for (LinkedListNode<BCR_TPS_Object> linkedListNode = objectList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			BCR_TPS_Object value = linkedListNode.Value;
			if (value.ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
			{
				Vector3 vector = camera.WorldToViewportPoint(value.GetLockOnPosition());
				if (this.IsLockOnTargetValid(value, vector))
				{
					vector = BCR_TPS_Camera.GetUICamera().ViewportToWorldPoint(vector);
					vector.z = 0f;
					float num2 = Vector3.SqrMagnitude(vector - a_sightPosition);
					if (num2 < num)
					{
						num = num2;
						result = value;
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Cycles targets by distance from the actor. It picks the nearest enemy farther than the
	/// previous one, and wraps to the nearest enemy overall when none is farther. For squared
	/// distances 4, 9 and 25 with the previous at 9, it picks 25; with the previous at 25, it picks
	/// 4. Because of &lt;=, ties go to the later entry in the list.
	/// </summary>
	private BCR_TPS_Object SearchNextLockOnTarget(BCR_TPS_Object a_prevTarget)
	{
		float num = 0f;
		if (a_prevTarget != null)
		{
			num = Vector3.SqrMagnitude(a_prevTarget.GetPosition() - this.m_controlTarget.GetPosition());
		}
		BCR_TPS_Object result = null;
		float num2 = 3.40282347E+38f;
		BCR_TPS_Object result2 = null;
		float num3 = 3.40282347E+38f;
		Vector3 position = this.m_controlTarget.GetPosition();
		LinkedList<BCR_TPS_Object> objectList = this.m_manager.GetObjectList();
		for (LinkedListNode<BCR_TPS_Object> linkedListNode = objectList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			BCR_TPS_Object value = linkedListNode.Value;
			if (value.ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
			{
				if (!(value == a_prevTarget))
				{
					if (this.IsLockOnTargetValid(value))
					{
						Vector3 position2 = value.GetPosition();
						float num4 = Vector3.SqrMagnitude(position2 - position);
						if (num4 <= num2)
						{
							num2 = num4;
							result = value;
						}
						if (num4 > num)
						{
							if (num4 <= num3)
							{
								num3 = num4;
								result2 = value;
							}
						}
					}
				}
			}
		}
		return (!(result2 != null)) ? result : result2;
	}
	private bool IsLockOnTargetValid(BCR_TPS_Object a_target)
	{
		Camera camera = this.m_playerCameraController.GetCamera();
		Vector3 lockOnPosition = a_target.GetLockOnPosition();
		Vector3 a_viewPosition = camera.WorldToViewportPoint(lockOnPosition);
		return this.IsLockOnTargetValid(a_target, a_viewPosition);
	}
	/// <summary>
	/// Area bitmasks of 0 are unrestricted; otherwise they must share a bit, so 0b01 against 0b10
	/// fails. The target must also be lockable, inside the camera rect and in front of the camera
	/// (z &gt; 0).
	/// </summary>
	private bool IsLockOnTargetValid(BCR_TPS_Object a_target, Vector3 a_viewPosition)
	{
		int area = this.m_controlTarget.GetArea();
		int area2 = a_target.GetArea();
		if (area != 0 && area2 != 0 && (area & area2) == 0)
		{
			return false;
		}
		if (!a_target.CanLockOn())
		{
			return false;
		}
		Camera camera = this.m_playerCameraController.GetCamera();
		return camera.rect.Contains(a_viewPosition) && a_viewPosition.z > 0f;
	}
	/// <summary>
	/// A UI-space point is converted to a screen point, then to a ray from the game camera.
	/// </summary>
	private bool SightToAimPoint(Vector3 a_sightPosition, out RaycastHit a_hit)
	{
		Vector3 a_position = BCR_TPS_Camera.GetUICamera().WorldToScreenPoint(a_sightPosition);
		Ray ray = this.m_playerCameraController.GetCamera().ScreenPointToRay(a_position);
		return this.RaycastFromPlayerCamera(ray, out a_hit);
	}
	private bool TouchToAimPoint(Vector2 a_touchPosition, out RaycastHit a_hit)
	{
		Ray ray = this.m_playerCameraController.GetCamera().ScreenPointToRay(a_touchPosition);
		return this.RaycastFromPlayerCamera(ray, out a_hit);
	}
	/// <summary>
	/// The ray origin is moved past the actor, by the camera-to-actor distance plus 2, so whatever
	/// lies between the camera and the actor is not hit. A camera 5 units back starts the cast 7
	/// units out. The cast uses the camera's culling mask as its layer mask.
	/// </summary>
	private bool RaycastFromPlayerCamera(Ray a_ray, out RaycastHit a_hit)
	{
		Camera camera = this.m_playerCameraController.GetCamera();
		float magnitude = (this.m_controlTarget.GetPosition() - camera.transform.position).magnitude;
		magnitude += 2f;
		a_ray.origin += a_ray.direction * magnitude;
		int cullingMask = camera.cullingMask;
		return Physics.Raycast(a_ray, out a_hit, float.MaxValue, cullingMask);
	}
	private bool IsEffectiveSight(Vector3 a_sightPosition)
	{
		RaycastHit a_hit;
		return this.SightToAimPoint(a_sightPosition, out a_hit) && this._IsEffectiveSight(a_hit.collider, a_hit.distance);
	}
	/// <summary>
	/// Effective means within weapon range and on an enemy's object collider. With no weapon the
	/// range is 0, so any positive hit distance fails.
	/// </summary>
	private bool _IsEffectiveSight(Collider a_collider, float a_distance)
	{
		if (a_distance > this.GetEquipWeaponAttackRange())
		{
			return false;
		}
		BCR_TPS_ObjectCollider component = a_collider.GetComponent<BCR_TPS_ObjectCollider>();
		if (component == null)
		{
			return false;
		}
		BCR_TPS_Object owner = component.GetOwner();
		return owner.ContainAttribute(BCR_TPS_Object.Attribute.Enemy);
	}
	private Vector3 ClipSightPosition(Vector3 a_position)
	{
		Rect uIRenderRect = BCR_TPS_Camera.GetUIRenderRect();
		a_position.x = Mathf.Clamp(a_position.x, uIRenderRect.xMin, uIRenderRect.xMax);
		a_position.y = Mathf.Clamp(a_position.y, uIRenderRect.yMin, uIRenderRect.yMax);
		return a_position;
	}
	private float GetEquipWeaponAttackRange()
	{
		BCR_TPS_Weapon equipWeapon = this.m_controlTarget.GetEquipWeapon();
		return (!(equipWeapon != null)) ? 0f : equipWeapon.CalcRange();
	}
	/// <summary>
	/// Selecting the current index does nothing. Tab animations restart only while this object is
	/// active in the hierarchy.
	/// </summary>
	private void ChangeEquipWeapon(int a_nextWeaponIndex)
	{
		if (this.m_equipWeaponIndex == a_nextWeaponIndex)
		{
			return;
		}
		this.SetEquipWeapon(a_nextWeaponIndex);
		if (base.gameObject.activeInHierarchy)
		{
			for (int i = 0; i < this.m_weaponChangeAnimationList.Length; i++)
			{
				this.m_weaponChangeAnimationList[i].Rewind();
				this.m_weaponChangeAnimationList[i].Play();
			}
		}
	}
	private void SetEquipWeapon(int a_nextWeaponIndex)
	{
		this.m_equipWeaponIndex = a_nextWeaponIndex;
		this.SetEquipWeaponInfo(this.m_equipWeaponIndex);
	}
	/// <summary>
	/// Returns before touching the HUD when the index has no weapon. The magazine model is swapped
	/// only when the icon type changes, deactivating the previous model first.
	/// </summary>
	private void SetEquipWeaponInfo(int a_equipWeaponIndex)
	{
		BCR_TPS_Weapon weapon = this.m_controlTarget.GetWeapon(a_equipWeaponIndex);
		if (weapon == null)
		{
			return;
		}
		this.m_equipWeaponPanel.renderer.material.mainTexture = weapon.GetWeaponIcon();
		this.SetWeaponTab(a_equipWeaponIndex);
		BCR_TPS_WeaponCartridgeIconType cartridgeIconType = weapon.GetCartridgeIconType();
		BCR_TPS_PlayerController.BulletIconInfo bulletIconInfo = BulletIconInfoList[(int)cartridgeIconType];
		if (bulletIconInfo.modelType != this.m_bulletIconModelType)
		{
			this.m_bulletMagazineUIList[(int)this.m_bulletIconModelType].gameObject.SetActive(false);
			this.m_bulletMagazineUIList[(int)bulletIconInfo.modelType].gameObject.SetActive(true);
			this.m_bulletIconModelType = bulletIconInfo.modelType;
		}
		this.m_bulletMagazineUIList[(int)this.m_bulletIconModelType].SetUVFrame(bulletIconInfo.frame);
		int bulletNum = weapon.GetBulletNum();
		this.m_bulletRemainNumUI.SetNumber(bulletNum);
		this.m_bulletMagazineUIList[(int)this.m_bulletIconModelType].SetBulletNum(bulletNum);
		int bulletCapacity = weapon.GetBulletCapacity();
		this.m_bulletLoadNumUI.SetNumber(bulletCapacity);
	}
	private void SetWeaponTab(int a_equipWeaponIndex)
	{
		// Frame 1 marks the equipped tab and frame 0 all others.
		for (int i = 0; i < this.m_weaponTabList.Length; i++)
		{
			int frame;
			if (i >= this.m_weaponTabList.Length)
			{
				frame = 2;
			}
			else if (i == a_equipWeaponIndex)
			{
				frame = 1;
			}
			else
			{
				frame = 0;
			}
			this.m_weaponTabList[i].SetFrame(frame, 0);
		}
	}
	/// <summary>
	/// Per-frame refresh of the remaining-ammo count only. It uses UpdateBulletNum on the current
	/// model, while SetEquipWeaponInfo sets the full state with SetBulletNum.
	/// </summary>
	private void UpdateEquipWeaponInfo()
	{
		BCR_TPS_Weapon weapon = this.m_controlTarget.GetWeapon(this.m_equipWeaponIndex);
		if (weapon == null)
		{
			return;
		}
		int bulletNum = weapon.GetBulletNum();
		this.m_bulletRemainNumUI.SetNumber(bulletNum);
		this.m_bulletMagazineUIList[(int)this.m_bulletIconModelType].UpdateBulletNum(bulletNum);
	}
	/// <summary>
	/// Sums shot counts over all weapon slots and skips null weapons. Returns 0 with no bound
	/// actor.
	/// </summary>
	public int GetTotalShootCount()
	{
		int num = 0;
		if (this.m_controlTarget != null)
		{
			int weaponNum = this.m_controlTarget.GetWeaponNum();
			for (int i = 0; i < weaponNum; i++)
			{
				BCR_TPS_Weapon weapon = this.m_controlTarget.GetWeapon(i);
				if (weapon != null)
				{
					num += weapon.GetShootCount();
				}
			}
		}
		return num;
	}
	public BCR.Network.Task.BattleAI CreateAI()
	{
		return this.m_actionLogger.CreateAI();
	}
	public BCR_TPS_PlayerActionLogger GetActionLogger()
	{
		return this.m_actionLogger;
	}
	public override string ToString()
	{
		return string.Empty;
	}
}
