using UnityEngine;
using CinemaDirector;

/// <summary>
/// テロップ
/// </summary>
[CutsceneItem("BCR CutScene Item/Caption", "CutScene_Telop")]
public class BCR_CutScene_Telop : CinemaGlobalAction
{
	[SerializeField] protected string		m_key;
	protected BCR_TPS_UITelop m_telop = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// Cached once; Trigger, End and the skip check all use this reference.
		m_telop = BCR_TPS_Manager.Instance.GetTelop();
	}

	/// <summary>
	/// カットの進捗更新
	/// </summary>
	public override void UpdateTime( float time, float deltaTime )
	{
		// The skip check runs on every timeline update while the item is active.
		this.EndTelop();
	}

	/// <summary>
	/// 終了
	/// </summary>
	private void EndTelop()
	{
		// スキップされたら次カットまで飛ばす
		if( m_telop.IsSkip() == true ) {
			BCR_CutScene_Player player = BCR_CutScene_Manager.Instance.GetPlayCutScenePlayer();
			// Jumps to 0.01 s before this item's end. For example, Firetime 2 and Duration 3 give
			// 4.99, still inside the item.
			player.m_cutScene.RunningTime = this.Firetime + this.Duration - 0.01f;

			// 終了する
			this.End();
		}
	}

	/// <summary>
	/// トリガー
	/// </summary>
	public override void Trigger()
	{
		m_telop.Open( m_key );
	}

	/// <summary>
	/// 終え
	/// </summary>
	public override void End()
	{
		m_telop.Close();
	}
}
