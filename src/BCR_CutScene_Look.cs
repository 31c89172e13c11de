/*
 * Turns a target object to face another object's position over a cutscene action, using iTween
 * through the cutscene tween manager. In play mode, Awake packs the target, tween data and the
 * look target's local position into a BCR_CutScene_LookToParam. It wraps that in a TweenParam,
 * whose callbacks add the look target to the iTween hash and run iTween.LookTo, and registers it
 * with SetTween along with this action's duration. Trigger later starts the tween by its data. The
 * tween name is this object's instance ID, so each action item has its own key.
 */
using UnityEngine;
using System.Collections;
using CinemaDirector;

/// <summary>
/// 向き制御 
/// </summary>
[ExecuteInEditMode]
[CutsceneItem("BCR CutScene Item", "BCR_Look")]
public class BCR_CutScene_Look : CinemaGlobalAction
{
	public GameObject		m_target;			// 対象
	public GameObject		m_lookTarget;		// 向き ターゲット
	public BCR_CutScene_TweenManager.Data	m_lookData;			// 向き データ

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// ExecuteInEditMode makes Awake run in the editor too; this check means tweens are
		// registered only while the game is playing.
		if( !Application.isPlaying ) {
			return;
		}

		if( m_lookTarget == null ) {
			return;
		}

		BCR_CutScene_LookToParam lookToParam = new BCR_CutScene_LookToParam();
		if( lookToParam == null || lookToParam.m_paramBase == null ) {
			return;
		}
		lookToParam.m_paramBase.m_target		= m_target;
		lookToParam.m_paramBase.m_tweenName		= this.gameObject.GetInstanceID().ToString();			// InstanceIDで取得する
		lookToParam.m_paramBase.m_data			= m_lookData;
		// The position is sampled once here, so later movement of the look target is not followed
		// by the tween.
		lookToParam.m_lookTargetPosition		= m_lookTarget.transform.localPosition;

		BCR_CutScene_TweenManager.TweenParam lookto = new BCR_CutScene_TweenManager.TweenParam( lookToParam.m_paramBase );
		if( lookto != null ) {
			lookto.m_addHashParam = new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( lookToParam.AddHashParam );
			lookto.m_setAction = new BCR_CutScene_TweenManager.TweenParam.TweenEventCallBack( lookToParam.SetAction );
			
			BCR_CutScene_TweenManager.SetTween( lookto, this.Duration );
		}
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		BCR_CutScene_TweenManager.StartTween( m_lookData );
	}

	/// <summary>
	/// エンド
	/// </summary>
	public override void End()
	{
	}

	public void Create()
	{
	}
}

/// <summary>
/// BCR カットシーン向き パラメータ
/// </summary>
public class BCR_CutScene_LookToParam
{
	public BCR_CutScene_TweenManager.ParamBase	m_paramBase		= null;			// パラメータ基本情報

	public Vector3								m_lookTargetPosition = Vector3.zero;

	public BCR_CutScene_LookToParam()
	{
		m_paramBase				= new BCR_CutScene_TweenManager.ParamBase();
		m_lookTargetPosition	= Vector3.zero;
	}
	public void AddHashParam( Hashtable hash )
	{
		if( hash == null ) {
			return;
		}

		hash.Add( "looktarget", m_lookTargetPosition );
	}

	public void	SetAction( Hashtable hash )
	{
		if( hash == null || m_paramBase == null ) {
			return;
		}

		iTween.LookTo( m_paramBase.m_target, hash );
	}
}
