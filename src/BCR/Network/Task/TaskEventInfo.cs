/*
 * Fetches event information. From the reply, only the server's current time is written into user
 * data, when no error is reported. The event_detail list is parsed but not stored by this class.
 */
using System;
using System.Collections.Generic;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Main;

namespace BCR.Network.Task
{
	public class TaskEventInfo : BCR_NetworkTaskBase
	{
		public TaskEventInfo(CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
		}
		
		public override bool Start ()
		{
			// A new request is built on every Start, so there is no SetupSessionID path.
			var param = new HttpRequestParam();
			SetConnection (HttpConnection.StartRequest (param));
			
			return true;
		}

		public override bool Done ()
		{
			base.Done ();
			
			// Response parse
			var resp = GetResponse<HttpResponseParam> ();
			if (null == resp) return false;
			
			if (!IsError ()) {
				
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				// Only current_time is applied; event_detail is left in the parsed response.
				user.Time().Receive(resp.current_time);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.EVENT_Info));
			}
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<EventDetail> event_detail;
			public int current_time;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}
	}
}
