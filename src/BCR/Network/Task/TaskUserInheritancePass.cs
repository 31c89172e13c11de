/*
 * Sets a handover password and receives a limit_time from the server. The password is stored at
 * construction and copied into the request on the first Start. A repeated Start resends it with a
 * refreshed session ID. The URL comes from the HTTPS API builder. Done reads the typed response
 * without calling base.Done() and stores nothing.
 */
using LitJson;
using OBMEREX.Network;
using OBMEREX.Network.Task;
using OBMEREX.Network.TaskGroup;
using P31RestKit;
using OBMEREX.Network.HttpResponse;

namespace BCR.Network.Task
{
	/// <summary>
	/// 引継ぎパスワード発行依頼
	/// </summary>
	public class TaskUserInheritancePass : BCR_NetworkTaskBase
	{
		private string m_pass;
        private HttpRequestParam m_req;

		public TaskUserInheritancePass( string _pass, CallbackComplete cmp_func, CallbackError error_func )
		{
			m_pass = _pass;

			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			if( m_req == null ){
				var param = new HttpRequestParam();
				// Copied only on the first build, so one instance always sends the password it was
				// constructed with.
				param.pass = m_pass;
				m_req = param;
			}
			else{
				m_req.SetupSessionID();	
			}
			
			SetConnection( HttpConnection.StartRequest( m_req ) );
			return true;
		} //Start()

		/// <summary>終了処理</summary>
		public override bool Done()
		{
			var res = GetResponse<HttpResponseParam>();

			// A missing response gives false; an error response still gives true.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
			}
			return true;
		} //Done()

        /// <summary>リクエスト用パラメータ</summary>
        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID 
	    {
			public string pass;

			/// <summary>コマンドURL</summary>
	        public override string GetCommandUrl()
	        {
                return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl_HTTPS( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.USER_Inheritance_Pass ) );   
	        }           

	    } //HttpRequestParam()

	    /// <summary>レスポンス用パラメータ</summary>
	    public class HttpResponseParam : HttpConnection.ResponseParamBase
	    {   
			/// <summary>
			/// Returned by the server and left in the response; nothing here reads it.
			/// </summary>
			public int limit_time;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

	    } //HttpResponseParam()
	} //TaskUserInheritancePass

} //BCR.Network.Task
