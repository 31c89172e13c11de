/*
 * Requests the event character ranking and parses the reply into a list of EventCharaRanking
 * entries. Done writes nothing from that list into user data; it only reports whether a reply
 * could be parsed.
 */
using System;
using System.Collections.Generic;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Main;

namespace BCR.Network.Task
{
	public class TaskEventCharaRanking : BCR_NetworkTaskBase
	{
		public TaskEventCharaRanking(CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
		}
		
		public override bool Start ()
		{
			// No request is stored, so every Start builds a new request instead of refreshing the
			// session ID on an old one.
			var param = new HttpRequestParam();
			SetConnection (HttpConnection.StartRequest (param));
			return true;
		}		
		
		public override bool Done ()
		{
			base.Done ();
			
			// Response parse
			var resp = GetResponse<HttpResponseParam> ();
			// Returns false only when parsing produced no object.
			if (null == resp) return false;
			
			if (!IsError ()) {
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.EVENT_CharaRanking));
			}
			
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<EventCharaRanking> list;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}	
	}
}
