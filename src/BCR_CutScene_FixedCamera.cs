using UnityEngine;

using CinemaDirector;

/// <summary>
/// BCR_FixedCamera
/// 固定ポイントからターゲットまでのカメラ情報
/// </summary>
[ExecuteInEditMode]
[CutsceneItemAttribute( "BCR CutScene Item/Camera", "BCR_FixedCamera" )]
public class BCR_CutScene_FixedCamera : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	// カメラマネージャ情報
	public BCR_CutScene_CameraManager m_cameraManager;

	//--------------------------------------------------------------
	// 情報 : RangeLimit

	/// <summary>
	/// 位置, Create用
	/// </summary>
	public GameObject m_posObject;
	
	/// <summary>
	/// ターゲット位置, Create用
	/// </summary>
	public GameObject m_targetObject;
	
	public bool m_debugTransOnly = false;
	private bool m_debugTransOnlyValue = true;
	
	private Vector3 m_debugOldSelfPos = Vector3.zero;
	
	/// <summary>
	/// Updateで追従させるか
	/// </summary>
	public bool m_debugUpdateCamera = false;
	
	/// <summary>
	/// デバッグ用の線を書いて、確認できるようにする
	/// </summary>
	public bool m_debugDraw = false;
	/// <summary>
	/// ターゲットまでの線の色
	/// </summary>
	public Color m_targetLineColor = Color.red;
	/// <summary>
	/// カメラからターゲットまでの線の色
	/// </summary>
	public Color m_cameraLineColor = Color.green;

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
		// The root is reapplied every timeline update, so moving the _Pos or _Target objects
		// during play moves the shot.
		this.SetRootCamera();
	}
	
	/// <summary>
	/// 開始
	/// </summary>
	public override void Trigger()
	{
		// Setup runs before the root is placed, so the manager is prepared before the first pose
		// is written.
		if (this.m_cameraManager != null) 
		{
			// カメラマネージャのセットアップ
			this.m_cameraManager.Setup();
		}
		
		// この関数を利用してのカメラの更新
		this.SetRootCamera();
	}

	/// <summary>
	/// 終了
	/// </summary>
	public override void End()
	{

		// ゲームカメラ
		if( this.m_cameraManager == null )
			return;
		BCR_TPS_PlayerCameraController camera_controller		= this.m_cameraManager.m_gameCamera.GetComponent<BCR_TPS_PlayerCameraController>();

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
		// Does nothing outside play mode, so editing the scene never moves the camera root.
		if( Application.isPlaying == false )
			return;
		
		// 参照位置の存在
		Vector3 pos = this.GetSelfPos();
		
		// Position and aim use local coordinates. The pos and target objects are expected to share
		// a space with the camera root's parent.
		if (this.m_cameraManager != null) 
		{
			// ルートの位置情報の更新
			this.m_cameraManager.m_cameraRoot.localPosition = pos;
			
			// ルートのターゲット位置情報の更新
			this.m_cameraManager.m_cameraRoot.localRotation = Quaternion.LookRotation(this.GetTarget() - pos);
		}
	}
	
	//--------------------------------------------------------------
	// 位置情報取得系

	/// <summary>
	/// 画面位置取得
	/// </summary>
	/// <returns></returns>
	public Vector3 GetSelfPos()
	{
		// A missing object counts as the origin. If both objects are missing, LookRotation gets a
		// zero vector.
		if( this.m_posObject == null )
		{
			return Vector3.zero;
		}
		
		return this.m_posObject.gameObject.transform.localPosition;
	}
		
	
	/// <summary>
	/// カメラのターゲット位置取得
	/// </summary>
	/// <returns></returns>
	public Vector3 GetTarget()
	{
		// 位置情報のオブジェクト参照
		Vector3 pos = this.GetTargetPos();
	
		// 位置情報のセット
		this.SetTargetPos(pos);
		
		// The target position is written back to the same object before it is returned, so the
		// object's value does not change.
		return pos;
	}
	
	/// <summary>
	/// カメラのターゲット位置取得
	/// </summary>
	/// <returns></returns>
	public  Vector3 GetTargetPos()
	{
		if( this.m_targetObject == null )
		{
			return Vector3.zero;
		}
		
		return this.m_targetObject.gameObject.transform.localPosition;
	}
	
	/// <summary>
	/// カメラのターゲット位置設定
	/// </summary>
	private void SetTargetPos(Vector3 pos)
	{
		if (this.m_targetObject != null) 
		{
			this.m_targetObject.gameObject.transform.localPosition = pos;	
		}
	}

	private void TestLog(bool out_log, string log)
	{
	}

	
	/// <summary>
	/// 自分以下にオブジェクトを作成する
	/// </summary>
	public void Create()
	{
	
		// Makes child _Pos and _Target objects only for the references that are empty. References
		// that are already set are kept.
		string			obj_name		= string.Empty;
	
		//----------------------------------------------
		// 位置用
		if (this.m_posObject == null)
		{
			// The name comes from this GameObject's name, for example "Shot01" gives "Shot01_Pos".
			obj_name = this.gameObject.name + "_Pos";
			if (this.IsSameObject(obj_name) == false)
			{					
				this.m_posObject = this.CreateObject(obj_name);
			}
		}

		//----------------------------------------------
		// ターゲット位置用
		if (this.m_targetObject == null)
		{
			obj_name = this.gameObject.name + "_Target";
			if (this.IsSameObject(obj_name) == false)
			{					
				this.m_targetObject = this.CreateObject(obj_name);
			}
		}
		
	}
	
	/// <summary>
	/// オブジェクトの新規作成
	/// </summary>
	/// <returns></returns>
	private GameObject CreateObject(string name)
	{
		// New children are placed at the local origin with zero scale.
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
		GameObject target_obj			= this.gameObject.FindDeep(this.name, true);
		if ((target_obj != null) && (target_obj.name == find_obj_name))
		{
			return true;
		}
		
		return false;
	}

	/**
	 * Gizmos情報に対しての描画
	 * @return なし
	 */
	void OnDrawGizmosSelected()
	{
		
	}

	/**
	 * Gizmos情報の描画
	 * @return なし
	 */
	void OnDrawGizmos()
	{
	}

	/// <summary>
	/// カメラとターゲットとの線
	/// </summary>
	private void cameraTargetRay()
	{
	}

}
