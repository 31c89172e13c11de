/*
 * A soldier weapon that configures the base weapon from the owner type and switches between three
 * presentations: held in the hand, hung on a shoulder locator with a sampled shoulder animation,
 * or dropped as a free rigid body. Setup must run before EnablePhysics or DisablePhysics, because
 * it caches the Collider and Rigidbody they use, and it leaves physics off. The shoulder animation
 * steps run only when a weapon animation and a non-empty animation name existed at Setup. Attach
 * and AttachShoulderLocator reparent the weapon, and Detach moves it to the scene root. Weapons
 * with the Vehicle hold type are never given physics.
 */
using UnityEngine;

/// <summary>
/// 銃
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_SoldierWeapon")]
public class BCR_TPS_SoldierWeapon : BCR_TPS_Weapon
{
    /// <summary>
    /// 表示切り替え対象のレンダラー
    /// </summary>
    public Renderer[] m_rendererList = null;

    /// <summary>
    /// hold方法。
    /// </summary>
    [SerializeField]
    public BCR_TPS_WeaponHoldType m_holdType;

    /// <summary>
    /// アニメーション名。出して掛けている状態の時のアニメーション名
    /// </summary>
    public string m_shoulderAnimationName;

    /// <summary>
    /// 動いている状態で撃つことが出来るか。
    /// </summary>
    public bool m_moveShoot;

    /// <summary>
    /// いわゆるスコープ構えは出来ますよーということ。（別名スナイパー）
    /// </summary>
    public bool m_scope;

    /// <summary>
    /// ボタンを押しっぱなしで撃てる物は、長押しで自動射撃される。
    /// </summary>
    public bool m_autoShoot;

    /// <summary>
    /// どこにかけるか。
    /// </summary>
    public BCR_TPS_SoldierWeaponHangerType m_hangerType;

    /// <summary>
    /// この武器は捨てられることがあるか。
    /// そして捨てるときの音声はどれか。
    /// </summary>
    public string m_dropAudioId;

    /// <summary>
    /// HUD武器アイコン。
    /// </summary>
    public Texture2D m_weaponIcon;

    /// <summary>
    /// HUD弾数アイコンタイプ
    /// </summary>
    public BCR_TPS_WeaponCartridgeIconType m_cartridgeIconType;

    /// <summary>
    /// 物理挙動のためのコライダー。
    /// </summary>
    private Collider m_collider;

    /// <summary>
    /// 物理挙動のためのリジッドボディ。
    /// </summary>
    private Rigidbody m_rigidbody;

    /// <summary>
    /// これでtrueだったら肩に持っている状態。
    /// </summary>
    private bool m_shoulderAnimationEnable;

    private enum State
    {
        Init,
        Active
    }


    /// <summary>
    /// 初期化をします。
    /// </summary>
    public void Setup(Parameter a_parameter)
    {
        bool useMuzzleFlash = m_muzzleFlashPrefab != null
                                && (a_parameter.ownerType != BCR_TPS_Weapon.OwnerType.Self || (! m_scope));
        bool useMuzzleFlashSelf = a_parameter.ownerType == BCR_TPS_Weapon.OwnerType.Self;
        bool useCartridge = m_cartridgePrefab != null
                                && a_parameter.ownerType == BCR_TPS_Weapon.OwnerType.Self;
        bool useAmmoModel = a_parameter.ownerType == BCR_TPS_Weapon.OwnerType.Self;
        // Cartridges, ammo models, the self muzzle flash and animation queue 1 apply only to
        // Self-owned weapons; other owners get queue 0.
        int animationQueue = a_parameter.ownerType != BCR_TPS_Weapon.OwnerType.Self ? 0 : 1;
        Setup(a_parameter, useMuzzleFlash, useMuzzleFlashSelf, useCartridge, useAmmoModel, animationQueue);


        // 物理挙動用コンポーネントの収集。
        m_collider = GetComponent<Collider>();
        m_rigidbody = GetComponent<Rigidbody>();

        // The weapon starts kinematic with its collider off, so while carried it moves only with
        // its parent.
        DisablePhysics();

        if( m_weaponAnimation != null )
        {
            // m_shoulderAnimationEnable stays false without a weapon animation or a shoulder
            // animation name, so the form methods then only toggle the invisible node.
            m_shoulderAnimationEnable = !string.IsNullOrEmpty(m_shoulderAnimationName);
        }
    }

