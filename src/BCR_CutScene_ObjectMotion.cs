/*
 * Plays an object asset's animation when a cutscene action fires. Awake stamps the chosen type on
 * the asset. Trigger sets up the animation for that type, handing it a linked enemy object if
 * there is one, else a custom character's built object, else null. It then plays the animation.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// CinemaDirectorカットシーンで使うオブジェクトのアニメーションアイテム
/// </summary>
[RequireComponent(typeof(BCR_CutScene_ObjectAsset))]
[CutsceneItem("BCR CutScene Item/Object", "BCR_ObjectMotion")]
public class BCR_CutScene_ObjectMotion : CinemaGlobalAction
{
	// 操作対象のオブジェクト
	public BCR_CutScene_ObjectAsset	m_objectAsset					= null;

	// 操作対象のオブジェクトのタイプ
	public BCR_CutScene_ObjectAsset.Type m_type						= BCR_CutScene_ObjectAsset.Type.Player;

	public BCR_CutScene_ObjectEnemy m_objectEnemy					= null;
	public BCR_CutScene_ObjectCustomCharacter m_objectCustomCharacter= null;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		if( m_objectAsset != null ) {
			m_objectAsset.SetObjectAssetType( m_type );
		}
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		// セットアップ
		if( m_objectAsset != null ) {

			// The enemy link takes precedence: when both an enemy and a custom character are set,
			// the custom character is ignored.
			if( m_objectEnemy != null )
				m_objectAsset.SetupAnim( m_type, m_objectEnemy.m_enemyObject );
			else if( m_objectCustomCharacter != null && m_objectCustomCharacter.m_builder != null )
				m_objectAsset.SetupAnim( m_type, m_objectCustomCharacter.m_builder.GetCharacter() );
			else
				m_objectAsset.SetupAnim( m_type, null );
		}

		TargetAnimPlay();
	}

	/// <summary>
	/// 終え
	/// </summary>
	public override void End()
	{
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void TargetAnimPlay()
	{
		if( m_objectAsset == null )
			return;

		m_objectAsset.TargetAnimPlay();
	}
}
