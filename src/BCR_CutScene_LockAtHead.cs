/*
 * One-shot cutscene event that makes a character's head start looking at a given transform,
 * blending over m_duration with interpolation type m_type. Initialize, also called from Start,
 * resolves the character from a custom builder and/or an object asset. The object asset's lookup
 * runs second and overwrites the builder's result. Trigger retries Initialize while no character
 * is cached, and skips the call if none is found.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// キャラクター表情制御
/// </summary>
[CutsceneItem("BCR CutScene Item/Facial", "LockAtHead")]
public class BCR_CutScene_LockAtHead : CinemaGlobalEvent
{
	[SerializeField] protected BCR_Character_CustomBuilderObject	m_builder;			// ビルダー
	[SerializeField] protected BCR_CutScene_ObjectAsset				m_builder2;			// ビルダー

	[SerializeField] protected Transform							m_lock;				// ロックオンする対象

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
			m_character.StartLookAtHead( m_lock, m_duration, m_type );
		}
	}
}
