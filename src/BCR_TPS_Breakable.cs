/*
 * Turns a scene prop into an object that breaks in stages as its life falls. OnAwake instantiates
 * one hidden base model and one hidden debris set per BreakLevel. OnStart registers the object
 * with BCR_TPS_Manager and arms it. The gunshot, explosion and collision handlers all feed into
 * Damage, which applies physics force, lowers life and steps through break levels, swapping base
 * models, releasing debris and replaying one shared particle effect. Initialize restores the
 * intact state for reuse, while ClearBreakParts and the cut-scene hooks hide released debris and
 * switch the visible base model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_Breakable")]
public class BCR_TPS_Breakable : BCR_TPS_Object
{
	/// <summary>
	/// Receives the number of break levels still left after a hit and the point where force was
	/// applied; Damage invokes it at most once per call, and only when at least one level was
	/// passed.
	/// </summary>
	public delegate void BreakDelegate(int a_remainBreakLevel, Vector3 a_hitPoint);

	public enum Category
	{
		Big,
		Small,
		Cover,
		Glass,
		Explosive,
		Building,
		Light,
		SilverSkull,
		GoldSkull,
		Max
	}

	public enum BreakForceType
	{
		Default,
		Collision,
		Explosion
	}

	/// <summary>
	/// Init lasts until OnStart has run; Break is entered from OnDead unless m_isKeepCollider is
	/// set, and both CanLockOn and IsActive require Active.
	/// </summary>
	private enum State
	{
		Init,
		Active,
		Break
	}

	public int m_uniqueId;

	public int m_score;

	public string m_nameId;

	public Category m_category;

	public GameObject m_normalObject;

	public ParticleSystem m_breakParticleAsset;

	public BreakLevel[] m_breakLevelArray;

	public string m_damageCueId;

	public string m_breakCueId;

	public int m_life;

	/// <summary>
	/// Minimum impact a hit needs before it removes any life; weaker hits still push the rigidbody.
	/// </summary>
	public int m_resistance;

	public bool m_isLockable;

	public Vector3 m_aimPivotOffset;

	/// <summary>
	/// When true, OnDead leaves the collider enabled and the state Active, so the object stays
	/// targetable at zero life.
	/// </summary>
	public bool m_isKeepCollider;

	public bool m_isPenetration;

	public BreakForceType m_breakForceType;

	public float m_breakForceCollision = 10f;

	public float m_breakForceCollisionRadius = 1f;

	public float m_breakForceExplosion = 20f;

	private BreakDelegate m_breakDelegate;

	private BCR_TPS_Manager m_manager;

	private Collider m_collider;

	private Rigidbody m_rigidbody;

	/// <summary>
	/// Has one entry more than m_breakLevelArray: index 0 is m_normalObject and index i+1 is the
	/// base model shown after level i breaks; levels without a baseAsset get a null model.
	/// </summary>
	private BaseObject[] m_baseArray;

	/// <summary>
	/// Debris for each break level, indexed like m_breakLevelArray; null where a level has no
	/// partsAsset.
	/// </summary>
	private BreakParts[] m_partsArray;

	/// <summary>
	/// A single particle instance reused for every break, repositioned and restarted each time.
	/// </summary>
	private ParticleSystem m_breakParticle;

	private State m_state;

	private int m_nowLife;

	/// <summary>
	/// Count of break levels already passed, which is also the index in m_baseArray of the model
	/// currently shown.
	/// </summary>
	private int m_breakLevel;

	private bool m_baseModelResetOnCutScene;

	[Serializable]
	public class BreakLevel
	{
		public GameObject baseAsset;

		public GameObject partsAsset;

		/// <summary>
		/// Damage passes this level once m_nowLife / m_life is at or below this value, e.g. 0.5
		/// breaks at half life.
		/// </summary>
		public float lifeRate;
	}

	private class BaseObject
	{
		public GameObject model;

		public Transform effectLocator;
	}

	/// <summary>
	/// One physics piece of a debris set, with the local pose captured before the set was ever
	/// released so Initialize can put it back.
	/// </summary>
	private class BreakPartsSubset
	{
		public Vector3 initPosition;

		public Quaternion initRotation;

		public Rigidbody rigidbody;

		public Collider collider;

		public BCR_TPS_BreakParts breakParts;
	}

	private class BreakParts
	{
		public GameObject root;

		public LinkedList<BreakPartsSubset> subsetList;

		public LinkedList<Renderer> rendererList;
	}

	/// <summary>
	/// Each instance is parented under this object keeping its local transform and is deactivated
	/// right away, so only m_normalObject is visible at start; a base model's child named loc_EF,
	/// if present, becomes its effect locator.
	/// </summary>
	protected override void OnAwake()
	{
		m_state = State.Init;
		m_rigidbody = GetComponent<Rigidbody>();
		m_collider = GetComponent<Collider>();
		EntryCollider(m_collider, false);
		if (m_normalObject != null && m_normalObject != base.gameObject)
		{
			CollectCollider(m_normalObject.transform, false);
		}
		m_baseArray = new BaseObject[m_breakLevelArray.Length + 1];
		m_partsArray = new BreakParts[m_breakLevelArray.Length];
		m_baseArray[0] = new BaseObject();
		m_baseArray[0].model = m_normalObject;
		m_baseArray[0].effectLocator = null;
		for (int i = 0; i < m_breakLevelArray.Length; i++)
		{
			BreakLevel breakLevel = m_breakLevelArray[i];
			GameObject gameObject = null;
			Transform transform = null;
			if (breakLevel.baseAsset != null)
			{
				gameObject = (GameObject)UnityEngine.Object.Instantiate(breakLevel.baseAsset);
				gameObject.transform.SetParentKeepLocalTransform(m_transform);
				CollectCollider(gameObject.transform, false);
				transform = gameObject.transform.Find("loc_EF");
				gameObject.SetActive(false);
			}
			m_baseArray[i + 1] = new BaseObject();
			m_baseArray[i + 1].model = gameObject;
			m_baseArray[i + 1].effectLocator = transform;
			BreakParts breakParts = null;
			if (breakLevel.partsAsset != null)
			{
				breakParts = new BreakParts();
				breakParts.root = (GameObject)UnityEngine.Object.Instantiate(breakLevel.partsAsset);
				breakParts.subsetList = new LinkedList<BreakPartsSubset>();
				breakParts.rendererList = new LinkedList<Renderer>();
				breakParts.root.transform.SetParentKeepLocalTransform(m_transform);
				CollectBreakPartsSubset(breakParts, breakParts.root.transform);
				breakParts.root.SetActive(false);
			}
			m_partsArray[i] = breakParts;
		}
		if (m_breakParticleAsset != null)
		{
			m_breakParticle = ((GameObject)UnityEngine.Object.Instantiate(m_breakParticleAsset.gameObject)).GetComponent<ParticleSystem>();
			m_breakParticle.transform.SetParentKeepLocalTransform(m_transform);
			// Keeps the effect from firing when its object is activated by the first break; Damage
			// starts it explicitly.
			m_breakParticle.playOnAwake = false;
			m_breakParticle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Without a manager the component disables itself and stays in Init, so Initialize keeps
	/// returning false.
	/// </summary>
	protected override void OnStart()
	{
		m_manager = BCR_TPS_Manager.Instance;
		if (m_manager == null)
		{
			base.enabled = false;
			return;
		}
		m_manager.EntryBreakable(this);
		m_nowLife = m_life;
		m_state = State.Active;
	}

	public override int GetUniqueId()
	{
		return m_uniqueId;
	}

	public override BCR_TPS_Object.Attribute GetAttribute()
	{
		return BCR_TPS_Object.Attribute.Props;
	}

	public override int GetLife()
	{
		return m_nowLife;
	}

	public override int GetMaxLife()
	{
		return m_life;
	}

	public override bool CanLockOn()
	{
		bool lhs = true;
		// Only an object in the Active state with m_isLockable set can be locked on.
		return m_state == State.Active && lhs == m_isLockable;
	}

	public override Vector3 GetLockOnPosition()
	{
		return m_transform.position + m_aimPivotOffset;
	}

	/// <summary>
	/// Passes a_impact to Damage as both the damage and the impact; the force direction runs from
	/// the shooter to the hit point.
	/// </summary>
	public override bool DamageGunshot(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_damage, int[] a_damageAttributeList, int a_impact, Vector3 a_hitPosition, Vector3 a_hitNormal, Vector3 a_shootPosition, Collider a_collider, bool a_penetrated)
	{
		BreakForceType breakForceType = m_breakForceType;
		if (m_breakForceType == BreakForceType.Default)
		{
			breakForceType = BreakForceType.Collision;
		}
		Vector3 a_forceDirection = Vector3.Normalize(a_hitPosition - a_shootPosition);
		Damage(a_attacker, a_impact, a_impact, breakForceType, a_hitPosition, m_breakForceCollision, a_forceDirection, m_breakForceCollisionRadius);
		m_manager.SetSneaking(false);
		BCR_TPS_Audio.Instance.Play(m_damageCueId, a_hitPosition);
		return m_isPenetration;
	}

	public override bool DamageExplosion(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_damage, int[] a_damageAttributeList, int a_impact, Vector3 a_position, float a_radius, Collider a_collider)
	{
		// The base handler decides whether the explosion applies; when it returns false, no force
		// or damage is taken here.
		if (!base.DamageExplosion(a_factor, a_attacker, a_damage, a_damageAttributeList, a_impact, a_position, a_radius, a_collider))
		{
			return false;
		}
		BreakForceType breakForceType = m_breakForceType;
		if (m_breakForceType == BreakForceType.Default)
		{
			breakForceType = BreakForceType.Explosion;
		}
		// Force points from the explosion centre toward the lock-on position, and the explosion
		// radius doubles as the force radius.
		Vector3 a_forceDirection = Vector3.Normalize(GetLockOnPosition() - a_position);
		Damage(a_attacker, a_impact, a_impact, breakForceType, a_position, m_breakForceExplosion, a_forceDirection, a_radius);
		return true;
	}

	public override void DamageCollision(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_impact, Collision a_collision)
	{
		BreakForceType breakForceType = m_breakForceType;
		if (m_breakForceType == BreakForceType.Default)
		{
			breakForceType = BreakForceType.Collision;
		}
		// Not normalized, so the push grows with the distance between the two objects' origins;
		// only the first contact is read, so the collision needs at least one.
		Vector3 a_forceDirection = GetPosition() - a_collision.contacts[0].otherCollider.transform.position;
		// Guarantees a breaking hit: the value is above m_resistance and at least the full life,
		// e.g. life 50 and resistance 60 give 61, so any remaining life drops to zero and every
		// break level passes in this one call. The attacker is null, so OnDead reports no
		// attacker.
		int a_impact2 = Mathf.Max(GetMaxLife(), m_resistance + 1);
		Damage(null, a_impact2, a_impact2, breakForceType, a_collision.contacts[0].point, m_breakForceCollision, a_forceDirection, m_breakForceCollisionRadius);
	}

	public override bool IsActive()
	{
		return base.IsActive() && m_state == State.Active;
	}

	/// <summary>
	/// Returns false until OnStart has run. Otherwise it restores the intact state: collider on,
	/// only the normal model shown, and each debris set reparented with its pieces back at their
	/// captured poses, stopped, gravity off and renderers on. Life and break level are then reset.
	/// </summary>
	public virtual bool Initialize()
	{
		if (m_state == State.Init)
		{
			return false;
		}
		if (m_collider != null)
		{
			m_collider.enabled = true;
		}
		m_baseArray[0].model.SetActive(true);
		for (int i = 1; i < m_baseArray.Length; i++)
		{
			if (!(m_baseArray[i].model == null))
			{
				m_baseArray[i].model.SetActive(false);
			}
		}
		for (int j = 0; j < m_partsArray.Length; j++)
		{
			BreakParts breakParts = m_partsArray[j];
			if (breakParts != null)
			{
				// Debris released by Damage was moved under the manager's dynamic root, so it must
				// be brought back before its local pose is reset.
				breakParts.root.transform.parent = m_transform;
				breakParts.root.transform.localPosition = Vector3.zero;
				breakParts.root.transform.localRotation = Quaternion.identity;
				for (LinkedListNode<BreakPartsSubset> linkedListNode = breakParts.subsetList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
				{
					BreakPartsSubset value = linkedListNode.Value;
					value.rigidbody.transform.localPosition = value.initPosition;
					value.rigidbody.transform.localRotation = value.initRotation;
					value.rigidbody.useGravity = false;
					value.rigidbody.velocity = Vector3.zero;
				}
				for (LinkedListNode<Renderer> linkedListNode2 = breakParts.rendererList.First; linkedListNode2 != null; linkedListNode2 = linkedListNode2.Next)
				{
					linkedListNode2.Value.enabled = true;
				}
				breakParts.root.SetActive(false);
			}
		}
		m_nowLife = m_life;
		m_breakLevel = 0;
		m_state = State.Active;
		return true;
	}

	/// <summary>
	/// Only levels already passed have released debris. Each still-visible renderer stays on only
	/// if its bounds intersect the given frustum planes, and null planes turn all of them off. A
	/// renderer turned off here stays off until Initialize.
	/// </summary>
	public void ClearBreakParts(Plane[] a_cullingPlanes)
	{
		for (int i = 0; i < m_breakLevel; i++)
		{
			if (m_partsArray[i] == null)
			{
				continue;
			}
			for (LinkedListNode<Renderer> linkedListNode = m_partsArray[i].rendererList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				Renderer value = linkedListNode.Value;
				if (value.enabled)
				{
					value.enabled = ((a_cullingPlanes != null) ? GeometryUtility.TestPlanesAABB(a_cullingPlanes, value.bounds) : false);
				}
			}
		}
	}

	private void Damage(BCR_TPS_Object a_attacker, int a_damage, int a_impact, BreakForceType a_breakForceType, Vector3 a_forcePosition, float a_force, Vector3 a_forceDirection, float a_forceRadius)
	{
		// Force is applied before any life checks, so already-dead objects and hits below
		// m_resistance still get pushed.
		if (m_rigidbody != null)
		{
			AddForce(m_rigidbody, a_breakForceType, a_forcePosition, a_force, a_forceDirection, a_forceRadius);
		}
		// Once life reaches zero further hits change nothing, which also keeps OnDead to a single
		// call.
		if (m_nowLife <= 0)
		{
			return;
		}
		if (a_impact < m_resistance)
		{
			return;
		}
		m_nowLife -= a_damage;
		if (m_nowLife <= 0)
		{
			m_nowLife = 0;
			// OnDead runs before the break levels below advance.
			OnDead(a_attacker);
		}
		int breakLevel = m_breakLevel;
		// Example with m_life 100 and lifeRates 0.7, 0.3, 0: a hit leaving 25 life gives 0.25,
		// which passes 0.7 and 0.3 but not 0, so two levels break in this one call and
		// m_breakLevel ends at 2.
		float num = (float)m_nowLife / (float)m_life;
		while (m_breakLevel < m_breakLevelArray.Length && !(num > m_breakLevelArray[m_breakLevel].lifeRate))
		{
			BCR_TPS_Audio.Instance.Play(m_breakCueId, a_forcePosition);
			BreakParts breakParts = m_partsArray[m_breakLevel];
			if (breakParts != null)
			{
				breakParts.root.SetActive(true);
				// Released debris leaves this object's hierarchy so it no longer follows it;
				// Initialize reparents it.
				breakParts.root.transform.parent = m_manager.GetDynamicObjectRoot();
				for (LinkedListNode<BreakPartsSubset> linkedListNode = breakParts.subsetList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
				{
					BreakPartsSubset value = linkedListNode.Value;
					// Done before gravity and force are applied, so the pieces don't collide with
					// the object's own collider or with each other as they separate.
					IgnoreBreakPartsCollision(value, breakParts);
					value.rigidbody.useGravity = true;
					AddForce(value.rigidbody, a_breakForceType, a_forcePosition, a_force, a_forceDirection, a_forceRadius);
					if (value.breakParts != null)
					{
						value.breakParts.SetBreaker(a_attacker);
					}
				}
			}
			if (m_baseArray[m_breakLevel].model != null)
			{
				m_baseArray[m_breakLevel].model.SetActive(false);
			}
			m_breakLevel++;
			// This index is always valid because m_baseArray has one more entry than there are
			// levels.
			if (m_baseArray[m_breakLevel].model != null)
			{
				m_baseArray[m_breakLevel].model.SetActive(true);
			}
			if (m_breakParticle != null)
			{
				m_breakParticle.gameObject.SetActive(true);
				if (m_baseArray[m_breakLevel].effectLocator != null)
				{
					m_breakParticle.transform.position = m_baseArray[m_breakLevel].effectLocator.position;
				}
				else
				{
					m_breakParticle.transform.position = a_forcePosition;
				}
				// Simulate with its default restart resets the system before Play, so a burst
				// still running from an earlier level starts over.
				m_breakParticle.Simulate(0.005f);
				m_breakParticle.Play();
			}
		}
		if (m_breakLevel > breakLevel && m_breakDelegate != null)
		{
			// Reported once for all levels passed in this call, e.g. with 3 levels and
			// m_breakLevel now 2 it reports 1.
			int a_remainBreakLevel = m_breakLevelArray.Length - m_breakLevel;
			m_breakDelegate(a_remainBreakLevel, a_forcePosition);
		}
	}

	/// <summary>
	/// Awards m_score through the manager; with m_isKeepCollider false it also disables the
	/// collider and moves to Break, which removes the object from lock-on and IsActive.
	/// </summary>
	protected virtual void OnDead(BCR_TPS_Object a_attacker)
	{
		m_manager.ReportPropsDestruction(a_attacker, this, m_score);
		if (!m_isKeepCollider)
		{
			if (m_collider != null)
			{
				m_collider.enabled = false;
			}
			m_state = State.Break;
		}
	}

	/// <summary>
	/// Because every subset of a set is passed in turn, each pair of usable colliders in the set
	/// ends up ignoring the other, and each also ignores the object's own collider.
	/// </summary>
	private void IgnoreBreakPartsCollision(BreakPartsSubset a_target, BreakParts a_breakParts)
	{
		if (!IsColliderEnable(a_target.collider))
		{
			return;
		}
		if (IsColliderEnable(m_collider))
		{
			Physics.IgnoreCollision(a_target.collider, m_collider);
		}
		for (LinkedListNode<BreakPartsSubset> linkedListNode = a_breakParts.subsetList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (a_target != linkedListNode.Value)
			{
				Collider collider = linkedListNode.Value.collider;
				if (IsColliderEnable(collider))
				{
					Physics.IgnoreCollision(a_target.collider, collider);
				}
			}
		}
	}

	private bool IsColliderEnable(Collider a_collider)
	{
		bool rhs = true;
		// Uses activeSelf, so a collider under an inactive parent still counts.
		return a_collider != null && a_collider.enabled && a_collider.gameObject.activeSelf == rhs;
	}

	/// <summary>
	/// Collision pushes along the direction, scaled by the force, at the hit point; any other type
	/// gets an explosion impulse that falls off over the radius with no upward lift. Callers
	/// replace Default before calling, so in practice only Collision and Explosion arrive.
	/// </summary>
	private void AddForce(Rigidbody a_rigidbody, BreakForceType a_breakForceType, Vector3 a_forcePosition, float a_force, Vector3 a_forceDir, float a_forceRadius)
	{
		if (a_breakForceType == BreakForceType.Collision)
		{
			a_rigidbody.AddForceAtPosition(a_forceDir * a_force, a_forcePosition, ForceMode.Impulse);
		}
		else
		{
			a_rigidbody.AddExplosionForce(a_force, a_forcePosition, a_forceRadius, 0f, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Walks the hierarchy depth-first. A node becomes a subset only if it has both a Collider and
	/// a Rigidbody, and gravity is turned off so hidden pieces keep their pose until Damage
	/// releases them. Renderers are collected from every node, with or without physics.
	/// </summary>
	private void CollectBreakPartsSubset(BreakParts a_parts, Transform a_transform)
	{
		Collider component = a_transform.GetComponent<Collider>();
		Rigidbody component2 = a_transform.GetComponent<Rigidbody>();
		if (component != null && component2 != null)
		{
			component2.useGravity = false;
			BreakPartsSubset breakPartsSubset = new BreakPartsSubset();
			breakPartsSubset.initPosition = a_transform.localPosition;
			breakPartsSubset.initRotation = a_transform.localRotation;
			breakPartsSubset.collider = component;
			breakPartsSubset.rigidbody = component2;
			breakPartsSubset.breakParts = a_transform.GetComponent<BCR_TPS_BreakParts>();
			a_parts.subsetList.AddLast(breakPartsSubset);
		}
		Renderer component3 = a_transform.GetComponent<Renderer>();
		if (component3 != null)
		{
			a_parts.rendererList.AddLast(component3);
		}
		foreach (Transform a_transform2 in a_transform)
		{
			CollectBreakPartsSubset(a_parts, a_transform2);
		}
	}

	public void SetBreakDelegate(BreakDelegate a_delegate)
	{
		m_breakDelegate = a_delegate;
	}

	public void SetBaseModelResetOnCutScene(bool a_enabled)
	{
		m_baseModelResetOnCutScene = a_enabled;
	}

	/// <summary>
	/// Hides all released debris and, when enabled, shows the intact model for the scene;
	/// OnCutSceneEnd puts back the model for the current break level.
	/// </summary>
	public override void OnCutSceneStart()
	{
		base.OnCutSceneStart();
		ClearBreakParts(null);
		if (m_baseModelResetOnCutScene)
		{
			SetBaseModelVisible(0);
		}
	}

	public override void OnCutSceneEnd()
	{
		base.OnCutSceneEnd();
		if (m_baseModelResetOnCutScene)
		{
			SetBaseModelVisible(m_breakLevel);
		}
	}

	/// <summary>
	/// Shows only the model at a_level and hides every other non-null one.
	/// </summary>
	private void SetBaseModelVisible(int a_level)
	{
		for (int i = 0; i < m_baseArray.Length; i++)
		{
			if (!(m_baseArray[i].model == null))
			{
				m_baseArray[i].model.SetActive(i == a_level);
			}
		}
	}
}
