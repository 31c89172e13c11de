/*
 * Moves a straight projectile by raycasting each frame's step instead of relying on physics
 * collisions. Shoot adds random spread and the owner's velocity to the direction. It then casts
 * once against background objects to fix the farthest point the bullet may travel. OnUpdate turns
 * speed into a step for UpdateBullet, which hits actors along the step with gunshot damage or an
 * explosion. At the end point it strikes the precomputed background hit. The GameObject stays
 * enabled after the bullet disappears until its trail has finished.
 */
using UnityEngine;
using System.Collections.Generic;

//
//  T.P.S.
//
[AddComponentMenu("BCR/TPS/TPS_Bullet")]
public class BCR_TPS_Bullet : BCR_TPS_Ammo
{
	//====================================================================================================
	//BCR_TPS_Bulletクラスのヘッダー
	//====================================================================================================
	#region 定数
	const float BulletLifeTime = 3.0f;	// 弾丸の寿命(秒)
	#endregion // 定数

	#region メンバ変数
	/// <summary>
	/// Instantiated once in OnAwake as the visible child model, and returned as the ammo model.
	/// </summary>
	[SerializeField]
	private GameObject			bulletPrefab;		// 弾丸のプレハブ
	/// <summary>
	/// Instantiated once as a child; its Begin and End calls follow the bullet's visibility in
	/// SetBulletActive.
	/// </summary>
	[SerializeField]
	private BCR_TPS_TrailBase	trailPrefab;		// 弾道のプレハブ
	/// <summary>
	/// Forwarded to BulletMark for every gunshot hit, including the terminal one.
	/// </summary>
	[SerializeField]
	private int					markLevel;			// 衝撃設定レベル

	/// <summary>
	/// Gates all of OnUpdate. It stays true after the bullet itself has stopped, until the trail
	/// deactivates, so the trail can finish drawing.
	/// </summary>
	private bool				m_active;
	/// <summary>
	/// True while the bullet is still travelling and able to hit. Every hit or end path clears it
	/// through SetBulletActive(false).
	/// </summary>
	private bool				m_bulletActive;

	private BCR_TPS_Actor		m_owner;
	private Parameter			m_parameter;
	private GameObject			m_bullet;
	private BCR_TPS_TrailBase	m_trail;
	
	/// <summary>
	/// The shot's origin. It is handed to DamageGunshot as the source position of every hit.
	/// </summary>
	private Vector3				m_moveStartPosition;
	private Vector3				m_moveDirection;
	/// <summary>
	/// Distance travelled since Shoot. It is compared with m_endDistance to clamp each step, and
	/// with m_range to halve damage.
	/// </summary>
	private float				m_moveDistance;
	/// <summary>
	/// The farthest travel distance: speed times BulletLifeTime, or the distance to the first
	/// background hit if that is nearer.
	/// </summary>
	private float				m_endDistance;
	
	private int					m_damage;
	private int					m_impact;
	private float				m_speed;
	private float				m_range;
	private bool				m_penetrated;

	/// <summary>
	/// Objects holding any of these attributes are skipped by the per-frame raycast. Background is
	/// among them because the background hit is already resolved once, at shoot time.
	/// </summary>
	private BCR_TPS_Object.Attribute m_ignoreAttribute;
	
	/// <summary>
	/// Prevents the same object from taking two consecutive hits. It is cleared whenever a frame's
	/// raycast finds nothing.
	/// </summary>
	private BCR_TPS_Object			m_lastHitObject;
	/// <summary>
	/// Filled by each frame's step raycast.
	/// </summary>
	private BCR_TPS_RaycastHit		m_workHit = new BCR_TPS_RaycastHit();
	/// <summary>
	/// Filled by the shoot-time background raycast. A null hitObject means the bullet reaches its
	/// end without striking anything.
	/// </summary>
	private BCR_TPS_RaycastHit		m_terminalHit = new BCR_TPS_RaycastHit();

	private int					m_traceId;

	private Vector2				m_dispersionAngle = Vector2.zero;
	#endregion

