/*
 * Implements a weapon component that fires pooled ammo objects from a set of muzzle locators. It
 * also tracks the magazine count, fire and burst timing and growing spread, and drives the
 * cosmetic effects: muzzle flash, jets, delayed cartridge ejection, laser sight, animation and
 * sound. Awake disables the component and Setup enables it, so Update only runs once Setup has
 * built the pool and effects. Shoot and ShootAt pick an aim and go through _Shoot, which checks
 * CanShoot, derives spread, damage and range from Parameter and any owner multipliers, fires
 * shotNum ammo, then plays effects. ConsumeBullet then sets the next shot interval, and
 * ChangeMuzzleLocator advances the muzzle, ejection port and jet indices together. Throw and
 * ThrowAt fire a single ammo along a given velocity.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 武器
public partial class BCR_TPS_Weapon : MonoBehaviour
{
    #region 定数

    /// <summary>
    /// Used twice in _Shoot: as the step added to m_dispersionRate per shot, and as the gap in
    /// seconds after which the rate resets. With 0.2, shots 1 to 6 of a string use rates 0, 0.2,
    /// 0.4, 0.6, 0.8 and 1.0, and a pause longer than 0.2 s starts again at 0.
    /// </summary>
    private const float DispersionRateIncrement = 0.2f; // 弾丸の広がりが継続する時間

    #endregion

    #region メンバ

    public Animation                                    m_weaponAnimation;                  // 武器アニメーション
    public string                                       m_shootAnimationName;               // 射撃アニメーション
    public bool                                         m_muzzleRandomize;                  // マズルのランダム化
    public Transform[]                                  m_muzzleLocatorList;                // マズルのロケーターリスト
    public GameObject                                   m_muzzleFlashPrefab;                // マズルフラッシュのプレハブ
    /// <summary>
    /// When true, Setup places a copy of the ammo model at the first muzzle locator, and it is
    /// hidden while the magazine is empty.
    /// </summary>
    public bool                                         m_exposedBulletExists;              // 露出弾の存在
    public GameObject                                   m_jetPrefab;                        // 潮吹きのプレハブ
    public Transform[]                                  m_jetLocatorList;                   // 潮吹きのロケーターリスト
    public GameObject                                   m_cartridgePrefab;                  // 薬莢のプレハブ
    /// <summary>
    /// Seconds between a shot and the cartridge emission that Update performs at the chosen
    /// ejection port.
    /// </summary>
    public float                                        m_ejectionDelay;                    // 排莢のディレイ
    /// <summary>
    /// Each port's time is scheduled by _Shoot and polled by Update; Setup and ClearShoot zero the
    /// times.
    /// </summary>
    public EjectionPort[]                               m_ejectionPortList;                 // 排莢口のリスト
    public GameObject                                   m_laserSightPrefab;                 // 小型投光器のプレハブ
    public Transform                                    m_laserSightLocator;                // 小型投光器のロケーター
    public BCR_TPS_Ammo                                 m_ammoPrefab;                       // 弾丸のプレハブ
    public string                                       m_explosionEffectId;                // 爆発エフェクトのID
    /// <summary>
    /// Count passed to the ammo pool's Create in Setup.
    /// </summary>
    public int                                          m_ammoPoolNum;                      // 弾丸のプールの数
    /// <summary>
    /// Setup copies either the near or the far shot id into m_shotAudioId, depending on its
    /// a_nearAudio argument.
    /// </summary>
    public string                                       m_nearShotAudioId;                  // 近い距離の射撃音
    public string                                       m_farShotAudioId;                   // 遠い距離の射撃音
    public string                                       m_nearReloadAudioId;                // 近い距離のリロード音
    public string                                       m_farReloadAudioId;                 // 遠い距離のリロード音
                                                        
    protected Transform                                 m_transform;                        // トランスフォーム
    protected BCR_TPS_MuzzleFlash                       m_muzzleFlash;                      // マズルフラッシュ
    protected LineRenderer                              m_laserSight;                       // 小型投光機
    protected Parameter                                 m_parameter;                        // パラメータ
    protected BCR_TPS_Actor                             m_owner;                            // オーナー

    private bool                                        m_muzzleFlashLightEnabled;          // マズルフラッシュライトの有効
    private bool                                        m_shootAnimationEnable;             // 射撃アニメーションの有効
    /// <summary>
    /// Refilled by each _Shoot with the ammo it fired; the same list instance is handed out by
    /// GetLastShootAmmoList.
    /// </summary>
    private List<BCR_TPS_Ammo>                          m_shootAmmoList = new List<BCR_TPS_Ammo>(32);   // 最後に撃った弾丸リスト
    private string                                      m_shotAudioId;                      // 射撃音

    private BCR_TPS_Manager                             m_manager;                          // マネージャー
    private BCR_TPS_Ammo.Parameter                      m_ammoParameter;                    // 弾丸パラメータ
    private BCR_TPS_ObjectPool<BCR_TPS_Ammo>            m_ammoPool;                         // 弾丸のプール

    /// <summary>
    /// Kept equal to the muzzle index modulo the port count by ChangeMuzzleLocator.
    /// </summary>
    private int                                         m_nextEjectionPortIndex;            // 次に排出する弾丸の排出口インデックス
    private ParticleSystem[]                            m_jetList;                          // 噴出リスト
    private int                                         m_nextJetIndex;                     // 次に噴射するインデックス
    private ParticleSystem                              m_cartridge;                        // 薬莢のインスタンス
    private Transform                                   m_cartridgeTransform;               // 薬莢のトランスフォーム
    private GameObject                                  m_exposedBullet;                    // 露出する弾丸のインスタンス

    /// <summary>
    /// Written only at the end of a successful _Shoot; CanShoot adds m_nextShootInterval to it.
    /// </summary>
    private float                                       m_lastShootTime;                    // 最後に撃った時間
    /// <summary>
    /// Seconds that must pass after m_lastShootTime; set by ConsumeBullet and EndShoot.
    /// </summary>
    private float                                       m_nextShootInterval;                // 次に撃てる間隔
    private int                                         m_bulletNum;                        // 弾丸の数
    /// <summary>
    /// Shots fired in the current burst; back to 0 when it reaches burstNum or on EndShoot, and it
    /// stays 0 when burstNum is 0.
    /// </summary>
    private int                                         m_burstCount;                       // バーストのカウント
    private int                                         m_shootCount;                       // 射撃回数
    /// <summary>
    /// Frame number taken at the first shot of a burst and passed to every ammo of that burst.
    /// </summary>
    private int                                         m_traceId;                          // トレース用のID
    /// <summary>
    /// Lerp factor between dispersionStart and dispersion, kept in 0 to 1.
    /// </summary>
    private float                                       m_dispersionRate;                   // 弾丸の広がり続ける割合

    private int                                         m_nextMuzzleLocatorIndex;           // 次に撃つ銃口のロケーターインデックス

    #endregion

    #region パブリック

    // セットアップ
    public void Setup(Parameter a_parameter, bool a_muzzleFlashEnabled, bool a_muzzleFlashLightEnabled, bool a_cartridgeEnabled, bool a_nearAudio, int a_glareIndex)
    {
        // Must run before any shooting: it builds the pool, effects and ammo parameters and fills
        // the magazine.
        m_manager = BCR_TPS_Manager.Instance;
        m_parameter = a_parameter;
        
        // Clears pending ejection times so no cartridge is emitted from earlier timings.
        for (int i = 0; i < m_ejectionPortList.Length; i++)
        {
            m_ejectionPortList[i].time = 0.0f;
        }
        // マズルフラッシュ
        if (a_muzzleFlashEnabled)
        {
            // The flash instance is created under the manager's dynamic object root, not under the
            // weapon.
            m_muzzleFlash       = (Instantiate(m_muzzleFlashPrefab) as GameObject).GetComponent<BCR_TPS_MuzzleFlash>();
            m_muzzleFlash.Setup(m_manager.GetDynamicObjectRoot(), a_glareIndex);
        }
        m_muzzleFlashLightEnabled = a_muzzleFlashLightEnabled;
        // 潮吹き
        if (m_jetPrefab != null)
        {
            // One particle instance per jet locator, so m_jetList indices match m_jetLocatorList
            // and the jet index set by ChangeMuzzleLocator.
            m_jetList = new ParticleSystem[m_jetLocatorList.Length];
            for (int i = 0; i < m_jetLocatorList.Length; i++)
            {
                GameObject instance = (Instantiate(m_jetPrefab) as GameObject);
                Transform trans = instance.GetComponent<Transform>();
                trans.SetParent(m_jetLocatorList[i], false);
                m_jetList[i] = instance.GetComponent<ParticleSystem>();
            }
        }
        // 薬莢
        if (a_cartridgeEnabled)
        {
            // A single cartridge particle system serves every ejection port; Update moves it to
            // the port before each emission.
            GameObject instance = (Instantiate(m_cartridgePrefab) as GameObject);
            m_cartridgeTransform = instance.GetComponent<Transform>();
            m_cartridgeTransform.SetParent(m_manager.GetDynamicObjectRoot(), false);
            m_cartridge = instance.GetComponent<ParticleSystem>();
        }
        // 小型投光器
        if (m_laserSightPrefab != null)
        {
            GameObject instance = (Instantiate(m_laserSightPrefab) as GameObject);
            Transform trans = instance.GetComponent<Transform>();
            trans.SetParent(m_laserSightLocator, false);
            m_laserSight = instance.GetComponent<LineRenderer>();
            // The laser starts hidden; SetLaserSightEnable shows it, and Update only adjusts it
            // while active.
            instance.SetActive(false);
        }
        // 弾丸のパラメータ
        m_ammoParameter = new BCR_TPS_Ammo.Parameter();
        m_ammoParameter.explosion           = m_parameter.explosion;
        // Non-explosive weapons pass zero explosion duration and radius and no effect id to their
        // ammo.
        if (!m_ammoParameter.explosion)
        {
            m_ammoParameter.explosionDuration   = 0.0f;
            m_ammoParameter.explosionRadius     = 0.0f;
            m_ammoParameter.explosionEffectId   = null;
        }
        else
        {
            m_ammoParameter.explosionDuration   = m_parameter.explosionDuration;
            m_ammoParameter.explosionRadius     = m_parameter.explosionRadius;
            m_ammoParameter.explosionEffectId   = m_explosionEffectId;
        }
        m_ammoParameter.guidedStart         = a_parameter.guidedStart;
        m_ammoParameter.guidedSpeed         = a_parameter.guidedSpeed;
        // This assigns the array reference, so ammo parameters and the weapon parameters share one
        // array.
        m_ammoParameter.damageAttributeList = m_parameter.damageAttributeList;
        m_ammoPool = new BCR_TPS_ObjectPool<BCR_TPS_Ammo>();
        // Each pooled instance gets Setup with m_ammoParameter, which is why that object is filled
        // in above before the pool is created.
        m_ammoPool.Create(prefab => {
            GameObject instance = (Instantiate(prefab) as GameObject);
            BCR_TPS_Ammo ammo = instance.GetComponent<BCR_TPS_Ammo>();
            if (ammo != null)
            {
                ammo.Setup(m_ammoParameter);
            }
            return instance;
        }, m_ammoPrefab.gameObject, m_ammoPoolNum, false);
        m_ammoPool.SetParent(m_manager.GetDynamicObjectRoot());

        if (m_exposedBulletExists)
        {
            GameObject ammoModel = m_ammoPrefab.GetAmmoModel();
            m_exposedBullet = Instantiate(ammoModel) as GameObject;
            Transform trans = m_exposedBullet.GetComponent<Transform>();
            // Needs at least one muzzle locator; the bullet model is parented there at zero local
            // offset and rotation.
            trans.parent = m_muzzleLocatorList[0];
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
        }
        // アニメーションの有効
        if (m_weaponAnimation != null)
        {
            // The shoot animation plays only when an Animation is assigned and an animation name
            // is given.
            m_shootAnimationEnable = !string.IsNullOrEmpty(m_shootAnimationName);
        }
        // 射撃音
        if (a_nearAudio)
        {
            m_shotAudioId = m_nearShotAudioId;
        }
        else
        {
            m_shotAudioId = m_farShotAudioId;
        }
        
        // Starts with a full magazine and resets the shot count and the muzzle and jet indices.
        m_bulletNum                 = m_parameter.bulletCapacity;
        m_shootCount                = 0;
        m_nextMuzzleLocatorIndex    = 0;
        m_nextJetIndex              = 0;

        // Re-enables the component that Awake disabled, so Update starts running.
        enabled = true;
    }

    // 可視化
    public virtual void SetVisible(bool a_visible)
    {
        if (m_exposedBullet != null)
        {
            // Only acts while rounds remain; with an empty magazine the call leaves the bullet
            // hidden either way.
            if (m_bulletNum > 0)
            {
                m_exposedBullet.SetActive(a_visible);
            }
        }
    }

    // マズルフラッシュをクリア
    void ClearMuzzleFlash()
    {
        if (m_muzzleFlash != null)
        {
            m_muzzleFlash.Clear();
        }
    }

    // 射撃をクリア
    public void ClearShoot()
    {
        // マズルフラッシュ
        ClearMuzzleFlash();
        
        // 弾丸
        for (int i = 0; i < m_ammoPool.Count; i++)
        {
            // Pooled ammo is cleared by index over the whole pool.
            m_ammoPool.GetComponent(i).Clear();
        }

        if (m_jetList != null)
        {
            // 噴出
            for (int i = 0; i < m_jetList.Length; i++)
            {
                m_jetList[i].Clear();
            }
        }

        // 排莢
        if (m_cartridge != null)
        {
            m_cartridge.Clear();
            // Pending ejections are cancelled only when a cartridge system exists, since only then
            // are port times scheduled.
            for (int i = 0; i < m_ejectionPortList.Length; i++)
            {
                m_ejectionPortList[i].time = 0.0f;
            }
        }
    }

    // オーナーを設定
    public void SetOwner(BCR_TPS_Actor a_owner)
    {
        m_owner = a_owner;
    }

    // オーナーを取得
    public BCR_TPS_Actor GetOwner()
    {
        return m_owner;
    }

    // 1つのバーストの中の１秒ごとの射撃回数を取得
    public int GetShotNum()
    {
        return m_parameter.shotNum;
    }

    // 連続した射撃の最大回数を取得
    public int GetBurstNum()
    {
        return m_parameter.burstNum;
    }

    // 弾丸の広がり具合を計算
    public float CalcDispersion()
    {
        float dispersion = m_parameter.dispersion;
        // The owner's spread multiplier applies only to single-projectile weapons. For example,
        // dispersion 2 with a multiplier of 0.5 gives 1, while a shotNum of 3 keeps 2.
        if (m_owner != null && m_parameter.shotNum == 1)
        {
            dispersion *= m_owner.GetEnhanceDispersion();
        }

        return dispersion;
    }

    // 弾丸の広がり具合を計算
    public void CalcDispersion(out float a_min, out float a_max)
    {
        a_min = m_parameter.dispersionStart;
        a_max = m_parameter.dispersion;
        // Same owner rule as the one-value overload, applied to both lerp endpoints that _Shoot
        // blends by m_dispersionRate.
        if (m_owner != null && m_parameter.shotNum == 1)
        {
            a_min *= m_owner.GetEnhanceDispersion();
            a_max *= m_owner.GetEnhanceDispersion();
        }
    }
    
    // 射撃による硬直中かどうかを取得
    public bool IsBurstShooting()
    {
        // True while a burst is part-way through and rounds remain.
        return (m_burstCount > 0) && (m_bulletNum > 0);
    }

    // 射程を計算
    public float CalcRange()
    {
        float range = m_parameter.range;
        if (m_owner != null)
        {
            // Base range times the owner's multiplier; used for ammo in _Shoot and Throw and for
            // ThrowAt's trajectory.
            range *= m_owner.GetEnhanceRange();
        }

        return range;
    }

    // スコープがあるかどうかを判定
    public virtual bool HasScope()
    {
        return false;
    }

    // サプレッサーがあるかどうかを判定
    public virtual bool HasSuppressor()
    {
        return m_parameter.suppressor;
    }

    // 射撃のタイミングがボタンを押した時かどうかを判定
    public virtual bool IsShootOnButtonHold()
    {
        return true;
    }
    
    // 投擲中かどうかを判定
    public virtual bool IsThrowing()
    {
        return false;
    }

    // 武器アイコンを取得
    public virtual Texture2D GetWeaponIcon()
    {
        return null;
    }

    // 弾丸アイコンの種別を取得
    public virtual BCR_TPS_WeaponCartridgeIconType GetCartridgeIconType()
    {
        return BCR_TPS_WeaponCartridgeIconType.HandGun;
    }

    // レーザーサイトの有効を設定
    public void SetLaserSightEnable(bool a_enabled)
    {
        if (m_laserSight != null)
        {
            m_laserSight.gameObject.SetActive(a_enabled);
        }
    }

    // 交換速度を取得
    public float GetChangeSpeed()
    {
        return m_parameter.changeSpeed;
    }

    // 射撃開始
    public void StartShoot()
    {
    }

    // 射撃終了
    public void EndShoot()
    {
        // Ending fire starts a fresh burst, and therefore a fresh trace id, on the next shot. It
        // also replaces any pending burstInterval with the normal interval, counted from the last
        // shot.
        m_burstCount            = 0;
        m_nextShootInterval     = CalcFiringSpeed();
    }
    
    // 射撃
    public bool Shoot()
    {
        // Fires straight along the current muzzle locator's forward axis.
        Transform shootLocator  = GetMuzzleLocator();
        Vector3 shootPosition   = shootLocator.position;
        Vector3 shootDirection  = shootLocator.forward;

        return _Shoot(shootPosition, shootDirection, shootLocator);
    }

    // 指定した方向へ射撃
    public bool ShootAt(Vector3 a_aimPosition)
    {
        Transform shootLocator  = GetMuzzleLocator();
        Vector3 shootPosition   = shootLocator.position;
        // Aims from the current muzzle position toward the given world point.
        Vector3 shootDirection  = (a_aimPosition - shootPosition).normalized;
        
        return _Shoot(shootPosition, shootDirection, shootLocator);
    }

    // 射撃回数を取得
    public int GetShootCount()
    {
        return m_shootCount;
    }

    // バーストのカウントを取得
    public int GetBurstCount()
    {
        return m_burstCount;
    }

    // マズルのロケーターを更新
    void ChangeMuzzleLocator()
    {
        // With no locators the indices are left as they are.
        if (m_muzzleLocatorList.Length == 0)
        {
            return;
        }
        
        if (m_muzzleRandomize)
        {
            // The integer Range excludes its upper bound, so the index covers every locator.
            m_nextMuzzleLocatorIndex = UnityEngine.Random.Range(0, m_muzzleLocatorList.Length);
        }
        else
        {
            // Sequential mode cycles 0, 1, …, Length-1 and wraps to 0.
            m_nextMuzzleLocatorIndex++;
            if (m_nextMuzzleLocatorIndex >= m_muzzleLocatorList.Length)
            {
                m_nextMuzzleLocatorIndex = 0;
            }
        }
        if (m_ejectionPortList.Length > 0)
        {
            // Ports follow the muzzle index modulo their count. For example, with 4 muzzles and 2
            // ports, muzzle 3 uses port 1.
            m_nextEjectionPortIndex = m_nextMuzzleLocatorIndex % m_ejectionPortList.Length;
        }
        if (m_jetLocatorList.Length > 0)
        {
            m_nextJetIndex = m_nextMuzzleLocatorIndex % m_jetLocatorList.Length;
        }
    }

    // 射撃
    bool _Shoot(Vector3 a_shootPosition, Vector3 a_shootDirection, Transform a_muzzleLocator)
    {
        // Refuses to fire when empty or inside the interval; nothing is consumed or played in that
        // case.
        if (!CanShoot())
        {
            return false;
        }

        // 投擲の場合はキャンセル
        if (IsThrowing())
        {
            return false;
        }
        
        float time = BCR_TPS_Time.GetTime();
        
        // 射撃を止めて一定時間を経過していたら、ブレをクリア
        if (time - m_lastShootTime > DispersionRateIncrement)
        {
            m_dispersionRate = 0.0f;
        }
        
        // 弾丸の広がり具合を計算
        float dispersionMin = 0.0f;
        float dispersionMax = 0.0f;
        CalcDispersion(out dispersionMin, out dispersionMax);
        // For example, min 1, max 3 and rate 0.4 give a spread of 1.8; the rate then rises by 0.2
        // for the next shot, capped at 1.
        float dispersion = Mathf.Lerp(dispersionMin, dispersionMax, m_dispersionRate);
        // 次の弾丸の広がり具合を設定
        m_dispersionRate = Mathf.Min(m_dispersionRate + DispersionRateIncrement, 1.0f);

        BCR_TPS_Ammo ammo = null;
        int lifeDamage      = 0;
        int enduranceDamage = 0;
        // A ghost-enabled owner fires ammo with zero life and endurance damage.
        if (m_owner == null || !m_owner.IsGhostEnable())
        {
            float enhanceAttack = (m_owner != null) ? m_owner.GetEnhanceAttack() : 1.0f;
            // Only life damage gets the attack multiplier, rounded down. For example, 10 × 1.25
            // gives 12.
            lifeDamage      = Mathf.FloorToInt(m_parameter.lifeDamage * enhanceAttack);
            enduranceDamage = m_parameter.enduranceDamage;
        }
        // 射程
        float range = CalcRange();
        
        // 貫通へのエンハンス
        bool enhancePenetration = (m_owner != null) ? m_owner.IsEnhancePenetration() : false;
        
        // 軌跡ID
        int traceId = GetTraceId();
        
        m_shootAmmoList.Clear();
        // Every pellet shares spread, range and trace id, but each gets its own damage roll from
        // RandomizeDamage.
        for (int i = 0; i < m_parameter.shotNum; i++)
        {
            ammo = m_ammoPool.PopComponent();
            if (!ammo.Shoot(this, a_shootPosition, a_shootDirection, dispersion, a_muzzleLocator, RandomizeDamage(lifeDamage), enduranceDamage, m_parameter.bulletSpeed, range, enhancePenetration, traceId))
            {
                // If an ammo refuses to fire, the call ends here: no effects, no round consumed,
                // and the list holds only the pellets fired so far.
                return false;
            }
            // 射撃した際の弾丸リストに追加
            m_shootAmmoList.Add(ammo);
        }
        
        // マズルフラッシュ
        if (m_muzzleFlash != null)
        {
            m_muzzleFlash.Play(a_muzzleLocator);
            if (m_muzzleFlashLightEnabled)
            {
                m_manager.MuzzleFlashLight(a_shootPosition);
            }
        }
        
        // 排莢
        if (m_cartridge != null)
        {
            // Schedules a cartridge at the current port after m_ejectionDelay; Update emits it
            // when that time passes.
            m_ejectionPortList[m_nextEjectionPortIndex].time = BCR_TPS_Time.GetTime() + m_ejectionDelay;
        }

        // 噴出
        if (m_jetList != null && m_jetList[m_nextJetIndex] != null)
        {
            // The jet system is advanced by 0.005 s before it plays.
            m_jetList[m_nextJetIndex].Simulate(0.005f);
            m_jetList[m_nextJetIndex].Play();
        }

        // 射撃アニメーション
        if (m_shootAnimationEnable)
        {
            m_weaponAnimation.Play(m_shootAnimationName);
            // Rewinding to time 0 restarts the animation even when it is already playing from the
            // previous shot.
            m_weaponAnimation[m_shootAnimationName].normalizedTime = 0.0f;
        }

        // 音
        if (!string.IsNullOrEmpty(m_shotAudioId))
        {
            BCR_TPS_Audio.Instance.Play(m_shotAudioId, a_shootPosition);
        }

        // 弾丸を消費設定
        ConsumeBullet();

        // マズルロケーターを更新
        ChangeMuzzleLocator();

        m_lastShootTime = time;

        return true;
    }

    // 投擲
    public bool ThrowAt(Vector3 a_throwPoint, Vector3 a_dropPoint)
    {
        Vector3 throwVelocity;
        float throwTime;
        float range = CalcRange();
        // When no velocity can be computed for the range, the method returns false and nothing is
        // thrown or consumed.
        if (BCR_TPS_Grenade.CalcThrowVelocityAndTime(a_throwPoint, a_dropPoint, range, out throwVelocity, out throwTime))
        {
            return Throw(a_throwPoint, throwVelocity);
        }

        return false;
    }
    
    // 投擲
    public bool Throw(Vector3 a_throwPoint, Vector3 a_throwVelocity)
    {
        // Throwing uses the same ammo and interval check as shooting.
        if (!CanShoot())
        {
            return false;
        }
        
        // 弾丸を消費設定
        ConsumeBullet();

        // マズルロケーターを更新
        ChangeMuzzleLocator();

        // 射撃開始位置設定
        float speed                         = a_throwVelocity.magnitude;
        // Speed and unit direction are split out because ammo.Shoot takes them separately.
        Vector3 throwDirection              = a_throwVelocity / speed;

        // 射撃
        BCR_TPS_Ammo ammo                   = m_ammoPool.PopComponent();

        int traceId = GetTraceId();
        float range = CalcRange();

        // Thrown ammo uses the base life and endurance damage with no random roll or owner
        // multiplier, zero spread, no muzzle locator and no penetration.
        ammo.Shoot(this, a_throwPoint, throwDirection, 0.0f, null, m_parameter.lifeDamage, m_parameter.enduranceDamage, speed, range, false, traceId);
        // Only grenades thrown by an owner with the Enemy attribute are reported to the manager's
        // grenade icon display.
        if (ammo.GetAmmoType() == BCR_TPS_WeaponAmmoType.Grenade && m_owner != null && m_owner.ContainAttribute(BCR_TPS_Object.Attribute.Enemy))
        {
            // 敵の投擲時はポップアップ
            BCR_TPS_Grenade grenade = ammo as BCR_TPS_Grenade;
            m_manager.PopGrenadeIcon(grenade);
        }

        // 音
        BCR_TPS_Audio.Instance.Play(m_shotAudioId, m_transform.position);

        return true;
    }

    // 最後に射撃した弾丸リストを取得
    public List<BCR_TPS_Ammo> GetLastShootAmmoList()
    {
        // The live list is returned, so its contents change on the next _Shoot.
        return m_shootAmmoList;
    }

    // 軌跡IDを取得
    int GetTraceId()
    {
        // _Shoot calls this before ConsumeBullet, so a new id is taken only on a burst's first
        // shot. With burstNum 3, shots 1 to 3 share one frame number and shot 4 takes a new one;
        // with burstNum 0, every shot gets the current frame.
        if (m_burstCount == 0)
        {
            m_traceId = Time.frameCount;
        }
        return m_traceId;
    }

    // 武器リロード時間を計算
    public float CalcReloadDuration()
    {
        float reloadDuration = m_parameter.reloadDuration;
        if (m_owner != null)
        {
            // Base reload time times the owner's multiplier.
            reloadDuration *= m_owner.GetEnhanceReload();
        }
        return reloadDuration;
    }

    // 武器リロード
    public void Reload()
    {
        // Refills to full capacity.
        _Reload(m_parameter.bulletCapacity);
    }

    // 武器リロード
    public void Reload(int a_num)
    {
        // Adds rounds but caps at capacity. For example, 2 held plus 5 with capacity 6 gives 6.
        _Reload(Mathf.Min(m_bulletNum + a_num, m_parameter.bulletCapacity));
    }

    void _Reload(int a_bulletNum)
    {
        m_bulletNum = a_bulletNum;

        if (m_exposedBullet != null)
        {
            // The exposed bullet is shown again on any reload.
            m_exposedBullet.SetActive(true);
        }
    }

    // 武器リロード可能か？
    public bool CanReload()
    {
        return m_bulletNum < m_parameter.bulletCapacity;
    }

    // 弾丸の数を取得
    public int GetBulletNum()
    {
        return m_bulletNum;
    }

    // 最大の弾丸の数を取得
    public int GetBulletCapacity()
    {
        return m_parameter.bulletCapacity;
    }

    // 弾丸がなくなっているかどうか？
    public bool IsOutOfBullet()
    {
        return (m_bulletNum <= 0);
    }

    // 撃てる状態かどうかを判定
    public bool CanShoot()
    {
        if (IsOutOfBullet())
        {
            return false;
        }

        // For example, last shot at 10.0 s with a 0.25 s interval allows the next shot from 10.25
        // s.
        if (BCR_TPS_Time.GetTime() < (m_lastShootTime + m_nextShootInterval))
        {
            return false;
        }

        return true;
    }

    // 移動射撃可能かどうか？
    public virtual bool CanMoveShoot()
    {
        return false;
    }

    // マズルロケーターを取得
    public Transform GetMuzzleLocator()
    {
        // The index is kept within the list by Setup and ChangeMuzzleLocator.
        return m_muzzleLocatorList[m_nextMuzzleLocatorIndex];
    }

    // マズルロケーターのリストを取得
    public Transform[] GetMuzzleLocatorList()
    {
        return m_muzzleLocatorList;
    }
    #endregion

    #region プライベート

    // ダメージをランダム化
    int RandomizeDamage(int a_damage)
    {
        // Zero or negative damage passes through unchanged, so ghost shots stay at 0.
        if (a_damage > 0)
        {
            float accuracy = UnityEngine.Random.Range(m_parameter.accuracy, 1.0f);
            // Scales by a random factor between accuracy and 1 and rounds up. For example, 10 with
            // accuracy 0.8 gives 8 to 10.
            a_damage    = Mathf.CeilToInt(a_damage * accuracy);
        }

        return a_damage;
    }

    // 射撃間隔を計算
    float CalcFiringSpeed()
    {
        // Returns the seconds between shots, scaled by the owner's multiplier.
        float interval = m_parameter.firingSpeed;
        if (m_owner != null)
        {
            interval *= m_owner.GetEnhanceFiringSpeed();
        }

        return interval;
    }

    // 弾丸の消費
    void ConsumeBullet()
    {
        m_bulletNum--;
        m_shootCount++;

        // With burstNum 3, shots 1 and 2 of a burst wait the firing interval. Shot 3 resets the
        // count and waits burstInterval, which has no owner multiplier.
        if (m_parameter.burstNum > 0)
        {
            m_burstCount++;
            if (m_burstCount >= m_parameter.burstNum)
            {
                m_burstCount        = 0;
                m_nextShootInterval = m_parameter.burstInterval;
            }
            else
            {
                m_nextShootInterval = CalcFiringSpeed();
            }
        }
        else
        {
            // A burstNum of 0 means no burst limit: every shot waits the firing interval.
            m_nextShootInterval = CalcFiringSpeed();
        }

        if (m_exposedBullet != null)
        {
            // Hides the visible bullet once the magazine is empty.
            if (m_bulletNum <= 0)
            {
                m_exposedBullet.SetActive(false);
            }
        }
    }

    #endregion

    #region Unity

    // 初期化
    protected virtual void Awake()
    {
        m_transform = transform;
        // Keeps Update from running until Setup has created the pool and effects.
        enabled     = false;
    }

    // Use this for initialization
    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // 小型投光器
        if (m_laserSight != null && m_laserSight.gameObject.activeSelf)
        {
            RaycastHit hit;
            // The laser uses the base range, without the owner's range multiplier.
            float range = m_parameter.range;
            Ray ray = new Ray(m_laserSightLocator.position, m_laserSightLocator.forward);
            // Raycasts against the layers the world camera renders; a hit shortens the beam to the
            // hit distance.
            if (Physics.Raycast(ray, out hit, range, BCR_TPS_Camera.GetWorldCamera().cullingMask))
            {
                range = hit.distance;
            }
            // Point index 1 of the line is set along the z axis at the beam length.
            m_laserSight.SetPosition(1, new Vector3(0.0f, 0.0f, range));
        }

        // 排莢
        for (int i = 0; i < m_ejectionPortList.Length; i++)
        {
            EjectionPort port = m_ejectionPortList[i];
            // A time of 0 means no ejection is pending for that port.
            if (port.time > 0.0f)
            {
                if (BCR_TPS_Time.GetTime() >= port.time)
                {
                    // Clearing the time first gives one emission per scheduled shot. A second shot
                    // on the same port before it fires just moves the time.
                    port.time = 0.0f;
                    // Port times are scheduled only when the cartridge system exists, so its
                    // transform is set here.
                    m_cartridgeTransform.position = port.locator.position;
                    m_cartridgeTransform.rotation = port.locator.rotation;
                    m_cartridge.Emit(1);
                }
            }
        }
    }

    // 無効化された直後に呼ばれる
    void OnDisable()
    {
        // マズルフラッシュ
        ClearMuzzleFlash();
    }
    
    #endregion

    #region デバッグ
    // 文字列を取得
    public override string ToString()
    {
        // Lists each Parameter value on its own line, with damage attributes comma-separated.
        string str = string.Empty;

        str += "BurstNum = "                + m_parameter.burstNum + "\n";
        str += "ShotNum = "                 + m_parameter.shotNum + "\n";
        str += "FiringSpeed = "             + m_parameter.firingSpeed + "\n";
        str += "BurstInterval = "           + m_parameter.burstInterval + "\n";
        str += "BulletSpeed = "             + m_parameter.bulletSpeed + "\n";
        str += "Range = "                   + m_parameter.range + "\n";
        str += "DispersionStart = "         + m_parameter.dispersionStart + "\n";
        str += "Dispersion = "              + m_parameter.dispersion + "\n";
        str += "LifeDamage = "              + m_parameter.lifeDamage + "\n";
        str += "EnduranceDamage = "         + m_parameter.enduranceDamage + "\n";
        str += "Accuracy = "                + m_parameter.accuracy + "\n";
        str += "BulletCapacity = "          + m_parameter.bulletCapacity + "\n";
        str += "ReloadDuration = "          + m_parameter.reloadDuration + "\n";
        str += "ChangeSpeed = "             + m_parameter.changeSpeed + "\n";
        str += "Explosion = "               + m_parameter.explosion + "\n";
        str += "ExplosionDuration = "       + m_parameter.explosionDuration + "\n";
        str += "ExplosionRadius = "         + m_parameter.explosionRadius + "\n";
        str += "GuidedStart = "             + m_parameter.guidedStart + "\n";
        str += "GuidedSpeed = "             + m_parameter.guidedSpeed + "\n";
        str += "Suppressor = "              + m_parameter.suppressor + "\n";
        str += "DamageAttribute = ";
        for (int i = 0; i < m_parameter.damageAttributeList.Length; i++)
        {
            if (i > 0)
            {
                str += ", ";
            }
            str += m_parameter.damageAttributeList[i];
        }
        str += "\n";

        return str;
    }

    #endregion
}
