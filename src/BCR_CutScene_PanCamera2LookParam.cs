/*
 * Builds the iTween value tween behind a pan action's look motion: a value from 0 to 1 sent to
 * OnLookUpdate on m_paramBase.m_target.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;

public class BCR_CutScene_PanCamera2LookParam
{
    //////////////////////////////////////////////////////////////////////
    // public variables
    //1. 入力数値
    public BCR_CutScene_TweenManager.ParamBase m_paramBase       = null;
    
    //////////////////////////////////////////////////////////////////////
    // constructor
    public BCR_CutScene_PanCamera2LookParam()
    {
        m_paramBase = new BCR_CutScene_TweenManager.ParamBase();
    }

    //////////////////////////////////////////////////////////////////////
    // public methods
    public void AddHashParam( Hashtable hash )
    {
        if( hash == null ) return;

        // Hashtable.Add throws on a key that is already present, so the hash must not already hold
        // from, to or onupdate.
        hash.Add( "from"     , BCR_CutScene_PanCamera2.LOOK_PARAM_VAULE_MIN );
        hash.Add( "to"       , BCR_CutScene_PanCamera2.LOOK_PARAM_VAULE_MAX );
        hash.Add( "onupdate" , "OnLookUpdate" );
    }
    public void SetAction( Hashtable hash )
    {
        if( hash == null || m_paramBase == null ) return;

        // iTween sends onupdate by method name to the tweened object, so that object must carry an
        // OnLookUpdate method.
        iTween.ValueTo( m_paramBase.m_target, hash );
    }
}
