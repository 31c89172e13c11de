using UnityEngine;

using CinemaDirector;

/// <summary>
/// BCR_FixedCamera
/// 固定ポイントからターゲットまでのカメラ情報
/// </summary>
[ExecuteInEditMode]
[CutsceneItemAttribute( "BCR CutScene Item/Camera", "BCR_FixedCamera3" )]
public class BCR_CutScene_FixedCamera3 : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	// カメラマネージャ情報
	public BCR_CutScene_CameraManager m_cameraManager;
	
	//--------------------------------------------------------------
	// 情報 : RangeLimit
	
	/// <summary>
	/// 位置,Create用
	/// </summary>
	public GameObject m_posObject;
	
	/// <summary>
	/// ターゲット位置,Create用
	/// </summary>
	public GameObject m_targetObject;
	
	/// <summary>
	/// ターゲット位置と初期移動位置をつなげる
	/// </summary>
	public bool m_debugTransOnly = false;
	/// <summary>
	/// Same layout as BCR_CutScene_FixedCamera, but positions are read and written in world space.
	/// </summary>
	private bool m_debugTransOnlyValue = true;
	
	private Vector3 m_debugOldSelfPos = Vector3.zero;
	
	/// <summary>
	/// デバッグ用、アップデートで動かす
	/// </summary>
	public bool m_debugUpdateCamera = false;
	
	/// <summary>
	/// デバッグで線を確認できるようにする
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
		if( Application.isPlaying == false )
			return;
		
		// 参照位置の存在
		Vector3 pos = this.GetSelfPos();
		
		// Position is set in world space from world positions, while the look rotation is written
		// as a local rotation.
		if (this.m_cameraManager != null) 
		{
			// ルートの位置情報の更新
			this.m_cameraManager.m_cameraRoot.position = pos;
			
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
		if( this.m_posObject == null )
		{
			return Vector3.zero;
		}
		
		// World position of the pos object, so it does not depend on where the object sits in the
		// hierarchy.
		return this.m_posObject.gameObject.transform.position;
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
		
		return pos;
	}
	
	/// <summary>
	/// WorldPositionから取得したカメラのターゲット位置取得
	/// </summary>
	/// <returns></returns>
	public  Vector3 GetTargetPos()
	{
		if( this.m_targetObject == null )
		{
			return Vector3.zero;
		}
		
		// World position of the target. GetTarget writes this same value back, so the target stays
		// in place.
		return this.m_targetObject.gameObject.transform.position;
	}
	
	/// <summary>
	/// WorldPositionへのカメラのターゲット位置設定
	/// </summary>
	private void SetTargetPos(Vector3 pos)
	{
		if (this.m_targetObject != null) 
		{
			this.m_targetObject.gameObject.transform.position = pos;	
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
	
		string			obj_name		= string.Empty;
	
		//----------------------------------------------
		// 位置用
		if (this.m_posObject == null)
		{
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
