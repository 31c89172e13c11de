using UnityEngine;
using CinemaDirector;

/// <summary>
/// キャラクターモーション制御
/// </summary>
[CutsceneItem("BCR CutScene Item/Option", "BCR_CutScene_Motion")]
public class BCR_CutScene_Motion : CinemaGlobalAction
{
	[SerializeField] protected BCR_Character_CustomBuilderObject	m_builder;			// ビルダー
	[SerializeField] protected BCR_Character_AnimationId			m_AnimationId;		// モーションID

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		if( m_builder != null ) {
			// Neither GetCharacter nor GetComponent is null-checked, so the builder must already
			// hold a character with BCR_Character.
			BCR_Character character = m_builder.GetCharacter().GetComponent<BCR_Character>();
			character.PlayAnimation( m_AnimationId );
		}
	}
	
	/// <summary>
	/// 終え 
	/// </summary>
	public override void End()
	{
	}
}
