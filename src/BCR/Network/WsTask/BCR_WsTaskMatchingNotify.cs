/*
 * Names the "notify_matching" event and the shape of its payload; it passes null callbacks and
 * starts no request.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using OBMEREX.Network.WebSocketParam;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskMatchingNotify : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskMatchingNotify() : base( null, null )
		{
		}

		public override string GetEventName(){ return "notify_matching"; }

		// Response
		public class WsResponse : ResponseParamBase
		{
			public WsMbSystem system;
			/// <summary>
			/// match_users and war_ene_users share the WsMbMatchingUser element type, so entries in
			/// either list offer its cached GetBattlePower.
			/// </summary>
			public List< WsMbMatchingUser > match_users;
			public WsMbWave wave;
			public List< WsMbUser > users;
			public List< WsMbMatchingUser > war_ene_users;
			public WsMbWarScene war_scene;
			public int room_code;
			public int room_state;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
