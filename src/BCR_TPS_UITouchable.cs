/*
 * Lets UI code test a ray against this object's collider, and reports no hit while the object is
 * inactive.
 */
using UnityEngine;

public class BCR_TPS_UITouchable : MonoBehaviour
{
  /// <summary>
  /// 判定用コライダ.
  /// </summary>
  [SerializeField]
  private Collider m_collider;

  /// <summary>
  /// レイキャスト.
  /// </summary>
  /// <param name="a_ray"></param>
  /// <returns>レイキャストヒットフラグ.</returns>
  public virtual bool Raycast( Ray a_ray )
  {
    if ( !this.gameObject.activeInHierarchy ) {
      return false;
    }
    RaycastHit hit;
    return m_collider.Raycast( a_ray, out hit, float.MaxValue );
  }


  void Awake()
  {
    // Falls back to a collider on the same object when none is assigned.
    if ( m_collider == null ){
      m_collider = this.GetComponent<Collider>();
    }
  }
}
