/*
 * Sends the "send_matching" event with one integer, all_matching, from the constructor, and reads
 * a reply that adds nothing to ResponseParamBase.
 */
using UnityEngine;
using LitJson;
using OBMEREX.Network.WebSocketParam;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskMatchingSend : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskMatchingSend( int _all_matching, CallbackComplete func_cmp, CallbackError func_err ) : base( func_cmp, func_err )
		{
			WsRequestParam param = new WsRequestParam();

			// The value goes out unchanged under the key "all_matching", and nothing here checks
			// its range.
			param.all_matching = _all_matching;

			StartRequest( param );
		}

		public override string GetEventName(){ return "send_matching"; }

		protected override void AnaliyzeResponse()
		{
			SetResponse( this._AnaliyzeResponse<WsResponse>() );
		}


		// Request
		public class WsRequestParam : WsRequestParamSIDUID
		{
			public int all_matching;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}

		// Response
		public class WsResponse : ResponseParamBase
		{
			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
