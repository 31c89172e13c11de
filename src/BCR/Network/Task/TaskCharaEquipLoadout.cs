/*
 * Sets the loadouts equipped on one character and, on success, replaces that character's record
 * with the one the server returns. Start sends the character ID and loadout list, and Done reads
 * the reply. Of the reply, only the character record is applied.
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
	public class TaskCharaEquipLoadout : BCR_NetworkTaskBase
	{
		/// <summary>
		/// These fields are public, but they are read only on the first Start. After that the
		/// stored request is resent, so a later change to m_cid has no effect. The list, however,
		/// is shared by reference.
		/// </summary>
		public int m_cid;
		public List<int> m_equip_loadouts;
		
		private HttpRequestParam m_req;
		
		public TaskCharaEquipLoadout(int _cid,
									List<int> _equip_loadouts,
							CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_cid = _cid;
			m_equip_loadouts = _equip_loadouts;
		}
		
		public override bool Start ()
		{
			// On a retry, only the session ID is refreshed.
			if (null == m_req) {
				var param = new HttpRequestParam();
				param.cid = m_cid;
				param.equip_loadouts = m_equip_loadouts;
				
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
			
			// No loadout list comes back, so only the character record is updated.
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				user.Character().Receive(resp.character);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int cid;
			public List<int> equip_loadouts;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_LoadoutEquip));
			}
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserCharacter character;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}
	}
}
