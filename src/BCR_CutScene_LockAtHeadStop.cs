/*
 * One-shot cutscene event that ends a character's head look-at, blending back over m_duration with
 * interpolation type m_type. Initialize runs from Start, and again on Trigger while nothing is
 * cached. It tries the custom builder first and then the object asset, whose result overwrites the
 * first. If no character is found, Trigger does nothing beyond the warnings the lookup logs.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// キャラクター表情制御
/// </summary>
[CutsceneItem("BCR CutScene Item/Facial", "LockAtHeadStop")]
public class BCR_CutScene_LockAtHeadStop : CinemaGlobalEvent
{
	[SerializeField] protected BCR_Character_CustomBuilderObject	m_builder;			// ビルダー
	[SerializeField] protected BCR_CutScene_ObjectAsset				m_builder2;			// ビルダー

	[SerializeField] protected float 								m_duration;			// 移行時間
	[SerializeField] protected BCR_TPS_Interpolation.Type			m_type;				// 補間タイプ
	protected	BCR_Character										m_character;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Start()
	{
		Initialize();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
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
			Initialize();
		}
		
		if( m_character != null ) {
			m_character.StopLookAtHead( m_duration, m_type );
		}
	}
}
