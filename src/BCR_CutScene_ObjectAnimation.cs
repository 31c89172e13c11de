/*
 * Cut scene action that, when triggered, plays one animation id on the BCR_Character found on
 * m_target or beneath it; End does nothing.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem( "BCR CutScene Item/Object", "BCR_CutScene_ObjectAnimation" )]
public class BCR_CutScene_ObjectAnimation : CinemaGlobalAction
{
    /******************************
     member variables
     ******************************/
    [SerializeField]
    protected   GameObject              m_target      = null;
    [SerializeField]
    protected   BCR_Character_AnimationId m_AnimationId;

    /******************************
     public methods
     ******************************/
    public override void Trigger( )
        { 
            if( m_target != null ) 
            {
                // GetComponentInChildren checks m_target itself first, then its descendants, and
                // returns the first match.
                BCR_Character character = m_target.GetComponentInChildren<BCR_Character>();
                character.PlayAnimation( m_AnimationId );
            }
        }
    public override void End()    { }
}
