/*
 * One-shot cutscene event that sets a character's expression and lip-sync flag from a
 * custom-builder character. Each trigger looks the character up again with GetCharacter and
 * GetComponent on that object itself. When the builder, character object, component or facial
 * animation is missing, it logs a warning and changes nothing. Nothing is restored afterwards.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// キャラクター表情制御
/// </summary>
[CutsceneItem("BCR CutScene Item/Option", "BCR_CutScene_Facial")]
public class BCR_CutScene_Facial : CinemaGlobalEvent
{
	[SerializeField] protected BCR_Character_CustomBuilderObject		m_builder;			// ビルダー
	[SerializeField] protected BCR_Character_FacialAnimation.Expression	m_facialId;			// 表情ID
	[SerializeField] private bool										m_lipSync;			// リップシンク再生

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		if( m_builder != null ) {

			if( m_builder == null ) {
				Debug.LogWarning( "m_builder none." );
				return;
			}
			if( m_builder.GetCharacter() == null ) {
				Debug.LogWarning( m_builder.name + " no target." );
				return;
			}
			BCR_Character character = m_builder.GetCharacter().GetComponent<BCR_Character>();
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
	}
}
