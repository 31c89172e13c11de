/*
 * Cut scene action that, on each trigger, fetches enemy m_enemyID from the TPS manager, parents it
 * here with zeroed offsets and prepares its Animation. It then shows the asset's target and
 * restarts its clip; End and Stop hide the target.
 */
using UnityEngine;
using CinemaDirector;

[RequireComponent( typeof( BCR_CutScene_ObjectAsset ) )]
[CutsceneItem( "BCR CutScene Item/Object", "BCR_ObjectEnemy" )]
public class BCR_CutScene_ObjectEnemy : CinemaGlobalAction
{
    //////////////////////////////////////////////////////////////////////
    // Object情報
    public BCR_CutScene_ObjectAsset m_objectAsset = null;
    public GameObject m_enemyObject = null;

    public int m_enemyID = 1001;

    //////////////////////////////////////////////////////////////////////
    // MonoBehaviour methods
    void Awake( )
    {
        if( m_objectAsset != null )
        {
            // Marking the asset as Enemy makes its clip setup record added clips in the cut scene
            // data.
            m_objectAsset.SetObjectAssetType( BCR_CutScene_ObjectAsset.Type.Enemy );
        }
    }

    //////////////////////////////////////////////////////////////////////
    // CinemaGlobalAction methods
    public override void Trigger()
    {
        if( m_objectAsset != null )
        {
            // m_enemyObject is overwritten on every trigger, with null when no manager or enemy is
            // found, in which case SetupEnemyAnim does nothing.
            m_enemyObject = m_objectAsset.GetLinkObjectToEnemy( gameObject.transform, m_enemyID );
            m_objectAsset.SetupEnemyAnim( m_enemyObject );
        }

        SetActive( true );
    }
    public override void End()
    {
        SetActive( false );
    }

    public override void Stop()
    {
        SetActive( false );
    }

    //////////////////////////////////////////////////////////////////////
    public void SetActive( bool sw )
    {
        if( m_objectAsset == null ) return;
        
        m_objectAsset.SetActive( sw );

        m_objectAsset.TargetAnimPlay();
    }
}
