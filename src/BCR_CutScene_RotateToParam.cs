/*
 * Holds the amount for an iTween RotateAdd tween. AddHashParam puts m_rotate under the "amount"
 * key, and SetAction starts RotateAdd on m_paramBase's target with the filled hash.
 */
using UnityEngine;
using System.Collections;

public class BCR_CutScene_RotateToParam
{
	public BCR_CutScene_TweenManager.ParamBase	m_paramBase;	//!< iTween共通のパラメーター
	public Vector3	m_rotate = Vector3.zero;					//!< 角度

	/**
	 *	@brief	初期化
	 */
	public BCR_CutScene_RotateToParam()
	{
		m_paramBase = new BCR_CutScene_TweenManager.ParamBase();
		m_rotate = Vector3.zero;
	}

	/**
	 *	@brief	ハッシュパラメーター追加
	 */
	public void AddHashParam(Hashtable hash)
	{
		if( hash == null ){
			return;
		}

		// Hashtable.Add throws if "amount" is already present, so each hash can be filled only
		// once.
		hash.Add("amount", m_rotate);
	}

	/**
	 *	@brief	アクションセット
	 */
	public void SetAction(Hashtable hash)
	{
		if( hash == null || m_paramBase == null ){
			return;
		}
		iTween.RotateAdd(m_paramBase.m_target, hash);
	}
}
