/*
 * Cut scene action for a custom-built character. Awake marks the object asset as CustomCharacter
 * so that added clips get recorded. Trigger shows the target and restarts its clip, and End and
 * Stop hide it again.
 */
using UnityEngine;
using CinemaDirector;

[RequireComponent(typeof(BCR_CutScene_ObjectAsset))]
[RequireComponent(typeof(BCR_Character_CustomBuilderObject))]
[CutsceneItem( "BCR CutScene Item/Object", "BCR_ObjectCustomCharacter" )]
public class BCR_CutScene_ObjectCustomCharacter : BCR_CutScene_ObjectBase
{
    //////////////////////////////////////////////////////////////////////
    // Object情報
    public BCR_CutScene_ObjectAsset           m_objectAsset = null;
    public BCR_Character_CustomBuilderObject  m_builder     = null;

    public int m_ID = 0;

    //////////////////////////////////////////////////////////////////////
    // MonoBehaviour methods
    void Awake( )
    {
        // This has to happen before any clip is added through the asset, because AddTargetAnim
        // reads the type at that moment.
        if( m_objectAsset != null )
        {
            m_objectAsset.SetObjectAssetType( BCR_CutScene_ObjectAsset.Type.CustomCharacter );
        }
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

    public override void Stop()
    {
        SetActive( false );
    }

    //////////////////////////////////////////////////////////////////////
    public void SetActive( bool sw )
    {
        if( m_objectAsset == null ) return;
        
        m_objectAsset.SetActive( sw );

        // Replays the clip when hiding as well as when showing.
        m_objectAsset.TargetAnimPlay();
    }
}
