/*
 * Fetches one page of incoming friend offers. The constructor records limit and offset. Start
 * copies them into the request, and Done updates the shared server time from a successful reply.
 * The offer list and friend_offer_num stay in the response. They are not stored in user data by
 * this task.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskFriendOfferList :  BCR_NetworkTaskBase
	{
        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {
            public int limit;
            public int offset;

            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.FRI_GetOfferList ) );
            }
        }

        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public System.Collections.Generic.List<OtherUser>	friend_offers;
            public int current_time;
            public int friend_offer_num;

            public HttpResponseParam()
            {
            }

			public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }

        /// <summary>
        /// Paging values are kept from construction so that each Start sends the same page.
        /// </summary>
        private int m_limit;
        private int m_offset;

        public TaskFriendOfferList (
            int _limit,
            int _offset,
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
            // Values pass through unchanged. For example, new TaskFriendOfferList(20, 40, ...)
            // sends limit=20 and offset=40.
            m_limit = _limit;
            m_offset = _offset;
		}
		
		public override bool Start ()
		{
			// 指定のdataを作成
			var req_data = new TaskFriendOfferList.HttpRequestParam();
            req_data.limit = m_limit;
            req_data.offset = m_offset;
			
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			var data = GetResponse<TaskFriendOfferList.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ){
                BCR_UserData ud = BCR_UserData.Instance;
                // Only the clock is taken from the reply. friend_offers and friend_offer_num are
                // left to whoever reads the response.
                ud.Time().Receive( data.current_time );
            }
			
			// Returns true even when the server flags an error. A null response is the only false
			// case.
			return true;
		}
	}
}
