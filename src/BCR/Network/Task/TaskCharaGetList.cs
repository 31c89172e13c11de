/*
 * Fetches the user's full character list and hands it to the character store in one call. The
 * request carries only the base class fields, since the constructor takes nothing but callbacks.
 * Start sends the request, and Done applies the list when the server reports no error.
 */
using System;
using System.Collections.Generic;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Main;

namespace BCR.Network.Task
{
	public class TaskCharaGetList : BCR_NetworkTaskBase
	{
		private HttpRequestParam m_req;
		
		public TaskCharaGetList( CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
		}
		
		public override bool Start ()
		{
			// The request is created on the first Start only. Any later Start refreshes the
			// session ID on that same object and sends it again.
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
			// Returns false when nothing could be parsed. A server error returns true without
			// touching user data.
			if (null == resp) return false;
			
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				// The whole list goes to ReceiveList at once, not one character at a time.
				user.Character().ReceiveList(resp.characters);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_GetList));
			}
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<UserCharacter> characters;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}
	}
}
