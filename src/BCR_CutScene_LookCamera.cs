/*
 * Instant cutscene event that, on Trigger, hands m_target to the cutscene camera manager's
 * SetRootRotation. When the item is selected in the editor, it draws a gizmo frustum from the
 * item's position toward m_target.
 */
using UnityEngine;

using CinemaDirector;

[CutsceneItemAttribute( "BCR CutScene Item/Beta", "LookCamera" )]
public class BCR_CutScene_LookCamera : CinemaGlobalEvent
{
	//--------------------------------------------------------------
	// 定数
	// AspectRatio ( 横axisの方向 )
	// 16:9
	private const float AspectRatioMin = 0.5622189f;
	// 4:3
	private const float AspectRatioMax = 3.0f/4.0f;

	//--------------------------------------------------------------
	// メンバー変数
	//--------------------------------------------------------------
	
	//--------------------------------------------------------------
	// 値
	// ターゲット
	[SerializeField]
	protected Vector3	m_target = Vector3.zero;

	//--------------------------------------------------------------
	// メソッド

	/**
	 * 開始
	 * @return なし
	 */
	public override void Trigger()
	{
		// カメラの処理
		BCR_CutScene_CameraManager camera_manager = OBMEREX_SingletonMonoBehaviour<BCR_CutScene_Manager	>.Instance.CameraManager;
		camera_manager.SetRootRotation(this.m_target);
	}

	/// <summary>
	/// Gizmos.matrix is saved first and restored at the end, so later gizmos are not drawn with
	/// this matrix.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		// 元の情報
		Matrix4x4 mat = Gizmos.matrix;
		
		// 対するターゲットまでの矩形情報を用意
		Gizmos.matrix = Matrix4x4.TRS	( this.transform.position, Quaternion.LookRotation( this.m_target - this.transform.position ), new Vector3( AspectRatioMin, 1f, 1f ) );

		// The frustum is drawn at the matrix origin with aspect 1.0, so its width comes from the x
		// scale of AspectRatioMin set in the matrix above.
		Gizmos.DrawFrustum( Vector3.zero, 32.3f, 5000f, 0.5f, 1.0f );

		// 元に戻す
		Gizmos.matrix = mat;
	}
}
