/*
 * Fetches the list of friend requests. Start sends a request that carries only the inherited
 * session fields to the FRI_GetRequestList endpoint. Done reads the reply as HttpResponseParam and
 * checks that it exists. The list stays in the response object; this task does not copy it into
 * user data.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskFriendRequestList :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {

            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                // Endpoint selected by the FRI_GetRequestList API name through the login manager.
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.FRI_GetRequestList ) );
            }
        }

        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            /// <summary>
            /// Friend requests the player has sent, filled by LitJson.
            /// </summary>
            public List<OtherUser> 	friend_requests;
            public HttpResponseParam()
            {
            }

            public override string ToString()
			{
				// LitJson serializes the public friend_requests field for this dump.
				return LitJson.JsonMapper.ToJson( this );
			}
        }

        public TaskFriendRequestList (
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
		}
		
		public override bool Start ()
		{
			// 指定のdataを作成
			var req_data = new TaskFriendRequestList.HttpRequestParam();
			
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			var data = GetResponse<TaskFriendRequestList.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ){
            }
			
			// Returns true whether or not IsError() is set. Only a null response returns false.
			return true;
		}
	}
}
