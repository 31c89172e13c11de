/*
 * Asks the server to recover the player's multi-battle tickets and, on success, copies the
 * returned gold and multi-battle ticket values into BCR_UserData. The constructor only registers
 * the two callbacks. Start sends a request with no fields of its own to the MB_RecoveryTicket API,
 * and Done parses the reply and applies it.
 */
using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskMultiBattleTicketRecovery : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.MB_RecoveryTicket));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserGold gold;
			public UserTicket ticket_m;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		public TaskMultiBattleTicketRecovery(TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);
		}
		
		public override bool Start()
		{
			// A new request object is built on every Start, so nothing from an earlier send is
			// carried over.
			HttpRequestParam param = new HttpRequestParam();
			SetConnection(HttpConnection.StartRequest(param));
			return true;
		}
		
		public override bool Done()
		{
			// base.Done runs before the response is read. A null parsed response makes Done return
			// false, while a server error still returns true and leaves user data untouched.
			base.Done();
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
				ud.Character().ReceiveTicketMB(response.ticket_m);
			}
			
			return true;
		}
	}
}
