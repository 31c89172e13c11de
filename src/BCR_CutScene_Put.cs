/*
 * Warps a transform to a fixed local position when a cutscene action starts and, when m_return_pos
 * is set, puts it back where it was at the end.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// ワープ 
/// </summary>
[CutsceneItem("BCR CutScene Item/Option", "BCR_CutScene_Put")]
public class BCR_CutScene_Put : CinemaGlobalAction
{
	[SerializeField] protected Transform	m_target;
	[SerializeField] protected Vector3		m_put_pos = Vector3.zero;
	[SerializeField] protected bool			m_return_pos = true;						// 終了後に位置を戻すか

	protected Vector3 m_local_pos = Vector3.zero;										// ローカル位置

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		// Saved before the move so that End can restore it.
		m_local_pos		= m_target.localPosition;
		m_target.localPosition	= m_put_pos;
	}

	/// <summary>
	/// 終え 
	/// </summary>
	public override void End()
	{
		if( m_return_pos ) {
			m_target.localPosition = m_local_pos;
		}
	}
}
