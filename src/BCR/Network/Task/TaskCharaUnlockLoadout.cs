/*
 * Unlocks one loadout slot for a character. On success it applies the reply's gold, cash, loadout
 * list and character record to user data, in that order. The constructor stores the character ID
 * and loadout ID, Start sends them, and Done reads the reply.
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
	public class TaskCharaUnlockLoadout : BCR_NetworkTaskBase
	{
		private int m_cid;
		private int m_loadout_id;
		
		private HttpRequestParam m_req;
		
		public TaskCharaUnlockLoadout(int _cid,
									int _loadout_id,
							CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_cid = _cid;
			m_loadout_id = _loadout_id;
		}
		
		public override bool Start ()
		{
			// The first Start builds the request. A retry keeps it and refreshes its session ID.
			if (null == m_req) {
				var param = new HttpRequestParam();
				param.cid = m_cid;
				param.loadout_id = m_loadout_id;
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
			// A null response gives false. A parsed response gives true, even when the server
			// reported an error.
			if (null == resp) return false;
			

			// The currency values are updated first, then the loadout list and the character that
			// owns the loadouts.
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				user.Status().ReceiveGold(resp.gold);
				user.Status().ReceiveCash(resp.cash);
				user.Receive(resp.loadouts);
				user.Character().Receive(resp.character);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int cid;
			public int loadout_id;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_LoadoutUnlock));
			}
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserCharacter character;
			public List<UserLoadout> loadouts;
			public UserGold gold;
			public int cash;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}
	}
}
