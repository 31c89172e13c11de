/*
 * Sets which armours one character has equipped. The character ID and armour ID list go out in the
 * request. On success the reply's armour list and updated character record are written into user
 * data. Start sends the request or resends it, and Done applies the reply.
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
	public class TaskCharaEquipArmour : BCR_NetworkTaskBase
	{
		private int m_cid;
		/// <summary>
		/// The list is kept by reference, so edits made by the caller before the first Start are
		/// sent.
		/// </summary>
		private List<int> m_eq_armours;
		
		private HttpRequestParam m_req;
		
		public TaskCharaEquipArmour(int _cid,
									List<int> _eq_armours,
							CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			this.m_cid = _cid;
			this.m_eq_armours = _eq_armours;
		}
		
		public override bool Start ()
		{
			// The first call builds the request from the stored fields. Later calls only refresh
			// the session ID on that same request.
			if (null == m_req) {
				var param = new HttpRequestParam();
				param.cid = m_cid;
				param.eq_armours = m_eq_armours;
				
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
			
			// The armour list is applied before the character record, so both are updated together
			// when the server reports no error.
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				user.Receive(resp.armours);
				user.Character().Receive(resp.character);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int cid;
			public List<int> eq_armours;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_ArmourEquip));
			}
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserCharacter character;
			public List<UserArmour> armours;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}

	}
}
