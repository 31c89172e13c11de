/*
 * Registers the player's name. The constructor stores the name, Start sends it with the inherited
 * session fields to the USER_Regist endpoint, and on success Done writes the same name into the
 * user status. The reply type has no data fields.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskUserRegist :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {
            public string name;
            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.USER_Regist ) );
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
        /// Kept after sending because Done stores this local copy, not a value from the reply.
        /// </summary>
        private string m_name;

        public TaskUserRegist (
            string _name,
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
            m_name = _name;
		}
		
		public override bool Start ()
		{
			// 指定のdataを作成
			var req_data = new TaskUserRegist.HttpRequestParam();
            // Set after construction because the request constructor takes no arguments.
            req_data.name = m_name;
			
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
		    var data = GetResponse<TaskUserRegist.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ){
                // On success the name the task sent becomes the status name. For example,
                // registering "Ann" makes the status name "Ann".
                OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().ReceiveName( m_name );
            }
			
			return true;
		}
	}
}
