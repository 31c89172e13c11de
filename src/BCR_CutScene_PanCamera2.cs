/*
 * Cut scene action that pans the cut scene camera root from a From pose to a To pose. In play mode
 * Awake places the root at From and registers two tweens for the action's Duration. One moves the
 * root to the To position; the other drives OnLookUpdate from 0 to 1 to turn the root toward the
 * To rotation. Trigger resets the root to From and starts both tweens, so the pan can replay.
 */
using UnityEngine;
using CinemaDirector;

[ExecuteInEditMode]
[CutsceneItem( "BCR CutScene Item/Camera", "BCR_PanCamera2" )]
public class BCR_CutScene_PanCamera2 : CinemaGlobalAction
{
    /// <summary>
    /// Index into m_param and m_debugCameraObject; Max is the array length, 2.
    /// </summary>
    public enum PanCamera2Info
    {
        From = 0,
        To,

        Max
    }

    //////////////////////////////////////////////////////////////////////
    // inner
    [System.Serializable]
    public class PanCamera2Data
    {
        public Vector3  m_pos         = Vector3.zero;
        public Vector3  m_eulerAngles = Vector3.zero;
    }

    public    BCR_CutScene_CameraManager    m_cameraManager = null;
    public    int                           m_panCameraID   = 0;
    /// <summary>
    /// Elements start null in code and are skipped wherever they are null, so a missing entry
    /// leaves that part of the pan unset.
    /// </summary>
    public    PanCamera2Data[]              m_param         = new PanCamera2Data[ ( int )PanCamera2Info.Max ];
    public    BCR_CutScene_TweenManager.Data   m_moveData  = null;
    public    BCR_CutScene_TweenManager.Data   m_lookData  = null;

    public    GameObject[]                  m_debugCameraObject = new GameObject[ ( int )PanCamera2Info.Max ];

    private   Transform                     m_lookParamCurrentTransform = null;
    /// <summary>
    /// Set from the To pose's Euler angles; it stays identity when that entry is null.
    /// </summary>
    private   Quaternion                    m_lookParamTargetRotation   = Quaternion.identity;
    
    /// <summary>
    /// Ends of the look tween's value, shared with BCR_CutScene_PanCamera2LookParam's hash;
    /// OnLookUpdate treats reaching the maximum as finished.
    /// </summary>
    public    static float                  LOOK_PARAM_VAULE_MIN = 0.0f;
    public    static float                  LOOK_PARAM_VAULE_MAX = 1.0f;
    
    //////////////////////////////////////////////////////////////////////
    // MonoBehaviour methods
    void Awake()
    {
        // Awake also runs in the editor because of ExecuteInEditMode, so it returns early there
        // and no tweens are registered.
        if( Application.isPlaying == false )
            return;

        SetupFromCamera();
        SetupMoveCamera();
        SetupLookCamera();
    }

    //////////////////////////////////////////////////////////////////////
    // CinemaGlobalAction methods
    public override void Trigger()
    {
        if( m_cameraManager != null ) 
        {
            // The root is placed at From after the manager setup, so the pan starts from the From
            // pose each time the action fires.
            m_cameraManager.Setup();
        }

        SetupFromCamera();

        BCR_CutScene_TweenManager.StartTween( m_moveData );
        BCR_CutScene_TweenManager.StartTween( m_lookData );
    }

    //////////////////////////////////////////////////////////////////////
    // public methods
    public void SetRootCamera( Vector3 pos, Vector3 angle )
    {
        if( Application.isPlaying == false )
            return;

        if( m_cameraManager != null ) 
        {
            m_cameraManager.m_cameraRoot.localPosition     = pos;
            m_cameraManager.m_cameraRoot.localRotation     = Quaternion.Euler(angle);
        }
    }

    public void SetupFromCamera()
    {
        PanCamera2Data param = m_param[ ( int )PanCamera2Info.From ];
        if( param != null ) 
        {
            SetRootCamera( param.m_pos, param.m_eulerAngles );
        }
    }

    private void SetupMoveCamera()
    {
        if( m_cameraManager == null || m_cameraManager.m_cameraRoot == null )
            return;

        BCR_CutScene_MoveToParam moveToParam = new BCR_CutScene_MoveToParam();
        if( moveToParam == null || moveToParam.m_paramBase == null )
            return;
            
        moveToParam.m_paramBase.m_target    = m_cameraManager.m_cameraRoot.gameObject;
        // Tween names combine the GameObject instance ID, a tag and m_panCameraID. Instance 1234
        // with pan ID 2 gives 1234move2 and 1234target2, which keeps several pan actions apart.
        moveToParam.m_paramBase.m_tweenName = gameObject.GetInstanceID().ToString() + "move" + m_panCameraID.ToString();
        moveToParam.m_paramBase.m_data      = m_moveData;

        PanCamera2Data param = m_param[ ( int )PanCamera2Info.To ];
        if( param != null ) 
        {
            // Only the position is tweened here; the look tween handles the To rotation.
            moveToParam.m_position = param.m_pos;
        }

        BCR_CutScene_TweenManager.TweenParam tweenParam = new BCR_CutScene_TweenManager.TweenParam( moveToParam.m_paramBase );
        if( tweenParam == null )
            return;
            
        tweenParam.m_addHashParam = moveToParam.AddHashParam;
        tweenParam.m_setAction    = moveToParam.SetAction;

        // The tween is registered for this action's Duration on the timeline.
        BCR_CutScene_TweenManager.SetTween( tweenParam, Duration );
    }

