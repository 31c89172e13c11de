/*
 * A destructible weak point tied to an owning actor. Setup records the owner and registers the
 * point with the manager, and Activate and Deactivate switch it on and off. In standalone mode the
 * point keeps its own life, shows a gauge that reads GetLifeRate, and takes hits itself. Otherwise
 * its life is fixed at 1 and gunshot and explosion hits are passed on to the owner. When
 * standalone life reaches zero, the gauge breaks, the owner is told through OnWeakPointBreak and
 * the point deactivates. In multiplayer, hits on an enemy owner are sent over the network, and
 * life values that come in are applied through OnNetworkParameterApply.
 */
using UnityEngine;

/**
 * TPS_敵の弱点オブジェクトです。
 */
public class BCR_TPS_ActorWeakPoint : BCR_TPS_Object
{
	//オーナー
	private BCR_TPS_Actor m_owner;
	//弱点ゲージ
	private BCR_TPS_UIWeakPointGauge m_weakPointGauge;
	//生成物かどうか
	private bool m_standAlone;
	//最大ライフ
	private int m_maxLife;
	//ライフ
	private int m_life;
	//ネットワークID
	private int m_networkId;

	//被弾サウンドのオーディオID
	public string	m_damageAudioId	= string.Empty;

	/**
	 * 構築
	 */
	public  BCR_TPS_ActorWeakPoint() { }

	/**
	 * セットアップ
	 */
	public void		Setup( BCR_TPS_Actor a_owner, bool a_standAlone )
	{
		//オーナー設定
		m_owner      = a_owner;
		// The standalone flag decides, in Activate and in both damage handlers, whether this point
		// keeps its own life and gauge or forwards everything to the owner.
		m_standAlone = a_standAlone;
		//マネージャに登録
		BCR_TPS_Manager.Instance.EntryObject( this );
	}

	/**
	 * 有効にする
	 */
	public void		Activate()
	{
		// Shorthand for one life point and network ID zero.
		Activate( 1, 0 );
	}
	public void		Activate( int a_life, int a_networkId )
	{
		//オブジェクトON
		gameObject.SetActive( true );
		this.enabled = true;
		//ネットワークID
		m_networkId = a_networkId;

		// Only standalone points get a gauge. _Damage calls Break on it, and _Damage is reached
		// only from standalone paths, so the gauge exists whenever it is used.
		if( m_standAlone )
		{
			//最大ライフ・ライフ設定
			m_maxLife     = a_life;
			m_life        = a_life;
			//ゲージ作成
			m_weakPointGauge = BCR_TPS_Manager.Instance.PopWeakPointGauge();
			m_weakPointGauge.Play( m_transform, GetLifeRate );
		}
		else
		{
			//最大ライフ・ライフ設定
			m_maxLife     = 1;
			// Non-standalone points still get life 1, so IsDead and CanLockOn treat them as alive
			// until Deactivate sets life to zero.
			m_life        = 1;
		}
	}

	/**
	 * 無効にする
	 */
	public void		Deactivate()
	{
		//ライフを０に
		m_life = 0;
		//ゲージ削除
		if( m_weakPointGauge != null )
		{
			m_weakPointGauge.Stop();
			// Clearing the reference keeps a second Deactivate from calling Stop again.
			m_weakPointGauge = null;
		}
		//オブジェクトOFF
		this.enabled = false;
		// Disabling the component makes IsActive false, and both damage handlers return early on
		// that.
		gameObject.SetActive( false );
	}

	/**
	 * ライフ取得
	 */
	public override int GetLife()
	{
		return m_life;
	}

	/**
	 * 最大ライフ取得
	 */
	public override int GetMaxLife()
	{
		return m_maxLife;
	}

	/**
	 * ネットワークID取得
	 */
	public int GetNetworkId()
	{
		return m_networkId;
	}

	/**
	 * ダメージ
	 */
	private void	Damage( BCR_TPS_Object a_attacker, int a_damage, Vector3 a_hitPosition, Vector3 a_hitDirection )
	{
		//無敵時間中は何もしない
		if( m_owner.IsGhostEnable() ) { return; }
		//ダメージ
		_Damage( a_damage, a_hitPosition, a_hitDirection );

		//自分を直接攻撃したオブジェを、ネットワーク送信
		if( BCR_TPS_Manager.Instance.IsMultiPlayMode()							&&					//マルチプレイモード
			m_owner.ContainAttribute( Attribute.Enemy )								)					//自分は敵
		{BCR_TPS_NetworkManager.Instance.SendGame_EnemyDownDamage( a_attacker.GetUniqueId(), m_owner.GetUniqueId(), m_networkId, a_damage );}
	}

