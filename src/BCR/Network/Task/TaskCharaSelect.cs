/*
 * Tells the server which character is selected and, on success, records that choice locally. The
 * reply has no data fields of its own, so the local update uses the ID given to the constructor.
 */
using System;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Main;

namespace BCR.Network.Task
{
	public class TaskCharaSelect : BCR_NetworkTaskBase
	{
		private int m_cid;
		
		private HttpRequestParam m_req;
		
		public TaskCharaSelect(int _cid,
							CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_cid = _cid;
		}
				
		public override bool Start ()
		{
			// The request is built once. A retry only refreshes its session ID before it is
			// resent.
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
			if (null == resp) return false;
			
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				// The reply has no character field, so m_cid from the constructor is what gets
				// stored. It is applied only when IsError is false.
				user.Character().ReceiveSelect(m_cid);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int cid;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_Select));
			}
		}
		
		/// <summary>
		/// Declares no fields; Done only needs the base class error state.
		/// </summary>
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}
	}
}
