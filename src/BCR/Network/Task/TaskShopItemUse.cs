/*
 * Uses an owned item by item_id through the SHOP_ItemUse API. On success it applies the returned
 * gold, both ticket kinds and the item list to BCR_UserData. The request is cached after the first
 * Start, and later Starts send it again after SetupSessionID.
 */
using System.Collections.Generic;

using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskShopItemUse : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int item_id;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				// This endpoint uses GetApiUrl, not the GetApiUrl_HTTPS builder used by the
				// purchase tasks.
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SHOP_ItemUse));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserTicket ticket_s;
			public UserTicket ticket_m;
			public UserGold gold;
			public List<UserItem> items;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_item_id;
		private HttpRequestParam m_req;

		public TaskShopItemUse(int item_id, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_item_id = item_id;
		}
		
		public override bool Start()
		{
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.item_id = m_item_id;
				m_req = param;
			}
			else
			{
				m_req.SetupSessionID();
			}

			SetConnection(HttpConnection.StartRequest(m_req));
			return true;
		}
		
		public override bool Done()
		{
			base.Done();
			// A null parsed response returns false, and a server error returns true with no
			// updates.
			HttpResponseParam response = GetResponse<HttpResponseParam>();
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
				BCR_UserData ud = BCR_UserData.Instance;
				// Four updates run in order: gold to the status, ticket_s through ReceiveTicketSB,
				// ticket_m through ReceiveTicketMB, then the item list.
				ud.Status().ReceiveGold(response.gold);
				ud.Character().ReceiveTicketSB(response.ticket_s);
				ud.Character().ReceiveTicketMB(response.ticket_m);
				ud.ReceiveItems(response.items);
			}
			
			return true;
		}
	}
}
