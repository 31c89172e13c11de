/*
 * Buys an item set by id through the SHOP_ItemSetBuy API over the HTTPS URL and, on success,
 * applies the returned gold and item list to BCR_UserData. The request is built from the stored id
 * on the first Start and cached. A repeated Start sends it again after refreshing the session ID.
 */
using System.Collections.Generic;

using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskShopItemSetBuy : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			/// <summary>
			/// Unlike TaskShopItemBuy, this request names its key id rather than item_id.
			/// </summary>
			public int id;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl_HTTPS(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SHOP_ItemSetBuy));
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

		private int m_id;
		private HttpRequestParam m_req;

		public TaskShopItemSetBuy(int _id, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_id = _id;
		}
		
		public override bool Start()
		{
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.id = m_id;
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
			// A null parsed response returns false, and a server error returns true with nothing
			// applied.
			HttpResponseParam response = GetResponse<HttpResponseParam>();
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
				BCR_UserData ud = BCR_UserData.Instance;
				ud.Status().ReceiveGold(response.gold);
				ud.ReceiveItems(response.items);
			}
			
			return true;
		}
	}
}
