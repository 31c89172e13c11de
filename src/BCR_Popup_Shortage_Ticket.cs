/*
 * Popup shown when a character lacks a ticket; type 2 picks the single labels, counts, icon and
 * recovery request, and type 3 the multi ones. Setup must run first: it fills the labels, wires
 * button slot 2 to OnButtonYes and stores the item whose gold price is checked. OnButtonYes either
 * sends the player to the gold shop through window 5101 or sends a recovery request with popup
 * input disabled. On success, window 3015 opens with the full-ticket prefab. The closing paths end
 * in EndNetworkItemUse, which restores input and runs the Yes callback.
 */
using UnityEngine;
using System.Linq;

public class BCR_Popup_Shortage_Ticket : MonoBehaviour
{
	[SerializeField]
	private BCR_Popup_WindowS m_windowS;
	[SerializeField]
	private OBMEREX_UILabel m_bodyLabel1;
	[SerializeField]
	private OBMEREX_UILabel m_bodyLabel2;
	[SerializeField]
	private BCR_UIIcon m_icon;
	[SerializeField]
	private OBMEREX_UILabel m_itemNumLabel;

	[SerializeField]
	private GameObject m_fullTicketPrefab;

	private BCR_UserData_Character m_character;
	private int m_ticketType;
	private BCR_List_Item m_item;

	/// <summary>
	/// Run by EndNetworkItemUse after a recovery attempt ends or the gold shop closes; it may be
	/// null.
	/// </summary>
	private System.Action m_onYes;
	
	/// <summary>
	/// Resets the Yes button each time the popup is disabled, so the next opening starts from its
	/// first state.
	/// </summary>
	void OnDisable ()
	{
		var btn = m_windowS.GetButton<BCR_UIWindowGoButton>(2);
		btn.GetButton().ResetToBegginningImmidiate();
	}
	
	public void Setup( string _title, string _body1, int _ticketType, BCR_UserData_Character _character, System.Action _onYes )
	{
		m_windowS.SetupTitle(_title);
		m_onYes = _onYes;

		m_ticketType = _ticketType;
		m_character = _character;

		var btn = m_windowS.GetButton<BCR_UIWindowGoButton>(2);
		btn.GetButton().onClickBCR = this.OnButtonYes;
		btn.SetupText(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Yes" ));

		var tickets = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetShop();
		// The gold label comes from the shop entry whose id equals the ticket type; it is skipped
		// when the shop list is null or empty.
		if (!tickets.IsNullOrEmpty())
		{
			var ticket = tickets.Find( (c)=>{ return c.id == _ticketType; } );
			btn.SetupIconLabel( ticket.gold.ToStringBCR(), BCR_UIIcon.Type.Gold );
		}

		//メッセージの作成
		string type = string.Empty;
		// For any other ticket type, type stays empty, so [VALUE2] and the second body label
		// become empty.
		if ( _ticketType == 2 )
		{
			type = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Single" );
		}
		else if ( _ticketType == 3 )
		{
			type = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Multi" );
		}
		m_bodyLabel1.text = _body1.Replace( "[VALUE1]", _character.GetName() ).Replace( "[VALUE2]", type );
		
		//所持数メッセージの作成
		m_bodyLabel2.text = type;
		
		//ここでアイテムの値段を取得しておく
		var itemlist = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItemList();
		// Takes the first item of the ticket's type; OnButtonYes compares its gold with the
		// player's gold.
		m_item = itemlist.FirstOrDefault(c=>c.type == _ticketType);

		if ( m_item == null )
		{
			Debug.LogError("not found parameter itemType=" + _ticketType );
		}
		
		//アイコン切替
		//数の表示
		int num1 = 0;
		int num2 = 0;
		string message = string.Empty;
		if ( _ticketType == 2 )
		{
			num1 = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetSBTicketNow();
			num2 = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetSBTicketMax();
			message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_SingleTicket");
			m_icon.Setup(BCR_UIIcon.Type.TicketS);
		}
		else if ( _ticketType == 3 )
		{
			num1 = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetMBTicketNow();
			num2 = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetMBTicketMax();
			message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_MultiTicket");
			m_icon.Setup(BCR_UIIcon.Type.TicketM);
		}
		
		// With 3 tickets now and a max of 5, [VALUE1] becomes 3 and [VALUE2] becomes 5.
		m_itemNumLabel.text = message.Replace( "[VALUE1]", num1.ToString() ).Replace( "[VALUE2]", num2.ToString() );
	}

	private void OnButtonYes( BCR_UIButton _btn )
	{
		//所持ゴールドがたりないかを確認
		//足りない場合は用意してあげる
		if ( m_item.gold > OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold() )
		{
			BCR_PopupManager.Instance.Close();
			
			//足りなければゴールドショップまで誘導
			BCR_PopupManager.Instance.OpenWindow5101( ()=>
			                                         {
				BCR_PopupManager.Instance.Close();
			}, ()=>
			                                         {
				BCR_PopupManager.Instance.Close();
				// The shop opens on the gold tab, and closing it also ends through
				// EndNetworkItemUse.
				BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero, EndNetworkItemUse, BCR_Popup_Shop.ShopTab.Gold);
			}, OBMEREX_PopupStack.ClosePush );
		}
		else
		{
			//ネットワーク
			if ( m_ticketType == 2 )
			{
				//sbチケット
				BCR_NetworkInterface.RequestSBTicketRecovery( NetworkTicketComplete, NetworkItemUseError );
			}
			else if ( m_ticketType == 3 )
			{
				//mbチケット
				BCR_NetworkInterface.RequestMBTicketRecovery( NetworkTicketComplete, NetworkItemUseError );
			}
			
			// Popup input stays off until EndNetworkItemUse runs from a network callback.
			BCR_PopupManager.Instance.InputEnable(false);
		}
	}
	//使用したら
	private void NetworkTicketComplete( OBMEREX.Network.HttpConnection.ResponseParamBase res )
	{
		BCR_PopupManager.Instance.Close();
		// Both close callbacks of window 3015 use OnCloseFullTicket, which closes it and restores
		// input.
		BCR_PopupManager.Instance.OpenWindow3015( m_fullTicketPrefab, m_ticketType, m_character, OnCloseFullTicket, OnCloseFullTicket );
	}

	private void NetworkItemUseError( int _error )
	{
		// On an error no popup opens; input is restored and the Yes callback still runs.
		EndNetworkItemUse();
	}
	private void OnCloseFullTicket()
	{
		BCR_PopupManager.Instance.Close();
		EndNetworkItemUse();
	}

	private void EndNetworkItemUse()
	{
		BCR_PopupManager.Instance.InputEnable(true);
		
		if(m_onYes != null ) {
			m_onYes();
		}
	}
}
