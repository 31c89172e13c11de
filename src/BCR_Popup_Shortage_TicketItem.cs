/*
 * A ticket-shortage popup for one character. It shows the character's two ticket counts and two
 * item cards: card 1 is the first item of type 4, and card 2 is the item whose type matches the
 * _itemType passed to Setup. A buy button runs this chain: confirm popup, gold check,
 * holding-limit check, shop-buy request, result popup, then a label refresh. A use button runs a
 * character-select request, then an item-use request, then opens the full-ticket window, whose
 * closing invokes the caller's callback. Setup must run first, because every handler reads the
 * fields it fills.
 */
using System;
using System.Linq;
using UnityEngine;

public class BCR_Popup_Shortage_TicketItem : MonoBehaviour
{
	[SerializeField]
	private BCR_Popup_Shortage_TicketItem.ButtonItem1 m_itembutton1;

	[SerializeField]
	private BCR_Popup_Shortage_TicketItem.ButtonItem2 m_itembutton2;

	[SerializeField]
	private BCR_Popup_WindowL m_windowL;

	[SerializeField]
	private OBMEREX_UILabel m_bodyLabel1;

	[SerializeField]
	private OBMEREX_UILabel m_sbTicketLabel;

	[SerializeField]
	private OBMEREX_UILabel m_mbTicketLabel;

	[SerializeField]
	private GameObject m_fullTicketWindowprefab;

	/// <summary>
	/// Parameter entry whose type equals Setup's _itemType. It is shown on m_itembutton2 and spent
	/// by OnButtonTicketSingleOrMulti.
	/// </summary>
	private BCR_List_Item m_item;

	/// <summary>
	/// First parameter entry of type 4. It is shown on m_itembutton1 and spent by
	/// OnButtonTicketAll.
	/// </summary>
	private BCR_List_Item m_ticketAll;

	/// <summary>
	/// Entry picked by the last buy button, either m_item or m_ticketAll. The confirm, gold check,
	/// request and result steps all read it, so it must be set before OnButtonListItem runs.
	/// </summary>
	private BCR_List_Item m_itemBuy;

	/// <summary>
	/// Invoked when the full-ticket window closes through either of its actions. Null means nothing
	/// is called.
	/// </summary>
	private Action m_onYes = null;

	/// <summary>
	/// Set by Setup to 2 or 3 for the mode text. The use-all path overwrites it with 4 before the
	/// full-ticket window opens, so later mode-specific refreshes compare against 4.
	/// </summary>
	private int m_itemType;

	private BCR_UserData_Character m_character;

	/// <summary>
	/// Records which card started a purchase. Setup resets it to NONE, and OnPopupClose uses it to
	/// choose which labels to redraw.
	/// </summary>
	private BCR_Popup_Shortage_TicketItem.BuyType m_buyType;

	public BCR_Popup_Shortage_TicketItem()
	{
	}

