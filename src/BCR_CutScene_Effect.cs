/*
 * Cut scene action that, when triggered, takes a named effect from the TPS manager and plays it at
 * a position read from an inspector-set transform. The position is that transform's localPosition,
 * or that of its child found by m_childName when a name is given. Either way it is relative to
 * that transform's own parent, not a world position.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem( "BCR CutScene Item/Effect", "BCR_Effect" )]
public class BCR_CutScene_Effect : CinemaGlobalAction
{
    //////////////////////////////////////////////////////////////////////
    // SerializaField
    [SerializeField]
    protected Transform m_effectTarget = null;

    [SerializeField]
    protected string m_childName = null;

    //////////////////////////////////////////////////////////////////////
    public string m_efcName = string.Empty;

    //////////////////////////////////////////////////////////////////////
    // CinemaGlobalAction methods
    public override void Trigger()
    {
        EfcPlay();
    }

    //////////////////////////////////////////////////////////////////////
    public override void End()
    {
    }

    //////////////////////////////////////////////////////////////////////
    public void EfcPlay()
    {
        // An empty effect name or a missing manager ends the call before any effect is requested.
        if( string.IsNullOrEmpty( m_efcName ) )                return;
        if( BCR_TPS_Manager.Instance == null )                 return;

        BCR_TPS_Effect effect = BCR_TPS_Manager.Instance.PopEffect( m_efcName );
        if( effect == null || m_effectTarget == null )         return;

        if( string.IsNullOrEmpty( m_childName ) )
        {
            effect.Play( m_effectTarget.localPosition );
        }
        else
        {
            Transform target = m_effectTarget.FindChild( m_childName );

            effect.Play( target.localPosition );
        }
    }
}
