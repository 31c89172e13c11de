/*
 * Fetches the border table for one weekly ranking from the RankingBorder API. The constructor
 * turns a RANKING_ID into its int code and keeps it. Start copies that code into a new request's
 * id field on every call. Done parses an info block plus a list of border rows, and on success
 * writes nothing to BCR_UserData.
 */
using System.Collections.Generic;

using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskMultiWeekRankingBorder : BCR_NetworkTaskBase
	{
		/// <summary>
		/// The codes are not contiguous: SB_Star and SB_Kill are 0 and 1, MB_Point is 2, the seven
		/// MB_Chara rankings are 11 to 17, and MB_WarTeam and MB_WarInvest are 21 and 22.
		/// </summary>
		public enum RANKING_ID
		{
			SB_Star = 0,	// スターランキング
			SB_Kill = 1,	// 討伐ランキング

			MB_Point = 2,	// ポイントランキング
			MB_Chara1 = 11,	// キャラランキング1
			MB_Chara2 = 12,	// キャラランキング2
			MB_Chara3 = 13,	// キャラランキング3
			MB_Chara4 = 14,	// キャラランキング4
			MB_Chara5 = 15,	// キャラランキング5
			MB_Chara6 = 16,	// キャラランキング6
			MB_Chara7 = 17,	// キャラランキング7
			MB_WarTeam = 21,	// チーム対抗戦ランキング
			MB_WarInvest = 22	// 競馬ランキング
		}

		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int id;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.RankingBorder));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public MbWeekRankingInfo info;
			public List<MbWeekRankingBorder> table;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		private int m_id;

		public TaskMultiWeekRankingBorder(RANKING_ID id, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			// The enum is stored as its int code, so MB_Chara3 goes out as id 13.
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
			// A null response returns false, and a server error still returns true.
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
