/*
 * Performs the login queue step and stores the resulting device id. The request sends the sid as
 * token to the PreLogin URL, rewritten to the LoginQueue endpoint. On success, Done hashes token_1
 * with the network manager's SHA-256 hash key. It joins token_2 and that hash with a dash and
 * saves the result as the device id in BCR_LocalSaveManager.
 */
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskLoginQueue :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : OBMEREX.Network.HttpConnection.RequestParamBase
        {
            public string token;
            
            public HttpRequestParam(string _sid) : base() {
                // The constructor argument is sent under the name token.
                token = _sid;
            }

            public override string GetCommandUrl()
            {
                // The URL is derived from the main URL, so the main URL must already contain the
                // PreLogin API name for the swap below to change anything.
                string url = BCR_LoginManager.Instance.GetMainUrl();
                string type_pre = BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.LOGIN_PreLogin );
                string type_queue = BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.LOGIN_LoginQueue );
                
                // String.Replace swaps every occurrence of the PreLogin name. If that name is
                // absent, the main URL is returned unchanged.
                url = url.Replace ( type_pre, type_queue );
                return url;
            }
        }
        
        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public string token_1;
            public string token_2;

            public HttpResponseParam()
            {
                // With HttpConnection disabled, both tokens start as empty strings instead of
                // null.
                if ( OBMEREX.Network.HttpConnection.GetDisabled() )
                {
                    // 送信テストがOFFだったら勝手にデータ補完
                    token_1 = string.Empty;
                    token_2 = string.Empty;
                }
            }

            public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }
        
        // リクエストデータ
        private TaskLoginQueue.HttpRequestParam     mReqParam;

        public TaskLoginQueue (
            string sid,
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
		    // The request is built once in the constructor, so repeated Start calls send the same
		    // token.
		    mReqParam = new TaskLoginQueue.HttpRequestParam( sid );
		    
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
			var data = GetResponse<TaskLoginQueue.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() )
            {
                // The hash input is token_1 followed directly by the key, with no separator. The
                // order matters, because swapping the two parts gives a different digest.
                string kanitz = OBMEREX.Security.Cryptography.Hash.ComputeHash_SHA256( 
                                        (data.token_1 + OBMEREX_SingletonMonoBehaviour<OBMEREX_NetworkManager>.Instance.GetSHA256_HASH_KEY() )  );
                
                // For example, token_2 "abc" and a digest "d41f" give "abc-d41f".
                string fin_token = data.token_2 + "-" + kanitz;
                
                // Saved as the device id, so later code reading the local device id gets this
                // token.
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetDeviceId( fin_token );
			}
			
			return true;
		}
	}
}
