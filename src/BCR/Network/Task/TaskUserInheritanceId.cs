/*
 * Requests an account handover id over HTTPS. The request has no fields of its own. Start builds
 * it once and refreshes its session ID on repeated calls. Done reads the typed response without
 * calling base.Done() and stores nothing, leaving the issued id in the response object.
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
	/// 引継ぎID発行依頼
	/// </summary>
	public class TaskUserInheritanceId : BCR_NetworkTaskBase
	{
        private HttpRequestParam m_req;

		public TaskUserInheritanceId(  CallbackComplete cmp_func, CallbackError error_func )
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			if( m_req == null ){
				var param = new HttpRequestParam();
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

			// No response gives false; an error response returns true.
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
			/// <summary>コマンドURL</summary>
	        public override string GetCommandUrl()
	        {
                // Uses GetApiUrl_HTTPS, whereas the battle and top requests build their URL with
                // GetApiUrl.
                return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl_HTTPS( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.USER_Inheritance_Id ) );   
	        }           

	    } //HttpRequestParam()

	    /// <summary>レスポンス用パラメータ</summary>
	    public class HttpResponseParam : HttpConnection.ResponseParamBase
	    {   
			/// <summary>
			/// Not saved anywhere by this class.
			/// </summary>
			public string id;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

	    } //HttpResponseParam()
	} //TaskUserInheritanceId

} //BCR.Network.Task
