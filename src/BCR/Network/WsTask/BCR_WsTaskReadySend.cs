/*
 * Sends the "send_ready" event with one integer, progress, from the constructor, and reads a reply
 * that adds nothing to ResponseParamBase.
 */
using UnityEngine;
using LitJson;
using OBMEREX.Network.WebSocketParam;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskReadySend : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskReadySend( int _progress, CallbackComplete func_cmp, CallbackError func_err ) : base( func_cmp, func_err )
		{
			WsRequestParam param = new WsRequestParam();

			// progress is passed through unchanged, and nothing here checks its range. WsMbUser in
			// the notify payloads also carries a field named progress.
			param.progress = _progress;

			StartRequest( param );
		}

		public override string GetEventName(){ return "send_ready"; }

		protected override void AnaliyzeResponse()
		{
			SetResponse( this._AnaliyzeResponse<WsResponse>() );
		}


		// Request
		public class WsRequestParam : WsRequestParamSIDUID
		{
			public int progress;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}

		// Response
		public class WsResponse : ResponseParamBase
		{
			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
