/*
 * Moves a target object to this action's own local position over the action's duration, driven by
 * iTween.MoveTo through the cutscene tween manager. In play mode, Awake builds a
 * BCR_CutScene_MoveToParam holding the target, the tween data and the destination. It hooks the
 * param's callbacks into a TweenParam keyed by this object's instance ID and registers it with
 * SetTween. Trigger then starts the tween through the same data object.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;

/// <summary>
/// 移動制御 
/// </summary>
[CutsceneItem("BCR CutScene Item", "BCR_Move")]
public class BCR_CutScene_Move : CinemaGlobalAction
{
	public GameObject									m_target;			// 対象
	public BCR_CutScene_TweenManager.Data				m_moveData;			// 移動 データ
	public Color										m_moveLineColor = Color.blue;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		if( !Application.isPlaying ) {
			return;
		}

		BCR_CutScene_MoveToParam moveToParam = new BCR_CutScene_MoveToParam();
		if( moveToParam == null || moveToParam.m_paramBase == null ) {
			return;
		}

		moveToParam.m_paramBase.m_target		= m_target;
		moveToParam.m_paramBase.m_tweenName		= this.gameObject.GetInstanceID().ToString();			// InstanceIDで取得する
		moveToParam.m_paramBase.m_data			= m_moveData;
		// The destination is where this action's own game object sits, read once at Awake, so
		// placing the action object in the scene sets where the target ends up.
		moveToParam.m_position					= base.gameObject.transform.localPosition;

		BCR_CutScene_TweenManager.TweenParam moveto = new BCR_CutScene_TweenManager.TweenParam( moveToParam.m_paramBase );
		if( moveto != null ) {
			moveto.m_addHashParam = new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( moveToParam.AddHashParam );
			moveto.m_setAction = new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( moveToParam.SetAction );
			
			BCR_CutScene_TweenManager.SetTween( moveto, this.Duration );
		}
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		BCR_CutScene_TweenManager.StartTween( m_moveData );
	}

	/// <summary>
	/// エンド
	/// </summary>
	public override void End()
	{
	}

	// ギズモ 
	private void OnDrawGizmos()
	{
	}
}

/// <summary>
/// BCR カットシーン移動 パラメータ
/// </summary>
public class BCR_CutScene_MoveToParam
{
	public BCR_CutScene_TweenManager.ParamBase	m_paramBase		= null;			// パラメータ基本情報
	
	public Vector3								m_position = Vector3.zero;

	public BCR_CutScene_MoveToParam()
	{
		m_paramBase	= new BCR_CutScene_TweenManager.ParamBase();
		m_position	= Vector3.zero;
	}
	/// <summary>
	/// Assigned as the TweenParam's m_addHashParam callback; iTween.MoveTo reads the position key
	/// as the destination.
	/// </summary>
	public void AddHashParam( Hashtable hash )
	{
		if( hash == null ) {
			return;
		}
		hash.Add( "position", m_position );
	}
	
	public void	SetAction( Hashtable hash )
	{
		if( hash == null || m_paramBase == null ) {
			return;
		}
		iTween.MoveTo( m_paramBase.m_target, hash );
	}
}
