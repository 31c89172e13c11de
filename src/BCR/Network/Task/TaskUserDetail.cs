/*
 * Fetches detail for another user identified by a target uid. Start builds the request with that
 * uid once and refreshes its session ID on repeated calls. Done checks for a typed response and
 * stores nothing. Both user and current_time stay in the response, and the stored server time is
 * not updated by this task.
 */
using LitJson;
using BCR.Menu;
using OBMEREX.Network;
using OBMEREX.Network.Task;
using OBMEREX.Network.TaskGroup;
using P31RestKit;
using OBMEREX.Network.HttpResponse;

namespace BCR.Network.Task
{
	/// <summary>
	/// ユーザー詳細情報取得
	/// </summary>
	public class TaskUserDetail : BCR_NetworkTaskBase
	{
		private int m_target_uid;
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskUserDetail( int _target_uid, CallbackComplete cmp_func, CallbackError error_func )
		{
			m_target_uid = _target_uid;
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			// target_uid is taken from the constructor only when the request is first built.
			if( m_req == null ){
				var param = new HttpRequestParam();
				param.target_uid = m_target_uid;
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
			base.Done();
			
			var res = GetResponse<HttpResponseParam>();

			// False when the response is missing; an error response returns true.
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
			public int target_uid;

			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.USER_Detail));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			/// <summary>
			/// Not copied into BCR_UserData here.
			/// </summary>
			public UserDetail user;
			public int current_time;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskUserDetail

} //BCR.Network.Task
