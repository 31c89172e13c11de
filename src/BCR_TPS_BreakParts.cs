/*
 * A physics-driven broken piece that plays a drop sound on hard impacts and can deal collision
 * damage credited to whoever broke it.
 */
using UnityEngine;

/**
 * 破壊パーツ
 */
[AddComponentMenu("BCR/TPS/TPS_BreakParts")]
public class BCR_TPS_BreakParts : MonoBehaviour
{
	//ヒット時に与えるダメージ
	public int							m_impact		= 0;
	//壊した人
	private BCR_TPS_Object				m_breaker		= null;

	//被弾サウンドのオーディオID
	public string	m_dropCueId				= string.Empty;

	/**
	 * 壊した奴をセットアップ
	 */
	public void SetBreaker( BCR_TPS_Object a_breaker )
	{
		m_breaker = a_breaker;
	}
	
	/**
	 * 衝突時
	 */
	void	OnCollisionEnter( Collision a_collision )
	{
		// Only impacts faster than 2 units per second count. The squared speed is compared with 4,
		// which avoids a square root.
		if( a_collision.relativeVelocity.sqrMagnitude>2*2 )
		{
			BCR_TPS_Audio.Instance.Play( m_dropCueId, this.transform.position );
			if( m_impact>0 )
			{
				//オブジェクトなら反映
				BCR_TPS_ObjectCollider objCollider = a_collision.gameObject.GetComponent<BCR_TPS_ObjectCollider>();
				if( objCollider!=null )
				{
					BCR_TPS_Object target = objCollider.GetOwner();
					// The damage is credited to the object given to SetBreaker.
					target.DamageCollision( BCR_TPS_DamageFactor.BreakParts, m_breaker, m_impact, a_collision );
				}
			}
		}
	}
}
