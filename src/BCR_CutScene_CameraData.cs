using UnityEngine;

using CinemaDirector;

/// <summary>
/// ExecuteInEditMode makes LateUpdate run in the editor as well. Nothing changes until Trigger has
/// set m_cameraActive and found the game camera.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(BCR_CutScene_ObjectAsset))]
[CutsceneItemAttribute( "BCR CutScene Item/Camera", "BCR_CameraData" )]
public class BCR_CutScene_CameraData : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
		
	/// <summary>
	/// 対象のオブジェクトのアセット情報
	/// </summary>
	public BCR_CutScene_ObjectAsset m_objectAsset;

	/// <summary>
	/// GameCamera(3DCamera)
	/// </summary>
	private Camera m_gameCamera;

	/// <summary>
	/// Duration同期フラグ
	/// </summary>
	public bool m_durationCameraLink = false;
	
	/// <summary>
	/// Camera動作中のフラグ
	/// </summary>
	private bool m_cameraActive = false;

	//--------------------------------------------------------------
	// メソッド
	
	/// <summary>
	/// Awake (initial Event)
	/// </summary>
	void Awake() 
	{

	}

	/// <summary>
	/// LateUpdate
	/// </summary>
	void LateUpdate()
	{
		// CameraのUpdate情報
		this.CameraUpdate();
	}
	
	/// <summary>
	/// Initialize
	/// </summary>
	public override void Initialize()
	{
		// Duration同期が有効で、m_objectAssetが正しく設定されていれば
		if(this.m_durationCameraLink && this.m_objectAsset != null)
		{
			// m_objectAssetの対象のアニメーションの時間をDurationに設定する
			this.Duration = this.m_objectAsset.GetTargetAnimClipLength();
		}
	}
	
	/**
	 * 開始
	 * @return なし
	 */
	public override void Trigger()
	{
		// Camera初期化
		this.CameraInit();

		// 動作開始
		this.Play();
	}
	
	/// <summary>
	/// Camera初期化
	/// </summary>
	private void CameraInit()
	{
		// With no TPS manager or no game camera, m_gameCamera stays unset and CameraUpdate does
		// nothing.
		if (BCR_TPS_Manager.Instance == null)
		{
			return;
		}
			
		Camera camera = BCR_TPS_Manager.Instance.GetGameCamera();
		if (camera == null) 
		{
			return;
		}

		this.m_gameCamera = camera;


		//--------------------------------------------------------------
		// GameCamera設定

		// カメラのTransformが存在しているなら
		Transform parent = camera.transform;
		// The game camera is parented under this object and reset, so the animated transform of
		// this object drives the shot. The 180 degree yaw turns the camera to face the other way
		// along this object's forward axis.
		if (parent != null) 
		{			
			// このConponentを親子付けする
			parent.parent			= this.gameObject.transform;
			parent.localPosition	= Vector3.zero;
			parent.localRotation	= Quaternion.Euler(new Vector3(0,180,0));
			parent.localScale		= Vector3.one;
		}
	}

	/// <summary>
	/// 動作開始
	/// </summary>
	public void Play()
	{
		if(this.m_objectAsset == null)
		{
			return;
		}

		// m_objectAssetのアニメーション動作
		this.m_objectAsset.TargetAnimPlay();

		this.m_cameraActive = true;
	}

	/// <summary>
	/// カメラのアップデート
	/// </summary>
	private void CameraUpdate()
	{
		// ゲームオブジェクトが有効
		if (!this.gameObject.activeSelf) 
		{
			return;
		}

		// Camera動作中
		if (!this.m_cameraActive) 
		{
			return;
		}

		// Field of view is read from localScale.z on every LateUpdate while active. For example,
		// an animated scale z of 45 gives a 45 degree field of view.
		if (this.m_gameCamera == null) 
		{
			return;
		}

		// 視野角
		// スケールでの設定、現在はZ軸がfovを担っている
		this.m_gameCamera.fieldOfView = this.transform.localScale.z;

		// 終了
		if( this.IsCameraEnd() == true )
		{
			// When the target animation ends, the field of view stops updating, but the camera
			// stays parented here.
			this.m_cameraActive = false;
			return;
		}
	}

	/// <summary>
	/// Cameraが終了しているかどうか
	/// </summary>
	public bool IsCameraEnd()
	{
		if(this.m_objectAsset != null)
		{
			// m_objectAssetのアニメーションが終了しているか
			return this.m_objectAsset.IsTargetAnimEnd();
		}
		
		
		// With no object asset, the camera counts as ended, so the first LateUpdate after the
		// trigger clears m_cameraActive.
		return true;
	}
	
	/**
	 * 終了
	 * @return なし
	 */
	public override void End()
	{

	}
}
