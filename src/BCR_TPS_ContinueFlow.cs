/*
 * Runs the dialog loop after a game over, which ends in either a continue or a retire. Choices
 * route through popup callbacks to using the continue item, buying it with gold, opening the gold
 * shop, or confirming retirement. Every decline, failure or shop close loops back to
 * CheckContinue. m_result and m_playing are written only at the two endings, and callers poll
 * IsEnd and the two Is...Selected methods. LoadAsset should run earlier, because the icon atlas
 * stays null until its load callback runs.
 */
using UnityEngine;
using OBMEREX;
using OBMEREX.Network;

/// <summary>
/// ゲームオーバー後の、コンティニュー演出用クラス
/// </summary>
public class BCR_TPS_ContinueFlow : MonoBehaviour
{
	private const int ContinueItemId = 200;
	[SerializeField]
	private BCR_TPS_UI m_ui;
	[SerializeField]
	private GameObject m_continueCheckWindowPrefab;
	private UIAtlas m_continueItemIconAtlas;
	private bool m_playing;	// コンティニュー演出をしている
	private Result m_result;
	private enum Result
	{
		None		= 0,
		Continue,
		Retire,
	}
	/// <summary>
	/// コンテンツ読み込み
	/// </summary>
	public void LoadAsset()
	{
		// コンティニューアイテムアイコン
		BCR_List_Item item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(ContinueItemId);
		OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadAsset(item.icon_atlas, typeof(UIAtlas), OnContinueItemIconAtlasLoaded);
	}
	private void OnContinueItemIconAtlasLoaded(OBMEREX_AssetRequest a_request)
	{
		m_continueItemIconAtlas = a_request.GetAsset() as UIAtlas;
		a_request.UnloadRequest();
	}
	/// <summary>
	/// 開始
	/// </summary>
	/// <param name="a_playerDead">プレイヤーがリタイア死したか</param>
	public void Play(int a_characterId, bool a_playerDead)
	{
		this.enabled = true;
		m_result = Result.None;
		m_playing = true;
		m_ui.OpenUserStatus();

		CheckContinue();

		if(a_playerDead)
		{
			BCR_TPS_Audio.Instance.PlayContinueStart(a_characterId);
		}
	}
	/// <summary>
	/// 演出終了しているかどうか
	/// </summary>
	/// <returns>演出が終了しているならtrueを返す</returns>
	public bool IsEnd()
	{
		return m_playing == false;
	}
	public bool IsContinueSelected()
	{
		return m_result == Result.Continue;
	}
	public bool IsRetireSelected()
	{
		return m_result == Result.Retire;
	}
	private void CheckContinue()
	{
		// アイテムを所持しているかを調べる
		BCR_UserData userData = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
		// The count is read again on every pass through the loop, so the branch always follows the
		// current owned count.
		int itemNum = userData.GetItemNum(ContinueItemId);
		if (itemNum > 0)
		{
			CheckContinue_Item();
		}
		else
		{
			CheckContinue_NonItem();
		}
	}
	private void CheckContinue_NonItem()
	{
		// Both branches open the same window; only the agree callback differs (buy versus use).
		BCR_TPS_PopupWindow.OpenContinueCheckWindow(m_continueCheckWindowPrefab, ContinueItemId, m_continueItemIconAtlas, CheckContinue_NonItem_Agree, CheckContinue_NonItem_Disagree);
	}
	private void CheckContinue_NonItem_Agree()
	{
		PurchaseItem();
	}
	private void CheckContinue_NonItem_Disagree()
	{
		CheckRetire();
	}
	private void CheckContinue_Item()
	{
		BCR_TPS_PopupWindow.OpenContinueCheckWindow(m_continueCheckWindowPrefab, ContinueItemId, m_continueItemIconAtlas, CheckContinue_Item_Agree, CheckContinue_Item_Disagree);
	}
	private void CheckContinue_Item_Agree()
	{
		Continue();
	}
	private void CheckContinue_Item_Disagree()
	{
		CheckRetire();
	}
	private void Continue()
	{
		// The window closes before the request. The result is set only after both the save request
		// and the item-use request succeed.
		BCR_TPS_PopupWindow.Close();
		// アイテム使用処理
		if (BCR_TPS_Manager.IsNetworkEnable())
		{
			// #PGMT-105 fixed:unity4.3.3.p1にて「["リタイア時]座魔幻惑崩しで何度もコンティニュー出来てしまう」
			//	サーバの整合性通信を追加。-----↓
			// Step.1 座魔進捗データのセーブ
			BCR_NetworkInterface.RequestSBContinue(Continue_Complete, null);
		}
	}
	private void Continue_Complete(OBMEREX.Network.HttpConnection.ResponseParamBase a_response)
	{
		// Step.2 アイテム使用処理
		BCR_NetworkInterface.RequestShopItemUse(ContinueItemId, ItemUse_Complete, ItemUse_Failed, true);		// "正常版"のコンティニューフラグを立てておく
	}
	private void ItemUse_Complete(OBMEREX.Network.HttpConnection.ResponseParamBase a_response)
	{
		// 所持しているコンテニューアイテム数の更新
		BCR_TPS_UI ui = BCR_TPS_Manager.Instance.GetUI();
		ui.UpdateItemCount();

		// One of the two places that end the flow. Update then waits for popups to close.
		m_result = Result.Continue;
		m_playing = false;
	}
	private void ItemUse_Failed(int a_errorCode)
	{
		// A failed use asks again instead of ending the flow.
		CheckContinue();
	}
	private void PurchaseItem()
	{
		BCR_List_Item item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(ContinueItemId);
		BCR_UserData_Status status = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status();

		// Example: with 50 gold and a price of 30, the purchase request is sent. With 20 gold, the
		// gold tab of the shop opens instead.
		if (status.GetGold() >= item.gold)
		{
			_PurchaseItem();
		}
		else
		{
			ChageGold();
		}
	}
	private void _PurchaseItem()
	{
		BCR_TPS_PopupWindow.Close();
		if (BCR_TPS_Manager.IsNetworkEnable())
		{
			BCR_NetworkInterface.RequestShopItemBuy(ContinueItemId, _PurchaseItem_Complete, _PurchaseItem_Faild);
		}
	}
	private void _PurchaseItem_Complete(OBMEREX.Network.HttpConnection.ResponseParamBase a_response)
	{
		// 所持しているコンテニューアイテム数の更新
		BCR_TPS_UI ui = BCR_TPS_Manager.Instance.GetUI();
		ui.UpdateItemCount();

		BCR_TPS_Audio.Instance.Play("sys_money");		// ＳＥ再生

		// After a purchase, the loop starts over from the owned-count check rather than using the
		// item directly.
		CheckContinue();
	}
	private void _PurchaseItem_Faild(int a_errorCode)
	{
		CheckContinue();
	}
	private void ChageGold()
	{
		BCR_TPS_PopupWindow.Close();
		// Closing the shop returns to CheckContinue whether or not gold was bought.
		BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero, ChageGold_Close, BCR_Popup_Shop.ShopTab.Gold);
	}
	private void ChageGold_Close()
	{
		CheckContinue();
	}
	private void CheckRetire()
	{
		BCR_TPS_PopupWindow.OpenRetireCheckWindow(CheckRetire_Agree, CheckRetire_Disagree);
	}
	private void CheckRetire_Agree()
	{
		BCR_TPS_PopupWindow.Close();
		m_result = Result.Retire;
		m_playing = false;
	}
	private void CheckRetire_Disagree()
	{
		// Declining retirement goes back to the continue question, so the loop exits only through
		// continue or retire.
		CheckContinue();
	}
	void Awake()
	{
		this.enabled = false;
	}
	void Update()
	{
		if (m_playing == false)
		{
			// Waits for every popup to close before hiding the status UI and disabling itself,
			// which also stops this polling.
			if (BCR_PopupManager.Instance.IsClose())
			{
				m_ui.CloseUserStatus();
				this.enabled = false;
			}
		}
	}
}
