/*
 * Runs the login call. The caller builds the request with client details and passes it to the
 * constructor. Start sends it as-is to the login URL. On success, Done hands the returned uid to
 * BCR_UserData. The request derives from RequestParamBase directly, not from
 * BCR_RequestParamBaseSIDUIDNID, so no session fields are added beyond those set here. The reply's
 * baseurl and api fields are not stored by this task.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskLogin :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : OBMEREX.Network.HttpConnection.RequestParamBase
        {
            public string cid;
            public string sid;
            public int traffic;
            public string model;
            public int lang;
            public string os;
            public string d_token;
            
            /// <summary>
            /// traffic is not a constructor argument and is always sent as 0.
            /// </summary>
            public HttpRequestParam(string _cid, string _sid, string _model, int _lang, string _os, string _d_token) : base() {
                cid = _cid;
                sid = _sid;
                traffic = 0;
                model = _model;
                lang = _lang;
                os = _os;
                d_token = _d_token;
            }

            public override string GetCommandUrl()
            {
                // Unlike the API tasks, the target is the login URL from the login manager, not an
                // API name.
                return BCR_LoginManager.Instance.GetLoginUrl();
            }
        }
        
        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public int uid;
            public string baseurl;
            public string api;

            public HttpResponseParam()
            {
                // When HttpConnection reports that it is disabled, the reply starts with fixed uid
                // and api values, so a login without network traffic still yields usable fields.
                if ( OBMEREX.Network.HttpConnection.GetDisabled() )
                {
                    // 送信テストがOFFだったら勝手にデータ補完
                    uid     = 999999999;
                    api     = "start.cgi";
                }
            }

            public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }
        
        // リクエストデータ
        private TaskLogin.HttpRequestParam          mReqParam;

        public TaskLogin (
            TaskLogin.HttpRequestParam param,
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
		    // The caller's request object is kept and sent by Start. Changes the caller makes to
		    // it before Start are sent too.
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
			var data = GetResponse<TaskLogin.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ){
                // Only the uid is taken from the reply. It goes to the user data singleton so that
                // later requests can identify the player.
                OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.ReceiveUserId( data.uid );
			}
			
			return true;
		}
	}
}