	//--------------------------------------------------
	//	ゲームループ開始
	//--------------------------------------------------
	protected override void OnAwake() {

		base.OnAwake();

		//	弾丸モデルを生成
		if(bulletPrefab != null) {
			// SetParent with false keeps the prefab's local pose under this object. Copying the
			// layer makes the model render and collide like its parent.
			m_bullet = UnityEngine.Object.Instantiate(bulletPrefab) as GameObject;
			m_bullet.GetComponent<Transform>().SetParent(m_transform, false);
			m_bullet.layer = gameObject.layer;
		}

		//	弾道を生成
		if(trailPrefab != null) {
			// The trail is created as a child so it moves with the bullet. It is Begun and Ended
			// rather than being re-created for each shot.
			var obj = UnityEngine.Object.Instantiate(trailPrefab.gameObject) as GameObject;
			m_trail = obj.GetComponent<BCR_TPS_TrailBase>();
			if(m_trail != null) {
				var trans = m_trail.GetComponent<Transform>();
				trans.SetParent(m_transform, false);
			}
		}
		
		// Both flags start false, so nothing updates until Shoot runs.
		m_active = false;
		m_bulletActive = false;
	}
	
	//--------------------------------------------------
	//	ゲームループ
	//--------------------------------------------------
	protected override void OnStart() {
		
		base.OnStart();
	}
	
