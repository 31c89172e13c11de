/*
 * Runs the pre-login call. The caller's request, made of kind, sid, app version and a fixed
 * region, goes to the main URL. The reply gives a login address and a psid. When HttpConnection is
 * disabled, the response constructor fills both with fixed values so that flows without network
 * traffic still have them. Done checks only that a reply object exists and stores nothing.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskPreLogin :  BCR_NetworkTaskBase
	{
        public class HttpRequestParam : OBMEREX.Network.HttpConnection.RequestParamBase
        {
            public int kind;
            public string rg;
            public string sid;
            public string app_ver;
            
            public HttpRequestParam(
                int         _kind,
                string      _sid,
                string      _app_ver
            ) : base() {
                kind = _kind;
                // As in the patch request, the region is always "jp" and cannot be set by the
                // caller.
                rg = "jp";
                sid = _sid;
                app_ver = _app_ver;
            }

            public override string GetCommandUrl()
            {
                // The same main URL is also the source that the login queue request rewrites to
                // its own endpoint.
                return BCR_LoginManager.Instance.GetMainUrl();
            }
        }
        
        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public string login;
            public string psid;
            
            public HttpResponseParam()
            {
                // These values apply only when HttpConnection reports being disabled. Otherwise
                // the fields start unset.
                if ( OBMEREX.Network.HttpConnection.GetDisabled() )
                {
                    // 送信テストがOFFだったら勝手にデータ補完
                    login = "http://login_server/login";
                    psid     = "0123456789";
                }
            }

            public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }
        
        // リクエストデータ
        private TaskPreLogin.HttpRequestParam           mReqParam;

        public TaskPreLogin (
            TaskPreLogin.HttpRequestParam param,
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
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
			var data = GetResponse<TaskPreLogin.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			// Returns true without checking IsError(). Only a null response gives false.
			return true;
		}
	}
}
