/*
 * A guided rocket moved by hand each frame rather than by physics. Shoot records launch data and
 * the owner's lock-on target. OnUpdate advances the rocket along m_direction plus the owner's
 * launch velocity, turns it toward the target after guidedStart at a capped rate, and raycasts
 * each step through BCR_TPS_Manager. A raycast hit, the lifetime running out, a gunshot, or an
 * explosion not from the owner all lead to OnDead, which explodes, hides the model, ends the trail
 * and switches to Trail. The object deactivates only after the trail has turned itself off. While
 * Active it can be locked onto and has one life.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_Missle")]
public class BCR_TPS_Missile : BCR_TPS_Ammo
{
	//--------------------------------------------------------------------
	// constant variables.
	//--------------------------------------------------------------------
	private const float					LifeTime = 5.0f;		// 発射後は5秒で強制的に終了。
	
	//--------------------------------------------------------------------
	// member types.
	//--------------------------------------------------------------------
	private enum State
	{
		Deactive,		// 無効。
		Active,			// 有効、移動中。
		Trail			// 軌跡の消滅待ち。
	}
	
	//--------------------------------------------------------------------
	// member variables.
	//--------------------------------------------------------------------
	[SerializeField]	GameObject						missilePrefab;
	[SerializeField]	BCR_TPS_TrailBase					trailPrefab;
	[SerializeField]	string							flyingAudioId;
	
	private State										m_state;
	private Parameter									m_parameter;
	private BCR_TPS_Actor								m_owner;
	/// <summary>
	/// Sampled once in Shoot and added to every step, so the missile keeps the shooter's motion at
	/// launch.
	/// </summary>
	private Vector3										m_ownerVelocity;
	private	float										m_startTime;					
	private Vector3										m_direction;
	private	BCR_TPS_Object								m_target;						// ロックオン中の対象。
	/// <summary>
	/// Rotated by the target's transform direction each frame, so the offset turns with the target.
	/// </summary>
	private Vector3										m_targetOffset;					// 対象に対するオフセット
	private	int											m_damage;
	/// <summary>
	/// The owner's attribute at launch; the raycast filter skips objects that carry it.
	/// </summary>
	private BCR_TPS_Object.Attribute					m_ignoreAttribute;
	private int											m_impact;
	private float										m_speed;						// 秒速m
	private int											m_traceId;						// キル追跡用のユニークなキーID。
	
	private GameObject									m_missile;						// ミサイルのモデル。
	private BCR_TPS_TrailBase								m_trail;						// ミサイルの後ろの煙
	
	/// <summary>
	/// One hit record reused for every raycast and filled by reference.
	/// </summary>
	private BCR_TPS_RaycastHit				m_workHit = new BCR_TPS_RaycastHit();
	private OBMEREX_AudioObject								m_audioObject;					// AudioId再生オブジェクト
	
	//--------------------------------------------------------------------
	// methods.
	//--------------------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();
		
		m_state = State.Deactive;
		
		// 各パーツを構築。
		if (missilePrefab != null)
		{
			m_missile = (GameObject) GameObject.Instantiate(missilePrefab);
			m_missile.transform.SetParentKeepLocalTransform( m_transform );
		}
		if (trailPrefab != null)
		{
			m_trail = ((GameObject)GameObject.Instantiate(trailPrefab.gameObject)).GetComponent<BCR_TPS_TrailBase>();
			if( m_trail != null )
			{
				m_trail.transform.SetParentKeepLocalTransform( m_transform );
			}
		}

		// colliderの収集
		CollectCollider( m_transform, true );
		// Registration happens once at wake, so the manager knows about the pooled missile even
		// while it is inactive.
		BCR_TPS_Manager.Instance.EntryObject( this );
	}
	
	protected override void OnStart()
	{
		base.OnStart();
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		switch( m_state )
		{
			case State.Deactive:
			{
			}
			break;
			
			case State.Active:
			{
				float passedTime = BCR_TPS_Time.GetTime() - m_startTime;
				
				// 生存寿命より長くなっている場合には、強制的に爆発させる。
				if( passedTime > LifeTime )
				{
					OnDead( m_transform.position );
				}
				else
				{
					float deltaTime = BCR_TPS_Time.GetDeltaTime();
					// A zero or negative delta, such as during a pause, skips the whole frame,
					// including the lifetime check's movement.
					if( deltaTime <= 0.0f )
					{
						break;
					}
					
					// 移動開始地点。
					Vector3 currentPosition = m_transform.position;
					Vector3 nextPosition = currentPosition;
					
					Vector3 ownerMove = m_ownerVelocity * deltaTime;
					nextPosition += ownerMove;
		
					// 誘導開始時間を過ぎていれば軌道を修正する。
					bool guided = passedTime >= m_parameter.guidedStart;	
					if( guided )
					{
						if( m_target != null
								&& ! m_target.IsDead() )
						{
							// 相手のピボットを算出する。
							Transform targetTransform = m_target.GetTransform();
							// The aim point is the target's lock-on position plus the dispersion
							// offset chosen in Shoot.
							Vector3 hitPoint = m_target.GetLockOnPosition() + targetTransform.TransformDirection( m_targetOffset );

							// ピボットと現在位置を結んだベクトルを計算する。
							Vector3 newNormal = Vector3.Normalize(hitPoint - nextPosition);

							// 最大でguidedSpeed * deltaTime度まで回転させる。
							float angle = Vector3.Angle(m_direction, newNormal);
							float rotateAngle = m_parameter.guidedSpeed * deltaTime;
							// The turn is capped at guidedSpeed times delta degrees per frame. For
							// example, at 90 degrees per second and a delta of 0.02, a 10-degree
							// error turns only 1.8 degrees this frame.
							angle = Mathf.Min( angle, rotateAngle );

							Vector3 dot = Vector3.Cross(m_direction, newNormal);
							// The rotation axis is the cross product of the current and desired
							// directions, so the direction turns within the plane that contains
							// both.
							m_direction = Quaternion.AngleAxis(angle, dot) * m_direction;
						}
					}

					Vector3 step = m_direction * m_speed * deltaTime;
					Vector3 forward = step + ownerMove;
					float range = forward.magnitude;
					Vector3 rayNormal = forward / range;
					Ray ray = new Ray(currentPosition, rayNormal);
					// The ray spans the full displacement, including the owner's motion, from the
					// current position, so a fast missile cannot step past a thin object between
					// frames.
					if(BCR_TPS_Manager.Instance.Raycast(ray, range, new BCR_TPS_Manager.ObjectEnumerateFilter(RaycastFilter), ref m_workHit))
					{
						// 当たり判定
						OnDead( m_workHit.position );
					}
					else
					{
						nextPosition += step;
						// With no hit, the new position is the current position plus the owner's
						// motion plus the step; on a hit, the missile is not moved and explodes at
						// the hit point.
						m_transform.position = nextPosition;
						m_transform.rotation = Quaternion.LookRotation(m_direction);
					}
				}
			}
			break;

			// 残滓を待つだけ。
			case State.Trail:
			{
				// The Trail state waits until there is no trail or the trail object has
				// deactivated itself after End.
				if( m_trail == null
						|| ! m_trail.gameObject.activeSelf)
				{
					this.gameObject.SetActive(false);
					m_state = State.Deactive;
				}
			}
			break;
		}
	}
	
	public override void Setup( Parameter a_parameter )
	{
		m_parameter = a_parameter;
	}
	
	/// <summary>
	/// レイが当たるか判定
	/// </summary>
	private bool RaycastFilter(BCR_TPS_Object a_object)
	{
		// 発射した本人とは判定しない。
		if(a_object == m_owner)
		{
			return false;
		}
		// 同じ属性の場合は判定をしない。
		if(a_object.ContainAttribute(m_ignoreAttribute))
		{
			return false;
		}
		// ヒットポイントがないのであれば判定しない。
		if(a_object.IsDead())
		{
			return false;
		}
		return true;
	}
	
	public override bool Shoot( BCR_TPS_Weapon a_weapon, Vector3 a_shootPosition, Vector3 a_shootDirection, float a_dispersion, Transform a_muzzleLocator, int a_damage, int a_impact, float a_speed, float a_range, bool a_penetrated, int a_traceId)
	{
		m_target = null;
		m_owner = a_weapon != null ? a_weapon.GetOwner() : null;
		if( m_owner != null )
		{
			m_target = m_owner.GetLockOnTarget();

			// バラけ具合に応じてターゲットを対象物から外す。
			if(m_target != null)
			{
				int r0 = Random.Range(0, 100);
				int dispersionPercent = Mathf.FloorToInt(100.0f * a_dispersion);
				if( r0 < dispersionPercent )
				{
					Vector3 targetPosition = m_target.GetLockOnPosition();
					float angle = -90.0f + Random.value * 180.0f;
					// a_dispersion sets the miss chance. For example, 0.3 gives 30, and a roll
					// from 0 to 99 misses when it is below 30. A miss aims 5 units out at a random
					// yaw of −90 to 90 degrees around up; for an upright target, the aim point
					// sits at a world height of about −1.
					m_targetOffset = Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(0.0f, -targetPosition.y - 1.0f, 5.0f);
				}
				else
				{
					m_targetOffset = Vector3.zero;
				}
			}
		}
		
		this.gameObject.SetActive(true);
		// Captured after activation; with no owner, the missile carries no inherited motion.
		m_ownerVelocity = m_owner != null ? m_owner.GetVelocity() : Vector3.zero;
		
		m_direction = a_shootDirection;
		m_ignoreAttribute = m_owner != null ? m_owner.GetAttribute() : BCR_TPS_Object.Attribute.None;
		m_damage = a_damage;
		m_impact = a_impact;
		m_speed = a_speed;
		m_startTime = BCR_TPS_Time.GetTime();
		m_traceId = a_traceId;
		
		m_transform.position = a_shootPosition;
		m_transform.rotation = Quaternion.LookRotation(m_direction);
		
		// トレイルとミサイルのモデル（見た目の表現）の表示
		m_missile.SetActive(true);
		if( m_trail != null )
		{
			m_trail.Begin(m_ownerVelocity);
		}
		
		// 飛翔音
		StopAudio();
		m_audioObject = BCR_TPS_Audio.Instance.Play( flyingAudioId, this.m_transform );
		
		m_state = State.Active;
		return true;
	}
	
	/// <summary>
	/// 実行中にWeaponから外された場合
	/// </summary>
	public override void Clear()
	{
		StopAudio();
		gameObject.SetActive(false);
		m_state = State.Deactive;
	}
	
	/// <summary>
	/// ミサイルが銃弾で当たった場合は起爆させます。
	/// </summary>
	public override bool DamageGunshot( BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_damage, int[] a_damageAttributeList, int a_impact, Vector3 a_hitPosition, Vector3 a_hitNormal, Vector3 a_shootPosition, Collider a_collider, bool a_penetrated)
	{
		if(a_attacker == m_owner)
		{
			// The owner's own bullets never detonate the missile; the caller's penetration flag is
			// returned unchanged.
			return a_penetrated;
		}
		
		if(!IsDead())
		{
			OnDead(m_transform.position);
		}
		return a_penetrated;
	}

	/// <summary>
	/// ミサイルに爆発で当った場合は起爆させます。
	/// </summary>
	public override bool DamageExplosion( BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_damage, int[] a_damageAttributeList, int a_impact, Vector3 a_position, float a_radius, Collider a_collider )
	{
		// The base class decides first whether the explosion applies at all; only then is the
		// owner checked.
		if( ! base.DamageExplosion(a_factor, a_attacker, a_damage, a_damageAttributeList, a_impact, a_position, a_radius, a_collider) )
		{
			return false;
		}
		
		if(a_attacker == m_owner)
		{
			return false;
		}
		
		// IsDead is true in every state except Active, so a second hit during Trail or after
		// OnDead does not explode again.
		if(!IsDead())
		{
			OnDead(m_transform.position);
		}
		return true;
	}

	/// <summary>
	/// ミサイルを爆発させ、軌跡の消滅待ちに移行する。
	/// </summary>
	private void OnDead( Vector3 a_position)
	{
		// 爆発させ消失を行う。
		BCR_TPS_Manager.Instance.Explode( BCR_TPS_DamageFactor.Missile,
				m_owner,
				a_position,
				m_parameter.explosionDuration,
				m_parameter.explosionRadius,
				m_damage,
				m_parameter.damageAttributeList,
				m_impact,
				m_parameter.explosionEffectId,
				m_traceId);

		m_missile.SetActive(false);
		if( m_trail != null )
		{
			m_trail.End();
		}
		StopAudio();
		// Raycasting and movement stop here; the Trail case in OnUpdate then waits for the trail
		// to finish.
		m_state = State.Trail;
	}
	
	private void StopAudio()
	{
		if( m_audioObject != null )
		{
			m_audioObject.Stop(0.5f);
			// Clearing the reference makes repeated calls do nothing.
			m_audioObject = null;
		}
	}
	
	//--------------------------------------------------------------------
	// implement methods. ( BCR_TPS_Ammo )
	//--------------------------------------------------------------------
	public override BCR_TPS_Object.Attribute GetAttribute()
	{
		return m_owner != null ? m_owner.GetAttribute() : BCR_TPS_Object.Attribute.None;
	}
	
	public override BCR_TPS_Object.Attribute GetFriendlyAttribute()
	{
		return GetAttribute();
	}
	
	public override bool IsActive()
	{
		// Stays true during Trail, so a missile that has exploded still counts as active until the
		// trail finishes.
		return m_state != State.Deactive;
	}
	
	public override bool IsDead()
	{
		return m_state != State.Active;
	}
	
	public override bool CanLockOn() {
		return m_state == State.Active;
	}

	public override int GetMaxLife()
	{
		return 1;
	}
	
	public override int GetLife()
	{
		// Follows IsActive, so the life remains 1 during Trail even though IsDead is already true.
		return IsActive() ? 1 : 0;
	}
	
	public override BCR_TPS_WeaponAmmoType GetAmmoType()
	{
		return BCR_TPS_WeaponAmmoType.Missile;
	}
	
	public override GameObject GetAmmoModel() {
		return missilePrefab;
	}
}
