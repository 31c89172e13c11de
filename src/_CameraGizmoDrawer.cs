// カメラの描画情報をギズモで表示する
using UnityEngine;

//--------------------------------------------.
// カメラギズモドロワー.
//--------------------------------------------.
[ExecuteInEditMode]
public class _CameraGizmoDrawer : MonoBehaviour
{
	/// <summary>
	/// The colour used for the gizmo; the previous Gizmos colour is restored after drawing.
	/// </summary>
	public Color
		gizmosColor = Color.gray;

	//--------------------------------------------
	// ギズモ描画でカメラ（視錐台）の描画.
	//--------------------------------------------
	void	OnDrawGizmos()
	{
		// These values are read through the component's camera property, so this object needs a
		// Camera on it.
		float	fov			= camera.fieldOfView ;
		float	orthoSize	= camera.orthographicSize ;
		float	clipF		= camera.farClipPlane ;
		float	clipN		= camera.nearClipPlane ;
		float	aspect		= camera.aspect ;

		Color	tmpColor	= Gizmos.color ;
		Gizmos.color		= gizmosColor ;

		Matrix4x4	tmpMatrix	= Gizmos.matrix ;
		// Scaling x by the aspect ratio widens the unit-aspect shapes drawn below to the camera's
		// width; for example, 16:9 stretches x by about 1.78.
		Gizmos.matrix				= Matrix4x4.TRS( transform.position, transform.rotation, new Vector3( aspect, 1, 1) ) ;

		// The orthographic box is centred halfway between the clip planes. Near 0.3 and far 1000
		// put the centre at z 500.15 with a depth of 999.7.
		if( camera.orthographic ){
			// 並行投影.
			Gizmos.DrawWireCube( new Vector3(0,0,(clipF-clipN)/2+clipN), new Vector3( orthoSize*2, orthoSize*2, clipF-clipN ) ) ;
		}else{
			// 透視投影.
			Gizmos.DrawFrustum( Vector3.zero, fov, clipF, clipN, 1.0f ) ;
		}

		// Restoring both values keeps gizmos drawn after this one from being affected.
		Gizmos.color		= tmpColor ;
		Gizmos.matrix		= tmpMatrix ;
	}
}
