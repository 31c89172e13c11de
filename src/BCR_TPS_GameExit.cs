using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_GameExit")]
/// <summary>
/// ゲーム終了通知クラス
/// </summary>
public class BCR_TPS_GameExit : MonoBehaviour
{
	/// <summary>
	/// 表示するウィンドウ
	/// </summary>
	public GameObject		m_windowContentsAsset;
	public BCR_TPS_PathNode	m_node;		//!< ゲームを終了するノード

	/// <summary>
	/// 開始関数(1回のみ実行)
	/// </summary>
	void Awake()
	{
	}
	/// <summary>
	/// 開始関数(ポーズ時には実行されません)
	/// </summary>
	void Start()
	{
		// プレイヤー到着通知リストにコールバック関数登録
		if (BCR_TPS_Manager.Instance != null)
		{
			BCR_TPS_Manager.Instance.AddPlayerArrivesNodeCallback(AskExit);
		}
	}
	/// <summary>
	/// 更新関数(ポーズ時には実行されません)
	/// </summary>
	void Update()
	{
	}
	bool AskExit(BCR_TPS_PathNode a_node)
	{
		return false;
	}
	void OnSelectYes()
	{
		BCR_TPS_Manager.Instance.ExitGame();
	}
	void OnSelectNo()
	{
	}
}
