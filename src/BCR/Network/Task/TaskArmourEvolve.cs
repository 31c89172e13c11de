/*
 * Sends an armour evolve request for one armour dbid plus material IDs. On success it stores the
 * returned armour list and cash in the user data singleton. Start opens the connection, and Done
 * reads the reply once it is available. Unlike the combine call, this reply carries no titles.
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
	public class TaskArmourEvolve : BCR_NetworkTaskBase
	{
		private int m_dbid;
		/// <summary>
		/// Holds the caller's list itself, not a copy, so it is read at the first Start.
		/// </summary>
		private List<int> m_materials;
		
		private HttpRequestParam m_req;
		
		public TaskArmourEvolve(int _dbid,
								List<int> _materials,
								 CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_dbid = _dbid;
			m_materials = _materials;
		}

		public override bool Start ()
		{
			// A retry reuses the stored request and only refreshes its session ID, so the original
			// dbid and materials are sent again.
			if (null == m_req) {
				var param = new HttpRequestParam();
				param.dbid = m_dbid;
				param.materials = m_materials;
				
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
			// A missing response gives false; a server error still gives true but skips the user
			// data updates.
			if (null == resp) return false;
			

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
			public int dbid;
			public List<int> materials;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_ArmourEvolve));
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
