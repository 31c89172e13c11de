/*
 * Reports a cleared single battle to the SB_Clear API. The character id, SBResult, BattleAI data
 * and title achievement go up in one cached request, which is sent again with a refreshed session
 * ID when Start runs again. On success, Done applies the returned cash and character, the reward
 * result and any lottery reward, then raises the stored progress when the server's value is
 * higher.
 */
using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskSingleBattleClear : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int cid;
			public SBResult result;
			public BattleAI ai;
			public TitleAchievement title_achievement;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SB_Clear));
			}
		}

		/// <summary>
		/// Of these fields, Done reads only cash, character, reward_result, lottery_result and
		/// progress.
		/// </summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public int cash_base;
			public int cash_sub;
			public int cash;
			public UserCharacter character;
			public UserLoadout new_loadout;
			public Reward reward_star;
			public RewardResult reward_result;
			public int unlock_star_flag;
			public EPResult ep_result;
			public int progress;
			public LotteryResult lottery_result;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_cid;
		private SBResult m_result;
		private BattleAI m_ai;
		private TitleAchievement m_title_achievement;
		private HttpRequestParam m_req;

		public TaskSingleBattleClear(int _cid, SBResult _result, BattleAI _ai, TitleAchievement _title_achievement, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_cid = _cid;
			m_result = _result;
			m_ai = _ai;
			m_title_achievement = _title_achievement;
		}
		
		public override bool Start()
		{
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.cid = m_cid;
				param.result = m_result;
				param.ai = m_ai;
				param.title_achievement = m_title_achievement;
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
			// A null parsed response returns false, and a server error returns true with nothing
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
				ud.Status().ReceiveCash(response.cash);
				ud.Character().Receive(response.character);
				ud.ReceiveRewardResult(response.reward_result);
				// lottery_result may be absent, so its reward_result is applied only when the
				// object is non-null, after the main reward result.
				if(response.lottery_result != null) ud.ReceiveRewardResult(response.lottery_result.reward_result);
				//1オリジンの値が毎回渡される.歴代進行度より大きければ更新
				if(response.progress != 0 && ud.Status().GetProgress() < response.progress) {
					// oldProgress must be read before ReceiveProgress overwrites it; otherwise
					// OnProgress would receive the new value twice.
					int oldProgress = ud.Status().GetProgress();
					ud.Status().ReceiveProgress(response.progress);
					ud.Loadout().OnProgress(response.progress, oldProgress);
				}
			}
			
			return true;
		}
	}
}
