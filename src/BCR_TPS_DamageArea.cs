/*
 * A trigger volume that, once fired, attaches to the muzzle locator, grows to the explosion radius
 * and, until its duration ends, applies an explosion hit to each object whose collider enters it,
 * except the owner and objects that share the owner's attribute. Setup must store the Parameter
 * before Shoot, because Shoot reads explosionRadius and explosionDuration from it. OnUpdate hides
 * the area once the end time passes, and Clear hides it at once.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class BCR_TPS_DamageArea : BCR_TPS_Ammo
{
	//--------------------------------------------------------------------
	// member variables.
	//--------------------------------------------------------------------
	private Parameter			m_parameter;
	private BCR_TPS_Actor		m_owner;
	private int					m_damage;
	private int					m_impact;
	/// <summary>
	/// Absolute time on the BCR_TPS_Time clock at which OnUpdate hides the area, set in Shoot to
	/// the current time plus explosionDuration.
	/// </summary>
	private float				m_endTime;

	//--------------------------------------------------------------------
	// methods.
	//--------------------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Compared with >=, so a zero explosionDuration hides the area on the first update after
		// Shoot.
		if( BCR_TPS_Time.GetTime() >= m_endTime )
		{
			this.gameObject.SetActive(false);
		}
	}
	
	private void OnTriggerEnter(Collider a_collider)
	{
		BCR_TPS_ObjectCollider line = a_collider.GetComponent<BCR_TPS_ObjectCollider>();
		if (line == null) {
			return;
		}
		BCR_TPS_Object owner = line.GetOwner();
		if (owner == null)
		{
			return;
		}
		if (owner == m_owner)
		{
			return;
		}
		// m_owner is read without a null check here, so this path relies on Shoot having received
		// a weapon that has an owner.
		if (owner.ContainAttribute(m_owner.GetAttribute()))
		{
			return;
		}
		// The explosion centre passed is the area's own position at the muzzle, and the struck
		// collider is the hit object's main collider rather than the collider that entered the
		// trigger.
		owner.DamageExplosion(BCR_TPS_DamageFactor.Vehicle, m_owner, m_damage, m_parameter.damageAttributeList, m_impact, m_transform.position, m_parameter.explosionRadius, owner.GetMainCollider());
	}

	public override BCR_TPS_Object.Attribute GetAttribute()
	{
		return BCR_TPS_Object.Attribute.None;
	}
	
	//--------------------------------------------------------------------
	// implement methods. ( BCR_TPS_Ammo )
	//--------------------------------------------------------------------
	public override void Setup( Parameter a_parameter )
	{
		m_parameter = a_parameter;
	}
	
	/// <summary>
	/// 事前生成されるので状態はクリアするだけ。
	/// </summary>
	public override void Clear()
	{
		gameObject.SetActive(false);
	}
	
	public override bool Shoot( BCR_TPS_Weapon a_weapon, Vector3 a_shootPosition, Vector3 a_shootDirection, float a_dispersion, Transform a_muzzleLocator, int a_damage, int a_impact, float a_range, float a_speed, bool a_penetrated, int a_traceId)
	{
		this.gameObject.SetActive(true);
		m_transform.parent = a_muzzleLocator;
		m_transform.localPosition = Vector3.zero;
		m_transform.localRotation = Quaternion.identity;
		// Scale follows the radius, so the trigger collider grows with it; for example, a radius
		// of 3 gives a local scale of (3, 3, 3).
		m_transform.localScale = Vector3.one * m_parameter.explosionRadius;
		m_owner = a_weapon != null ? a_weapon.GetOwner() : null;
		m_damage = a_damage;
		m_impact = a_impact;
		m_endTime = BCR_TPS_Time.GetTime() + m_parameter.explosionDuration;
		return true;
	}
	
	public override BCR_TPS_WeaponAmmoType GetAmmoType()
	{
		return BCR_TPS_WeaponAmmoType.DamageArea;
	}
	
	public override GameObject GetAmmoModel()
	{
		return gameObject;
	}
}
