/*
 * Deals area damage around a point for a limited time. Explode activates the object, plays the
 * effect and stores the damage parameters. Each Update then issues a sphere query through
 * BCR_TPS_Manager with ExplosionFilter and OnExplosionHit until BCR_TPS_Time reaches m_endTime.
 * After that the object deactivates itself until the next Explode.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_Explosion")]
public class BCR_TPS_Explosion : MonoBehaviour
{
	private Transform m_transform;					//!< Transoformコンポーネント
	private BCR_TPS_Object m_owner;					//!< 爆発の所有者
	private BCR_TPS_DamageFactor m_factor;			//!< ダメージ要因
	private BCR_TPS_Object.Attribute m_ignoreAttribute;	//!< 無視する属性
	private int m_damage;								//!< 与えるダメージ量
	private	int[]	m_damageAttributeList;				//!< 攻撃
	private int m_impact;							//!< 衝撃値
	private float m_endTime;						//!< 爆発する時間
	private float m_radius;							//!< 爆発範囲
	private int m_traceId;							//!< 軌跡ID
	/// <summary>
	/// 初期化処理(一度目の実行)
	/// </summary>
	void Awake()
	{
		m_transform = this.transform;
		// Starts inactive so Update runs only between Explode and the end time.
		this.gameObject.SetActive(false);
	}
	/// <summary>
	/// 開始処理(ポーズ中には実行されません)
	/// </summary>
	void Start()
	{

	}
	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		if (IsDamageEnable())
		{
			// The query is issued again on every frame of the duration, not just once.
			BCR_TPS_Manager.Instance.OverlapSphere(
				m_transform.position,
				m_radius,
				ExplosionFilter,
				OnExplosionHit
				);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
	bool ExplosionFilter(BCR_TPS_Object a_object)
	{
		// The owner, objects with its friendly attribute, background objects and dead objects
		// never take damage.
		if (a_object == m_owner)
		{
			return false;
		}

		if (a_object.ContainAttribute(m_ignoreAttribute))
		{
			return false;
		}

		if (a_object.IsDead())
		{
			return false;
		}

		return true;
	}
	bool OnExplosionHit(BCR_TPS_Object a_object, float a_distance)
	{
		a_object.DamageExplosion(
			m_factor, m_owner, m_damage, m_damageAttributeList, m_impact,
			m_transform.position, m_radius, a_object.GetMainCollider()
		);

		// Only owners that are BCR_TPS_Actor get the hit notification; other owners just deal
		// damage.
		BCR_TPS_Actor actor = m_owner as BCR_TPS_Actor;
		if (actor != null)
		{
			actor.OnAttackHit(a_object, m_traceId);
		}

		return true;
	}
	/// <summary>
	/// この爆発コンポーネントが有効なのかどうか
	/// </summary>
	/// <returns>有効の場合はtrue、無効の場合はfalse</returns>
	bool IsDamageEnable()
	{
		return BCR_TPS_Time.GetTime() < m_endTime;
	}
	/// <summary>
	/// 爆発開始
	/// </summary>
	/// <param name="a_factor">ダメージ要因</param>
	/// <param name="a_owner">所有者</param>
	/// <param name="a_position">爆発位置</param>
	/// <param name="a_duration">持続時間</param>
	/// <param name="a_radius">爆発半径</param>
	/// <param name="a_damage">ダメージ量</param>
	/// <param name="a_damageAttributeList">ダメージ属性</param>
	/// <param name="a_impact">衝撃値</param>
	/// <param name="a_effectId">爆発時に使用するエフェクトID</param>
	/// <param name="a_traceId">軌跡ID</param>
	public void Explode(BCR_TPS_DamageFactor a_factor, BCR_TPS_Object a_owner, Vector3 a_position, float a_duration, float a_radius, int a_damage, int[] a_damageAttributeList, int a_impact, string a_effectId, int a_traceId)
	{
		this.gameObject.SetActive(true);

		// エフェクト
		BCR_TPS_Effect effect = BCR_TPS_Manager.Instance.PopEffect(a_effectId);
		if (effect != null)
		{
			effect.Play(a_position);
		}

		m_owner = a_owner;
		m_factor = a_factor;
		// With no owner, only Background is ignored, so the blast can hit any other object that is
		// not dead.
		m_ignoreAttribute = (m_owner != null) ? m_owner.GetFriendlyAttribute() : BCR_TPS_Object.Attribute.None;
		// 背景は除外
		m_ignoreAttribute |= BCR_TPS_Object.Attribute.Background;
		m_damage = a_damage;
		m_damageAttributeList = a_damageAttributeList;
		m_impact = a_impact;
		// Example: called at time 10 with a duration of 0.5, damage queries run while the time is
		// below 10.5.
		m_endTime = BCR_TPS_Time.GetTime() + a_duration;
		m_radius = a_radius;
		m_transform.position = a_position;
		m_traceId = a_traceId;
	}
}
