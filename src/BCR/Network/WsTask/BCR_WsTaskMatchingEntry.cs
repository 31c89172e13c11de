/*
 * Sends the "mb_entry" event with five integers given to the constructor, and reads a reply that
 * adds a UserTicket and a cash amount, parsed by _AnaliyzeResponse as WsResponse.
 */
using UnityEngine;
using LitJson;
using OBMEREX.Network.WebSocketParam;
using BCR.Network.Task;

namespace BCR.Network.WsTask
{
	public class BCR_WsTaskMatchingEntry : OBMEREX.Network.WsTask.WsTaskBase
	{
		public BCR_WsTaskMatchingEntry( int _bid, int _cid, int _wid, int _support, int _room, CallbackComplete func_cmp, CallbackError func_err ) : base( func_cmp, func_err )
		{
			WsRequestParam param = new WsRequestParam();

			// Parameter names differ from the JSON keys: _cid goes out as "m_cid" and _wid as
			// "weapon_battle_id". JsonMapper uses the field names as keys, so renaming a field
			// changes what the server receives.
			param.bid = _bid;
			param.m_cid = _cid;
			param.weapon_battle_id = _wid;
			param.support = _support;
			param.room = _room;

			StartRequest( param );
		}

		public override string GetEventName(){ return "mb_entry"; }

		protected override void AnaliyzeResponse()
		{
			SetResponse( this._AnaliyzeResponse<WsResponse>() );
		}

		// Request
		public class WsRequestParam : WsRequestParamSIDUID
		{
			public int bid;
			public int m_cid;
			public int weapon_battle_id;
			public int support;
			public int room;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}


		// Response
		public class WsResponse : ResponseParamBase
		{
			public UserTicket ticket_m;
			public int cash;

			public override string ToString(){ return JsonMapper.ToJson( this ); }
		}
	}
}
