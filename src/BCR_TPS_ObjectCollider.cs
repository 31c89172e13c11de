/*
 * A wrapper added to each collider of a BCR_TPS_Object. It caches the collider, answers raycast
 * and distance queries for its owner, and forwards collision and trigger events to that owner.
 */
using UnityEngine;

public class BCR_TPS_ObjectCollider : MonoBehaviour
{
    [SerializeField] private BCR_TPS_Object m_owner;

    private Collider m_collider;

    private void Awake()
    {
        m_collider = gameObject.GetComponent<Collider>();
    }

    public bool Raycast(Ray a_ray, out RaycastHit a_hit, float a_distance)
    {
        // Inactive objects and disabled colliders report no hit without reaching the physics
        // query.
        if(gameObject.activeInHierarchy && m_collider != null && m_collider.enabled)
        {
            return m_collider.Raycast(a_ray, out a_hit, a_distance);
        }

        a_hit = new RaycastHit();
        return false;
    }

    public bool OverlapSphere(Vector3 a_position, float a_radius, out float a_distance)
    {
        a_distance = 0.0f;

        if(m_collider == null)
        {
            return false;
        }

        // Distance is measured to the collider's world-space bounding box, so a point inside the
        // box gives 0 and overlaps for any positive radius.
        Vector3 punch = m_collider.ClosestPointOnBounds(a_position);
        float magnitude = (punch - a_position).magnitude;
        // The test is strict, so a point exactly a_radius away counts as outside.
        if(magnitude >= a_radius)
        {
            return false;
        }

        a_distance = magnitude;
        return true;
    }

    public BCR_TPS_Object GetOwner()
    {
        return m_owner;
    }

    //Colliderを所持しているオブジェクトを登録する
    public void SetOwner(BCR_TPS_Object a_object)
    {
        m_owner = a_object;
    }

    public Collider GetCollider()
    {
        return m_collider;
    }

    private void OnCollisionEnter(Collision a_collision)
    {
        // Events are dropped until SetOwner has been called.
        if(m_owner != null)
        {
            m_owner.OnObjectCollisionEnter(a_collision);
        }
    }

    private void OnTriggerEnter(Collider a_collider)
    {
        if(m_owner != null)
        {
            m_owner.OnObjectTriggerEnter(a_collider);
        }
    }
}
