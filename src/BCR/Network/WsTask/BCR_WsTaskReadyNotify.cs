/*
 * Names the "notify_ready" event and the shape of its payload; it passes null callbacks and starts
 * no request.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using OBMEREX.Network.WebSocketParam;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskReadyNotify : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskReadyNotify() : base( null, null )
		{
		}

		public override string GetEventName(){ return "notify_ready"; }

		// Response
		public class WsResponse : ResponseParamBase
		{
			public WsMbSystem system;
			public List< WsMbMatchingUser > match_users;
			public WsMbWave wave;
			public List< WsMbUser > users;
			public List< WsMbMatchingUser > war_ene_users;
			/// <summary>
			/// The fields match BCR_WsTaskMatchingNotify's response, except that room_code and
			/// room_state are absent.
			/// </summary>
			public WsMbWarScene war_scene;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
