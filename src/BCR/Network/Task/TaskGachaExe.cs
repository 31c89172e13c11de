/*
 * Runs one gacha draw for a gacha ID and an item choice. On success it passes the reward result
 * from the reply to user data. Start sends the request or resends it, and Done applies the reply.
 */
using System;
using System.Collections.Generic;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Main;

namespace BCR.Network.Task
{
	public class TaskGachaExe : BCR_NetworkTaskBase
	{
		private int m_gacha_id;
		private int m_use_item;
		
		private HttpRequestParam m_req;
		
		public TaskGachaExe(int gacha_id,
							int use_item,
							CallbackComplete cmp_func,CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_gacha_id = gacha_id;
			m_use_item = use_item;
		}
		
		public override bool Start ()
		{
			// A repeated Start resends the same gacha_id and use_item with a refreshed session ID,
			// not a rebuilt request.
			if (null == m_req) {
				var param = new HttpRequestParam();
				param.gacha_id = m_gacha_id;
				param.use_item = m_use_item;
				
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
				// Only reward_result inside lottery_result is applied; present_rewards is not
				// applied here.
				user.ReceiveRewardResult(resp.lottery_result.reward_result);
			}
			
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int gacha_id;
			public int use_item;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.CHARA_GachaExe));
			}
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public LotteryResult lottery_result;
			public List<Reward> present_rewards;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}
	}
}
