/*
 * Runs the account handover against a URL built from the pre-login endpoint, sending an explicit
 * session id, cid, id and password. Its request derives from HttpConnection.RequestParamBase, not
 * the session-ID base the other requests use. Start builds a fresh request on every call and does
 * not refresh a stored one. Done reads the typed response without calling base.Done() and stores
 * nothing.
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
	/// 引継ぎ実行
	/// </summary>
	public class TaskUserInheritanceExe : BCR_NetworkTaskBase
	{
		private string m_sid;
		private string m_cid;
		private string m_id;
		private string m_pass;

		public TaskUserInheritanceExe(  string _sid, string _cid, string _id, string _pass, CallbackComplete cmp_func, CallbackError error_func )
		{
			m_sid = _sid;
			m_cid = _cid;
			m_id = _id;
			m_pass = _pass;

			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			//引継ぎ実行はプレログインに対して行う
			var param = new HttpRequestParam();

			// The session id comes from the caller rather than from a session refresh, so every
			// Start sends the same sid.
			param.sid = m_sid;
			param.cid = m_cid;
			param.id = m_id;
			param.pass = m_pass;

			SetConnection( HttpConnection.StartRequest( param ) );
			return true;
		} //Start()

		/// <summary>終了処理</summary>
		public override bool Done()
		{
			var res = GetResponse<HttpResponseParam>();

			// A missing response gives false; otherwise true, error or not.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
			}
			return true;
		} //Done()

        /// <summary>リクエスト用パラメータ</summary>
        public class HttpRequestParam : HttpConnection.RequestParamBase 
	    {
			public string sid;
			public string cid;
			public string id;
			public string pass;

			/// <summary>コマンドURL</summary>
	        public override string GetCommandUrl()
	        {
				string url = OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetMainUrl();
				string preData = BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.LOGIN_PreLogin );
				string exeData = BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.USER_Inheritance_Exe );
				// string.Replace swaps every occurrence. For example, a main URL ending in the
				// pre-login API name ends in the handover-execute name afterwards. If the name is
				// absent, the main URL is used unchanged.
				url = url.Replace( preData, exeData );

                return url;
	        }           

	    } //HttpRequestParam()

	    /// <summary>レスポンス用パラメータ</summary>
	    public class HttpResponseParam : HttpConnection.ResponseParamBase
	    {   
			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

	    } //HttpResponseParam()
	} //TaskUserInheritanceExe
} //BCR.Network.Task
