using UnityEngine;

/// <summary>
/// レイアウトのルートスクリプト
/// </summary>
public class BCR_RootLayoutBase<LAYOUT_TYPE> : MonoBehaviour
{
	//レイアウト種別.
	private LAYOUT_TYPE m_type;
	protected LAYOUT_TYPE TYPE
	{
		get{ return m_type; }
		set{ m_type = value; }
	}
	
	//次のレイアウト.
	private LAYOUT_TYPE m_next_type;
	protected LAYOUT_TYPE NEXT
	{
		get{ return m_next_type; }
		set{ m_next_type = value; }
	}
	
	private LAYOUT_TYPE m_back_type;
	protected LAYOUT_TYPE BACK
	{
		get{ return m_back_type; }
		set{ m_back_type = value; }
	}

	//アニメーション中フラグ.
	protected bool m_animation = false;

	/// <summary>
	/// アニメーション再生中である.
	/// </summary>
	protected bool IsAnimation()
	{
		return m_animation;
	}

	/// <summary>
	/// 次のレイアウトに変更する.
	/// </summary>
	public virtual void SetNextLayout()
	{
		SetLayout( m_next_type );
	}

	/// <summary>
	/// レイアウトを直接し変更する.
	/// </summary>
	public virtual void SetLayout(LAYOUT_TYPE _type)
	{
		m_type = _type;
		
		// アニメ不可.
		m_animation = false;
		
		SetActiveLayout();
	}

	/// <summary>
	/// レイアウトを有効化する.
	/// </summary>
	protected virtual void SetActiveLayout()
	{
		
	}

	/// <summary>
	/// アニメーション中にする.
	/// </summary>
	protected virtual void AnimationPlay(LAYOUT_TYPE _next)
	{
		//アニメ中.
		m_animation = true;
		m_next_type = _next;
	}


	/// <summary>
	/// アニメーションが終わった.
	/// </summary>
	protected virtual void AnimationEnd()
	{
		//アニメ不可.
		m_animation = false;
		// The layout switches only when the animation ends, so TYPE keeps the old layout while it
		// plays.
		m_type = m_next_type;
	}
}
