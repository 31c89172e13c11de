/*
 * Sends an armour combine request for one armour dbid and a list of material IDs. On success it
 * copies the server's armour list, cash and titles into the BCR_UserData singleton. The
 * constructor only stores the arguments and callbacks. Start builds or reuses the request and
 * opens the connection, and Done parses the reply.
 */
using System;
using System.Collections.Generic;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Network.Task;
using BCR.Main;
using BCR.MisakaNetworkRequest;
using UnityEngine;

namespace BCR.Network.Task
{
	public class TaskArmourCombine : BCR_NetworkTaskBase
	{
		private int m_dbid;
		/// <summary>
		/// Stored by reference, so changes the caller makes to this list before the first Start
		/// appear in the request.
		/// </summary>
		private List<int> m_materials;
		
		private HttpRequestParam m_req;
		
		public TaskArmourCombine(int _dbid,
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
			// The first Start builds the request. A later Start resends the same object after
			// SetupSessionID, so dbid and materials keep their first values.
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
			// Returns false only when no response object could be read. Otherwise it returns true,
			// even when IsError is set and nothing was applied.
			if (null == resp) return false;
			

			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				user.Receive(resp.armours);
				user.Status().ReceiveCash(resp.cash);
				user.ReceiveTitles(resp.titles);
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
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_ArmourCombine));
			}
		}
		
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<UserArmour> armours;
			public int cash;
			public List<int> titles;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}	
	}
}
