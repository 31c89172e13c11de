/*
 * Sends a cash request for a cid and a cash_id to the SHOP_Cash API using the HTTPS URL builder.
 * On success it writes the returned gold and cash into the player's status. The request is built
 * from the constructor's values on the first Start and cached, and later Starts send it again
 * after SetupSessionID.
 */
using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskShopCash : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int cid;
			public int cash_id;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl_HTTPS(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SHOP_Cash));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public int cash;
			public UserGold gold;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_cid;
		private int m_cash_id;
		private HttpRequestParam m_req;

		public TaskShopCash(int cid, int cash_id, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_cid = cid;
			m_cash_id = cash_id;
		}
		
		public override bool Start()
		{
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.cid = m_cid;
				param.cash_id = m_cash_id;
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
			HttpResponseParam response = GetResponse<HttpResponseParam>();
			// A null parsed response returns false, and a server error returns true with neither
			// value applied.
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
				BCR_UserData ud = BCR_UserData.Instance;
				// Gold is applied before cash, and both come from the same response.
				ud.Status().ReceiveGold(response.gold);
				ud.Status().ReceiveCash(response.cash);
			}
			
			return true;
		}
	}
}
