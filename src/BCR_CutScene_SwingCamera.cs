/*
 * Cut scene action that turns on the player camera controller's demo swing, with the set cycle and
 * amplitude, while it runs, and turns it off at End.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem( "BCR CutScene Item/Camera", "BCR_SwingCamera" )]
public class BCR_CutScene_SwingCamera : CinemaGlobalAction
{
    /******************************
     member variables
     ******************************/
    [SerializeField]
    protected   BCR_CutScene_CameraManager    m_cameraManager = null;
    [SerializeField]
    protected   float                         m_cameraSwingCycle     = 0.0f;
    [SerializeField]
    protected   float                         m_cameraSwingAmplitude = 0.0f;

    protected   BCR_TPS_PlayerCameraController   m_camera = null;

    /******************************
     public methods
     ******************************/
    public override void Trigger( )
    {
        // The controller is looked up once from the camera manager's game camera and then cached.
        // End uses this cache, so it relies on Trigger having run first.
        if( m_camera == null ) 
        {
            m_camera = m_cameraManager.m_gameCamera.GetComponent<BCR_TPS_PlayerCameraController>();
        }

        m_camera.EnableDemoCameraSwing( m_cameraSwingCycle, m_cameraSwingAmplitude );
    }
    public override void End()
    {
        m_camera.DisableDemoCameraSwing();
    }

    /******************************
     protected methods
     ******************************/
    void Awake( )
    {
    }
}
