/*
 * Holds the serializable tuning values that BCR_TPS_Weapon reads after Setup, plus the owner type
 * enum and the ejection port entry. The Parameter constructor gives defaults: a single shot per
 * call, no burst limit, no spread, no damage, a magazine of one and no explosion.
 */
using UnityEngine;
using System;

public partial class BCR_TPS_Weapon
{
    // パラメータ
    [Serializable]
    public class Parameter
    {
        public OwnerType            ownerType;          // 使用者の種別
        /// <summary>
        /// 0 means no burst limit; otherwise ConsumeBullet switches to burstInterval after this
        /// many shots.
        /// </summary>
        public int                  burstNum;           // 連続した射撃の最大回数
        /// <summary>
        /// Number of ammo objects fired per _Shoot call; only at 1 do owner spread multipliers
        /// apply.
        /// </summary>
        public int                  shotNum;            // 1つのバーストの中の１秒ごとの射撃回数
        /// <summary>
        /// Seconds between shots, multiplied by the owner's firing speed factor.
        /// </summary>
        public float                firingSpeed;        // 射撃間隔
        /// <summary>
        /// Seconds to wait after a burst completes; no owner multiplier is applied.
        /// </summary>
        public float                burstInterval;      // 射撃回数を超えた後の射撃間隔
        public float                bulletSpeed;        // 弾速
        public float                range;              // 射程
        /// <summary>
        /// Spread at the start of a string of shots; _Shoot blends from this to dispersion.
        /// </summary>
        public float                dispersionStart;    // 弾丸の広がり開始
        public float                dispersion;         // 弾丸の広がり
        public int                  lifeDamage;         // ライフダメージ
        public int                  enduranceDamage;    // 耐久ダメージ
        /// <summary>
        /// Lower bound of the random damage factor; 1 gives no variation.
        /// </summary>
        public float                accuracy;           // 命中精度
        public int                  bulletCapacity;     // 弾倉の大きさ
        public float                reloadDuration;     // リロード時間
        public float                changeSpeed;        // 交換速度
        public bool                 explosion;          // 爆発するかどうか
        public float                explosionDuration;  // 爆発の持続時間
        public float                explosionRadius;    // 爆発の半径
        public float                guidedStart;        // 誘導開始 (m)
        public float                guidedSpeed;        // 誘導速度
        public bool                 suppressor;         // サプレッサーがあるかどうか
        public int[]                damageAttributeList;// ダメージを与える対象

        public Parameter()
        {
            burstNum            = 0;
            shotNum             = 1;
            firingSpeed         = 1.0f;
            burstInterval       = 0.0f;
            bulletSpeed         = 100.0f;
            range               = 100.0f;
            dispersionStart     = 0.0f;
            dispersion          = 0.0f;
            lifeDamage          = 0;
            enduranceDamage     = 0;
            accuracy            = 1.0f;
            bulletCapacity      = 1;
            reloadDuration      = 1.0f;
            explosion           = false;
            explosionDuration   = 1.0f;
            explosionRadius     = 1.0f;
            guidedStart         = 0.0f;
            guidedSpeed         = 0.0f;
            suppressor          = false;
            damageAttributeList = new int[0];
        }
    }

    // 使用者の種別
    public enum OwnerType
    {
        Self,   // 所有しているプレイヤー
        Friend, // パーティメンバー
        Enemy,  // 敵
        /// <summary>
        /// Alias with the same value as Self.
        /// </summary>
        Player = Self,
    }

    // 排莢口
    [Serializable]
    public class EjectionPort
    {
        public Transform                            locator;                // ロケーター
        /// <summary>
        /// Not serialized, so it starts at 0, which means no ejection is pending.
        /// </summary>
        [NonSerialized]
        public float                                time;                   // 時刻
    }
}
