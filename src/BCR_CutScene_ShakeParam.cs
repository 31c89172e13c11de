/*
 * Holds the offset for an iTween ShakePosition tween. AddHashParam stores m_shakePos as "amount",
 * and SetAction starts ShakePosition on m_paramBase's target with that hash.
 */
using UnityEngine;
using System.Collections;

public class BCR_CutScene_ShakeParam
{
	public BCR_CutScene_TweenManager.ParamBase	m_paramBase;	//!< iTween共通のパラメーター

	// シェイクする座標
	public	Vector3	m_shakePos = Vector3.zero;

	/**
	 *	@brief	初期化
	 */
	public BCR_CutScene_ShakeParam()
	{
		m_paramBase = new BCR_CutScene_TweenManager.ParamBase();
		m_shakePos = Vector3.zero;
	}

	/**
	 *	@brief	ハッシュパラメーター追加
	 */
	public void AddHashParam(Hashtable hash)
	{
		if( hash == null ){
			return;
		}

		// Hashtable.Add throws if "amount" is already in the hash, so each hash can be filled only
		// once.
		hash.Add("amount", m_shakePos);
	}

	/**
	 *	@brief	アクションセット
	 */
	public void SetAction(Hashtable hash)
	{
		if( hash == null || m_paramBase == null ){
			return;
		}
		iTween.ShakePosition(m_paramBase.m_target, hash);
	}
}
