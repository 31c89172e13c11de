/*
 * Switches a character's facial expression for the span of a cutscene action and restores the
 * previous one when the action ends. Start finds the character once, searching the children of the
 * object asset's target. Trigger saves the current expression and then applies the configured one.
 * End puts the saved expression back, so Trigger must run before End for the restore to mean
 * anything.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// キャラクター表情制御
/// </summary>
[CutsceneItem("BCR CutScene Item/Beta", "Face")]
public class BCR_CutScene_Face : CinemaGlobalAction
{
	[SerializeField] protected BCR_CutScene_ObjectAsset		m_builder;			// ビルダー

	[SerializeField] protected BCR_Character_FacialAnimation.Expression		m_Id;		// 表情ID
	protected BCR_Character													m_character;
	/// <summary>
	/// Captured in Trigger; until Trigger runs it holds the enum's default value, which End would
	/// then apply.
	/// </summary>
	protected BCR_Character_FacialAnimation.Expression						m_preId;	// 前回の表情ID

	/// <summary>
	/// 初期化
	/// </summary>
	public void Start()
	{
		if( m_builder == null ){
			Debug.LogWarning( "m_builder none." );
			return;
		}
		if( m_builder.GetTarget(false) == null ){
			Debug.LogWarning( m_builder.name + " no target." );
			return;
		}
		m_character = m_builder.GetTarget(false).GetComponentInChildren<BCR_Character>();
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		if( m_character == null ) {
			Debug.LogWarning( m_builder.name + " no character." );
			return;
		}
		if( m_character.facialAnimation == null ) {
			Debug.LogWarning( m_builder.name + " no facial." );
			return;
		}
		m_preId = m_character.facialAnimation.GetExpression();
		m_character.facialAnimation.SetExpression( m_Id );
	}

	/// <summary>
	/// 終え 
	/// </summary>
	public override void End()
	{
		if( m_character == null ) {
			Debug.LogWarning( m_builder.name + " no character." );
			return;
		}
		if( m_character.facialAnimation == null ) {
			Debug.LogWarning( m_builder.name + " no facial." );
			return;
		}
		m_character.facialAnimation.SetExpression( m_preId );
	}
}
