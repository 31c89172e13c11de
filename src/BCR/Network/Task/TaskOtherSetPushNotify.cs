/*
 * Sends the player's push-notification setting to the OTHER_PushSet API as the int push_off. On
 * success, the same value is recorded in BCR_UserData through ReceiveOptionPushOff. The request is
 * built once and cached, and a repeated Start sends it again after refreshing its session ID.
 */
using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskOtherSetPushNotify : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int push_off;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.OTHER_PushSet));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_push_off;
		private HttpRequestParam m_req;

		public TaskOtherSetPushNotify(int _push_off, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_push_off = _push_off;
		}
		
		public override bool Start()
		{
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.push_off = m_push_off;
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
			// A null parsed response returns false before any local setting is touched.
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
				BCR_UserData ud = BCR_UserData.Instance;
				// The stored value is the one this task sent, kept in m_push_off, because the
				// response has no fields. On a server error the local option stays as it was.
				ud.ReceiveOptionPushOff(m_push_off);
			}
			
			return true;
		}
	}
}
