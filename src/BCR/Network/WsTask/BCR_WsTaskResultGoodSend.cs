/*
 * Sends the "send_good" event naming one user by target_uid, starts the request from the
 * constructor, and reads a reply that adds nothing to ResponseParamBase.
 */
using UnityEngine;
using LitJson;
using OBMEREX.Network.WebSocketParam;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskResultGoodSend : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskResultGoodSend( int _target_uid, CallbackComplete func_cmp, CallbackError func_err ) : base( func_cmp, func_err )
		{
			WsRequestParam param = new WsRequestParam();

			// target_uid is a plain int with no check here. The result notification's
			// WsMbResultUser entries carry the uid and good fields for each user.
			param.target_uid = _target_uid;

			StartRequest( param );
		}

		public override string GetEventName(){ return "send_good"; }

		protected override void AnaliyzeResponse()
		{
			SetResponse( this._AnaliyzeResponse<WsResponse>() );
		}


		// Request
		public class WsRequestParam : WsRequestParamSIDUID
		{
			public int target_uid;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}

		// Response
		public class WsResponse : ResponseParamBase
		{
			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
