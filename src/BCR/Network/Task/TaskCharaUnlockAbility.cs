/*
 * Unlocks an ability slot for one character, identified by a type, a type ID, an ability line and
 * an index within that line. On success it applies five parts of the reply to user data: loadouts,
 * the character record, the daily mission, cash and titles. Start builds the request once and
 * reuses it on retries, and Done applies the reply.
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
	public class TaskCharaUnlockAbility : BCR_NetworkTaskBase
	{
		private int m_cid;
		/// <summary>
		/// These four values are copied one to one into the request fields of the same names. They
		/// are not checked or changed here.
		/// </summary>
		private int m_type;
		private int m_type_id;
		private int m_ability_line;
		private int m_ability_line_index;
		
		private HttpRequestParam m_req;
		
		public TaskCharaUnlockAbility(int _cid,
									int _type,
									int _type_id,
									int _ability_line,
									int _ability_line_index,
							CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_cid = _cid;
			m_type = _type;
			m_type_id = _type_id;
			m_ability_line = _ability_line;
			m_ability_line_index = _ability_line_index;
		}
		
		public override bool Start ()
		{
			// Only the first Start copies the five fields into the request. Later calls refresh
			// the session ID and resend the same values.
			if (null == m_req) {
				var param = new HttpRequestParam();
				param.cid = m_cid;
				param.type = m_type;
				param.type_id = m_type_id;
				param.ability_line = m_ability_line;
				param.ability_line_index = m_ability_line_index;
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
			// Returns false only when there is no parsed reply.
			if (null == resp) return false;
			

			// All five updates run only when the server reports no error. On error none of them
			// runs, so user data is never left half updated by this method.
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				user.Receive(resp.loadouts);
				user.Character().Receive(resp.character);
				user.ReceiveDailyMission(resp.dailymission);
				user.Status().ReceiveCash(resp.cash);
				user.ReceiveTitles(resp.titles);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int cid;
			public int type;
			public int type_id;
			public int ability_line;
			public int ability_line_index;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_Ability));
			}
		}
		
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserCharacter character;
			public List<UserLoadout> loadouts;
			public DailyMission dailymission;
			public int cash;
			public List<int> titles;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}	
	}
}
