/*
 * Cut scene timeline action that shows a caption through the TPS manager's caption UI when it
 * fires, unless the cut scene now playing is being skipped. Every public helper fetches the
 * caption UI anew through GetCaption. Each does nothing, or reports not playing, when no TPS
 * manager exists.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem( "BCR CutScene Item/Caption", "BCR_Caption" )]
public class BCR_CutScene_Caption : CinemaGlobalAction
{
    //////////////////////////////////////////////////////////////////////
    // SerializeField
    public    bool      m_isPlayer        = false;
    public    string    m_captionId       = string.Empty;

    //////////////////////////////////////////////////////////////////////
    // CinemaGlobalAction methods
    public override void Trigger()
    {
        // Skipped cut scenes show no caption, and the skip flag is read only at the moment the
        // action triggers.
        if( BCR_CutScene_Manager.Instance.GetPlayCutScenePlayer().IsSkip() == false )
        {
            PlayCaption();
        }
    }

    //////////////////////////////////////////////////////////////////////
    // public methods
    public void PlayCaption()
    {        
        BCR_TPS_UICaption caption = GetCaption();
        if( caption == null ) return;
        // m_captionId selects the caption and m_isPlayer is passed along with it.
        caption.Play( m_captionId, m_isPlayer );
                      
    }
    
    public void StopCaption()
    {        
        BCR_TPS_UICaption caption = GetCaption();
        if( caption == null ) return;
        caption.Stop(  );
                      
    }

    public bool IsPlayingCaption()
    {        
        BCR_TPS_UICaption caption = GetCaption();
        if( caption == null ) return false;
        return caption.IsPlaying(  );
                      
    }

    public BCR_TPS_UICaption GetCaption()
    {        
        if( BCR_TPS_Manager.Instance == null )
            return null;

        return BCR_TPS_Manager.Instance.GetCaption();                      
    }

    //////////////////////////////////////////////////////////////////////
    public override void End()
    {
    }
    
}
