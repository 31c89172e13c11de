/*
 * Submits a serial code together with an id to the OTHER_SerialcodeRegist API. The constructor
 * keeps the id and code, and the first Start copies them into a cached request. Any later Start
 * sends that same request again after SetupSessionID refreshes it. The response type declares no
 * fields of its own, and Done changes no user data.
 */
using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskOtherSerialcodeRegist : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int id;
			public string code;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.OTHER_SerialcodeRegist));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_id;
		private string m_code;
		private HttpRequestParam m_req;

		public TaskOtherSerialcodeRegist(int _id, string _code, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_id = _id;
			m_code = _code;
		}
		
		public override bool Start()
		{
			// Because the request is built only while m_req is null, a repeat send keeps the
			// original id and code.
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.id = m_id;
				param.code = m_code;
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
			// A null parsed response returns false, and a server error still returns true.
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
			}
			
			return true;
		}
	}
}
