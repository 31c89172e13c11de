/*
 * Buys one item by item_id through the SHOP_ItemBuy API over the HTTPS URL and, on success,
 * applies the returned gold and item list to BCR_UserData. The request is built on the first Start
 * and cached. Later Starts send the same item_id again after SetupSessionID refreshes the session.
 */
using System.Collections.Generic;

using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskShopItemBuy : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int item_id;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl_HTTPS(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SHOP_ItemBuy));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserGold gold;
			public List<UserItem> items;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_item_id;
		private HttpRequestParam m_req;

		public TaskShopItemBuy(int item_id, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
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
			// A null parsed response returns false, and a server error still returns true.
			HttpResponseParam response = GetResponse<HttpResponseParam>();
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
				BCR_UserData ud = BCR_UserData.Instance;
				// Gold goes into the status and the item list goes to the user data directly; both
				// updates are skipped when IsError reports a failure.
				ud.Status().ReceiveGold(response.gold);
				ud.ReceiveItems(response.items);
			}
			
			return true;
		}
	}
}