	//--------------------------------------------------
	//	ゲームループ
	//--------------------------------------------------
	protected override void OnUpdate() {
		
		base.OnUpdate();
		
		//	起動していなければ何もしない
		if(!m_active) {
			return;
		}
		
		//	経過時間取得
		float deltaTime = BCR_TPS_Time.GetDeltaTime();
		// A paused or zero time step skips movement, so no step of zero length is raycast.
		if(deltaTime <= 0) {
			return;
		}
		
		//	移動距離を計算
		float distance = m_speed * deltaTime;
		
		//	弾丸を更新
		UpdateBullet(distance);
		
		//	弾丸の表示、弾道の登録がなければ非アクティブ
		if(!m_bulletActive && IsTrailActive() == false) {
			// The object disables itself only once the bullet has stopped and the trail has
			// finished.
			m_active = false;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Must be called before the bullet's first update, because UpdateBullet and the hit handlers
	/// read m_parameter.
	/// </summary>
	public override void Setup(BCR_TPS_Ammo.Parameter a_parameter) {
		m_parameter = a_parameter;
	}
	
	//--------------------------------------------------
	// 弾を発射する
	//--------------------------------------------------
	public override bool Shoot(
		BCR_TPS_Weapon				a_weapon,
		Vector3						a_shootPosition,
		Vector3						a_shootDirection,
		float						a_dispersion,
		Transform					a_muzzleLocator,
		
		int							a_damage,
		
		int							a_impact,
		
		float						a_speed,
		float						a_range,
		bool						a_penetrated,
		int							a_traceId) {
		
		//	散布シミュレート
		
		m_dispersionAngle.x = UnityEngine.Random.Range(-a_dispersion, a_dispersion);
		m_dispersionAngle.y = UnityEngine.Random.Range(-a_dispersion, a_dispersion);
		// x is used as yaw about the up axis and y as pitch. For example, a_dispersion 2 gives
		// each angle a random value in [-2, 2] degrees.
		a_shootDirection = Quaternion.Euler(m_dispersionAngle.y, m_dispersionAngle.x, 0.0f) * a_shootDirection;
		
		//	発射元の速度を加算
		
		m_owner = (a_weapon != null) ? a_weapon.GetOwner() : null;
		if(m_owner != null) {
			
			// Owner velocity is added to the bullet velocity. For example, 100 units forward plus
			// an owner moving at 10 units forward gives a speed of 110. When the sum has zero
			// length, the spread direction is kept.
			Vector3 bulletVelocity = a_shootDirection * a_speed + m_owner.GetVelocity();
			a_speed = bulletVelocity.magnitude;
			if(a_speed > 0.0f) {
				a_shootDirection = bulletVelocity / a_speed;
			}
		}
		
		m_moveStartPosition = a_shootPosition;
		m_moveDirection = a_shootDirection;
		m_moveDistance = 0.0f;
		
		m_damage = a_damage;
		m_impact = a_impact;
		m_speed = a_speed;
		m_range = a_range;
		m_penetrated = a_penetrated;
		
		// Background plus the owner's friendly attribute, so allies and scenery are not hit by the
		// per-frame raycast.
		m_ignoreAttribute = Attribute.Background;
		if(m_owner != null) {
			m_ignoreAttribute |= m_owner.GetFriendlyAttribute();
		}
		
		m_transform.position = a_shootPosition;
		m_transform.rotation = Quaternion.LookRotation(a_shootDirection);
		
		m_lastHitObject = null;

		m_traceId = a_traceId;
		
		// Shows the model and begins the trail before the object is enabled.
		SetBulletActive(true);
		
		m_active = true;
		
		gameObject.SetActive(true);
		
		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		
		Ray ray = new Ray(m_moveStartPosition, m_moveDirection);
		
		// For example, speed 100 allows at most 300 units. Only objects carrying the Background
		// attribute can shorten this, through RaycastFilter_FirstTime.
		m_endDistance = m_speed * BulletLifeTime;
		if(manager.Raycast(ray, m_endDistance, RaycastFilter_FirstTime, ref m_terminalHit)) {
			m_endDistance = m_terminalHit.distance;
		} else {
			// Resetting the record ensures a stale hit from a previous shot is never applied at
			// the end point.
			m_terminalHit.hitObject = null;
			m_terminalHit.hitCollider = null;
			m_terminalHit.position = Vector3.zero;
			m_terminalHit.normal = Vector3.forward;
			m_terminalHit.distance = 0.0f;
		}
		
		return true;
	}

	//--------------------------------------------------
	//	弾丸のクリア
	//--------------------------------------------------
	public override void Clear() {
		
		// Stops updates and hides the object at once, without ending the trail or changing
		// m_bulletActive. Shoot resets both later.
		m_active = false;
		gameObject.SetActive(false);
	}
	
	//--------------------------------------------------
	//	属性の取得
	//--------------------------------------------------
	public override Attribute GetAttribute() {
		
		// Bullets take the side of the weapon's owner, or none if the shot had no owner.
		return (m_owner != null) ? m_owner.GetAttribute() : Attribute.None;
	}

	public override BCR_TPS_WeaponAmmoType GetAmmoType() {
		return BCR_TPS_WeaponAmmoType.Bullet;
	}
	
	public override GameObject GetAmmoModel() {
		return bulletPrefab;
	}

	public override Vector2 GetDispersionAngle() {
		return m_dispersionAngle;
	}
	
	//--------------------------------------------------
	//	弾丸表示の設定
	//--------------------------------------------------
	private void SetBulletActive(bool a_active) {
		
		// Toggling visibility and the trail together means every stop path also closes the trail,
		// which OnUpdate waits on.
		if(m_bullet != null) {
			m_bullet.SetActive(a_active);
		}
		m_bulletActive = a_active;
		
		//	弾道の開始・終了を登録
		if(m_trail != null) {
			if(a_active) {
				m_trail.Begin(Vector3.zero);
			} else {
				m_trail.End();
			}
		}
	}
	
	//--------------------------------------------------
	//	弾丸の処理
	//--------------------------------------------------
	private void UpdateBullet(float a_moveDistance) {
		
		//	非アクティブなら何もしない
		if(!m_bulletActive) {
			return;
		}
		
		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		
		// Clamps the step to the remaining distance. For example, end 300, moved 290 and step 20
		// gives a step of 10 and marks this as the final move.
		float limitDistance = m_endDistance - m_moveDistance;
		
		bool isEndMove = false;
		if(a_moveDistance >= limitDistance) {
			a_moveDistance = limitDistance;
			isEndMove = true;
		}
		
		Ray ray = new Ray(m_transform.position, m_moveDirection);
		// Only the clamped step is cast, so the bullet cannot hit anything past its end point.
		if(manager.Raycast(ray, a_moveDistance, RaycastFilter, ref m_workHit)) {
			
			//	爆発弾
			if(m_parameter.explosion) {
				
				// The bullet moves only to the hit point; OnExplosionHit has already stopped it.
				OnExplosionHit(m_workHit);
				
				a_moveDistance = m_workHit.distance;
				
			} else {
				
				//	複数ヒットしたすべてに弾痕を残す
				
				List<BCR_TPS_RaycastHit> hitList = manager.GetRaycastHitSortedList();
				// Each hit in the manager's sorted list is processed in turn. Travel is cut to the
				// nearest processed hit. The loop ends when OnGunshotHit reports that the bullet
				// stopped, so penetrating shots damage every object that lets them through.
				for(int i = 0; i < hitList.Count; ++i) {
					
					BCR_TPS_RaycastHit c_hit = hitList[i];
					
					//	貫通防止
					if(c_hit.hitObject == m_lastHitObject) {
						// Skips the object hit just before, whether earlier in this list or in the
						// previous frame.
						continue;
					}
					m_lastHitObject = c_hit.hitObject;
					
					//	到達点を更新
					a_moveDistance = Mathf.Min(c_hit.distance, a_moveDistance);
					
					if(!OnGunshotHit(c_hit)) {
						break;
					}
				}
			}
			
		} else {
			
			// A clear step allows the previously hit object to be hit again.
			m_lastHitObject = null;
			
			//	終点ターゲットにヒットさせる
			if(isEndMove) {
				
				if(m_terminalHit.hitObject != null) {
					
					// Setting the distance to this step makes the range check in OnGunshotHit use
					// the true total travel.
					m_terminalHit.distance = a_moveDistance;
					if(m_parameter.explosion) {
						OnExplosionHit(m_terminalHit);
					} else {
						OnGunshotHit(m_terminalHit);
					}
				}
				
				// The bullet ends at the end point whether or not a terminal object exists.
				SetBulletActive(false);
			}
		}
		
		//	実際の移動を反映
		m_moveDistance += a_moveDistance;
		// Distance and position advance by the possibly shortened step, so after a hit the bullet
		// rests at the hit point.
		m_transform.position += m_moveDirection * a_moveDistance;
	}
	
	/// <summary>
	/// Rejects the owner, anything carrying an ignored attribute, dead objects and objects that
	/// refuse gunshot damage.
	/// </summary>
	private bool RaycastFilter(BCR_TPS_Object a_object) {
		
		if(a_object == m_owner) {
			return false;
		}
		
		if(a_object.ContainAttribute(m_ignoreAttribute)) {
			return false;
		}
		
		if(a_object.IsDead()) {
			return false;
		}
		
		if(a_object.IsGunshotDamageDisable()) {
			return false;
		}
		
		return true;
	}
	
	//	発射直後のRaycastのみの対象フィルター
	private bool RaycastFilter_FirstTime(BCR_TPS_Object a_object) {
		
		if(a_object == m_owner) {
			return false;
		}
		
		// Only background objects are accepted, so the end distance is set by scenery and never by
		// actors.
		if(!a_object.ContainAttribute(Attribute.Background)) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Notifies the owner, draws a bullet mark and applies damage. It returns DamageGunshot's
	/// result; false means the bullet was stopped and hidden here.
	/// </summary>
	private bool OnGunshotHit(BCR_TPS_RaycastHit a_hit) {

		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;
		
		if(m_owner != null) {
			m_owner.OnAttackHit(a_hit.hitObject, m_traceId);
		}
				
		//	弾痕を描く
		manager.BulletMark(
			a_hit.hitCollider,
			a_hit.position,
			a_hit.normal,
			markLevel);
		
		//	射程距離を超えたらダメージ半減
		int damage = m_damage;
		// Integer halving. For example, range 50, 45 travelled plus a hit at 10 gives 55 > 50, so
		// damage 25 becomes 12.
		if(m_moveDistance + a_hit.distance > m_range) {
			damage = m_damage / 2;
		}
		
		//	ダメージを与える
		if(!a_hit.hitObject.DamageGunshot(
			BCR_TPS_DamageFactor.Bullet,
			m_owner,
			damage,
			m_parameter.damageAttributeList,
			m_impact,
			a_hit.position,
			a_hit.normal,
			m_moveStartPosition,
			a_hit.hitCollider,
			m_penetrated)) {
			
			//	弾丸消滅
			SetBulletActive(false);
			return false;
		}
		
		return true;
	}

	private void OnExplosionHit(BCR_TPS_RaycastHit a_hit) {

		// The explosion deals full m_damage, with no halving past range.
		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;

		//	爆発中心位置を弾の進行方向と逆に少しずらす
		Vector3 explodeCenter = a_hit.position - m_moveDirection * 0.1f;

		//	爆発処理
		manager.Explode
			(
				BCR_TPS_DamageFactor.Bullet,
				m_owner,
				explodeCenter,
				m_parameter.explosionDuration,
				m_parameter.explosionRadius,
				m_damage,
				m_parameter.damageAttributeList,
				m_impact,
				m_parameter.explosionEffectId
			);

		//	弾消滅
		SetBulletActive(false);
	}

	/// <summary>
	/// The trail's own activeSelf shows whether it is still drawing. A bullet without a trail
	/// counts as finished.
	/// </summary>
	private bool IsTrailActive() {
		if(m_trail != null) {
			return m_trail.gameObject.activeSelf;
		}
		return false;
	}
}
