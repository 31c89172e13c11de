/*
 * A thrown physics projectile that flies as a Rigidbody after Shoot and plays a contact sound on
 * each collision. After a fixed fuse it either explodes through BCR_TPS_Manager or, when the
 * Parameter turns explosion off, acts as a blunt projectile that deals gunshot damage on fast
 * impacts. Setup must run before Shoot and before any collision, since the update and collision
 * paths both read m_parameter. Shoot arms the grenade and starts the fuse, OnUpdate sends one
 * warning a second before ignition and then explodes and deactivates, and Clear disarms it. The
 * static CalcThrowVelocityAndTime computes a launch velocity and flight time toward a target
 * point.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
[AddComponentMenu("BCR/TPS/TPS_Grenade")]
public class BCR_TPS_Grenade : BCR_TPS_Ammo
{
	//--------------------------------------------------------------------
	// member types.
	//--------------------------------------------------------------------
	private enum State
	{
		Deactive,
		Active
	}
	
	//--------------------------------------------------------------------
	// member variables.
	//--------------------------------------------------------------------
	[SerializeField] GameObject			grenadePrefab;
	/// <summary>
	/// Seconds from Shoot to ignition; the fuse starts at the throw, not at the first impact.
	/// </summary>
	[SerializeField] float				ignitionDelay = 3.0f;
	[SerializeField] string				collisionFloorAudioId = "bd_c_bomb_dmg_a";
	[SerializeField] string				collisionWallAudioId = "bd_c_bomb_dmg_b";
	[SerializeField] string				collisionRollAudioId = "bd_c_bomb_dmg_c";
	/// <summary>
	/// Relative impact speed at or below which a contact counts as rolling; such contacts play the
	/// rolling sound and never deal gunshot damage.
	/// </summary>
	[SerializeField] float				collisionRollVelocity = 2.0f;
	
	private Rigidbody					m_rigidbody;
	private BCR_TPS_Actor				m_owner;
	private Parameter					m_parameter;
	private	State						m_state;
	private Vector3						m_shootPosition;
	private	int							m_damage;
	private int							m_impact;
	private float						m_ignitionTime;
	private int							m_traceId;
	
	//--------------------------------------------------------------------
	// methods.
	//--------------------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();

		// The visible model is a child instance of grenadePrefab, created once per pooled grenade;
		// GetAmmoModel returns the prefab, not this instance.
		GameObject model = (GameObject) GameObject.Instantiate(grenadePrefab);
		model.GetComponent<Transform>().SetParent( m_transform, false );
		
		m_rigidbody = GetComponent<Rigidbody>();
		// Continuous detection keeps a fast thrown body from passing through thin colliders
		// between physics steps.
		m_rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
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
				// 爆発号に合わせて通知。
				float time = BCR_TPS_Time.GetTime();
				// The warning fires only in the frame whose interval crosses explosionStartTime,
				// so it is sent once. For example, with ignition at 10.0 and frames at 8.98 and
				// 9.01, the check 8.98 < 9.0 <= 9.01 holds in the second frame.
				float oldTime = BCR_TPS_Time.GetTime() - BCR_TPS_Time.GetDeltaTime();
				float explosionStartTime = this.m_ignitionTime - 1.0f;
				if (m_parameter.explosion
						&& time >= explosionStartTime
						&& oldTime < explosionStartTime)
				{
					// The last argument is the time left until ignition plus the explosion
					// duration; for example, 0.99 + 0.5 = 1.49 seconds.
					BCR_TPS_Manager.Instance.OnWarning( this, m_rigidbody.position, m_parameter.explosionRadius, this.m_ignitionTime - time + m_parameter.explosionDuration );
				}
				
				if( BCR_TPS_Time.GetTime() >= this.m_ignitionTime )
				{
					if( m_parameter.explosion )
					{
						BCR_TPS_Manager.Instance.Explode(
							BCR_TPS_DamageFactor.Grenade,
							this.m_owner,
							m_rigidbody.position,
							m_parameter.explosionDuration,
							m_parameter.explosionRadius,
							this.m_damage,
							m_parameter.damageAttributeList,
							this.m_impact,
							m_parameter.explosionEffectId,
							m_traceId);
					}

					// Deactivating stops further updates and collisions until the next Shoot
					// reactivates the object.
					this.gameObject.SetActive(false);
					m_state = State.Deactive;
				}
			}
			break;
		}
	}
	
	//--------------------------------------------------------------------
	// implement methods. ( BCR_TPS_Ammo )
	//--------------------------------------------------------------------
	public override void Setup( Parameter a_parameter )
	{
		m_parameter = a_parameter;
	}
	
	public override bool Shoot( BCR_TPS_Weapon a_weapon, Vector3 a_shootPosition, Vector3 a_shootDirection, float a_dispersion, Transform a_muzzleLocator, int a_damage, int a_impact, float a_speed, float a_range, bool a_penetrated, int a_traceId)
	{
		this.gameObject.SetActive(true);

		// ownerがある場合には、その移動方向も考慮したものにする。
		m_owner = a_weapon != null ? a_weapon.GetOwner() : null;
		if( m_owner != null )
		{
			// The owner's velocity is added to the throw velocity. For example, a direction of
			// (0,0,1) at speed 10 plus an owner velocity of (2,0,0) gives (2,0,10), so the speed
			// becomes about 10.2 and the direction is renormalized; the check below leaves the
			// direction unchanged when the composite is zero.
			Vector3 composite = a_shootDirection * a_speed + m_owner.GetVelocity();
			a_speed = composite.magnitude;
			if( a_speed > 0.0f )
			{
				a_shootDirection = composite / a_speed;
			}
		}
		
		m_shootPosition = a_shootPosition;
		
		m_rigidbody.position = a_shootPosition;
		m_rigidbody.velocity = a_shootDirection * a_speed;
		m_rigidbody.rotation = Quaternion.LookRotation(a_shootDirection);
		// Spins the grenade about its own right axis at 10 radians per second, so it tumbles end
		// over end along its flight.
		m_rigidbody.angularVelocity = m_rigidbody.rotation * Vector3.right * 10.0f;
		
		m_damage = a_damage;
		m_impact = a_impact;
		m_ignitionTime = BCR_TPS_Time.GetTime() + ignitionDelay;
		m_traceId = a_traceId;
		m_state = State.Active;
		return true;
	}
	
	public override void Clear()
	{
		m_state = State.Deactive;
		gameObject.SetActive(false);
	}
	
	public override BCR_TPS_Object.Attribute GetAttribute()
	{
		return m_owner != null ? m_owner.GetAttribute() : BCR_TPS_Object.Attribute.None;
	}
	
	public override BCR_TPS_WeaponAmmoType GetAmmoType() {
		return BCR_TPS_WeaponAmmoType.Grenade;
	}
	
	public override GameObject GetAmmoModel() {
		return grenadePrefab;
	}
	
	/// <summary>
	/// Becomes negative once the ignition time has passed.
	/// </summary>
	public float GetIgnitionRemainTime()
	{
		return m_ignitionTime - BCR_TPS_Time.GetTime();
	}
	
	//--------------------------------------------------------------------
	// events.
	//--------------------------------------------------------------------
	private void OnCollisionEnter(Collision a_collision)
	{
		BCR_TPS_Object otherObject = null;
		Vector3 hitPosition = Vector3.zero;
		Vector3 hitNormal = Vector3.up;
		Collider otherCollider = null;

		// Only the first contact is used; when there are no contacts, the position stays at zero
		// and the normal points straight up.
		if( a_collision.contacts != null && a_collision.contacts.Length > 0 )
		{
			hitPosition = a_collision.contacts[0].point;
			hitNormal = a_collision.contacts[0].normal;
			otherCollider = a_collision.contacts[0].otherCollider;
			BCR_TPS_ObjectCollider otherObjectCollider = otherCollider.GetComponent<BCR_TPS_ObjectCollider>();
			if( otherObjectCollider != null )
			{
				otherObject = otherObjectCollider.GetOwner();
			}
		}

		float relativeVelocity = a_collision.relativeVelocity.magnitude;
		
		// 衝突したときの音声。
		if( relativeVelocity <= collisionRollVelocity )
		{
			BCR_TPS_Audio.Instance.Play( collisionRollAudioId, m_transform.position );
		}
		else
		{
			float dot = Vector3.Dot(hitNormal, Vector3.up);
			// A dot product above 0.75 means the surface normal lies within about 41 degrees of
			// straight up, so the floor sound plays; steeper surfaces play the wall sound.
			if( dot > 0.75f )
			{
				BCR_TPS_Audio.Instance.Play( collisionFloorAudioId, m_transform.position );
			}
			else
			{
				BCR_TPS_Audio.Instance.Play( collisionWallAudioId, m_transform.position );
			}
		}
		
		if( m_parameter.explosion )
		{
			// 兵士に当たった場合は速度を無くします。
			if( otherObject != null && otherObject.GetType() == typeof(BCR_TPS_Soldier) )
			{
				// The check is an exact type match, so subclasses of BCR_TPS_Soldier keep their
				// velocity. Only linear velocity is cleared, so the grenade stops instead of
				// rebounding off the soldier.
				m_rigidbody.velocity = Vector3.zero;
			}
		}
		else
		{
			// ダメージを与える
			if( relativeVelocity > collisionRollVelocity && otherObject != null )
			{
				// A non-explosive grenade damages only BCR_TPS_Object targets, and only on impacts
				// faster than the rolling threshold; the throw position is passed as the shot
				// origin.
				otherObject.DamageGunshot( BCR_TPS_DamageFactor.Bullet, m_owner, m_damage, m_parameter.damageAttributeList, m_impact, hitPosition, hitNormal, this.m_shootPosition, otherCollider, false);
			}
		}
	}
	
	//--------------------------------------------------------------------
	// static methods.
	//--------------------------------------------------------------------
	/// <summary>
	/// 投げる速度を計算する。
	/// </summary>
	public static bool CalcThrowVelocityAndTime( Vector3 a_throwPoint, Vector3 a_dropPoint, float a_range, out Vector3 a_velocity, out float a_arrivalTime )
	{
		// The outputs are zeroed first, so callers receive zeros whenever the method returns
		// false.
		a_velocity = Vector3.zero;
		a_arrivalTime = 0.0f;
		float g = Physics.gravity.magnitude;
		
		Vector3 distVec = a_dropPoint - a_throwPoint;
		if( distVec.magnitude > a_range )
		{
			// A target beyond range is pulled in along the same line to exactly a_range.
			distVec = distVec.normalized * a_range;
		}
		Vector3 xzDistVec = new Vector3( distVec.x, 0.0f, distVec.z );
		float horizonDist = xzDistVec.magnitude;
		float verticalDist = distVec.y;
		
		float throwVz = 0.0f;

		// a is the straight-line distance to the clamped target.
		float a = Mathf.Sqrt( verticalDist * verticalDist + horizonDist * horizonDist );
		float vz2 = -g * horizonDist * horizonDist / ( verticalDist + a );
		if( vz2 < 0.0f )
		{
			// This equals g·(verticalDist + a), the square of the smallest launch speed that
			// reaches the point. For example, with horizonDist 10, verticalDist 0 and g 9.81, it
			// gives 98.1, a speed of about 9.90.
			vz2 = -g * horizonDist * horizonDist / ( verticalDist - a );
			if( vz2 < 0.0f )
			{
				return false;
			}
			
			throwVz = Mathf.Sqrt( vz2 );
			// The speed is raised by 20 percent; in the example, 9.90 becomes about 11.89.
			throwVz *= 1.2f;
		}
		else
		{
			throwVz = Mathf.Sqrt( vz2 );
			
			// 少し前に落とすため、投げる速度を上げる。
			throwVz *= 1.2f;
		}
		
		// t0 = −g·d²/(2v²) is the coefficient of (1 + tan²θ) in the trajectory height at
		// horizontal distance d; in the example, it is −981 / 282.5 ≈ −3.47.
		float t0 = -g * horizonDist * horizonDist / (2.0f * throwVz * throwVz);

		// y = d * tanθ + t0 * ( 1 + tanθ^2 ) を tanθ について解く。
		float b = horizonDist / t0;
		// Dividing t0·tan²θ + d·tanθ + (t0 − y) = 0 by t0 gives tan²θ + b·tanθ + c = 0. In the
		// example, b ≈ −2.88 and c = 1, so disc ≈ 1.07. A negative disc means the speed cannot
		// reach the point.
		float c = ( t0 - verticalDist ) / t0;
		float disc = b * b / 4.0f - c;
		if( disc < 0.0f )
		{
			return false;
		}
		
		// Taking the smaller root picks the flatter of the two arcs; in the example, 1.44 − 1.04 ≈
		// 0.40, which is an angle of about 22 degrees.
		float angle = Mathf.Atan( -b / 2.0f - Mathf.Sqrt( disc ) );

		// Normalizes the horizontal direction so it can be scaled by the horizontal speed.
		xzDistVec /= horizonDist;
		
		// Splits the speed into horizontal and vertical parts; in the example, about 11.02 and
		// 4.45.
		float vecZW = Mathf.Cos( angle ) * throwVz;
		float vecYW = Mathf.Sin( angle ) * throwVz;
		
		a_velocity = xzDistVec * vecZW;
		a_velocity.y = vecYW;
		// The flight time is the horizontal distance divided by the horizontal speed; in the
		// example, 10 / 11.02 ≈ 0.91 seconds.
		a_arrivalTime = horizonDist / (vecZW);
		return true;
	}
}
