/*
 * Asks the server to run recovery for one character ID. The reply carries only a gold value, which
 * is passed to the status object when no error is reported. Start sends the request, and Done
 * applies the result.
 */
using System;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Main;

namespace BCR.Network.Task
{
	public class TaskCharaRecovery : BCR_NetworkTaskBase
	{
		private int m_cid;
		
		private HttpRequestParam m_req;
		
		public TaskCharaRecovery( int cid,
									CallbackComplete cmp_func,
									CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_cid = cid;
		}
		
		public override bool Start ()
		{
			// A retry sends the same request object with a refreshed session ID, so the character
			// ID cannot change between attempts.
			if (null == m_req) {
				var param = new HttpRequestParam();
				param.cid = m_cid;
				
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
			// A null response gives false. Any parsed response gives true, whether or not IsError
			// is set.
			if (null == resp)
				return false;
			
			
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				user.Status().ReceiveGold(resp.gold);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int cid;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_Recovery));
			}
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserGold gold;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}
	}
}
