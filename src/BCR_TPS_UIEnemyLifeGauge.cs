/*
 * An enemy life gauge that adds a headshot-disabled icon and a critical-hit effect to the base
 * gauge. SetTarget shows the icon for soldier targets that are not instant-death and stops the
 * critical effect; OnDamage plays the effect on critical damage.
 */
using UnityEngine;

/// <summary>
/// 敵のライフゲージ
/// </summary>
public class BCR_TPS_UIEnemyLifeGauge : BCR_TPS_UILife
{
    [SerializeField]    private             GameObject              m_headShotDisableIcon       = null;
    [SerializeField]    private             BCR_TPS_Effect          m_criticalIcon              = null;

    //						====================

    /// <summary>
    /// ターゲット設定
    /// </summary>
    public override void SetTarget( BCR_TPS_Object a_target, BCR_TPS_UILife.PositionTransformFunction a_function )
    {
        base.SetTarget( a_target, a_function );

        //  ヘッドショット不可
        bool t_isHeadShotDisabled = false;
        // Targets that are not soldiers always hide the icon.
        BCR_TPS_Soldier t_soldier = a_target as BCR_TPS_Soldier;
        if ( t_soldier != null )
        {
            t_isHeadShotDisabled = !t_soldier.IsInstantDeath();
        }

        m_headShotDisableIcon.SetActive( t_isHeadShotDisabled );
        // Stopped so a critical effect from the previous target does not carry over.
        m_criticalIcon.Stop();
    }

    /// <summary>
    /// 解除
    /// </summary>
    public override void ClearTarget()
    {
        base.ClearTarget();
    }

    /// <summary>
    /// ダメージを受けた
    /// </summary>
    public override void OnDamage( BCR_TPS_DamageDetail a_damageDetail )
    {
        if ( a_damageDetail.effect.Contain( BCR_TPS_DamageEffect.Critical ) )
        {
            m_criticalIcon.Play();
        }
    }
}