    /// <summary>
    /// 武器の表示、非表示を行います。
    /// </summary>
    public override void SetVisible(bool a_visible)
    {
        base.SetVisible(a_visible);
        if (this.m_rendererList != null)
        {
            for (int i = 0; i < this.m_rendererList.Length; ++i)
            {
                // These renderers are toggled on top of whatever the base class shows or hides.
                this.m_rendererList[i].enabled = a_visible;
            }
        }
    }
    /// <summary>
    /// HUD武器アイコンテクスチャーを返します。
    /// </summary>
    public override Texture2D GetWeaponIcon()
    {
        return m_weaponIcon;
    }

    /// <summary>
    /// HUD弾数アイコンタイプを返します。
    /// </summary>
    public override BCR_TPS_WeaponCartridgeIconType GetCartridgeIconType()
    {
        return m_cartridgeIconType;
    }

    /// <summary>
    /// Hold方法を取得。
    /// </summary>
    public BCR_TPS_WeaponHoldType GetWeaponHoldType()
    {
        return m_holdType;
    }

    /// <summary>
    /// 投げる物体。
    /// </summary>
    public override bool IsThrowing()
    {
        return m_holdType == BCR_TPS_WeaponHoldType.Grenade;
    }

    /// <summary>
    /// ボタンを長押し時の射撃扱いになる武器かどうか。
    /// </summary>
    public override bool IsShootOnButtonHold()
    {
        return m_autoShoot;
    }

    /// <summary>
    /// スコープを持つ武器かどうか。
    /// </summary>
    public override bool HasScope()
    {
        return m_scope;
    }

    /// <summary>
    /// 動いた状態で射撃が出来る武器かどうか。
    /// </summary>
    public override bool CanMoveShoot()
    {
        return m_moveShoot;
    }

    /// <summary>
    /// 背中に引っかける時の武器ですか?
    /// </summary>
    public bool IsHangerBack()
    {
        return m_hangerType == BCR_TPS_SoldierWeaponHangerType.Back;
    }

    /// <summary>
    /// 腰に引っかける時の武器ですか?
    /// </summary>
    public bool IsHangerWaist()
    {
        return m_hangerType == BCR_TPS_SoldierWeaponHangerType.Waist;
    }

    /// <summary>
    /// 武器を肩にかける時のオフセットを取得します
    /// </summary>
    public Vector3 GetShoulderOffset()
    {
        return m_shoulderOffset;
    }

    /// <summary>
    /// 武器を肩にかける時の回転を取得します
    /// </summary>
    public Quaternion GetShoulderRotate()
    {
        // m_shoulderRotate holds Euler angles in degrees, applied through Quaternion.Euler.
        return Quaternion.Euler(m_shoulderRotate.x, m_shoulderRotate.y, m_shoulderRotate.z);
    }

    public UnityEngine.Vector3 m_shoulderOffset;

    public UnityEngine.Vector3 m_shoulderRotate;

