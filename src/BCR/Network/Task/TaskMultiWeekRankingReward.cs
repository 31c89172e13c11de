/*
 * Fetches the reward table for one weekly ranking from the RankingReward API, using the same flow
 * as the border request. The RANKING_ID is stored as an int and sent as id by a new request on
 * each Start. Done parses the info block and the reward list without changing BCR_UserData.
 */
using System.Collections.Generic;

using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskMultiWeekRankingReward : BCR_NetworkTaskBase
	{
		/// <summary>
		/// Only four rankings appear here. Each name keeps the same code as in
		/// TaskMultiWeekRankingBorder.RANKING_ID; for example, MB_WarInvest is 22 in both.
		/// </summary>
		public enum RANKING_ID
		{
			SB_Star = 0,	// スターランキング
			SB_Kill = 1,	// 討伐ランキング

			MB_Point = 2,	// ポイントランキング
			MB_WarInvest = 22	// 競馬ランキング
		}

		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int id;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.RankingReward));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public MbWeekRankingInfo info;
			public List<MbWeekRankingReward> table;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_id;

		public TaskMultiWeekRankingReward(RANKING_ID id, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			// The cast keeps the numeric code, so SB_Kill is sent as 1.
			m_id = (int)id;
		}
		
		public override bool Start()
		{
			HttpRequestParam param = new HttpRequestParam();
			param.id = m_id;
			SetConnection(HttpConnection.StartRequest(param));
			return true;
		}
		
		public override bool Done()
		{
			base.Done();
			HttpResponseParam response = GetResponse<HttpResponseParam>();
			// A null parsed response returns false, and a server error returns true with nothing
			// applied.
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
			}
			
			return true;
		}
	}
}
