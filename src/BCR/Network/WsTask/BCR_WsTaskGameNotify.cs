/*
 * Names the "notify_battle" event and the shape of its payload; the constructor passes null
 * callbacks and starts no request, and AnaliyzeResponse is not overridden.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using OBMEREX.Network.WebSocketParam;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskGameNotify : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskGameNotify() : base( null, null )
		{
		}

		public override string GetEventName(){ return "notify_battle"; }

		// Response
		public class WsResponse : ResponseParamBase
		{
			public WsMbSystem system;
			public List< WsMbUser > users;
			public List< WsMbEnemy > enemys;
			/// <summary>
			/// burst is a list here, while BCR_WsTaskGameSend sends a single WsMbBurstEvent.
			/// </summary>
			public List< WsMbBurstEvent > burst;
			public WsMbHostEvent host;
			public List< WsMbRescueEvent > rescue;
			public List< WsMbChat > chat;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
