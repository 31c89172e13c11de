/*
 * Sends the "send_result" event with a WsMbClientResult, a BattleAI and a TitleAchievement, starts
 * the request from the constructor, and reads a WsMbResultRes from the reply.
 */
using UnityEngine;
using LitJson;
using OBMEREX.Network.WebSocketParam;
using BCR.Network.Task;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskResultSend : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskResultSend( WsMbClientResult result, BattleAI ai, TitleAchievement title_achievement, CallbackComplete func_cmp, CallbackError func_err ) : base( func_cmp, func_err )
		{
			WsRequestParam param = new WsRequestParam();

			param.result = result;
			param.ai = ai;
			// Six of the achievement's counters are set to 0 before it is attached, so those six
			// always go out as 0 whatever the caller filled in; any other fields keep the caller's
			// values.
			title_achievement.kill_bom = 0;
			title_achievement.kill_gre = 0;
			title_achievement.kill_hs = 0;
			title_achievement.kill_ls = 0;
			title_achievement.kill_move = 0;
			title_achievement.obj_bom = 0;
			param.title_achievement = title_achievement;

			StartRequest( param );
		}

		public override string GetEventName(){ return "send_result"; }

		protected override void AnaliyzeResponse()
		{
			SetResponse( this._AnaliyzeResponse<WsResponse>() );
		}


		// Request
		public class WsRequestParam : WsRequestParamSIDUID
		{
			public WsMbClientResult result;
			public BattleAI ai;
			public TitleAchievement title_achievement;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}

		// Response
		public class WsResponse : ResponseParamBase
		{
			public WsMbResultRes result_res;
			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
