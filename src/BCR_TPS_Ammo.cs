/*
 * Defines the abstract contract every projectile type fulfils. Callers hand it a shared Parameter
 * through Setup, launch it with Shoot and stop it with Clear. Subclasses report their ammo type
 * and model prefab. Dispersion reporting defaults to no spread.
 */
using UnityEngine;

//
//  T.P.S.
//
public abstract class BCR_TPS_Ammo : BCR_TPS_Object {

	//====================================================================================================
	//BCR_TPS_Ammoクラスのヘッダー
	//====================================================================================================

	public class Parameter {
		/// <summary>
		/// Passed unchanged into gunshot damage and explosion calls by the subclasses shown, so it
		/// applies to every hit or blast the projectile causes.
		/// </summary>
		public int[]	damageAttributeList;
		/// <summary>
		/// When true, BCR_TPS_Bullet resolves a hit as one area explosion that stops the bullet,
		/// instead of gunshot damage on each object struck.
		/// </summary>
		public bool		explosion;
		public float	explosionDuration;
		public float	explosionRadius;
		public string	explosionEffectId;	
		
		public float	guidedStart;
		public float	guidedSpeed;
	}
	
	//--------------------------------------------------
	// 弾丸のセットアップ
	// a_parameter : パラメータ
	//--------------------------------------------------
	public abstract void Setup(BCR_TPS_Ammo.Parameter a_parameter);

	//--------------------------------------------------
	// 弾丸のクリア
	//--------------------------------------------------
	public abstract void Clear();

	//--------------------------------------------------
	// 発射する
	// a_weapon			: 使用武器
	// a_shootPosition	: 発射開始位置
	// a_shootDirection	: 発射方向
	// a_dispersion		: 弾丸散布角(deg)
	// a_muzzleLocator	: 発射位置のEntity
	// a_damage			: 基本ダメージ力
	// a_impact			: インパクト力
	// a_range			: 射程距離
	// a_speed			: 移動スピード
	// a_penetrated		: 貫通
	// a_traceId		: 追従ID
	//--------------------------------------------------
	public abstract bool Shoot(
		BCR_TPS_Weapon	a_weapon,
		Vector3			a_shootPosition,
		Vector3			a_shootDirection,
		float			a_dispersion,
		Transform		a_muzzleLocator,
		int				a_damage,
		
		int				a_impact,
		
		float			a_range,
		float			a_speed,
		bool			a_penetrated,
		int				a_traceId);

	//--------------------------------------------------
	// 弾種別を取得する
	//--------------------------------------------------
	public abstract BCR_TPS_WeaponAmmoType GetAmmoType();
	
	//--------------------------------------------------
	// 弾モデルを取得する
	//--------------------------------------------------
	public abstract GameObject GetAmmoModel();

	//--------------------------------------------------
	// 弾散布ベクトルを取得する
	//--------------------------------------------------
	public virtual Vector2 GetDispersionAngle() {
		// Ammo without random spread reports zero yaw and pitch offsets.
		return Vector2.zero;
	}
}
