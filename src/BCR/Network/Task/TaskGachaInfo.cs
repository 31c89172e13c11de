/*
 * Fetches the list of available gachas into the parsed reply. Done stores none of it in user data;
 * it reports only whether a reply could be parsed. The request carries only the base class fields.
 */
using System;
using System.Collections.Generic;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Main;

namespace BCR.Network.Task
{
	public class TaskGachaInfo : BCR_NetworkTaskBase
	{
		private HttpRequestParam m_req;
		
		public TaskGachaInfo(CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
		}
		
		public override bool Start ()
		{
			// The request is created once. Later Starts refresh its session ID and send it again.
			if (null == m_req) {
				var param = new HttpRequestParam();
				
				m_req = param;
			} else {
				m_req.SetupSessionID ();
			}
			
			SetConnection (HttpConnection.StartRequest (m_req));
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			// Response parse
			var resp = GetResponse<HttpResponseParam> ();
			// A null response gives false; any parsed reply gives true.
			if (null == resp)
				return false;
			
			if (!IsError ()) {
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_GachaInfo));
			}
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<GachaInfo> gacha;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}
	}
}
