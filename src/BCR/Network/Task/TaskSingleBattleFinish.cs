/*
 * Tells the SB_Finish API that the single battle with battle_id has ended. On success it passes
 * the reward_result inside the returned lottery_result to ReceiveRewardResult. The request is
 * cached after the first Start, and later Starts send it again after SetupSessionID.
 */
using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskSingleBattleFinish : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int battle_id;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SB_Finish));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public LotteryResult lottery_result;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_battle_id;
		private HttpRequestParam m_req;

		public TaskSingleBattleFinish(int battle_id, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_battle_id = battle_id;
		}
		
		public override bool Start()
		{
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.battle_id = m_battle_id;
				m_req = param;
			}
			else
			{
				m_req.SetupSessionID();
			}

			SetConnection(HttpConnection.StartRequest(m_req));
			return true;
		}
		
		public override bool Done()
		{
			base.Done();
			// A null parsed response returns false, and a server error returns true with no reward
			// applied.
			HttpResponseParam response = GetResponse<HttpResponseParam>();
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
				BCR_UserData ud = BCR_UserData.Instance;
				// Only the lottery's reward_result is applied, because the response has no other
				// fields.
				ud.ReceiveRewardResult(response.lottery_result.reward_result);
			}
			
			return true;
		}
	}
}
