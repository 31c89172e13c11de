/*
 * Cutscene action that pans the camera root between a start pose and an end pose with two tweens
 * from the tween manager. One tween moves the root's local position to m_panToPosObject. The other
 * interpolates a look point from m_panFromTargetObject to m_panToTargetObject and passes each
 * value to OnLookUpdate, which turns the root toward it. The start pose comes from a linked fixed
 * camera, from the end pose of a linked earlier pan camera, or from this item's own from objects.
 * Awake registers both tweens in play mode using Duration, and Trigger snaps the root to the start
 * pose and starts both tweens.
 */
using UnityEngine;

using CinemaDirector;

/// <summary>
/// BCR_PanCamera
/// 外部情報に、ターゲットとの情報を移動情報を保有して、
/// 移動に合わせて、ターゲットまでの位置情報を更新
/// </summary>
[ExecuteInEditMode]
[CutsceneItemAttribute( "BCR CutScene Item/Camera", "BCR_PanCamera" )]
public class BCR_CutScene_PanCamera : CinemaGlobalAction
{
	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	// カメラマネージャ
	public BCR_CutScene_CameraManager m_cameraManager;
		
	//--------------------------------------------------------------
	// 値
	
	// PanCamera情報のID
	public int m_panCameraID = 0;
	
	//--------------------------------------------------------------
	// 参照
	
	/// <summary>
	/// panFromの開始位置のFixedCamera情報
	/// </summary>
	public BCR_CutScene_FixedCamera m_fixedCamera;
	
	/// <summary>
	/// panFromの開始位置のPanCamera情報
	/// </summary>
	public BCR_CutScene_PanCamera m_panCamera;
	
	/// <summary>
	/// panFromの開始位置の位置情報
	/// </summary>
	public GameObject m_panFromPosObject;
	
	/// <summary>
	/// panFromの開始位置のターゲット位置情報
	/// </summary>
	public GameObject m_panFromTargetObject;

	/// <summary>
	/// panToの終了位置の位置情報
	/// </summary>
	public GameObject m_panToPosObject;
	
	/// <summary>
	/// panToの終了位置のターゲット位置情報
	/// </summary>
	public GameObject m_panToTargetObject;
	
	
	//--------------------------------------------------------------
	// 取得するもの
	
	//--------------------------------------------------------------
	// 破棄するもの
	
	//--------------------------------------------------------------
	// 情報 : OneShow/Create
	
	/// <summary>
	/// 移動情報
	/// </summary>
	public BCR_CutScene_TweenManager.Data m_moveData;
	
	/// <summary>
	/// ターゲット情報
	/// </summary>
	public BCR_CutScene_TweenManager.Data m_lookData;

	//------------------------------
	// デバッグ用

