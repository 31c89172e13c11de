/*
 * A static level piece that registers with the manager as background and always reports the
 * background attribute. When marked as water, its colliders become triggers. A gunshot on it ends
 * sneaking and returns whether bullets pass through, and it takes no damage.
 */
using UnityEngine;

/**
 * TPS_背景
 */
[AddComponentMenu("BCR/TPS/TPS_Background")]
public class BCR_TPS_Background : BCR_TPS_Object
{
	//貫通フラグ
	[SerializeField]
	private bool				m_isPenetration	= false;
	//水上フラグ
	[SerializeField]
	private bool				m_isWater				= false;
	//地上フラグ
	[SerializeField]
	private bool				m_isGround			= true;
	//マネージャ
	private BCR_TPS_Manager m_manager			= null;

	/**
	 * 構築直後に呼ばれます
	 */
	protected override void	OnAwake()
	{
		//コライダー収集
		CollectCollider( m_transform, false );
		//水ならトリガーに設定
		if( m_isWater )
		{
			// Every collected collider is made a trigger, so water does not block physics bodies
			// but still reports overlaps.
			foreach( BCR_TPS_ObjectCollider col in m_colliderList )
			{col.GetCollider().isTrigger = true;}
		}
	}

	/**
	 * １フレーム目に呼ばれます
	 */
	protected override void	OnStart()
	{
		//マネージャ
		m_manager = BCR_TPS_Manager.Instance;
		//マネージャ登録失敗時はスクリプト停止
		if( m_manager==null ) { this.enabled = false; return; }
		//登録
		m_manager.EntryBackground( this );
	}

	/**
	 * ２フレーム目以降に呼ばれます
	 */
	protected override void OnUpdate(){}

	//***********************************************************
	// ▼アクセサ
	//***********************************************************
	/**
	 * オブジェクトの属性を取得
	 */
	public override Attribute		GetAttribute()	{ return Attribute.Background; }

	/**
	 * ダメージ（弾丸）
	 */
	public override bool	DamageGunshot
	(
		BCR_TPS_DamageFactor	a_factor,
		BCR_TPS_Object			a_attacker,
		int						a_damage,
		int[]					a_damageAttributeList,
		int						a_impact,
		Vector3					a_hitPosition,
		Vector3					a_hitNormal,
		Vector3					a_shootPosition,
		Collider				a_collider,
		bool					a_penetrated
	)
	{
		//隠れ解除
		m_manager.SetSneaking( false );
		//貫通可能かどうかを返す
		return m_isPenetration;
	}

	/**
	 * 地上かどうか
	 */
	public bool		IsGround()	{ return m_isGround; }

	/**
	 * 水上かどうか
	 */
	public bool		IsWater()	{ return m_isWater; }

	/**
	 * 衝突
	 */
	public override void	OnObjectTriggerEnter( Collider a_collider ){}
}
