/*
 * Fetches a text message by id. The constructor builds the request with the caller's id and a
 * language value of 0. Start sends it to the first URL for the ROOT_Text API name. Done checks
 * only that a reply object was produced. The msg field is left in the response.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskRootText :  BCR_NetworkTaskBase
	{
        public class HttpRequestParam : OBMEREX.Network.HttpConnection.RequestParamBase
        {
            public int id;
            public int lang;

            public HttpRequestParam(
                int        _id,
                int        _lang
            ) : base() {
                id = _id;
                lang = _lang;
            }

            public override string GetCommandUrl()
            {
                // Uses the first URL, not the API URL, with the ROOT_Text name.
                return BCR_LoginManager.Instance.GetFirstUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.ROOT_Text ) );
            }
        }
        
        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public string msg;
            
            public HttpResponseParam()
            {
            }

            public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }
        
        // リクエストデータ
        private TaskRootText.HttpRequestParam           mReqParam;

        public TaskRootText (
            int id,
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			// The language is always passed as 0, so callers cannot choose it through this
			// constructor.
			mReqParam = new TaskRootText.HttpRequestParam( id, 0 );
			
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
		}
		
		public override bool Start ()
		{
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( mReqParam ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			var data = GetResponse<TaskRootText.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			// IsError() is not checked, so a reply flagged as an error still returns true.
			return true;
		}
	}
}
