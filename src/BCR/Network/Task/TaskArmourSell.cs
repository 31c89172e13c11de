/*
 * Sells a list of armours by ID. When the server reports no error, it replaces the user's armour
 * data with the returned list and passes the returned cash to the status object. The constructor
 * stores the IDs and callbacks, Start sends them, and Done applies the reply.
 */
using System;
using System.Collections.Generic;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Network.Task;
using BCR.Main;
using BCR.MisakaNetworkRequest;

namespace BCR.Network.Task
{
	public class TaskArmourSell : BCR_NetworkTaskBase
	{
		/// <summary>
		/// Shared with the caller by reference until the first Start copies the reference into the
		/// request.
		/// </summary>
		private List<int> m_armours;
		
		private HttpRequestParam m_req;
		
		public TaskArmourSell(List<int> _armours,
							 CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_armours = _armours;
		}

		public override bool Start ()
		{
			// The request is built once. A repeated Start resends it with a refreshed session ID
			// instead of rebuilding it from the fields.
			if (null == m_req) {
				var param = new HttpRequestParam();
				param.armours = m_armours;
				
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

			var resp = GetResponse<HttpResponseParam> ();
			if (null == resp) return false;
			

			// Both values come from the reply, not from local arithmetic, so the client takes
			// whatever armour list and cash the server sends back.
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				user.Receive(resp.armours);
				user.Status().ReceiveCash(resp.cash);
			}
			
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public List<int> armours;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_ArmourSell));
			}
		}
		
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<UserArmour> armours;
			public int cash;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}	
	}
}
