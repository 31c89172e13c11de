/*
 * A soldier's trigger collider puts its owner into ragdoll when touched by an object whose owner
 * has the PlayerBoss attribute. It then deactivates its own game object so later contacts are
 * ignored. SetOwner must be called before any contact, and SetEnable toggles the whole object.
 */
using UnityEngine;

public class BCR_TPS_SoldierRagdollTrigger : MonoBehaviour {

    BCR_TPS_Soldier m_soldier;
    
    // Use this for initialization
    void Awake () 
    {
    }
    
    public void SetOwner(BCR_TPS_Soldier a_soldier)
    {
        m_soldier = a_soldier;
    }
    
    public void SetEnable(bool a_enabled)
    {
        gameObject.SetActive(a_enabled);
    }
    
    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    void OnTriggerEnter( Collider a_collider )
    {
        BCR_TPS_ObjectCollider otherObj = a_collider.GetComponent<BCR_TPS_ObjectCollider>();
        if( otherObj != null )
        {
            BCR_TPS_Object a_other = otherObj.GetOwner();

            // 対象がボスまたは中ボスであるか？
            if( a_other.ContainAttribute(BCR_TPS_Object.Attribute.PlayerBoss) )
            {

                m_soldier.EnableRagdoll(Vector3.zero);
                    
                // 以降は基本処理を行わない                    
                gameObject.SetActive(false);
            }
        }
    }
}
