/*
 * Drives an actor that follows a path and fights. Setup takes the manager, creates a
 * BCR_TPS_PathPlayer with this vehicle as its target handler, and sets up the weapon controllers
 * and weak points. Setup must run before Entry or any path call, because those go through
 * m_pathPlayer. Aim, attack and reload go to the controller at m_activeWeaponIndex, but the aim
 * position is pushed to every controller. Hits pass through Damage, which doubles weak-point
 * damage, reports it and sends it in multiplayer, then applies it in _Damage, which handles death
 * and the damage effects that depend on life rate. Velocity comes from the change in position over
 * delta time each late update, and UpdateRoll turns changes in heading into a clamped roll rate
 * for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.WsTask;

/// <summary>移動アクター</summary>
public class BCR_TPS_Vehicle : BCR_TPS_Actor, BCR_TPS_PathPlayer.TargetHandler
{
    /// <summary>
    /// Pairs an effect id with a life-rate threshold; _Damage starts the effect once the remaining
    /// life rate is at or below lifeRate, and StopDamageEffect stops them all.
    /// </summary>
    [System.Serializable]
    public class DamageEffect
    {
        public int			efffectId;	// エフェクトID
        public float		lifeRate;	// エフェクトが発生する体力割合(%)
    };

	// 車両衝突時ダメージ
	private const int VehicleCollisionImpact = 100;
	
    /// <summary>
    /// Indexed by weapon index: Setup gives entry i the i-th weapon parameter, and the weapon
    /// queries index this array directly.
    /// </summary>
    public BCR_TPS_VehicleWeaponController[]	m_weaponControllerList;	// 武器コントローラリスト
    /// <summary>
    /// Optional for GetLockOnPosition, which falls back to the root transform, but GetHUDCenter
    /// reads it directly.
    /// </summary>
    public Transform							m_lockOnLocator;		// ロックオンロケータ
    public Transform							m_lifeGaugeLocator;		// 体力ゲージロケータ
    /// <summary>
    /// Read by GetRideNode, which returns null for an index outside the array.
    /// </summary>
    public BCR_TPS_PathNode[]					m_rideNodeList;			// 搭乗可能なパスノードリスト
    public DamageEffect[]						m_damageEffectList;		// ダメージエフェクトリスト
    /// <summary>
    /// May be null; SetupWeakPoint, Entry and IsWeakPoint skip it in that case.
    /// </summary>
    public BCR_TPS_ActorWeakPoint[]				m_weakPointList;		// 弱点リスト

    /// <summary>
    /// Replaced in Setup; supplies life, endurance, owner type and kill score.
    /// </summary>
    protected BCR_TPS_Actor.Parameter			m_parameter = BCR_TPS_Actor.DefaultParameter;	// パラメータ
    protected BCR_TPS_Manager					m_manager = null;								// マネージャ
    /// <summary>
    /// Created in Setup with this vehicle as the target handler, so movement callbacks arrive on
    /// the virtual On* hooks below.
    /// </summary>
    protected BCR_TPS_PathPlayer				m_pathPlayer = null;							// パスプレイヤー
    private Vector3								m_aimPosition = Vector3.zero;					// 照準位置
    /// <summary>
    /// Not checked when written; GetActiveVehicleWeaponController returns null for an index outside
    /// the list, which turns most weapon calls into no-ops or false.
    /// </summary>
    private int									m_activeWeaponIndex = 0;						// 使用中の武器インデックス
    /// <summary>
    /// Updated each late update together with m_velocity, from movement between frames.
    /// </summary>
    private Vector3								m_lastPosition = Vector3.zero;					// 最後の位置
    private Vector3								m_velocity = Vector3.zero;						// 速度
    /// <summary>
    /// Normalized velocity from the previous UpdateRoll call, used to measure turning.
    /// </summary>
    private Vector3								m_lastDirection = Vector3.zero;					// 最後の方向
    /// <summary>
    /// Kept within -1..1; the sign gives the roll side.
    /// </summary>
    private float								m_rollRate = 0.0f;								// ロール率
	
    // 覚醒
    protected override void OnAwake()
    {
        base.OnAwake();
		
		CollectCollider(m_transform, true);
    }
	
	// 後更新
	protected override void OnLateUpdate()
    {
        base.OnLateUpdate();
		
		// Runs after the base late update, so velocity reflects the position reached this frame.
		UpdateVelocity();
    }

    // 設定
    public virtual void Setup(BCR_TPS_Actor.Parameter a_parameter, List<BCR_TPS_Weapon.Parameter> a_weaponParameterList)
    {
        m_manager = BCR_TPS_Manager.Instance;
        m_parameter = a_parameter;
        // Entry sets the starting node through this object, so it must exist first.
        m_pathPlayer = new BCR_TPS_PathPlayer(this);

        SetupWeaponController(a_weaponParameterList);
        SetupWeakPoint();
    }

    // パラメータ取得
    protected override Parameter GetParameter()
    {
        return m_parameter;
    }

    // アトリビュートを取得
    public override BCR_TPS_Object.Attribute GetAttribute()
    {
        // Any owner type other than Enemy counts as Friend.
        return (m_parameter.ownerType == OwnerType.Enemy) ? Attribute.Enemy : Attribute.Friend;
    }

    // 速度を取得
    public override Vector3 GetVelocity()
    {
        return m_velocity;
    }

    // 速度リセット
    protected void ResetVelocity(Vector3 a_nowPosition)
    {
        // Call after a teleport so the next UpdateVelocity does not read the jump as movement.
        m_lastPosition  = a_nowPosition;
        m_velocity = Vector3.zero;
    }

    // 速度を更新
    private void UpdateVelocity()
    {
        Vector3 now = m_transform.position;
        float   dt  = BCR_TPS_Time.GetDeltaTime();

        // With zero delta time the previous velocity is kept, but the last position still
        // advances.
        if (dt > 0.0f)
        {
            // Example: moving 0.5 units in 0.02 s gives a speed of 25 units per second.
            m_velocity = (now - m_lastPosition) / dt;
        }
        m_lastPosition = now;
    }

    // 照準位置を取得
    public override Vector3 GetAimPosition()
    {
        return m_aimPosition;
    }

    // 照準位置を変更する
    public override void ChangeAimPosition(Vector3 a_position)
    {
        SetAimPosition(a_position);
    }

    // 照準位置を設定
    public override void SetAimPosition(Vector3 a_position)
    {
        m_aimPosition = a_position;

        // Every controller gets the same point, not only the active one.
        for (int i = 0; i < m_weaponControllerList.Length; ++i)
        {
            m_weaponControllerList[i].SetAimPosition(a_position);
        }
    }

    // 装備中の武器を取得
    public override BCR_TPS_Weapon GetEquipWeapon()
    {
        BCR_TPS_VehicleWeaponController controller = GetActiveVehicleWeaponController();

        return (controller != null) ? controller.GetWeapon() : null;
    }

    // 使用している武器コントローラを取得
    protected BCR_TPS_VehicleWeaponController GetActiveVehicleWeaponController()
    {
        // Example: with three controllers, an index of 3 or -1 returns null.
        return (0 <= m_activeWeaponIndex && m_activeWeaponIndex < m_weaponControllerList.Length) ? m_weaponControllerList[m_activeWeaponIndex] : null;
    }

    // 装備中武器番号を取得
    public override int GetEquipWeaponIndex()
    {
        return m_activeWeaponIndex;
    }

    // 武器数を取得
    public override int GetWeaponNum()
    {
        return m_weaponControllerList.Length;
    }

    // 武器を取得
    public override BCR_TPS_Weapon GetWeapon(int a_weaponIndex)
    {
        // The index must lie within 0 to GetWeaponNum() - 1; it is not range-checked here.
        return m_weaponControllerList[a_weaponIndex].GetWeapon();
    }

    // 構え
    public override void Aim()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();

        if (controller != null)
        {
            controller.Aim();
        }
    }

    // 攻撃
    public override void Attack()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();

        if (controller != null)
        {
            controller.Shoot();
        }
    }

    // アクティブか？
    public override bool IsActive()
    {
        return gameObject.activeSelf;
    }

    // 静止しているか？
    public override bool IsStaying()
    {
        // Stationary means the path player reports no movement.
        return (m_pathPlayer.IsMoving() == false);
    }

    // 攻撃できるか？
    public override bool CanAttack()
    {
        return true;
    }

    // 攻撃中か？
    public override bool IsAttacking()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();

        return (controller != null) ? controller.IsShooting() : false;
    }

    // 攻撃準備が完了しているか？
    public override bool IsAttackReady()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();

        return (controller != null) ? controller.IsShootReady() : false;
    }

    // 武器更新
    protected void UpdateWeapon()
    {
        // Updates all controllers, not only the active one; subclasses call this from their own
        // update.
        for (int i = 0; i < m_weaponControllerList.Length; ++i)
        {
            m_weaponControllerList[i].OnUpdate();
        }
    }

    // リロード
    public override void Reload()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();
        controller.Reload();
    }

    // カメラをアタッチさせる
    public override void AttachCamera(BCR_TPS_PathPlayer.CameraHandler a_cameraHandler)
    {
        m_pathPlayer.AttachCamera(a_cameraHandler);
    }

    // 現在のパスノードを設定
    public override void SetCurrentPathNode(BCR_TPS_PathNode a_node)
    {
        m_pathPlayer.SetCurrentNode(a_node);
    }

    // 現在のパスノードを取得する
    public override BCR_TPS_PathNode GetCurrentPathNode()
    {
        return m_pathPlayer.GetCurrentNode();
    }

    // パスが存在しているか？
    public override bool ExistsPath(BCR_TPS_Direction a_direction)
    {
        return m_pathPlayer.ExistsPath(a_direction);
    }

    // 移動できるか？
    public override bool CanMove()
    {
        return true;
    }

    // 移動しているか？
    public override bool IsMoving()
    {
        bool    isMoving = true;

        // Returns the path player's moving flag.
        return (m_pathPlayer.IsMoving() == isMoving);
    }

    // 指定した方向へ移動しているか？
    public override bool IsMoving(BCR_TPS_Direction a_direction)
    {
        // True only while moving and while the path player's direction equals a_direction.
        return (m_pathPlayer.IsMoving() && m_pathPlayer.GetMoveDirection() == a_direction);
    }

    // パスプレイヤーを取得
    public override BCR_TPS_PathPlayer GetPathPlayer()
    {
        return m_pathPlayer;
    }

    // 横移動計算
    public override bool CalcHorizontalMoveMap(out int a_pointNum, out float a_currentPoint)
    {
        return m_pathPlayer.CalcHorizontalMoveMap(out a_pointNum, out a_currentPoint);
    }

    // リロード可能か？
    public override bool CanReload()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();

        if (controller != null)
        {
            return controller.CanReload();
        }
        return false;
    }

    // リロードしなければならないか？
    public override bool MustReload()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();

        if (controller != null)
        {
            return controller.MustReload();
        }
        return false;
    }

    // リロード中か？
    public override bool IsReloading()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();

        return (controller != null) ? controller.IsReloading() : false;
    }

    // リロード進捗取得
    public override float GetReloadProgress()
    {
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();

        if (controller != null)
        {
            return controller.GetReloadProgress();
        }
        // Without an active controller, the base actor's progress is used.
        return base.GetReloadProgress();
    }

    // 武器を変更する
    public override void ChangeWeapon(int a_weaponIndex)
    {
    	// 照準リセット ※コントローラのChangeWeapon処理より先に実行する
        BCR_TPS_VehicleWeaponController    controller = GetActiveVehicleWeaponController();
        if (controller != null)
        {
			controller.ResetAim();
        }

        // The new index is not checked; a value outside the range leaves no active controller.
        m_activeWeaponIndex = a_weaponIndex;
        // Notified after the index changes, so the controller sees the new weapon.
        m_controller.OnWeaponChange();
    }

    // 武器を変更できるか？
    public override bool CanWeaponChange()
    {
        return true;
    }

    // 入場
    public override void Entry(int a_uniqueId, string a_name, BCR_TPS_PathNode a_entryPoint)
    {
        base.Entry(a_uniqueId, a_name, a_entryPoint);

        // Life and endurance go back to the parameter values, so a reused vehicle starts full.
        SetLife(m_parameter.life);
        SetEndurance(m_parameter.endurance);
        SetCurrentPathNode(a_entryPoint);

        if (m_weakPointList != null)
        {
            for (int i = 0; i < m_weakPointList.Length; ++i)
            {
                m_weakPointList[i].Activate();
            }
        }
		
		// The controller is activated last, once life, node and weak points are ready.
		m_controller.OnActivate();
    }

    // 退場
    public override void Exit(bool a_includeSubObjects)
    {
        base.Exit(a_includeSubObjects);

        // Pending shots are cleared only when sub-objects are included.
        if (a_includeSubObjects)
        {
            for (int i = 0; i < m_weaponControllerList.Length; ++i)
            {
                m_weaponControllerList[i].ClearShoot();
            }
        }

		// Deactivated after the base exit, so IsActive reports false from then on.
		gameObject.SetActive(false);
    }

    // ロックオン位置を取得
    public override Vector3 GetLockOnPosition()
    {
        return (m_lockOnLocator != null) ? m_lockOnLocator.position : m_transform.position;
    }

    // ロックオンロケータを取得
    public override Transform GetLockOnLocator()
    {
        return m_lockOnLocator;
    }

    // HUD上端の座標を取得
    public override Vector3 GetHUDTop()
    {
        // HUD top is the life gauge locator, the centre is the lock-on locator and the bottom is
        // the root.
        return m_lifeGaugeLocator.position;
    }

    // HUD中央の座標を取得
    public override Vector3 GetHUDCenter()
    {
        return m_lockOnLocator.position;
    }

    // HUD下端の座標を取得
    public override Vector3 GetHUDBottom()
    {
        return m_transform.position;
    }

    // 衝突した
    public override void OnCollision(BCR_TPS_Object a_target, Collision a_collision)
    {
        // Collisions with any of this vehicle's child actors are ignored; the check walks
        // m_childList.
        LinkedListNode<BCR_TPS_Actor>    node = m_childList.First;

        while (node != null)
        {
            if (node.Value == a_target)
            {
                return;
            }
            node = node.Next;
        }

        // Any other object gets collision damage attributed to this vehicle, with the fixed
        // VehicleCollisionImpact.
        a_target.DamageCollision(
            BCR_TPS_DamageFactor.Vehicle,
            this,
            VehicleCollisionImpact,
            a_collision);
    }
	
	// ダメージ ※銃撃
    public override bool OnDamageGunshot(BCR_TPS_DamageDetail a_damage)
    {
        // The result of Damage is ignored; stealth is cleared even when ghost state dropped the
        // hit.
        Damage(a_damage);
		
		// ステルスの解除 
        m_manager.SetSneaking(false);

        // Returns the penetrated flag of the damage detail unchanged.
        return a_damage.penetrated;
    }

    // ダメージ ※爆発
    public override void OnDamageExplosion(BCR_TPS_DamageDetail a_damage)
    {
        Damage(a_damage);
    }

	// ダメージを与える
    protected virtual bool Damage(BCR_TPS_DamageDetail a_damage)
    {
        // In ghost state the hit is dropped before any reporting, sending or effects, and false is
        // returned.
        if (IsGhostEnable())
        {
            return false;
        }

        if (IsWeakPoint(a_damage.collider))
        {
            // Doubles the damage in the detail itself, for example 30 to 60, and adds Critical;
            // the doubled value is both sent and applied.
            a_damage.life *= 2;
            a_damage.effect.Add(BCR_TPS_DamageEffect.Critical);
        }

        m_manager.ReportDamage(this);

        if (m_manager.IsMultiPlayMode())
        {
            // In multiplayer the damage is sent and also applied locally below.
            SendDamage(a_damage.attacker, a_damage.life, a_damage.impact);
        }

        _Damage(a_damage.attacker, a_damage.life, a_damage.impact);

        return true;
    }

    // ダメージを与える
    private void _Damage(BCR_TPS_Object a_attacker, int a_damage, int a_impact)
    {
        // 減算
        SubLife(a_damage);

        // 死んだ
        if (GetLife() <= 0)
        {
            // A hit that takes life to zero or below reports the kill with the parameter score
            // before OnDead runs; the attacker is null for damage that comes from the network.
            m_manager.ReportEnemyKill(a_attacker, this, m_parameter.score);
            OnDead();
        }

        // ダメージエフェクトを再生
        if (m_damageEffectList != null)
        {
            // Life rate is read after the subtraction; each effect not already playing starts when
            // the rate is at or below its threshold, so a rate of 30 starts an entry at 50 but not
            // one at 20.
            float   lifeRate = GetLifeRate();

            for (int i = 0; i < m_damageEffectList.Length; ++i)
            {
                DamageEffect    damageEffect = m_damageEffectList[i];
                BCR_TPS_Effect  effect = GetEffect(damageEffect.efffectId);

                // Effects already playing are left alone, so repeated hits do not restart them.
                if (effect != null && effect.IsPlaying() == false)
                {
                    if (lifeRate <= m_damageEffectList[i].lifeRate)
                    {
                        effect.Play();
                    }
                }
            }
        }
    }

    // 死んだ時
    protected override void OnDead()
    {
        base.OnDead();
		
		// On death every weapon controller is stopped and every weak point is deactivated.
		for (int i = 0; i < m_weaponControllerList.Length; ++i)
		{
			m_weaponControllerList[i].Stop();
		}
        for (int i = 0; i < m_weakPointList.Length; ++i)
        {
            m_weakPointList[i].Deactivate();
        }
    }

    // ネットワークからじ受け取ったパラメータを適用する
    public override void OnNetworkParameterApply(
        int                         a_life,                 // 体力
        int                         a_enduranceTotalDamage, // 見切り総ダメージ
        List<WsMbEnemyDown>         a_downList)             // ダウンリスト
    {
        // Compares network life with local life. A drop is replayed as a synthetic gunshot through
        // _Damage, so kill reports and damage effects still run, but without Damage's ghost check,
        // weak-point doubling or re-sending.
        int oldLife = GetLife();
        
        // 更新後の体力の方が減っている
        if (a_life < oldLife)
        {
            // 敵を対象としている or ゴースト状態でなければ実行しない
            if (m_parameter.ownerType == OwnerType.Enemy || IsGhostEnable())
            {
                // 差分を更新したダメージとして処理する
                m_lastDamageDetail.type         = BCR_TPS_DamageType.Gunshot;
                m_lastDamageDetail.effect       = BCR_TPS_DamageEffect.Normal;
                m_lastDamageDetail.attacker     = null;
                // Example: local life 100 and network life 70 give 30 damage.
                m_lastDamageDetail.life         = oldLife - a_life;
                m_lastDamageDetail.impact       = 0;
                m_lastDamageDetail.hitPosition  = GetLockOnPosition();
                m_lastDamageDetail.direction    = -m_transform.forward;     // エフェクト用
                // Source is hit position minus the backward direction, which is one unit in front
                // along forward, matching the distance of 1.
                m_lastDamageDetail.source       = m_lastDamageDetail.hitPosition - m_lastDamageDetail.direction;
                m_lastDamageDetail.distance     = 1.0f;
                // Uses the first entry of m_colliderList, so the list needs at least one collider.
                m_lastDamageDetail.collider     = m_colliderList[0].collider;
                m_lastDamageDetail.force        = Vector3.zero;
                m_lastDamageDetail.penetrated   = false;

                _Damage(m_lastDamageDetail.attacker, m_lastDamageDetail.life, m_lastDamageDetail.impact);
            }
        }
        // 体力が増えている
        else if(oldLife < a_life)
        {
            // 味方の場合のみ、ゴースト状態中に体力を加算する
            if (m_parameter.ownerType == OwnerType.Friend && IsGhostEnable())
            {
                // A friend in ghost state is revived if dead; otherwise its life is set to the
                // network value. Equal life changes nothing.
                if (IsDead())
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
	
	// ノードが設定された時に呼ばれる ※子クラスで実装する
    public virtual void OnNodeSet(Transform a_attachNode, Vector3 a_position, Quaternion a_rotation)
    {
    }
	
	// 移動開始時に呼ばれる ※子クラスで実装する
    public virtual void OnMoveStart(Vector3 a_position, Quaternion a_rotation)
    {
    }

    // 移動中に呼ばれる ※子クラスで実装する
    public virtual void OnMove(Vector3 a_position, Quaternion a_rotation)
    {
    }

    // 移動終了時に呼ばれる ※子クラスで実装する
    public virtual void OnMoveEnd(Vector3 a_position, Quaternion a_rotation)
    {
    }

    // はしご移動開始時に呼ばれる ※子クラスで実装する
    public virtual void OnLadderMoveStart(Vector3 a_position, Quaternion a_rotation)
    {
    }

    // はしご区間判別時に呼ばれる ※子クラスで実装する
    public virtual void OnLadderSection(BCR_TPS_PathPlayer.LadderMoveState a_state)
    {
    }

    // はしご移動中に呼ばれる ※子クラスで実装する
    public virtual void OnLadderSectionMove(Vector3 a_position, float a_progress)
    {
    }

    // はしご移動終了時に呼ばれる ※子クラスで実装する
    public virtual void OnLadderMoveEnd(Vector3 a_position, Quaternion a_rotation)
    {
    }

    // ロール率更新
    protected void UpdateRoll(float a_rollSpeed)
    {
        // Turning is measured between this and the previous normalized velocity, and the sign of
        // cross.y picks the side. Each turning frame moves the rate by rollSpeed × delta, for
        // example 2 × 0.016 = 0.032, clamped to -1..1.
        Vector3 direction = GetVelocity().normalized;
        float   angleAdd = a_rollSpeed * BCR_TPS_Time.GetDeltaTime();
        float   angle = Vector3.Angle(direction, m_lastDirection);

        if (angle > 0.0f)
        {
            Vector3 cross = Vector3.Cross(direction, m_lastDirection);

            m_rollRate -= angleAdd * Mathf.Sign(cross.y);
            m_rollRate = Mathf.Clamp(m_rollRate, -1.0f, 1.0f);
        }
        else
        {
            // Without turning, the rate eases toward zero by the same per-frame factor.
            m_rollRate = Mathf.Lerp(m_rollRate, 0.0f, angleAdd);
        }
        m_lastDirection = direction;
    }

    // ロール率取得
    protected float GetRollRate()
    {
        return m_rollRate;
    }

    // 搭乗券戦闘ノードを取得する
    public override BCR_TPS_PathNode GetRideNode(int a_index)
    {
        // Returns null for an index outside the ride node list.
        return (0 <= a_index && a_index < m_rideNodeList.Length) ? m_rideNodeList[a_index] : null;
    }

    // ダメージによるエフェクトを停止する
    protected void StopDamageEffect()
    {
        // Nothing to stop when no damage effects are configured.
        if (m_damageEffectList == null)
        {
            return;
        }

        for (int i = 0; i < m_damageEffectList.Length; ++i)
        {
            // Stops every listed effect, whether or not it is playing.
            BCR_TPS_Effect effect = GetEffect(m_damageEffectList[i].efffectId);

            if (effect != null)
            {
                effect.Stop();
            }
        }
    }

    // 武器コントローラの設定
    private void SetupWeaponController(List<BCR_TPS_Weapon.Parameter> a_weaponParameterList)
    {
		for (int i = 0; i < m_weaponControllerList.Length; ++i)
		{
            BCR_TPS_Weapon.Parameter param = null;
			// A missing parameter is replaced by a default Parameter and logged, so every
			// controller is still set up; extra parameters are ignored.
			if (i < a_weaponParameterList.Count)
			{
				param = a_weaponParameterList[i];
			}
			else
			{
				param = new BCR_TPS_Weapon.Parameter();
				Debug.LogError("Missing Vehicle Weapon Parameter");
			}
			m_weaponControllerList[i].Setup(param, this);
		}
    }

    // 弱点の設定
    private void SetupWeakPoint()
    {
        if (m_weakPointList != null)
        {
            for (int i = 0; i < m_weakPointList.Length; ++i)
            {
                // Binds each weak point to this vehicle.
                m_weakPointList[i].Setup(this, false);
            }
        }
    }

    // 命中部位が弱点かどうかを判定
    private bool IsWeakPoint(Collider a_collider)
    {
        if (m_weakPointList != null)
        {
            for (int i = 0; i < m_weakPointList.Length; ++i)
            {
                // A hit counts as weak only when its collider is a weak point's main collider.
                if (m_weakPointList[i].GetMainCollider() == a_collider)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