	/**
	 * ダメージ
	 */
	private void	_Damage( int a_damage, Vector3 a_hitPosition, Vector3 a_hitDirection )
	{
		//ライフを減らす
		m_life = Mathf.Max( m_life-a_damage, 0 );

		//ダウンコールバック
		if( m_life <= 0 )
		{
			// Break runs before Deactivate, because Deactivate stops the gauge and clears the
			// reference.
			m_weakPointGauge.Break();
			m_owner.OnWeakPointBreak( this, a_hitPosition, a_hitDirection );
			Deactivate();
		}
	}

	/**
	 * ロックオン出来るかどうか
	 */
	public override bool CanLockOn()
	{
		//死んでいたら無理
		if( IsDead() ) { return false; }
		//true
		return true;
	}

	/**
	 * 有効かどうか
	 */
	public override bool IsActive()
	{
		return this.enabled;
	}

	/**
	 * もう戦えないかどうか
	 */
	public override bool IsDead()
	{
		return (m_life <= 0);
	}

	/**
	 * オブジェクトの属性を取得
	 */
	public override Attribute GetAttribute()
	{
		// The attribute comes from the owner, so the point is on the same side as its actor.
		return m_owner.GetAttribute();
	}

	/**
	 * ダメージ（弾丸）
	 */
	public override bool DamageGunshot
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
		//既に壊れていたら何もしない
		if( IsActive()==false ) { return a_penetrated; }
		//被弾サウンド再生
		if( string.IsNullOrEmpty( m_damageAudioId )==false )
		{BCR_TPS_Audio.Instance.Play( m_damageAudioId, a_hitPosition );}

		//ダメージ
		if( m_standAlone )
		{
			// Life is reduced by the impact value rather than by a_damage. The hit direction runs
			// from the shooter to the hit point.
			Damage( a_attacker, a_impact, a_hitPosition, (a_hitPosition - a_shootPosition).normalized );
			//貫通値を返す
			return a_penetrated;
		}
		// All arguments are forwarded unchanged, so the owner handles the hit and decides the
		// penetration result.
		return m_owner.DamageGunshot( a_factor, a_attacker, a_damage, a_damageAttributeList, a_impact, a_hitPosition, a_hitNormal, a_shootPosition, a_collider, a_penetrated );
	}

	/**
	 * ダメージ（爆発）
	 */
	public override bool DamageExplosion
	(
		BCR_TPS_DamageFactor	a_factor,
		BCR_TPS_Object			a_attacker,
		int						a_damage,
		int[]					a_damageAttributeList,
		int						a_impact,
		Vector3					a_position,
		float					a_radius,
		Collider				a_collider
	)
	{
		//既に壊れていたら何もしない
		if( IsActive()==false ) { return false; }

		//ダメージ
		if( m_standAlone )
		{
			//範囲チェック
			if( !base.DamageExplosion
			(
				a_factor,
				a_attacker,
				a_damage,
				a_damageAttributeList,
				a_impact,
				a_position,
				a_radius,
				a_collider
			) ) { return false; }
			//ダメージ
			Vector3 direction = Vector3.Normalize( m_transform.position - a_position );
			// This is reached only after the base range check passes. The direction points from
			// the blast centre to the weak point.
			Damage( a_attacker, a_impact, a_position, direction );
			//成功を返す
			return true;
		}
		// The owner receives this point's main collider in place of the collider passed in.
		return m_owner.DamageExplosion( a_factor, a_attacker, a_damage, a_damageAttributeList, a_impact, a_position, a_radius, GetMainCollider() );
	}

	/**
	 * ネットワーク情報反映
	 */
	public void	OnNetworkParameterApply( int a_life )
	{
		if( m_standAlone )
		{
			// Only a drop in life is applied. With local life 5 and a received 2, subLife is 3 and
			// _Damage takes 3; a received 6 gives -1 and is ignored. This path skips the ghost
			// check and sends nothing back over the network.
			int subLife = GetLife()-a_life;
			if( subLife>0 )
			{_Damage( subLife, m_transform.position, -m_transform.forward );}
		}
	}

	/**
	 * 起動時に呼ばれます
	 */
	protected override void OnAwake()
	{
		//親で
		base.OnAwake();
		//コライダー収集
		CollectCollider( m_transform, true );
	}

	/**
	 * １フレーム目に呼ばれます
	 */
	protected override void OnStart()
	{
	}

	/**
	 * ２フレーム目以降に呼ばれます
	 */
	protected override void OnUpdate()
	{
	}

}
