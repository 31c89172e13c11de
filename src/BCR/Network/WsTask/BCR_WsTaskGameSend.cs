/*
 * Packs one batch of battle data (damage, burst, host, rescue, room move, chat, movement, and user
 * and enemy updates) into a "send_battle" request that starts from the constructor, and reads the
 * reply as a WsResponse with no extra fields.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using OBMEREX.Network.WebSocketParam;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskGameSend : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskGameSend( List< WsMbRequestDamage > damages, WsMbBurstEvent burst, WsMbHostEvent host, List< WsMbRescueEvent > rescue, WsMbRoomMove room, List< WsMbChat > chat, List< WsMbUserMove > move, List< WsMbUserUpdate > ud_users, List< WsMbEnemyUpdate > ud_enemys, CallbackComplete func_cmp, CallbackError func_err ) : base( func_cmp, func_err )
		{
			WsRequestParam param = new WsRequestParam();

			// Every argument type is a class or a List, so the request holds the caller's objects
			// rather than copies; no argument is null-checked, and JsonMapper writes a null field
			// as JSON null rather than leaving it out.
			param.damages = damages;
			param.burst = burst;
			param.host = host;
			param.rescue = rescue;
			param.room = room;
			param.chat = chat;
			param.move = move;
			param.ud_users = ud_users;
			param.ud_enemys = ud_enemys;

			// StartRequest comes last, so every field is filled before the base class receives the
			// request.
			StartRequest( param );
		}

		public override string GetEventName(){ return "send_battle"; }

		protected override void AnaliyzeResponse()
		{
			SetResponse( this._AnaliyzeResponse<WsResponse>() );
		}


		// Request
		public class WsRequestParam : WsRequestParamSIDUID
		{
			public List< WsMbRequestDamage > damages;
			public WsMbBurstEvent burst;
			public WsMbHostEvent host;
			public List< WsMbRescueEvent > rescue;
			public WsMbRoomMove room;
			public List< WsMbChat > chat;
			public List< WsMbUserMove > move;
			public List< WsMbUserUpdate > ud_users;
			public List< WsMbEnemyUpdate > ud_enemys;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}

		// Response
		public class WsResponse : ResponseParamBase
		{
			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
