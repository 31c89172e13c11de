/*
 * Names the "notify_result" event and its payload: system state, a WsMbResultUser list and one
 * WsMbServerResult. It passes null callbacks and starts no request.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using OBMEREX.Network.WebSocketParam;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskResultNotify : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskResultNotify() : base( null, null )
		{
		}

		public override string GetEventName(){ return "notify_result"; }

		// Response
		public class WsResponse : ResponseParamBase
		{
			public WsMbSystem system;
			public List< WsMbResultUser > users;
			public WsMbServerResult result;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
