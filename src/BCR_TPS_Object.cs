/*
 * Base component for game objects that can be hit, tapped, locked on or damaged. Awake caches the
 * transform and an empty collider list before calling the OnAwake hook. Unity's Start, Update and
 * LateUpdate forward to overridable hooks. A subclass calls CollectCollider to wrap the colliders
 * in its hierarchy with a BCR_TPS_ObjectCollider that points back to it. Raycasts and sphere
 * overlaps then test that list, and collision events from those wrappers arrive in
 * OnObjectCollisionEnter. Most queries return neutral defaults for subclasses to override.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("BCR/TPS/TPS_Object")]

public abstract class BCR_TPS_Object : MonoBehaviour
{
    /// <summary>
    /// These are bit flags, so several can be combined in one value and tested with
    /// ContainAttribute.
    /// </summary>
    public enum Attribute
    {
        None        = 0,

        Player      = (1 << 0),
        Enemy       = (1 << 1),
        Background  = (1 << 2),
        Props       = (1 << 3),
        Friend      = (1 << 4), IndestructibleObject = (1 << 5), Line = (1 << 6), PlayerBoss = (1 << 7),
    }

    public const int InvalidUniqueId = -1;

    public Bounds m_tapBounds = new Bounds();
    private float m_lastExplosionDamageTime;
    /// <summary>
    /// Minimum gap in game time between two accepted explosion hits, used by DamageExplosion.
    /// </summary>
    private const float ExplosionDamageIgnoreTime = 1.0f;

    protected Transform m_transform;
    protected List<BCR_TPS_ObjectCollider> m_colliderList;

  private void Awake()
  {
    // Both fields are set before OnAwake so that subclass overrides can use them.
    m_transform = GetComponent<Transform>();
    m_colliderList = new List<BCR_TPS_ObjectCollider>();
    
    OnAwake();
  }

  protected virtual void OnAwake()
  {
  }

  private void Start()
  {
    OnStart();
  }

  protected virtual void OnStart()
  {
  }

  private void Update()
  {
    OnUpdate();
  }

  protected virtual void OnUpdate()
  {
  }

  private void LateUpdate()
  {
    OnLateUpdate();
  }

  protected virtual void OnLateUpdate()
  {
  }

    /// <summary>
    /// Returns the nearest hit among the registered colliders within a_distance. If no collider is
    /// hit, a_hit stays empty and the result is false.
    /// </summary>
    public virtual bool Raycast(Ray a_ray, out RaycastHit a_hit, float a_distance)
    {
        a_hit = new RaycastHit();
        float shortDistance = a_distance;

        for(int i = 0; i < m_colliderList.Count; ++i)
        {
            RaycastHit hit;
            if(!m_colliderList[i].Raycast(a_ray, out hit, a_distance))
            {
                continue;
            }

            // Because of the <= test, the later collider in the list wins when two hits are at
            // equal distance.
            if(hit.distance <= shortDistance)
            {
                shortDistance = hit.distance;
                a_hit = hit;
            }
        }

        return (a_hit.collider != null);
    }

    public Bounds GetTapBounds()
    {
        return m_tapBounds;
    }

    public virtual bool Tap(Ray a_ray)
    {
        // The ray is moved into local space because m_tapBounds is stored relative to this
        // transform.
        Ray ray = new Ray(m_transform.InverseTransformPoint(a_ray.origin), m_transform.InverseTransformDirection(a_ray.direction));
        return m_tapBounds.IntersectRay(ray);
    }

    public virtual Transform GetTransform()
    {
      return m_transform;
    }

    public virtual void SetPosition(Vector3 a_position)
    {
      m_transform.position = a_position;
    }

    public virtual Vector3 GetPosition()
    {
        return m_transform.position;
    }

  public virtual void SetRotation(Quaternion a_rotation)
  {
    m_transform.rotation = a_rotation;
  }

  public virtual Quaternion GetRotation()
  {
    return m_transform.rotation;
  }

  public virtual Vector3 GetVelocity()
  {
    return Vector3.zero;
  }
  
  public virtual int GetLife()
  {
    return 0;
  }

  public virtual int GetMaxLife()
  {
    return 1;
  }

  public float GetLifeRate()
  {
    float maxLife = (float)GetMaxLife();
    // Example: life 30 with max life 120 gives 0.25, and the base defaults of 0 and 1 give 0.
    if(maxLife < 0)
    {
      return 0.0f;
    }

    float life = (float)GetLife();
    return life/maxLife;
  }

  public virtual Transform GetCenter()
  {
    return m_transform;
  }

  public virtual Vector3 GetHUDTop()
  {
    return m_transform.position;
  }

  public virtual Vector3 GetHUDCenter()
  {
    return m_transform.position;
  }

  public virtual Vector3 GetHUDBottom()
  {
    return m_transform.position;
  }

    public virtual bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }

    public virtual bool IsDead()
    {
        return false;
    }

    public virtual bool CanLockOn()
    {
        return false;
    }
    
    public virtual int GetArea()
    {
        return 0;
    }

    public virtual Transform GetLockOnLocator()
    {
        return m_transform;
    }

    public virtual Vector3 GetLockOnPosition()
    {
        return m_transform.position;
    }

    public abstract BCR_TPS_Object.Attribute GetAttribute();

    public virtual void AddAnimationClip(List<AnimationClip> a_clipList)
    {
    }

    public virtual bool IsDamageDisable()
    {
        return false;
    }

    public virtual bool IsGunshotDamageDisable()
    {
        return false;
    }

	public virtual bool DamageGunshot(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_damage, int[] a_damageAttributeList, int a_impact,
		Vector3 a_hitPosition, Vector3 a_hitNormal, Vector3 a_shootPosition, Collider a_collider, bool a_penetrated)
	{
		return a_penetrated;
	}

    public bool OverlapSphere(Vector3 a_position, float a_radius, out float a_distance)
    {
        for(int i = 0; i < m_colliderList.Count; ++i)
        {
            if(m_colliderList[i].OverlapSphere(a_position, a_radius, out a_distance))
            {
                return true;
            }
        }

        a_distance = 0.0f;
        return false;
    }

    public virtual bool DamageExplosion(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_damage, int[] a_damageAttributeList, int a_impact, Vector3 a_position, float a_radius, Collider a_collider)
    {
        // This throttles explosion damage. After a hit accepted at time 5.0, a second hit at 5.6
        // returns false, while one at 6.0 is accepted and starts a new window.
        float t = BCR_TPS_Time.GetTime();

        if(t < m_lastExplosionDamageTime + ExplosionDamageIgnoreTime)
        {
            return false;
        }

        m_lastExplosionDamageTime = t;
        return true;
    }

    //  コリジョンの攻撃判定チェック用メソッド
    //  (このメソッドはObjectColliderのOnCollisionEnterから呼ばれます)
    public virtual void OnObjectCollisionEnter(Collision a_collision)
    {
        // A disabled component, for example during a cut scene, ignores collisions.
        if(!this.enabled)
        {
            return;
        }
        
        BCR_TPS_ObjectCollider otherObject = a_collision.collider.GetComponent<BCR_TPS_ObjectCollider>();
        if(otherObject != null)
        {
            // Only colliders owned by another BCR_TPS_Object reach OnCollision; plain colliders
            // are ignored.
            BCR_TPS_Object owner = otherObject.GetOwner();
            if(owner != null)
            {
                OnCollision(owner, a_collision);
            }
        }
    }

    public virtual void OnCollision(BCR_TPS_Object a_target, Collision a_collision)
    {
    }

    public virtual void DamageCollision(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_attacker, int a_impact, Collision a_collision)
    {
    }
    
    public virtual void OnObjectTriggerEnter(Collider a_collider)
    {
    }
    
    public virtual void OnCutScenePrepare()
    {
    }

    /// <summary>
    /// Disabling the component stops Unity's Update and LateUpdate calls and makes
    /// OnObjectCollisionEnter return early until OnCutSceneEnd.
    /// </summary>
    public virtual void OnCutSceneStart()
    {
        this.enabled = false;
    }

    public virtual void OnCutSceneEnd()
    {
        this.enabled = true;
    }

    public bool ContainAttribute(Attribute a_attribute)
    {
        Attribute attribute = GetAttribute();
        // The result is true if any bit matches, so Player | Enemy matches an object that has
        // either flag.
        return ((a_attribute&attribute) != 0);
    }

    public virtual Attribute GetFriendlyAttribute()
    {
        return Attribute.None;
    }

    protected void EntryCollider(Collider a_collider, bool a_triggerContains)
    {
        if(a_collider == null)
        {
            return;
        }

        if(!a_collider.enabled)
        {
            return;
        }

        // Trigger colliders are registered only when the caller asks for them.
        if(!a_triggerContains && a_collider.isTrigger)
        {
            return;
        }

        // Each call adds a new wrapper component and list entry, and the wrapper forwards its
        // collisions and triggers to this object.
        BCR_TPS_ObjectCollider collider = a_collider.gameObject.AddComponent<BCR_TPS_ObjectCollider>();
        
        collider.SetOwner(this); //ここでColliderを所持しているクラス(スクリプト)を設定(this)

        m_colliderList.Add(collider);
    }

    protected void CollectCollider(Transform a_transform, bool a_triggerContains)
    {
        // Recursion stops at any descendant that has its own BCR_TPS_Object, so nested objects
        // keep their colliders to themselves.
        if(a_transform != m_transform)
        {
            BCR_TPS_Object other = a_transform.GetComponent<BCR_TPS_Object>();
            if(other != null)
            {
                return;
            }
        }

        // Colliders on the TPS_SwingObject layer are not registered, but their children are still
        // visited.
        if(a_transform.gameObject.layer != LayerMask.NameToLayer("TPS_SwingObject"))
        {
            EntryCollider(a_transform.GetComponent<Collider>(), a_triggerContains);
        }

        for(int i = 0; i < a_transform.childCount; ++i)
        {
            Transform child = a_transform.GetChild(i);
            CollectCollider(child, a_triggerContains);
        }
    }

    public virtual Collider GetMainCollider()
    {
        if(m_colliderList != null && m_colliderList.Count > 0)
        {
            // CollectCollider registers a node before its children, so the root's own qualifying
            // collider, when it has one, is the first entry.
            return m_colliderList[0].GetCollider();
        }

        return null;
    }

    public virtual void PlayAnimation(string a_animationName)
    {
    }

    public void PlayAudioPosition(string a_audioId)
    {
        BCR_TPS_Audio.Instance.Play(a_audioId, GetPosition());
    }

    public void PlayAudioTransform(string a_audioId)
    {
        BCR_TPS_Audio.Instance.Play(a_audioId, m_transform);
    }

    public virtual int GetUniqueId()
    {
        // A base object reports InvalidUniqueId (-1) unless a subclass overrides this.
        return InvalidUniqueId;
    }
}