    private void SetupLookCamera()
    {
        BCR_CutScene_PanCamera2LookParam lookToParam = new BCR_CutScene_PanCamera2LookParam();
        if( lookToParam == null || lookToParam.m_paramBase == null )
            return;

        // The tween targets this GameObject rather than the camera so that iTween's onupdate
        // message reaches OnLookUpdate on this component.
        lookToParam.m_paramBase.m_target    = gameObject;
        lookToParam.m_paramBase.m_tweenName = gameObject.GetInstanceID().ToString() + "target" + m_panCameraID.ToString();
        lookToParam.m_paramBase.m_data      = m_lookData;

        if( m_cameraManager != null && m_cameraManager.m_cameraRoot != null )
        {
            m_lookParamCurrentTransform = m_cameraManager.m_cameraRoot.transform;
        }

        PanCamera2Data param = m_param[ ( int )PanCamera2Info.To ];
        if( param != null ) 
        {
            m_lookParamTargetRotation = Quaternion.Euler( param.m_eulerAngles );
        }

        BCR_CutScene_TweenManager.TweenParam tweenParam = new BCR_CutScene_TweenManager.TweenParam( lookToParam.m_paramBase );
        if( tweenParam == null )
            return;
            
        tweenParam.m_addHashParam = lookToParam.AddHashParam;
        tweenParam.m_setAction    = lookToParam.SetAction;
        
        BCR_CutScene_TweenManager.SetTween( tweenParam, Duration );
    }

    public void OnLookUpdate( float value )
    {
        if( Application.isPlaying == false )
            return;

        if( m_lookParamCurrentTransform == null )
            return;

        // Slerps from the current rotation, not the starting one, so each update closes the
        // fraction value of the remaining gap. For example, a 40 degree gap at value 0.25 becomes
        // 30 degrees. At 1 or above the target rotation is set exactly, leaving no gap.
        if( value < LOOK_PARAM_VAULE_MAX )
        {
            m_lookParamCurrentTransform.localRotation = Quaternion.Slerp( m_lookParamCurrentTransform.localRotation, m_lookParamTargetRotation, 
                                                                          Mathf.Clamp( value, LOOK_PARAM_VAULE_MIN, LOOK_PARAM_VAULE_MAX ) );
        }
        else
        {
            m_lookParamCurrentTransform.localRotation = m_lookParamTargetRotation;
        }
    }
    
    private void TestLog( bool out_log, string log )
    {
    }
    
    //////////////////////////////////////////////////////////////////////
    // inspector methods
    public void LogPrint( )
    {
    }
    
    public void Create( )
    {
    }
    
    public void ParamUpdate( )
    {
        // Copies each debug camera's local pose into the matching From or To entry; entries with
        // no debug object or a null param keep their values.
        for( int i = 0; i < ( int )PanCamera2Info.Max; i++ )
        {
            if( m_debugCameraObject[i] != null ) 
            {
                PanCamera2Data param = m_param[i];
                if( param != null ) 
                {
                    param.m_pos         = m_debugCameraObject[i].transform.localPosition;
                    param.m_eulerAngles = m_debugCameraObject[i].transform.localRotation.eulerAngles;
                }
            }
        }
    }
    
    public void Delete( )
    {
        for( int i = 0; i < ( int )PanCamera2Info.Max; i++ )
        {
            if( m_debugCameraObject[i] != null ) 
            {
                // DestroyImmediate removes the object at once, which also works in edit mode,
                // where Destroy is not allowed.
                DestroyImmediate( m_debugCameraObject[i] );
                m_debugCameraObject[i] = null;
            }
        }
    }
    
    public void ParamUpdateAndDelete( )
    {
        // Poses are captured before the delete because Delete nulls the debug object slots that
        // ParamUpdate reads.
        ParamUpdate( );
        Delete( );
    }

    private GameObject CreateObject( GameObject target, string objectName ) 
    {
        return target;
    }

    private bool IsSameObject( string find_obj_name )
    {
        GameObject obj = gameObject.FindDeep( gameObject.name, true );
        if( obj != null && obj.name == find_obj_name ) return true;
        return false;
    }

    //////////////////////////////////////////////////////////////////////
    public override void End()
    {
    }
}
