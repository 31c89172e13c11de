/*
 * Instant cut scene event that moves the cut scene camera root to m_target, with an editor gizmo
 * that previews the view from there.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem( "BCR CutScene Item/Beta", "PutCamera" )]
public class BCR_CutScene_PutCamera : CinemaGlobalEvent
{
    //////////////////////////////////////////////////////////////////////
    // const values

    private const float AspectRatioMin = 0.5622189f;
    private const float AspectRatioMax = 3.0f / 4.0f;

    [SerializeField]
    protected Vector3 m_target;

    //////////////////////////////////////////////////////////////////////
    // CinemaGlobalEvent methods
    public override void Trigger()
    {
        BCR_CutScene_Manager.Instance.CameraManager.SetRootPosition( m_target );
    }

    //////////////////////////////////////////////////////////////////////
    // MonoBehaviour methods
    private void OnDrawGizmosSelected()
    {
        Matrix4x4 org = Gizmos.matrix;

        // The gizmo matrix narrows the frustum's width by AspectRatioMin, so DrawFrustum is given
        // an aspect of 1. The old matrix is restored afterwards so that later gizmos draw
        // untransformed.
        Gizmos.matrix = Matrix4x4.TRS( m_target, transform.localRotation, new Vector3( AspectRatioMin, 1f, 1f ) );
        Gizmos.DrawFrustum( Vector3.zero, 32.3f, 5000f, 0.5f, 1f );

        Gizmos.matrix = org;
    }
}
