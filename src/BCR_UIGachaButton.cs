/*
 * Drives one gacha button, from showing its cost to starting the draw. Setup stores the gacha
 * record, parses its assets JSON into GachaJson, requests the banner texture and hooks ClickGacha
 * to the run button. Each time the object is enabled, a coroutine waits for Setup and then shows
 * either a ticket count or a price tinted by whether the user can afford it. A click checks armour
 * capacity and then affordability, and opens a confirmation popup whose confirm callback,
 * RunGacha, sends the request; success loads the gacha stage scene. m_itemUse, set by that
 * coroutine, decides whether the ticket or the price is spent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using BCR.Network.Task;

public class BCR_UIGachaButton : MonoBehaviour
{
	#region field
	/// <summary>
	/// Matched against m_GachaData.type_price to choose which held amount is checked.
	/// </summary>
	private const int CASH = 0;
	private const int GOLD = 1;
	private const int TICKET = 2;

	[SerializeField]
	private GameObject m_Details;
	[SerializeField]
	private BCR_UIRequestImage m_Request;
	[SerializeField]
	private GameObject m_RunGacha;
	[SerializeField]
	private Cost m_costPrice;
	[SerializeField]
	private Cost m_costFreeTicket;

	[System.Serializable]
	private class Cost
	{
		public GameObject cost;
		public BCR_UIIcon icon;
		public OBMEREX_UILabel label;
	}

	private GachaInfo m_GachaData;
	private GachaJson m_GachaJsonData;

	private BCR_UIButton m_event;
	private bool m_setUp = false;
	/// <summary>
	/// True once SetTicket has run and false once the price branch has run; it picks item_num or
	/// price in the popup and is sent with the request.
	/// </summary>
	private bool m_itemUse = false;
	#endregion // field

	#region MonoBehaviour function
	void Start()
	{
	}

	void Update()
	{
	}
	#endregion // MonoBehaviour function

	public void Setup(GachaInfo in_gacha)
	{
		m_GachaData = in_gacha;
		// LitJson fills GachaJson fields by name from the assets string, and missing keys keep the
		// field defaults.
		m_GachaJsonData = JsonMapper.ToObject<GachaJson>(m_GachaData.assets);

		m_Request.RequestTexture(m_GachaJsonData._assets);

		m_event = m_RunGacha.GetComponent<BCR_UIButton>();
		EventDelegate.Add(m_event.onClick, ClickGacha);

		m_setUp = true;
	}

	#region event
	void OnEnable()
	{
		// Started by name on every enable, so the cost labels are refreshed each time the button
		// is shown.
		StartCoroutine("SetGachaInfo");
	}

	IEnumerator SetGachaInfo()
	{
		//初期化待ち.
		while(!m_setUp){yield return null;}
		yield return new WaitForSeconds(0.2f);

		int price = m_GachaData.price;
		// A positive price shows the ticket only while at least one item_id is held; a price of
		// zero or less always shows the ticket. For example, price 300 with 2 tickets shows the
		// ticket label with 2, and with 0 tickets it shows the price label.
		if( price > 0 )
		{
			int itemNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(m_GachaJsonData.item_id );

			if( 0 < itemNum )
			{
				SetTicket();
			}
			else if( itemNum <= 0 )
			{
				string MSG_COST = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_M");
				m_itemUse = false;
				m_costPrice.label.text = MSG_COST.Replace("[PRICE]", price.ToStringBCR());
				// Enum.Parse reads the numeric string, so the icon is the enum member with the
				// same underlying value as type_price.
				m_costPrice.icon.Setup((BCR_UIIcon.Type)System.Enum.Parse(typeof(BCR_UIIcon.Type), m_GachaData.type_price.ToString()));

				// haveNum stays 0 for any type other than CASH or GOLD, so a positive price then
				// always gets the warning colour.
				int haveNum = 0;
				if (m_GachaData.type_price == CASH)
				{
					haveNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();
				}
				else if (m_GachaData.type_price == GOLD)
				{
					haveNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
				}

				if (m_GachaData.price > haveNum)
				{
					m_costPrice.label.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
				}
				else
				{
					m_costPrice.label.color = new Color(1f, 1f, 1f, 1f);
				}
			}
		}
		else
		{
			SetTicket();
		}
	}

	void SetTicket()
	{
		m_costPrice.cost.SetActive(false);
		m_costFreeTicket.cost.SetActive(true);

		m_itemUse = true;

		int itemNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum(m_GachaJsonData.item_id);

		string MSG_TICKET = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_5003_Gacha_FreeTicket");
		// Shows how many tickets are held, not how many one draw needs.
		m_costFreeTicket.label.text = MSG_TICKET.Replace("[VALUE]", itemNum.ToString());
	}

	void ClickGacha()
	{
		// At full armour capacity the draw never starts: popup 1022 opens when no extensions are
		// left (limit <= used), otherwise 1020.
		if(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().IsCapacityLimit())
		{
			var in_armourdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour();
			if (in_armourdata.GetCapacityExtendLimit() <= in_armourdata.GetCapacityExtendNum())
			{
				BCR_PopupManager.Instance.OpenWindow1022(delegate
				{
					BCR_PopupManager.Instance.Close();
				});
			}
			else
			{
			BCR_PopupManager.Instance.OpenWindow1020(null);
		}
		}
		else if(IsRunGacha())
		{
			int price = 0;
			string itemName = string.Empty;
			// With a ticket, the popup shows item_num and the item's name from the Skill sheet;
			// otherwise it shows the price with an empty name.
			if (m_itemUse)
			{
				price = m_GachaJsonData.item_num;
				
				BCR_List_Item itemInfo = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(m_GachaJsonData.item_id );
				itemName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Skill, itemInfo.key_name);
			}
			else
			{
				price = m_GachaData.price;
			}
			// Cancel only closes the popup; confirm calls RunGacha.
			BCR_PopupManager.Instance.OpenWindow5004(m_GachaData.type_price, price, itemName, delegate
			{
				BCR_PopupManager.Instance.Close();
			}, this.RunGacha);
		}
	}

	/// <summary>
	/// Opens the matching shortage popup before returning false. For GOLD the check is skipped
	/// while m_itemUse is true, but CASH is checked either way; TICKET compares the required
	/// item_num with the held count, and any other type passes.
	/// </summary>
	bool IsRunGacha()
	{
		//保有数を確認.
		if (m_GachaData.type_price == CASH)
		{
			int cash = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();
			if (m_GachaData.price > cash)
			{
				BCR_PopupManager.Instance.OpenWindow5102(this.PopupClose);
				return false;
			}
		}
		else if (m_GachaData.type_price == GOLD)
		{
			int gold = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
			if (m_itemUse == false && m_GachaData.price > gold)
			{
				BCR_PopupManager.Instance.OpenWindow5101(this.PopupClose, this.OpneShopGold, OBMEREX_PopupStack.Push);
				return false;
			}
		}
		else if (m_GachaData.type_price == TICKET)
		{
			int Item_Num = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( m_GachaJsonData.item_id );
			
			if( m_GachaJsonData.item_num > Item_Num )
			{
				BCR_PopupManager.Instance.OpenWindow5105(this.PopupClose);
				return false;
			}
		}

		return true;
	}

	void RunGacha()
	{
		// Input stays disabled from here until the scene changes; OnNetworkError turns it back on.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		// Builds a separate list of the current armours to hand to the gacha data.
		List<BCR_UserData_Armour> armourList = new List<BCR_UserData_Armour>();
		for(int i=0; i<OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours().Count; ++i)
		{	
			armourList.Add( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours()[i] );
		}

		// Resets the gacha data before the owned armours are stored into it.
		BCF_OutGame_Database.Instance.InitializeGacha();
		BCF_OutGame_Database.Instance.GetGacha().SetHaveArmours(armourList);
		BCR_NetworkInterface.RequestGachaExe(m_GachaData.id, m_itemUse, NetworkRequestUserGachaExeComplete, OnNetworkError);
		// Closes the confirmation popup right after sending, without waiting for the reply.
		BCR_PopupManager.Instance.CloseAll();
	}

	void NetworkRequestUserGachaExeComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		TaskGachaExe.HttpResponseParam resParam = (TaskGachaExe.HttpResponseParam)_res;
		// Stores the lottery result together with the price type before the gacha stage scene is
		// loaded.
		BCF_OutGame_Database.Instance.GetGacha().SetGachaData(resParam.lottery_result, m_GachaData.type_price, false );
		BCF_OutGame_StatusBar.SetDepth(-1);
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.GACHA_STAGE, BCR_SceneManager.SCENE_ANIM_TYPE.FADE , BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
	}


	/// <summary>
	/// Only these three server codes get a popup; any other code only re-enables input here.
	/// </summary>
	void OnNetworkError(int code)
	{
		// Input comes back before any popup opens, so the popup can be used.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		switch (code)
		{
			case 401010:	//ガチャコイン不足.
				BCR_PopupManager.Instance.OpenWindow5102(this.PopupClose);
				break;

			case 801010:	//ゴールド不足.
				BCR_PopupManager.Instance.OpenWindow5101(this.PopupClose, this.OpneShopGold, OBMEREX_PopupStack.Push);
				break;

			case 100110:	//ガチャチケット不足.
				BCR_PopupManager.Instance.OpenWindow5105(this.PopupClose);
				break;
		}
	}
	#endregion // event

	void PopupClose()
	{
		BCR_PopupManager.Instance.Close();
	}

	/// <summary>
	/// Closes the shortage popup, then opens the shop on its Gold tab with CloseShop as the close
	/// callback.
	/// </summary>
	void OpneShopGold()
	{
		BCR_PopupManager.Instance.Close();
		BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero, this.CloseShop, BCR_Popup_Shop.ShopTab.Gold);
	}

	/// <summary>
	/// Repeats the affordability tint from SetGachaInfo after the shop, since the held amount may
	/// have changed, then closes the shop.
	/// </summary>
	void CloseShop()
	{
		int haveNum = 0;
		if (m_GachaData.type_price == CASH)
		{
			haveNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash();
		}
		else if (m_GachaData.type_price == GOLD)
		{
			haveNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
		}

		if( m_GachaData.price > haveNum )
		{
			m_costPrice.label.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
		}
		else
		{
			m_costPrice.label.color = new Color(1f, 1f, 1f, 1f);
		}
		BCR_PopupManager.Instance.Close();
	}

	public void OpenWeb()
	{
		// The url field is a message key, and the address is read from the UI sheet.
		string url = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
															BCR_ParamMessageManager.Sheet.UI ,
															m_GachaJsonData.url );

		BCR_PopupManager.Instance.OpenWindow5007( url , null );
	}

	/// <summary>
	/// Mirrors the keys of the gacha assets JSON; _assets is the texture request and item_id with
	/// item_num describe the ticket cost.
	/// </summary>
	private class GachaJson
	{
		public string _assets = "";
		public int item_id = 0;
		public int item_num = 0;
		public int group_id = 0;
		public string url = "";
	}
}