    /// <summary>
    /// Shown by the equip forms and hidden by SetShoulderForm and EnablePhysics.
    /// </summary>
    public GameObject m_invisibleNodeOnShoulder;
    /// <summary>
    /// 物理挙動演算を有効化します。
    /// </summary>
    public void EnablePhysics(Vector3 a_forcePosition, float a_force, float a_radius)
    {
        // 車両武器に物理演算を有効化させることは行わない。
        if (m_holdType == BCR_TPS_WeaponHoldType.Vehicle) {
            return;
        }

        m_collider.enabled = true;
        m_rigidbody.isKinematic = false;
        m_rigidbody.useGravity = true;
        // Velocity is reset first, so the drop starts from rest before any impulse is added.
        m_rigidbody.velocity = Vector3.zero;

        if( a_force > 0.0f )
        {
            // An impulse explosion with an upward modifier of 0.1; a force of zero or less simply
            // lets the weapon fall.
            m_rigidbody.AddExplosionForce(a_force, a_forcePosition, a_radius, 0.1f, ForceMode.Impulse);
        }

        // 発砲フレアを消す。
        if( m_muzzleFlash != null )
        {
            m_muzzleFlash.gameObject.SetActive(false);
        }
            
        if( m_invisibleNodeOnShoulder != null )
        {
            m_invisibleNodeOnShoulder.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 物理挙動演算を無効化します。
    /// </summary>
    public void DisablePhysics()
    {
        // 車両武器は関わらないようにしておきます。
        if (m_holdType == BCR_TPS_WeaponHoldType.Vehicle) {
            return;
        }

        m_collider.enabled = false;
        m_rigidbody.isKinematic = true;
        m_rigidbody.useGravity = false;
    }

    /// <summary>
    /// 武器を指定したロケーターに配置します。
    /// </summary>
    public void Attach(Transform a_parent)
    {
        // Parenting without keeping the world pose, then zeroing the local pose, seats the weapon
        // exactly on the locator.
        m_transform.SetParent(a_parent, false);
        m_transform.localPosition = Vector3.zero;
        m_transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// 武器を配置を解除して、全空間へ戻します。
    /// </summary>
    public void Detach()
    {
        // With worldPositionStays false, the current local position and rotation are reused as
        // world values.
        m_transform.SetParent(null, false);
    }

    /// <summary>
    /// 所持武器から装着武器に変更
    /// </summary>
    public void ChangeEquipForm()
    {
        // 肩掛けアニメーションを末尾から逆再生する。
        if( m_shoulderAnimationEnable )
        {
            m_weaponAnimation.Play(m_shoulderAnimationName);
            AnimationState animationState = m_weaponAnimation[m_shoulderAnimationName];
            animationState.normalizedTime = 1.0f;
            // Starts at the last frame with speed −1, so the clip plays backward from the shoulder
            // pose to the equip pose over its length.
            animationState.speed = -1.0f;
        }
            
        if( m_invisibleNodeOnShoulder != null )
        {
            m_invisibleNodeOnShoulder.SetActive(true);
        }
    }

    /// <summary>
    /// 装着武器に状態を変更
    /// </summary>
    public void SetEquipForm()
    {
        // 肩掛けアニメーションの先頭の姿勢にする。
        if( m_shoulderAnimationEnable )
        {
            m_weaponAnimation.Play(m_shoulderAnimationName);
            m_weaponAnimation[m_shoulderAnimationName].normalizedTime = 0.0f;
            m_weaponAnimation.Sample();
            // Sampling at time 0 and then stopping freezes the first-frame pose without playing
            // the clip.
            m_weaponAnimation.Stop();
        }
        
        if( m_invisibleNodeOnShoulder != null )
        {
            m_invisibleNodeOnShoulder.SetActive(true);
        }
    }

    /// <summary>
    /// 武器を指定したロケーターに配置します。
    /// 肩掛け用のオフセットと回転を設定する。
    /// </summary>
    public void AttachShoulderLocator(Transform a_attachLocator)
    {
        // Assigning parent keeps the world pose, which the two lines below then replace with the
        // shoulder offset and rotation.
        m_transform.parent = a_attachLocator;

        m_transform.localPosition = GetShoulderOffset();
        m_transform.localRotation = GetShoulderRotate();
    }

    /// <summary>
    /// 肩掛け状態に変更します。
    /// </summary>
    public void SetShoulderForm()
    {
        // 所持状態から着肩状態に変更する。
        if( m_shoulderAnimationEnable)
        {
            m_weaponAnimation.Play(m_shoulderAnimationName);
            m_weaponAnimation[m_shoulderAnimationName].normalizedTime = 1.0f;
            m_weaponAnimation.Sample();
            // Samples the last frame and stops, freezing the weapon in the shoulder pose.
            m_weaponAnimation.Stop();
        }
        
        if( m_invisibleNodeOnShoulder != null )
        {
            m_invisibleNodeOnShoulder.SetActive(false);
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }
}
