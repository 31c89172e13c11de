/*
 * Holds the start and end look points for a pan camera's look tween and turns them into an iTween
 * ValueTo call on the tween's target object.
 */
using UnityEngine;
		
using OBMEREX;

/// <summary>
/// 移動情報
/// </summary>
public class BCR_CutScene_PanCameraLookParam
{
	//--------------------------------------------------------------
	// 情報
	public BCR_CutScene_TweenManager.ParamBase m_paramBase			= null;
	
	public Vector3		m_from											= Vector3.zero;
	public Vector3		m_to											= Vector3.zero;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BCR_CutScene_PanCameraLookParam()
	{
		this.m_paramBase					= new BCR_CutScene_TweenManager.ParamBase();
		this.m_from							= Vector3.zero;
		this.m_to							= Vector3.zero;
	}

	/// <summary>
	/// 追加情報 : looktarget
	/// </summary>
	public void AddHashParam( System.Collections.Hashtable hash )
	{
		if( hash == null )
		{
			return;
		}
		
		// Hashtable.Add throws if a key is already present, so the hash passed in must not yet
		// hold from, to or onupdate.
		hash.Add("from"					, this.m_from);
		hash.Add("to"					, this.m_to );
		
		// iTween登録要
		hash.Add("onupdate"				, "OnLookUpdate");
	}
	
	/// <summary>
	/// onUpdateの登録
	/// </summary>
	public void SetAction( System.Collections.Hashtable hash )
	{
		if( hash == null || this.m_paramBase == null )
		{
			return;
		}
		
		// ValueTo interpolates from m_from to m_to and passes each Vector3 value to OnLookUpdate
		// on m_paramBase.m_target.
		iTween.ValueTo( this.m_paramBase.m_target, hash );
	}

}
