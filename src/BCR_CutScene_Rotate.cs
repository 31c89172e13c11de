/*
 * Rotates a target over a cutscene action with iTween, through the tween manager. In play mode,
 * Awake copies the target, the tween data and the m_rotate vector into a
 * BCR_CutScene_RotateToParam. It registers a TweenParam keyed by this object's instance ID along
 * with the action's duration, and Trigger starts it by its data.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// 回転制御 
/// </summary>
[CutsceneItem("BCR CutScene Item", "BCR_Rotate")]
public class BCR_CutScene_Rotate : CinemaGlobalAction
{
	public GameObject									m_target;			// 対象
	public BCR_CutScene_TweenManager.Data				m_rotateData;		// 回転 データ
	public Vector3										m_rotate = Vector3.zero;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		if( !Application.isPlaying ) {
			return;
		}

		BCR_CutScene_RotateToParam rotateToParam = new BCR_CutScene_RotateToParam();
		if( rotateToParam == null || rotateToParam.m_paramBase == null ) {
			return;
		}
		
		rotateToParam.m_paramBase.m_target		= m_target;
		rotateToParam.m_paramBase.m_tweenName	= this.gameObject.GetInstanceID().ToString();			// InstanceIDで取得する
		rotateToParam.m_paramBase.m_data		= m_rotateData;
		// Vector3 is a value type, so the rotation is copied here; later inspector edits to
		// m_rotate do not reach the registered tween.
		rotateToParam.m_rotate					= m_rotate;

		BCR_CutScene_TweenManager.TweenParam rotateto = new BCR_CutScene_TweenManager.TweenParam( rotateToParam.m_paramBase );
		if( rotateto != null ) {
			rotateto.m_addHashParam = new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( rotateToParam.AddHashParam );
			rotateto.m_setAction = new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( rotateToParam.SetAction );
			
			BCR_CutScene_TweenManager.SetTween( rotateto, this.Duration );
		}
	}
	
	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		BCR_CutScene_TweenManager.StartTween( m_rotateData );
		
	}
	
	/// <summary>
	/// エンド
	/// </summary>
	public override void End()
	{
	}
}
