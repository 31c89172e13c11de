/*
 * Fetches the player's friend list. On success, Done pushes the server time into BCR_UserData. It
 * also reports the friend count to the TapJoy manager when that manager exists. The request
 * carries only the inherited session fields. The reply also has friend_offer_num, which this task
 * does not store.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskFriendList :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {

            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.FRI_GetList ) );
            }
        }

        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public System.Collections.Generic.List<OtherUser> 	friends;
            public int friend_offer_num;
            public int current_time;

            public HttpResponseParam()
            {
            }

			public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }

        public TaskFriendList (
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
		}
		
		public override bool Start ()
		{
			// 指定のdataを作成
			var req_data = new TaskFriendList.HttpRequestParam();
			
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			var data = GetResponse<TaskFriendList.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ) {
                BCR_UserData ud = BCR_UserData.Instance;
                // The server clock from the reply updates the shared user data time, so later code
                // sees the time this list was fetched at.
                ud.Time().Receive( data.current_time );
                // The manager instance is tested before use, so the count is sent only when a
                // manager is present.
                if ( BCR_TapJoyManager.Instance ){
                    // The value sent is the number of entries in this reply. For example, a reply
                    // with 12 friends reports 12.
                    BCR_TapJoyManager.Instance.SetUserFriendCount( data.friends.Count );
                }
			}
			
			// True is returned whether or not IsError() is set. Only a null response returns
			// false.
			return true;
		}
	}
}