	/// <summary>
	/// Fills every label from message templates, replacing [VALUE1] and [VALUE2] placeholders. It
	/// caches the two item entries the handlers depend on, then sets button states.
	/// </summary>
	public void Setup(string _title, string _body1, int _itemType, BCR_UserData_Character _character, Action _onYes)
	{
		this.m_windowL.SetupTitle(_title);
		this.m_onYes = _onYes;
		this.m_itemType = _itemType;
		this.m_character = _character;
		this.m_buyType = BCR_Popup_Shortage_TicketItem.BuyType.NONE;
		string empty = string.Empty;
		// Type 2 uses the single-mode text and type 3 the multi-mode text. Any other type replaces
		// [VALUE2] with an empty string.
		if (_itemType == 2)
		{
			empty = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Single");
		}
		else if (_itemType == 3)
		{
			empty = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Multi");
		}
		this.m_bodyLabel1.text = _body1.Replace("[VALUE1]", _character.GetName()).Replace("[VALUE2]", empty);
		int mBTicketNow = this.m_character.GetMBTicketNow();
		int sBTicketNow = this.m_character.GetSBTicketNow();
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_MultiTicket");
		this.m_mbTicketLabel.text = message.Replace("[VALUE1]", mBTicketNow.ToString()).Replace("[VALUE2]", this.m_character.GetMBTicketMax().ToString());
		string str = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_SingleTicket");
		this.m_sbTicketLabel.text = str.Replace("[VALUE1]", sBTicketNow.ToString()).Replace("[VALUE2]", this.m_character.GetSBTicketMax().ToString());
		// A count of zero or below gets the warning tag prefixed to its already formatted label.
		if (mBTicketNow <= 0)
		{
			this.m_mbTicketLabel.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_mbTicketLabel.text;
		}
		if (sBTicketNow <= 0)
		{
			this.m_sbTicketLabel.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_sbTicketLabel.text;
		}
		// Picks the first type 4 entry in list order. When none exists, an error is logged.
		this.m_ticketAll = Enumerable.FirstOrDefault<BCR_List_Item>(OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItemList(), (BCR_List_Item c) => c.type == 4);
		if (this.m_ticketAll == null)
		{
			Debug.LogError("not found parameter itemType=" + 4);
		}
		this.m_itembutton1.name.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, this.m_ticketAll.key_name);
		// When the user has no record for the item, the held count is shown as 0.
		BCR_UserData_Item item = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItem(this.m_ticketAll.id);
		int num = 0;
		if (item != null)
		{
			num = item.GetNum();
		}
		string message2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_ItemNum2");
		string message3 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_M");
		int consValue = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
		// Example: holding 3 with a limit of 99 fills the template with "3" and "99".
		this.m_itembutton1.num.text = message2.Replace("[VALUE1]", num.ToString()).Replace("[VALUE2]", consValue.ToString());
		this.m_itembutton1.description.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, this.m_ticketAll.key_help);
		this.m_itembutton1.buy_price.text = message3.Replace("[PRICE]", Int32Extensions.ToStringBCR(this.m_ticketAll.gold));
		this.m_itembutton1.image.Request(this.m_ticketAll.icon_atlas, this.m_ticketAll.icon);
		// The lambda captures _itemType, so the entry matches whatever type was passed, not the
		// stored field.
		this.m_item = Enumerable.FirstOrDefault<BCR_List_Item>(OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItemList(), (BCR_List_Item c) => c.type == _itemType);
		if (this.m_item == null)
		{
			Debug.LogError("not found parameter itemType=" + _itemType);
		}
		this.m_itembutton2.name.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, this.m_item.key_name);
		item = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItem(this.m_item.id);
		num = 0;
		if (item != null)
		{
			num = item.GetNum();
		}
		message2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_ItemNum2");
		consValue = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
		this.m_itembutton2.num.text = message2.Replace("[VALUE1]", num.ToString()).Replace("[VALUE2]", consValue.ToString());
		this.m_itembutton2.description.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, this.m_item.key_help);
		this.m_itembutton2.buy_price.text = message3.Replace("[PRICE]", Int32Extensions.ToStringBCR(this.m_item.gold));
		this.m_itembutton2.image.Request(this.m_item.icon_atlas, this.m_item.icon);
		// Runs last because it prefixes warning tags onto the texts just written above.
		this.CheckTicketNum();
	}

	/// <summary>
	/// Selects the mode card for purchase. Null is passed because OnButtonListItem ignores its
	/// button argument.
	/// </summary>
	public void OnButtonOpenWindowSingleOrMulti()
	{
		this.m_itemBuy = this.m_item;
		this.m_buyType = BCR_Popup_Shortage_TicketItem.BuyType.SINGLE_OR_MULTI;
		this.OnButtonListItem(null);
	}

	/// <summary>
	/// Selects the type 4 card for purchase.
	/// </summary>
	public void OnButtonOpenWindowAlli()
	{
		this.m_itemBuy = this.m_ticketAll;
		this.m_buyType = BCR_Popup_Shortage_TicketItem.BuyType.ALL;
		this.OnButtonListItem(null);
	}

	/// <summary>
	/// Does nothing while a network request is in progress. Otherwise it opens a confirm popup with
	/// the item name and price: No closes it, and Yes continues in OnPopupClose_BuyItemYes.
	/// </summary>
	private void OnButtonListItem(BCR_UIPanelShopButton btn)
	{
		if (BCR_NetworkInterface.IsBusy())
		{
			return;
		}
		int buyPrice = this.m_itemBuy.gold;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, this.m_itemBuy.key_name);
		BCR_PopupManager.Instance.OpenWindow0010(message, buyPrice, delegate
		{
			BCR_PopupManager.Instance.Close();
		}, new Action(this.OnPopupClose_BuyItemYes), false);
	}

	/// <summary>
	/// The gold check comes first; on shortage it opens its own popup and leaves the confirm popup
	/// open. Only after that passes does the confirm close. A purchase that would push holdings
	/// past the limit then stops silently, e.g. limit 99 and holding 99 gives 100 &gt; 99.
	/// </summary>
	private void OnPopupClose_BuyItemYes()
	{
		if (!this.IsCheckBuy())
		{
			return;
		}
		BCR_PopupManager.Instance.Close();
		int num = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(this.m_itemBuy.id) + 1;
		int consValue = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
		if (num > consValue)
		{
			return;
		}
		BCR_NetworkInterface.RequestShopItemBuy(this.m_itemBuy.id, new OBMEREX.Network.Task.TaskBase.CallbackComplete(this.OnNetworkItemComplete), new OBMEREX.Network.Task.TaskBase.CallbackError(this.OnNetworkItemError));
	}

	/// <summary>
	/// Passes when gold is at least the price, so gold exactly equal to the price is enough. On
	/// shortage it pushes a popup whose second action leads to the gold shop, and returns false.
	/// </summary>
	private bool IsCheckBuy()
	{
		int gold = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
		if (this.m_itemBuy.gold > gold)
		{
			BCR_PopupManager.Instance.OpenWindow5101(delegate
			{
				BCR_PopupManager.Instance.Close();
			}, new Action(this.OpneShopGold), OBMEREX_PopupStack.Push);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Closes the shortage popup before opening the shop on its Gold tab. Closing the shop runs
	/// CloseShop.
	/// </summary>
	private void OpneShopGold()
	{
		BCR_PopupManager.Instance.Close();
		BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero, new EventDelegate.Callback(this.CloseShop), BCR_Popup_Shop.ShopTab.Gold);
	}

	private void CloseShop()
	{
		BCR_PopupManager.Instance.Close();
	}

	/// <summary>
	/// Re-enables input and shows a result popup naming the purchased item. Dismissing that popup
	/// runs OnPopupClose.
	/// </summary>
	private void OnNetworkItemComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, this.m_itemBuy.key_name);
		BCR_PopupManager.Instance.OpenWindow0011(message, new Action(this.OnPopupClose));
	}

	/// <summary>
	/// Only restores input: no popup opens and the labels keep their pre-purchase text.
	/// </summary>
	private void OnNetworkItemError(int code)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
	}

	/// <summary>
	/// Redraws the labels of the purchased card according to m_buyType and m_itemType, re-applies
	/// the button states, and closes the result popup.
	/// </summary>
	private void OnPopupClose()
	{
		if (this.m_buyType == BCR_Popup_Shortage_TicketItem.BuyType.SINGLE_OR_MULTI)
		{
			if (this.m_itemType == 2)
			{
				this.BuySingle();
			}
			else if (this.m_itemType == 3)
			{
				this.BuyMulti();
			}
		}
		else if (this.m_buyType == BCR_Popup_Shortage_TicketItem.BuyType.ALL)
		{
			this.BuyAll();
		}
		this.CheckTicketNum();
		BCR_PopupManager.Instance.Close();
	}

	/// <summary>
	/// Re-reads the held count of m_itemBuy, treating a missing record as 0. It rewrites the
	/// single-ticket label and card 2's count, prefixing the warning tag when none are held.
	/// </summary>
	private void BuySingle()
	{
		int consValue = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_SingleTicket");
		string message2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_ItemNum2");
		BCR_UserData_Item item = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItem(this.m_itemBuy.id);
		int num = 0;
		if (item != null)
		{
			num = item.GetNum();
		}
		this.m_sbTicketLabel.text = message.Replace("[VALUE1]", this.m_character.GetSBTicketNow().ToString()).Replace("[VALUE2]", this.m_character.GetSBTicketMax().ToString());
		this.m_itembutton2.num.text = message2.Replace("[VALUE1]", num.ToString()).Replace("[VALUE2]", consValue.ToString());
		if (num <= 0)
		{
			this.m_itembutton2.num.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_itembutton2.num.text;
		}
	}

	/// <summary>
	/// Same steps as BuySingle, including writing the single-ticket label.
	/// </summary>
	private void BuyMulti()
	{
		int consValue = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_SingleTicket");
		string message2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_ItemNum2");
		BCR_UserData_Item item = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItem(this.m_itemBuy.id);
		int num = 0;
		if (item != null)
		{
			num = item.GetNum();
		}
		this.m_sbTicketLabel.text = message.Replace("[VALUE1]", this.m_character.GetSBTicketNow().ToString()).Replace("[VALUE2]", this.m_character.GetSBTicketMax().ToString());
		this.m_itembutton2.num.text = message2.Replace("[VALUE1]", num.ToString()).Replace("[VALUE2]", consValue.ToString());
		if (num <= 0)
		{
			this.m_itembutton2.num.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_itembutton2.num.text;
		}
	}

	/// <summary>
	/// Only card 1's count is rewritten. The ticket labels stay as they were.
	/// </summary>
	private void BuyAll()
	{
		int consValue = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_ItemNum2");
		BCR_UserData_Item item = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItem(this.m_itemBuy.id);
		int num = 0;
		if (item != null)
		{
			num = item.GetNum();
		}
		this.m_itembutton1.num.text = message.Replace("[VALUE1]", num.ToString()).Replace("[VALUE2]", consValue.ToString());
		if (num <= 0)
		{
			this.m_itembutton1.num.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_itembutton1.num.text;
		}
	}

	/// <summary>
	/// Runs only while logged in. Popup input stays disabled until one of the callbacks restores
	/// it.
	/// </summary>
	public void OnButtonTicketSingleOrMulti()
	{
		if (OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn())
		{
			BCR_PopupManager.Instance.InputEnable(false);
			BCR_NetworkInterface.RequestCharaSelect(this.m_character.GetID(), new OBMEREX.Network.Task.TaskBase.CallbackComplete(this.OnNetwork_CharaSelectComplete), new OBMEREX.Network.Task.TaskBase.CallbackError(this.OnNetwork_CharaSelectError));
		}
	}

	private void OnNetwork_CharaSelectComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		// Reads the character list at position ID minus one, e.g. ID 3 reads element 2.
		int index = this.m_character.GetID() - 1;
		OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Receive(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList()[index], true);
		// Spends the mode item m_item. Both outcomes end in EndNetworkItemUse.
		BCR_NetworkInterface.RequestShopItemUse(this.m_item.id, new OBMEREX.Network.Task.TaskBase.CallbackComplete(this.NetworkItemUseComplete), new OBMEREX.Network.Task.TaskBase.CallbackError(this.NetworkItemUseError), true);
	}

	/// <summary>
	/// Logs the code and restores input; no item is used.
	/// </summary>
	private void OnNetwork_CharaSelectError(int code)
	{
		Debug.LogError("error : " + code);
		BCR_PopupManager.Instance.InputEnable(true);
	}

	public void OnButtonTicketAll()
	{
		if (OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn())
		{
			BCR_PopupManager.Instance.InputEnable(false);
			BCR_NetworkInterface.RequestCharaSelect(this.m_character.GetID(), new OBMEREX.Network.Task.TaskBase.CallbackComplete(this.OnNetwork_CharaSelectCompleteAll), new OBMEREX.Network.Task.TaskBase.CallbackError(this.OnNetwork_CharaSelectErrorAll));
		}
	}

	private void OnNetwork_CharaSelectCompleteAll(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		int index = this.m_character.GetID() - 1;
		OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Receive(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList()[index], true);
		// Overwritten so the full-ticket window receives type 4 instead of the mode type.
		this.m_itemType = 4;
		BCR_NetworkInterface.RequestShopItemUse(this.m_ticketAll.id, new OBMEREX.Network.Task.TaskBase.CallbackComplete(this.NetworkItemUseComplete), new OBMEREX.Network.Task.TaskBase.CallbackError(this.NetworkItemUseError), true);
	}

	private void OnNetwork_CharaSelectErrorAll(int code)
	{
		Debug.LogError("error : " + code);
		BCR_PopupManager.Instance.InputEnable(true);
	}

	/// <summary>
	/// Success and failure are handled identically.
	/// </summary>
	private void NetworkItemUseComplete(OBMEREX.Network.HttpConnection.ResponseParamBase res)
	{
		this.EndNetworkItemUse();
	}

	private void NetworkItemUseError(int _error)
	{
		this.EndNetworkItemUse();
	}

	/// <summary>
	/// Closes the top popup and restores input. It then opens the full-ticket window with the
	/// current m_itemType and character, routing both of its actions to the same close handler.
	/// </summary>
	private void EndNetworkItemUse()
	{
		BCR_PopupManager.Instance.Close();
		BCR_PopupManager.Instance.InputEnable(true);
		BCR_PopupManager.Instance.OpenWindow3015(this.m_fullTicketWindowprefab, this.m_itemType, this.m_character, new Action(this.OnCloseFullTieckt), new Action(this.OnCloseFullTieckt));
	}

	private void OnCloseFullTieckt()
	{
		if (this.m_onYes != null)
		{
			this.m_onYes();
		}
	}

	/// <summary>
	/// For each card, one or more held hides the buy object and enables the card button. Otherwise
	/// the buy object is shown, the button disabled, and the warning tag prefixed to the count.
	/// Prices above current gold also get the tag.
	/// </summary>
	private void CheckTicketNum()
	{
		if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(this.m_ticketAll.id) > 0)
		{
			this.m_itembutton1.buy.SetActive(false);
			this.m_itembutton1.buttonObj.Enable();
		}
		else
		{
			this.m_itembutton1.buy.SetActive(true);
			this.m_itembutton1.buttonObj.Disable();
			this.m_itembutton1.num.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_itembutton1.num.text;
		}
		if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(this.m_item.id) > 0)
		{
			this.m_itembutton2.buy.SetActive(false);
			this.m_itembutton2.buttonObj.Enable();
		}
		else
		{
			this.m_itembutton2.buy.SetActive(true);
			this.m_itembutton2.buttonObj.Disable();
			this.m_itembutton2.num.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_itembutton2.num.text;
		}
		int gold = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
		if (this.m_item.gold > gold)
		{
			this.m_itembutton2.buy_price.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_itembutton2.buy_price.text;
		}
		if (this.m_ticketAll.gold > gold)
		{
			this.m_itembutton1.buy_price.text = BCR_UI_DEFINE.LABEL_TAG_WARNNING + this.m_itembutton1.buy_price.text;
		}
	}

	/// <summary>
	/// Inspector-assigned widgets for card 1: count, help text, name, icon, buy object, price and
	/// button.
	/// </summary>
	[Serializable]
	private class ButtonItem1
	{
		public OBMEREX_UILabel num;

		public OBMEREX_UILabel description;

		public OBMEREX_UILabel name;

		public BCR_UIRequestImage image;

		public GameObject buy;

		public OBMEREX_UILabel buy_price;

		public BCR_UIButton buttonObj;
	}

	/// <summary>
	/// Inspector-assigned widgets for card 2, with the same layout as ButtonItem1.
	/// </summary>
	[Serializable]
	private class ButtonItem2
	{
		public OBMEREX_UILabel num;

		public OBMEREX_UILabel description;

		public OBMEREX_UILabel name;

		public BCR_UIRequestImage image;

		public GameObject buy;

		public OBMEREX_UILabel buy_price;

		public BCR_UIButton buttonObj;
	}

	/// <summary>
	/// NONE means no purchase has started since Setup.
	/// </summary>
	private enum BuyType
	{
		NONE,
		SINGLE_OR_MULTI,
		ALL
	}
}
