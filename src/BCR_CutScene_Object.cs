/*
 * Cut scene action that shows the object asset's target while the action runs and hides it at the
 * end. Each time, it also restarts the target's clip and reparents the target.
 */
using UnityEngine;
using CinemaDirector;

[RequireComponent( typeof( BCR_CutScene_ObjectAsset ) )]
[CutsceneItem( "BCR CutScene Item/Object", "BCR_Object" )]
public class BCR_CutScene_Object : CinemaGlobalAction
{
    //////////////////////////////////////////////////////////////////////
    // Object情報
    public BCR_CutScene_ObjectAsset m_objectAsset = null;

    //////////////////////////////////////////////////////////////////////
    // MonoBehaviour methods
    void Awake( )
    {
    }

    //////////////////////////////////////////////////////////////////////
    // CinemaGlobalAction methods
    public override void Trigger()
    {
        SetActive( true );
    }
    public override void End()
    {
        SetActive( false );
    }

    //////////////////////////////////////////////////////////////////////
    public void SetActive( bool sw )
    {
        // TargetAnimPlay and SetChild run on deactivation too, so End also restarts the clip and
        // reparents the target.
        if( m_objectAsset == null ) return;
        
        m_objectAsset.SetActive( sw );

        m_objectAsset.TargetAnimPlay();

        m_objectAsset.SetChild();
    }
}
