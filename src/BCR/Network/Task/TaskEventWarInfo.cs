/*
 * Fetches the player's event war state. Start builds a request that carries only the fields
 * inherited from BCR_RequestParamBaseSIDUIDNID, passes it to HttpConnection.StartRequest and keeps
 * the returned connection. Done later reads the reply as HttpResponseParam. Nothing from the reply
 * is copied into other objects here.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskEventWarInfo :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {

            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                // The API enum is turned into its name, and the login manager expands that name
                // into the full URL. Pointing this request at a different endpoint means changing
                // only the enum value.
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.EVENT_WarInfo ) );
            }
        }

        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            /// <summary>
            /// ToString serializes these public fields with LitJson, so a dump of the reply shows
            /// them under exactly these names.
            /// </summary>
            public int my_team;
            public List<EventWarBattle> battles;
            public List<EventWarWeaponInfo> weapon_infos;
            public List<EventWarLog> logs;
            public int next_weapon_time;
            public ulong team_cash;

            public HttpResponseParam()
            {
            }

			public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }

        public TaskEventWarInfo (
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
		}
		
		public override bool Start ()
		{
			// 指定のdataを作成
			var req_data = new TaskEventWarInfo.HttpRequestParam();
			
			// The connection is stored because Done reads the reply back from it through
			// GetResponse, so Start must run before Done.
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			// base.Done runs before the reply is read, which keeps any shared finishing step ahead
			// of the parsing below.
			base.Done ();
			
			var data = GetResponse<TaskEventWarInfo.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ){
            }
			
			// Returns true even when IsError() reports an error. False is returned only when no
			// response object could be obtained.
			return true;
		}
	}
}