	/// <summary>
	/// デバッグ用の線を書いて、確認できるようにする
	/// </summary>
	public bool m_debugDraw = false;
	/// <summary>
	/// 移動情報の線の色
	/// </summary>
	public Color m_moveLineColor = Color.blue;
	/// <summary>
	/// ターゲットfromとの線の色
	/// </summary>
	public Color m_targetFromLineColor = Color.red;
	/// <summary>
	/// ターゲットtoとの線の色
	/// </summary>
	public Color m_targetToLineColor = Color.yellow;
	/// <summary>
	/// ターゲットの移動線の色
	/// </summary>
	public Color m_targetMoveLineColor = Color.cyan;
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
		// ExecuteInEditMode makes Awake run in the editor too, so setup is limited to play mode.
		// SetupFromCamera comes first because it may overwrite the from target object, which
		// SetupLookCamera then reads as the look tween's start value.
		if (Application.isPlaying == true) 
		{
			//----------------------------------
			// panFromカメラ初期位置の設定
			this.SetupFromCamera();
			
			//----------------------------------
			// カメラ移動情報用
			this.SetupMoveCamera();
			
			//----------------------------------
			// ターゲット情報用
			this.SetupLookCamera();
		}
	}
	
	/// <summary>
	/// 開始
	/// </summary>
	public override void Trigger()
	{
		// Trigger runs in this order: manager setup, then SetupFromCamera snaps the root to the
		// start pose, then the move and look tweens start. As a result the pan begins from the
		// start pose rather than from wherever the root was left.
		if (this.m_cameraManager != null) 
		{
			// カメラマネージャのセットアップ
			this.m_cameraManager.Setup();
		}
		
		// panFromカメラの設定
		this.SetupFromCamera();
		
		// カメラ移動情報用
		BCR_CutScene_TweenManager.StartTween( this.m_moveData );
		
		// ターゲット情報用
		BCR_CutScene_TweenManager.StartTween( this.m_lookData );
	}

	/// <summary>
	/// 終了
	/// </summary>
	public override void End()
	{
	}

	public override void Stop()
	{

	}

	/// <summary>
	/// ルートカメラの位置とターゲットの設定
	/// </summary>
	/// <param name="pos"></param>
	/// <param name="target"></param>
	public void SetRootCamera(Vector3 pos, Vector3 target)
	{
		if( Application.isPlaying == false )
			return;
		
		if (this.m_cameraManager != null) 
		{
			this.m_cameraManager.m_cameraRoot.localPosition		= pos;
			// The rotation looks from pos toward target in the root's parent space, since both
			// values come from localPosition.
			this.m_cameraManager.m_cameraRoot.localRotation		= Quaternion.LookRotation(target - pos);
		}
	}
	
	
	//--------------------------------------------------------------
	// 位置情報取得系
	
	/// <summary>
	/// 画面位置の取得
	/// </summary>
	public Vector3 GetFromPos()
	{
		// The four getters return Vector3.zero when their object is unset. A later pan camera
		// reads GetToPos and GetToTargetPos through its m_panCamera link, so it begins where this
		// one ends.
		if( this.m_panFromPosObject == null )
		{
			return Vector3.zero;
		}
		
		return this.m_panFromPosObject.transform.localPosition;
	}
	
	/// <summary>
	/// カメラのターゲット位置の取得
	/// </summary>
	public Vector3 GetFromTargetPos()
	{
		if( this.m_panFromTargetObject == null )
		{
			return Vector3.zero;
		}
		
		return this.m_panFromTargetObject.transform.localPosition;
	}

	/// <summary>
	/// 画面位置の取得
	/// </summary>
	public Vector3 GetToPos()
	{
		if( this.m_panToPosObject == null )
		{
			return Vector3.zero;
		}
		
		return this.m_panToPosObject.transform.localPosition;
	}
	
	/// <summary>
	/// カメラのターゲット位置の取得
	/// </summary>
	public Vector3 GetToTargetPos()
	{
		if( this.m_panToTargetObject == null )
		{
			return Vector3.zero;
		}
		
		return this.m_panToTargetObject.transform.localPosition;
	}
	
	
	//--------------------------------------------------------------
	// 初期化用
	
	/// <summary>
	/// panFromカメラの設定
	/// </summary>
	public void SetupFromCamera()
	{
		// Start pose source: with both links set, or with neither, it comes from this item's own
		// from objects. With only m_fixedCamera set, it comes from that camera's position and
		// target. With only m_panCamera set, it comes from that pan's end pose.
		bool		test_flag			= false;
		
		// 代替え情報の参照先があるか
		if (this.m_fixedCamera != null && this.m_panCamera != null) 
		{
			test_flag = true;
		}
		else if (this.m_fixedCamera != null) 
		{
			// 移動先の位置情報をセット
			this.SetRootCamera(this.m_fixedCamera.GetSelfPos(), this.m_fixedCamera.GetTargetPos());
			
			// Copying into the from objects keeps them matching the pose actually used, so
			// SetupLookCamera starts the look tween from the linked target.
			if (this.m_panFromPosObject != null) 
			{
				this.m_panFromPosObject.transform.localPosition = this.m_fixedCamera.GetSelfPos();
			}
			
			if (this.m_panFromTargetObject != null) 
			{
				this.m_panFromTargetObject.transform.localPosition = this.m_fixedCamera.GetTargetPos();
			}
		}
		else if (this.m_panCamera != null) 
		{
			// 移動先の位置情報をセット
			this.SetRootCamera(this.m_panCamera.GetToPos(), this.m_panCamera.GetToTargetPos());
			
			if (this.m_panFromPosObject != null) 
			{
				this.m_panFromPosObject.transform.localPosition = this.m_panCamera.GetToPos();
			}
			
			if (this.m_panFromTargetObject != null) 
			{
				this.m_panFromTargetObject.transform.localPosition = this.m_panCamera.GetToTargetPos();
			}
		}
		else 
		{
			test_flag = true;
		}
		
		// 参照先がない場合は、自身の位置情報から
		if( test_flag == true )
		{
			// Both from objects are needed here; if either is missing, the root is not moved.
			if (this.m_panFromPosObject != null && this.m_panFromTargetObject != null ) 
			{
				this.SetRootCamera(this.m_panFromPosObject.transform.localPosition, this.m_panFromTargetObject.transform.localPosition);
			}
		}
	}
	
	/// <summary>
	/// カメラ移動情報の設定
	/// </summary>
	private void SetupMoveCamera()
	{
		// カメラのルート位置が情報に入っていない
		if (this.m_panToPosObject == null || this.m_cameraManager == null || this.m_cameraManager.m_cameraRoot == null ) 
		{
			// Without an end position or a camera root there is nothing to move, so no move tween
			// is registered.
			return;
		}

		// 初期化のパラメータ
		BCR_CutScene_MoveToParam param = new BCR_CutScene_MoveToParam();
		if (param == null || param.m_paramBase == null) {
			return;
		}

		param.m_paramBase.m_target = this.m_cameraManager.m_cameraRoot.gameObject;
		// Tween names combine the GameObject's instance id, the tween kind and m_panCameraID;
		// instance id 5678 with ID 2 gives 5678move2, and the look tween is named 5678target2.
		param.m_paramBase.m_tweenName = this.gameObject.GetInstanceID().ToString() + "move" + this.m_panCameraID.ToString();
		// The same m_moveData object is later passed to StartTween in Trigger.
		param.m_paramBase.m_data = this.m_moveData;
		// ローカルの位置情報で
		param.m_position = this.m_panToPosObject.transform.localPosition;

		// アニメーションのセット
		BCR_CutScene_TweenManager.TweenParam tween_param		= new BCR_CutScene_TweenManager.TweenParam( param.m_paramBase );
		if (tween_param != null) 
		{
						// 追加情報 : move, MoveTo直動移動
						tween_param.m_addHashParam				= new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack(param.AddHashParam);
						
						// 設定情報
						tween_param.m_setAction					= new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack(param.SetAction);
					
			// The tween is registered with this item's Duration as its length.
			BCR_CutScene_TweenManager.SetTween( tween_param, this.Duration );
		}
	}
	

	/// <summary>
	/// カメラターゲット位置情報の設定
	/// </summary>
	private void SetupLookCamera()
	{
		// ターゲット情報が情報に入っていない
		if (this.m_panFromTargetObject == null || this.m_panToTargetObject == null) 
		{
			// A start and an end look point are both required; otherwise no look tween is
			// registered.
			return;
		}
		
		// 初期化のパラメータ
		BCR_CutScene_PanCameraLookParam param									= new BCR_CutScene_PanCameraLookParam();
		if (param == null || param.m_paramBase == null) {
			return;
		}

		// The tween runs on this item's GameObject, so its onupdate callback, OnLookUpdate, is
		// called on this component.
		param.m_paramBase.m_target = this.gameObject;
		param.m_paramBase.m_tweenName = this.gameObject.GetInstanceID().ToString() + "target" + this.m_panCameraID.ToString();
		param.m_paramBase.m_data = this.m_lookData;
		// ローカルの位置情報で
		param.m_from = this.m_panFromTargetObject.transform.localPosition;
		// ローカルの位置情報で
		param.m_to = this.m_panToTargetObject.transform.localPosition;

		// アニメーションのセット
		BCR_CutScene_TweenManager.TweenParam tween_param						= new BCR_CutScene_TweenManager.TweenParam( param.m_paramBase );
		if (tween_param != null) 
		{
					// 追加情報 : looktarget
					tween_param.m_addHashParam								= new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( param.AddHashParam );
					
					// onUpdateの登録
					tween_param.m_setAction									= new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack(param.SetAction);
					
			BCR_CutScene_TweenManager.SetTween( tween_param, this.Duration );
		}
	}
	
	//--------------------------------------------------------------
	// イベント系
	
	/// <summary>
	/// ルートのOnLookUpdateTarget
	/// </summary>
	public void OnLookUpdate(Vector3 value)
	{
		if( Application.isPlaying == false )
			return;

		if (this.m_cameraManager != null && this.m_cameraManager.m_cameraRoot != null ) 
		{
			// The root looks from its current local position, which the move tween may be
			// changing, toward the interpolated look point. Midway through a linear look tween
			// from (0,0,0) to (10,0,0), the value is (5,0,0).
			this.m_cameraManager.m_cameraRoot.localRotation = Quaternion.LookRotation( value - this.m_cameraManager.m_cameraRoot.localPosition );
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
	}
	
	/// <summary>
	/// オブジェクトの新規作成
	/// </summary>
	/// <returns></returns>
	private GameObject CreateObject( GameObject target, string objectName )
	{
		return target;
	}
				
	/// <summary>
	/// 同じ名前のオブジェクトをすでにもっている
	/// </summary>
	/// <param name="find_obj_name"></param>
	/// <returns></returns>
	private bool IsSameObject(string find_obj_name)
	{
		// Looks up by this component's own name and returns true only when the object found is
		// named exactly find_obj_name.
		GameObject target_obj			= this.gameObject.FindDeep(this.name, true);
		if ((target_obj != null) && (target_obj.name == find_obj_name))
		{
			return true;
		}
		
		return false;
	}


	/// <summary>
	/// カメラのFromToの交換
	/// </summary>
	public void FromToCopy()
	{

	}

	/// <summary>
	/// Gizmos情報の描画
	/// </summary>
	void OnDrawGizmos()
	{
	}
}
