/*
 * Shows and animates the player's object asset for the span of a cutscene action. Awake marks the
 * asset as the player type. Trigger links the asset to this item's transform and sets up player
 * animation before activating it. End and Stop deactivate it, and each activation change is
 * followed by TargetAnimPlay.
 */
using UnityEngine;
using CinemaDirector;

/// <summary>
/// CinemaDirectorカットシーンで使うプレイヤーアニメーションアイテム
/// </summary>
[RequireComponent(typeof(BCR_CutScene_ObjectAsset))]
[CutsceneItem("BCR CutScene Item/Object", "BCR_ObjectPlayer")]
public class BCR_CutScene_ObjectPlayer : CinemaGlobalAction
{
	// 操作対象のオブジェクト
	public BCR_CutScene_ObjectAsset		m_objectAsset					= null;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		if( m_objectAsset != null ) {
			m_objectAsset.SetObjectAssetType( BCR_CutScene_ObjectAsset.Type.Player );
		}
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		// セットアップ
		if( m_objectAsset != null ) {

			m_objectAsset.SetLinkObjectToPlayer( this.gameObject.transform );
			m_objectAsset.SetupPlayerAnim();
		}

		SetActive( true );
	}

	/// <summary>
	/// 終え
	/// </summary>
	public override void End()
	{
		SetActive( false );
	}

	/// <summary>
	/// ストップ
	/// </summary>
	public override void Stop()
	{
		SetActive( false );
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void SetActive( bool sw )
	{
		if( m_objectAsset == null )
			return;

		m_objectAsset.SetActive( sw );
		m_objectAsset.TargetAnimPlay();
	}
}
