/*
 * Sends a friend request to one user. The constructor stores the target uid, and Start copies it
 * into a request that goes to the FRI_RequestSend endpoint. Done confirms that a response object
 * came back and does not change any shared state.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskFriendRequest :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {
            public int target_uid;

            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.FRI_RequestSend ) );
            }
        }

        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public HttpResponseParam()
            {
            }

			public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }

        /// <summary>
        /// This field is public, so code holding the task can read or change the target before
        /// Start copies it into the request.
        /// </summary>
        public int m_target_uid;

        public TaskFriendRequest (
            int target_uid,
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
            m_target_uid = target_uid;
		}
		
		public override bool Start ()
		{
			// 指定のdataを作成
			var req_data = new TaskFriendRequest.HttpRequestParam();
            // The value copied here is whatever the field holds when Start runs, not necessarily
            // the constructor argument.
            req_data.target_uid = m_target_uid;
			
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			var data = GetResponse<TaskFriendRequest.HttpResponseParam>();
			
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
