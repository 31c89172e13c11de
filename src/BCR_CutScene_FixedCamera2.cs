/*
 * Cutscene action that holds the camera root at a fixed local position and Euler rotation taken
 * from m_paramPos and m_paramEulerAngles, applying them on Trigger and on every UpdateTime call
 * while playing. Trigger also runs the camera manager's Setup and turns demo camera swing on, and
 * End turns it off. In the editor the pose can be captured from debugCameraObject with
 * ParamUpdate, after which Delete removes that helper object.
 */
using UnityEngine;

using CinemaDirector;

/// <summary>
/// BCR_FixedCamera
/// 固定ポイントからターゲットまでのカメラ情報
/// </summary>
[ExecuteInEditMode]
[CutsceneItemAttribute( "BCR CutScene Item/Camera", "BCR_FixedCamera2" )]
public class BCR_CutScene_FixedCamera2 : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	// カメラマネージャ情報
	public BCR_CutScene_CameraManager m_cameraManager;

	//--------------------------------------------------------------
	// 情報 : RangeLimit
		
	/// <summary>
	/// カメラ情報、Create専用
	/// </summary>
	public GameObject debugCameraObject;
	
	/// <summary>
	/// Updateで追従させるか
	/// </summary>
	public bool m_debugUpdateCamera = false;

	/// <summary>
	/// Local position given to the manager's camera root, in the root's parent space.
	/// </summary>
	public Vector3 m_paramPos = Vector3.zero;
	/// <summary>
	/// Euler angles in degrees, turned into the root's local rotation; (0, 90, 0) turns the root to
	/// face along the parent's +X axis.
	/// </summary>
	public Vector3 m_paramEulerAngles = Vector3.zero;

	//--------------------------------------------------------------
	// メソッド

	/// <summary>
	/// Awake (initial Event)
	/// </summary>
	void Awake()
	{
		
	}
	
	/// <summary>
	/// Update (Every Frame Event)
	/// </summary>
	void Update ()
	{

	}
	
	/// <summary>
	/// Update Time
	/// </summary>
	/// <param name="time"></param>
	/// <param name="deltaTime"></param>
	public override void UpdateTime(float time, float deltaTime)
	{
		// Rewriting the pose on every tick keeps the root at this pose for the whole span of the
		// item.
		this.SetRootCamera();
	}
	
	/// <summary>
	/// 開始
	/// </summary>
	public override void Trigger()
	{
		if (this.m_cameraManager != null) 
		{
			// カメラマネージャのセットアップ
			this.m_cameraManager.Setup();
		}
		
		// この関数を利用してのカメラの更新
		this.SetRootCamera();
		
		// ゲームカメラ
        BCR_TPS_PlayerCameraController camera_controller = this.m_cameraManager.m_gameCamera.GetComponent<BCR_TPS_PlayerCameraController>();
		
		// カメラ揺れON
		camera_controller.SetDemoCameraSwingEnable(true);
	}

	/// <summary>
	/// 終了
	/// </summary>
	public override void End()
	{
		// ゲームカメラ
        BCR_TPS_PlayerCameraController camera_controller = this.m_cameraManager.m_gameCamera.GetComponent<BCR_TPS_PlayerCameraController>();
		
		// カメラ揺れOFF
		camera_controller.SetDemoCameraSwingEnable(false);
	}

	public override void Stop()
	{

	}

	/// <summary>
	/// カメラの変更
	/// </summary>
	public void SetRootCamera()
	{
		if( Application.isPlaying == false )
			return;
		
		if (this.m_cameraManager != null) 
		{
			this.m_cameraManager.m_cameraRoot.localPosition = this.m_paramPos;
			this.m_cameraManager.m_cameraRoot.localRotation = Quaternion.Euler( this.m_paramEulerAngles );
		}
	}
	
	/// <summary>
	/// 自分以下にオブジェクトを作成する
	/// </summary>
	public void Create()
	{
	}
	
	/// <summary>
	/// カメラから、情報を用意
	/// </summary>
	public void ParamUpdate()
	{
		if( this.debugCameraObject != null )
		{
			this.m_paramPos = this.debugCameraObject.transform.localPosition;
			// Angles read back from eulerAngles fall between 0 and 360, so a tilt of -10 is stored
			// as 350; Quaternion.Euler turns both into the same rotation.
			this.m_paramEulerAngles = this.debugCameraObject.transform.localRotation.eulerAngles;
		}
	}

	/// <summary>
	/// カメラの削除
	/// </summary>
	public void Delete()
	{
		if( this.debugCameraObject != null )
		{

					// DestroyImmediate removes the object at once and also works in edit mode; the
					// field is cleared so later calls skip it.
					DestroyImmediate( this.debugCameraObject );
					this.debugCameraObject = null;
		}
	}

	/// <summary>
	/// カメラから、情報を用意
	/// </summary>
	public void ParamUpdateAndDelete()
	{
		// The values are copied before the object is destroyed; reversing the order would leave
		// nothing to read.
		this.ParamUpdate();
		this.Delete();
	}

	/// <summary>
	/// オブジェクトの新規作成
	/// </summary>
	/// <returns></returns>
	private GameObject CreateObject(string name)
	{
		GameObject newObj		= new GameObject();
		if (newObj != null)
		{
			newObj.transform.parent			= this.gameObject.transform;
			newObj.name						= name;
			
			newObj.transform.localPosition	= Vector3.zero;
			newObj.transform.localRotation	= Quaternion.identity;
			newObj.transform.localScale		= Vector3.zero;
			
			return newObj;
		}
		
		return null;
	}
	
	/// <summary>
	/// 同じ名前のオブジェクトをすでにもっている
	/// </summary>
	/// <param name="find_obj_name"></param>
	/// <returns></returns>
	private bool IsSameObject(string find_obj_name)
	{
		// Looks up by this component's own name and reports true only when the object found has
		// exactly find_obj_name.
		GameObject target_obj			= this.gameObject.FindDeep(this.name, true);
		if ((target_obj != null) && (target_obj.name == find_obj_name))
		{
			return true;
		}
		
		return false;
	}
	
}
