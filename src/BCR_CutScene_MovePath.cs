/*
 * Moves a target, optionally a cutscene camera, along an iTweenPath over the length of a cutscene
 * action. Awake looks up the path's points by name, packs them with the target and tween data into
 * a BCR_CutScene_MoveToPathParam, and registers a TweenParam keyed by this object's instance ID.
 * Trigger snaps the target to the path's first node and, for a camera, runs the camera manager's
 * Setup and turns the camera root toward m_lookPos from that node. It then starts the tween. With
 * ExecuteInEditMode and no play-mode check, Awake registers the tween in the editor as well.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;

/// <summary>
/// パス補間移動制御 
/// </summary>
[ExecuteInEditMode]
[CutsceneItem("BCR CutScene Item", "BCR_MovePath")]
[RequireComponent( typeof( iTweenPath ) )]
public class BCR_CutScene_MovePath : CinemaGlobalAction
{
	public iTweenPath									m_iTweenPath;				// iTweenPath

	public GameObject									m_target;					// 対象
	public bool											m_isCamera			= false;// カメラの場合はtrue
	public BCR_CutScene_CameraManager					m_cameraManager;				// カメラ制御
	public GameObject									m_lookPos;					// 向きの位置格納

	public BCR_CutScene_TweenManager.Data				m_data;						// TWEENデータ

	public bool											m_debugDraw					= false;							// デバッグ描画するか？
	public bool											m_debugPositionPercentActive	= false;							// デバッグ位置のパーセントを表示するか
	[Range( 0, 100 )] public float						m_debugPositionPercent		= 0;				// デバッグ位置

	public Color										m_lookLineColor = Color.red;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		if( m_iTweenPath == null ) {
			return;
		}

		BCR_CutScene_MoveToPathParam moveToPathParam = new BCR_CutScene_MoveToPathParam();
		if( moveToPathParam == null || moveToPathParam.m_paramBase == null ) {
			return;
		}
		moveToPathParam.m_paramBase.m_target		= m_target;
		moveToPathParam.m_paramBase.m_tweenName		= this.gameObject.GetInstanceID().ToString();			// InstanceIDで取得する
		moveToPathParam.m_paramBase.m_data			= m_data;
		// Points are looked up by the path's name and captured once here; AddHashParam later
		// leaves out the path key if this is null.
		moveToPathParam.m_pathPos					= iTweenPath.GetPath( m_iTweenPath.pathName );

		BCR_CutScene_TweenManager.TweenParam moveToPath = new BCR_CutScene_TweenManager.TweenParam( moveToPathParam.m_paramBase );
		if( moveToPath != null ) {
			moveToPath.m_addHashParam = new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( moveToPathParam.AddHashParam );
			moveToPath.m_setAction = new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( moveToPathParam.SetAction );
			
			BCR_CutScene_TweenManager.SetTween( moveToPath, this.Duration );
		}
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		// Falls back to the origin when there is no path or it has no nodes, so the target is then
		// snapped to local (0,0,0).
		Vector3 start_pos		= Vector3.zero;
		
		if( m_iTweenPath != null &&
		   	m_iTweenPath.nodes != null &&
		   	m_iTweenPath.nodes.Count > 0 ) {
			start_pos			= m_iTweenPath.nodes[0];
		}

		// カメラ
		if( m_isCamera == true && m_cameraManager != null ) {
			// カメラセットアップ
			m_cameraManager.Setup();

			// なにかのターゲット
			if( m_cameraManager.m_cameraRoot != null &&
			   	m_lookPos != null ) {
				Transform tran			= m_cameraManager.m_cameraRoot.transform;
				// The aim runs from the first path node to m_lookPos in local coordinates; for
				// example, node (0,0,0) and look position (0,0,5) give the identity rotation,
				// facing +Z.
				tran.localRotation		= Quaternion.LookRotation( m_lookPos.transform.localPosition - start_pos );
			}
		}

		// 座標
		if( m_target != null ) {
			// Puts the target on the path's start, so the tween begins from node 0 rather than
			// from wherever the target was left.
			m_target.transform.localPosition			= start_pos;
		}

		BCR_CutScene_TweenManager.StartTween( m_data );
	}

	/// <summary>
	/// 終え
	/// </summary>
	public override void End()
	{
	}

	/// <summary>
	/// ストップ
	/// </summary>
	public override void Stop()
	{
	}



	public void LookPosCreate()
	{
	}

	public void LookPosDelete()
	{
		if( m_lookPos != null ) {
			// DestroyImmediate works in the editor as well as at runtime; the reference is then
			// cleared so later null checks see no look object.
			GameObject.DestroyImmediate( m_lookPos );
			m_lookPos						= null;
		}
	}
	
	// 時間のポイントを更新する
	private void updatePositonPointOnPath()
	{
	}
	
	// デバッグ用 ログ出力
	private void TestLog( bool out_log, string log )
	{
	}
	
	// エディタ専用機能
	private void OnDrawGizmos()
	{
	}
}
// BCR カットシーンパス移動 パラメータ
public class BCR_CutScene_MoveToPathParam
{
	public BCR_CutScene_TweenManager.ParamBase	m_paramBase		= null;			// パラメータ基本情報
	
	public Vector3[]							m_pathPos = null;
	
	public BCR_CutScene_MoveToPathParam()
	{
		m_paramBase	= new BCR_CutScene_TweenManager.ParamBase();
		m_pathPos	= null;
	}
	public void AddHashParam( Hashtable hash )
	{
		if( hash == null || m_pathPos == null ) {
			return;
		}
		
		// iTween.MoveTo reads the path key as a series of points to follow, instead of a single
		// position.
		hash.Add( "path", m_pathPos );
	}
	
	public void	SetAction( Hashtable hash )
	{
		if( hash == null || m_paramBase == null ) {
			return;
		}
		
		iTween.MoveTo( m_paramBase.m_target, hash );
	}
}
