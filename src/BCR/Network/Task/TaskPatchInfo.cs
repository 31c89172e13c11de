/*
 * Requests patch information. The caller builds the request from a kind and an app version, and
 * the region is fixed at construction. Start sends it to the first URL under "patch" in the "BCR"
 * connection group. Done checks only that a reply object was produced. The asset and server URLs
 * in the reply are not stored by this task.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskPatchInfo :  BCR_NetworkTaskBase
	{
        public class HttpRequestParam : OBMEREX.Network.HttpConnection.RequestParamBase
        {
            public int kind;
            public string rg;
            public string app_ver;
            
            public HttpRequestParam(
                int         _kind,
                string      _app_ver
            ) : base() {
                kind = _kind;
                // The region is not a constructor argument and is always "jp".
                rg = "jp";
                app_ver = _app_ver;
            }

            public override string GetCommandUrl()
            {
                // The first URL is used with a literal "patch" argument, not with a name from the
                // API enum.
                return BCR_LoginManager.Instance.GetFirstUrl( "patch" );
            }
            
            /// <summary>
            /// Overrides the connection group that the request reports to HttpConnection, returning
            /// "BCR" for this request.
            /// </summary>
            override public string CustomConnectionGroup () {
                return "BCR";
            }
        }
        
        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public string asset_url;
            public string main_url;
            public string app_url;
            public int    asset_ver;
            public int    asset_cach_size;
            
            public HttpResponseParam()
            {
            }

            public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }
        
        // リクエストデータ
        private TaskPatchInfo.HttpRequestParam           mReqParam;

        public TaskPatchInfo (
            TaskPatchInfo.HttpRequestParam param,
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			// The caller's request object is kept by reference and sent by Start.
			mReqParam = param;
			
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
			var data = GetResponse<TaskPatchInfo.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			// The reply is only checked for existence. IsError() is not consulted, so a reply
			// flagged as an error also returns true.
			return true;
		}
	}
}
