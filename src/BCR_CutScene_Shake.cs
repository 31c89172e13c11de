/*
 * A CinemaDirector global action that shakes a target's position. In play mode, Awake registers a
 * tween with BCR_CutScene_TweenManager, passing BCR_CutScene_ShakeParam's hash and action
 * callbacks and this item's Duration. Trigger later starts the tween from the same data.
 */
using UnityEngine;

[CinemaDirector.CutsceneItem("BCR CutScene Item", "BCR_Shake")]
public class BCR_CutScene_Shake : CinemaDirector.CinemaGlobalAction
{
	public	GameObject	m_target;						//!< ターゲットオブジェクト
	public BCR_CutScene_TweenManager.Data	m_shakeData;	//!< データ

	// シェイクする座標
	public	Vector3	m_shakePos = Vector3.zero;

	/**
	 *	@brief	初期化
	 */
	private void Awake()
	{
		// In edit mode nothing is registered, so the tween exists only at runtime.
		if( !Application.isPlaying ){
			return;
		}

		BCR_CutScene_ShakeParam scShake = new BCR_CutScene_ShakeParam();
		if( scShake == null || scShake.m_paramBase == null ){
			return;
		}

		scShake.m_paramBase.m_target = m_target;
		// The GameObject's instance ID gives each shake item its own tween name within a run.
		scShake.m_paramBase.m_tweenName = gameObject.GetInstanceID().ToString();
		scShake.m_paramBase.m_data = m_shakeData;
		scShake.m_shakePos = m_shakePos;

		BCR_CutScene_TweenManager.TweenParam param = new BCR_CutScene_TweenManager.TweenParam(scShake.m_paramBase);
		if( param != null ){
			param.m_addHashParam = scShake.AddHashParam;
			param.m_setAction = scShake.SetAction;
			BCR_CutScene_TweenManager.SetTween(param, this.Duration);
		}
	}

	/**
	 *	@brief	トリガー
	 */
	public override void Trigger()
	{
		BCR_CutScene_TweenManager.StartTween(m_shakeData);
	}

    public override void End()
    {
    }
}
