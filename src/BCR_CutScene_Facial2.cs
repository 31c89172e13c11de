/*
 * Sets a character's expression and lip-sync state when a cutscene action starts, and leaves them
 * in place when it ends. The character is looked up on every trigger as a BCR_Character anywhere
 * under the object asset's target. Any missing link (builder, target, character or facial
 * animation) logs a warning and skips the change.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// キャラクター表情制御
/// </summary>
[CutsceneItem("BCR CutScene Item/Option", "BCR_CutScene_Facial2")]
public class BCR_CutScene_Facial2 : CinemaGlobalAction
{
	[SerializeField] protected BCR_CutScene_ObjectAsset						m_builder;			// ビルダー
	[SerializeField] protected BCR_Character_FacialAnimation.Expression		m_facialId;			// 表情ID
	[SerializeField] private bool											m_lipSync;			// リップシンク再生

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		if( m_builder == null ) {
			Debug.LogWarning( "m_builder none." );
			return;
		}
		if( m_builder.GetTarget(false) == null ) {
			Debug.LogWarning( m_builder.name + " no target." );
			return;
		}
		BCR_Character character = m_builder.GetTarget(false).GetComponentInChildren<BCR_Character>();
		if( character == null ) {
			Debug.LogWarning( m_builder.name + " no character." );
			return;
		}
		if( character.facialAnimation == null ) {
			Debug.LogWarning( m_builder.name + " no facial." );
			return;
		}
		character.facialAnimation.SetExpression( m_facialId );
		character.facialAnimation.SetLipSync( m_lipSync );
	}

	/// <summary>
	/// 終え 
	/// </summary>
	public override void End()
	{
	}
}
