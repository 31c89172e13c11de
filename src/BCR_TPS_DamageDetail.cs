/*
 * Describes one hit of damage: the detail class carries the amounts, hit geometry and attacker,
 * and its effect field holds bit flags combined from the predefined effect values.
 */
using UnityEngine;

public struct BCR_TPS_DamageEffect
{
    int m_bit;

    /// <summary>
    /// Private, so every value starts from the static flags below and is combined with Add.
    /// </summary>
    BCR_TPS_DamageEffect( int a_bit )
    {
        m_bit = a_bit;
    }

    public static readonly BCR_TPS_DamageEffect Normal      = new BCR_TPS_DamageEffect( 0 );
    public static readonly BCR_TPS_DamageEffect Resist      = new BCR_TPS_DamageEffect( 1 << 0 );
    public static readonly BCR_TPS_DamageEffect Weak        = new BCR_TPS_DamageEffect( 1 << 2 );
    public static readonly BCR_TPS_DamageEffect Critical    = new BCR_TPS_DamageEffect( 1 << 3 );
    public static readonly BCR_TPS_DamageEffect HeadShot    = new BCR_TPS_DamageEffect( 1 << 4 );

    /// <summary>
    /// ORs in the given bits; as a struct, it changes only the value it is called on, so call it on
    /// a stored field such as a detail's effect.
    /// </summary>
    public void Add( BCR_TPS_DamageEffect a_effect )
    {
        m_bit |= a_effect.m_bit;
    }

    public void Remove( BCR_TPS_DamageEffect a_effect )
    {
        m_bit &= ~a_effect.m_bit;
    }

    /// <summary>
    /// True when any bit is shared, so Contain(Normal) is always false, since Normal's mask is 0.
    /// </summary>
    public bool Contain( BCR_TPS_DamageEffect a_effect )
    {
        return ( ( m_bit & a_effect.m_bit ) != 0 );
    }
}

public class BCR_TPS_DamageDetail
{
    public BCR_TPS_DamageType       type;
    public BCR_TPS_DamageFactor     factor;
    public BCR_TPS_DamageEffect     effect      = BCR_TPS_DamageEffect.Normal;
    public BCR_TPS_Object           attacker    = null;

    public int life               = 0;    //  ライフへのダメージ
    public int impact             = 0;    //  ノックバックのインパクト値

    public Vector3 source         = Vector3.zero;//  攻撃側の位置
    public Vector3 hitPosition    = Vector3.zero;//  当たり位置
    public Vector3 hitNormal      = Vector3.zero;//  当たり位置での法線ベクトル
    public Vector3 direction      = Vector3.zero;//  攻撃側から観た方向
    public float distance         = 0.0f;//  攻撃側からの距離

    public Collider collider      = null;//  直接当たったコライダー

    public Vector3 force          = Vector3.zero;//  与える力
    public bool penetrated        = false;//  貫通している
}
