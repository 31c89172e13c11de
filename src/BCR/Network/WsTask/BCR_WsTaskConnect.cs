/*
 * Sends the "mb_connect" event with a request that holds only what WsRequestParamSIDUID declares,
 * and reads the reply as a WsResponse that adds nothing to ResponseParamBase.
 */
using UnityEngine;
using LitJson;
using OBMEREX.Network.WebSocketParam;
using BCR.Network.Task;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskConnect : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskConnect( CallbackComplete func_cmp, CallbackError func_err ) : base( func_cmp, func_err )
		{
			WsRequestParam param = new WsRequestParam();

			// StartRequest runs inside the constructor, so building the task sends it; this class
			// has no separate send method.
			StartRequest( param );
		}

		public override string GetEventName(){ return "mb_connect"; }

		protected override void AnaliyzeResponse()
		{
			SetResponse( this._AnaliyzeResponse<WsResponse>() );
		}

		// Request
		public class WsRequestParam : WsRequestParamSIDUID
		{
			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}

		// Response
		public class WsResponse : ResponseParamBase
		{
			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
