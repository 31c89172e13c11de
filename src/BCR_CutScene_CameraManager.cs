/*
 * Reparents the game camera under a cutscene camera root so the cutscene can move and aim it
 * through that root. Setup fetches the camera from the TPS manager, registers this component with
 * the cutscene manager singleton, resets the root and then snaps the camera to the root's origin.
 * Setup does nothing if the TPS manager or its camera is missing. The position and rotation
 * setters require m_cameraRoot to be assigned.
 */
using UnityEngine;
using OBMEREX;
[RequireComponent(typeof(CinemaDirector.Cutscene))]
public class BCR_CutScene_CameraManager : MonoBehaviour {
	public Camera          m_gameCamera;     //ゲームで使われているカメラ.
	public GameObject      m_camraObject;    //ゲームカメラの親.
	public Transform       m_cameraRoot;
	//================================================
	public bool            m_debugStartCutCamera = true;
	public Vector3         m_debugRootPos = new Vector3(  -1.9f,  1.5f,   12.0f );
	public Vector3         m_debugRootRot = new Vector3(  6.0f,   171.0f, -1.6f );
	//================================================
	public static BCR_CutScene_CameraManager GetCameraManager ( BCR_CutScene_CameraManager cameraManager, Transform tr ) {
		//指定されたマネージャーがあるなら返す.
		if ( cameraManager != null ) {
			// Returns the given manager unchanged, or null when none is given.
			return cameraManager;
		}
		return null;
	}

	//================================================
	// 初期化
	public void Setup () {
		// TPSマネージャーからカメラを取得する.
		Camera camera = null;
		if ( BCR_TPS_Manager.Instance == null ) {
			return ;
		}
		camera = BCR_TPS_Manager.Instance.GetGameCamera();
		if ( camera == null ) {
			return ;
		}

		m_gameCamera = camera;
		m_camraObject = camera.gameObject;

		OBMEREX_SingletonMonoBehaviour<BCR_CutScene_Manager>.Instance.EntryCameraManager (  this );

		// The root is reset before the camera is attached, so the cutscene starts from a neutral
		// root pose.
		CameraRootInit ();

		Transform camera_trans = camera.transform;
		if ( camera_trans != null ) {
			camera_trans.parent = m_cameraRoot;//親を入れる'
			camera_trans.localPosition = Vector3.zero;
			camera_trans.localRotation = Quaternion.identity;
			camera_trans.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// カメラの情報をゼロにする
	/// </summary>
	public void CameraRootInit () {
		if ( m_cameraRoot == null ) return ;
		m_cameraRoot.localPosition = Vector3.zero;
		m_cameraRoot.localRotation = Quaternion.identity;
		m_cameraRoot.localScale = Vector3.one;
	}

	//================================================
	// 取得したカメラが存在しなかった時用にデバッグでカメラを作る
	private Camera DebugCreateDummyCamera () {
		return null;
	}

	//================================================
	//シーンビューにカメラの向きの補助線を引く
	public static void CameraOnDrawGizmos ( Transform root, Camera set_camera, Color lineColor ) {
	}

	/// <summary>
	/// カメラ位置の設定
	/// </summary>
	public void SetRootPosition ( Vector3 _put_pos ) {
		m_cameraRoot.localPosition = _put_pos;
	}

	/// <summary>
	/// カメラ向きの設定
	/// </summary>
	public void SetRootRotation ( Vector3 _look_pos ) {
		// The direction is taken from the root's world position to the given point, and the result
		// is applied as the local rotation.
		m_cameraRoot.localRotation = Quaternion.LookRotation ( _look_pos - m_cameraRoot.position );
	}

	/// <summary>
	/// カメラ向きの設定
	/// </summary>
	public void SetRootRotation ( Quaternion _rotate ) {
		m_cameraRoot.localRotation = _rotate;
	}

}
