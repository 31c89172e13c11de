/*
 * Withdraws a friend request the player sent to one user. The constructor records the target uid.
 * Start puts it in a request to the FRI_RequestCancel endpoint along with the inherited session
 * fields. Done checks only that a response object was produced.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskFriendRequestCancel :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {
            public int target_uid;

            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.FRI_RequestCancel ) );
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
        /// Set once in the constructor and read by Start, so one task instance always cancels the
        /// same request.
        /// </summary>
        private int m_target_uid;

        public TaskFriendRequestCancel (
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
			var req_data = new TaskFriendRequestCancel.HttpRequestParam();
			// Copied at send time into a request created fresh on each Start.
			req_data.target_uid = m_target_uid;
			
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			var data = GetResponse<TaskFriendRequestCancel.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ){
            }
			
			// Returns true even for a reply flagged by IsError(). False means that no response
			// arrived.
			return true;
		}
	}
}
