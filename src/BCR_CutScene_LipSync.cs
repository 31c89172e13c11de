/*
 * Turns a character's lip sync on for the span of a cutscene action and off at its end. The
 * character can come from a custom builder or an object asset. Start runs the builder lookup first
 * and the object-asset lookup second, so when both are set the object asset's result overwrites
 * the builder's. Trigger and End rerun that lookup while no character is cached, and do nothing if
 * it still fails.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// キャラクター表情制御
/// </summary>
[CutsceneItem("BCR CutScene Item/Facial", "LipSync")]
public class BCR_CutScene_LipSync : CinemaGlobalAction
{
	[SerializeField] protected BCR_Character_CustomBuilderObject	m_builder;			// ビルダー
	[SerializeField] protected BCR_CutScene_ObjectAsset				m_builder2;			// ビルダー
	protected	BCR_Character										m_character;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Start()
	{
		if( m_builder == null && m_builder2 == null ){
			Debug.LogWarning( "m_builder none." );
			return;
		}

		SetUpCustom();
		SetUpObject();
	}

	public void SetUpObject()
	{
		if( m_builder2 == null )
			return;
		if( m_builder2.GetTarget(false) == null ){
			Debug.LogWarning( m_builder2.name + " no target." );
			return;
		}
		m_character = m_builder2.GetTarget(false).GetComponentInChildren<BCR_Character>();
	}

	public void SetUpCustom()
	{
		if( m_builder == null )
			return;
		if( m_builder.GetCharacter() == null ){
			Debug.LogWarning( m_builder.name + " no target." );
			return;
		}
		m_character = m_builder.GetCharacter().GetComponent<BCR_Character>();
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		if( m_character == null ) {
			// This lazy setup covers a trigger that arrives before Start has run, or after an
			// earlier lookup failed.
			Start();
		}
		if( m_character == null ) {
			return;
		}
		
		if( m_character.facialAnimation == null ) {
			Debug.LogWarning( GetName() + " no facial." );
			return;
		}
		m_character.facialAnimation.SetLipSync( true );
	}

	/// <summary>
	/// 終え 
	/// </summary>
	public override void End()
	{
		if( m_character == null ) {
			Start();
		}
		if( m_character == null ) {
			return;
		}

		if( m_character.facialAnimation == null ) {
			Debug.LogWarning( GetName() + " no facial." );
			return;
		}
		m_character.facialAnimation.SetLipSync( false );
	}

	/// <summary>
	/// 名前
	/// </summary>
	private string GetName()
	{
		// Warnings name the custom builder first, then the object asset, then this component's own
		// object.
		if( m_builder != null ) {
			return m_builder.name;
		}
		if( m_builder2 != null ) {
			return m_builder2.name;
		}

		return base.name;
	}
}
