/*
 * Fetches the event war ranking. The reply has the player's own entry and a table of entries.
 * Start sends a request that has no fields of its own, and Done reads the reply as
 * HttpResponseParam. The reply is not copied into any other object in this task.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskEventWarRanking :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {

            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                // Same URL construction as the other API tasks, keyed by EVENT_WarRanking.
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.EVENT_WarRanking ) );
            }
        }

        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            /// <summary>
            /// my_rank and table share the EventWarRanking type, so the player's own row has the
            /// same shape as each row in the table.
            /// </summary>
            public EventWarRanking my_rank;
            public List<EventWarRanking> table;

            public HttpResponseParam()
            {
            }

			public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }

        public TaskEventWarRanking (
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
		}
		
		public override bool Start ()
		{
			// 指定のdataを作成
			var req_data = new TaskEventWarRanking.HttpRequestParam();
			
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			var data = GetResponse<TaskEventWarRanking.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ){
            }
			
			// A reply flagged by IsError() still returns true. Only a null response returns false.
			return true;
		}
	}
}
