/*
 * Requests serial-code information for an id from the OTHER_SerialcodeInfo API and parses a list
 * of SerialcodeInfo entries. The request is built once and cached in m_req. When Start runs again,
 * the same request is sent again after SetupSessionID refreshes its session. Done leaves
 * BCR_UserData unchanged.
 */
using System.Collections.Generic;

using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskOtherSerialcodeInfo : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int id;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.OTHER_SerialcodeInfo));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<SerialcodeInfo> serialcode_info;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_id;
		/// <summary>
		/// This field is null until the first Start; after that it holds the request, so repeat
		/// sends carry the same id.
		/// </summary>
		private HttpRequestParam m_req;

		public TaskOtherSerialcodeInfo(int _id, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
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
			HttpResponseParam response = GetResponse<HttpResponseParam>();
			// A null parsed response returns false, and a server error returns true with nothing
			// applied.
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
