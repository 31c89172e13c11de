/*
 * Fetches the top-screen daily-mission reward data. Start builds the parameterless request once
 * and renews its session ID on repeated calls. On a non-error response, Done updates only the
 * server time in BCR_UserData. The dailymission detail is left in the response object.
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
	/// TOPデイリーミッション報酬取得
	/// </summary>
	public class TaskTopDailyMission : BCR_NetworkTaskBase
	{
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskTopDailyMission( CallbackComplete cmp_func, CallbackError error_func )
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
			base.Done();
			
			var res = GetResponse<HttpResponseParam>();

			// A missing response gives false; an error response gives true with nothing applied.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
				var userdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				// Only current_time is applied here; dailymission is not passed to user data by
				// this task.
				userdata.Time().Receive( res.current_time );

			}
			return true;
		} //Done()

		/// <summary>リクエスト用パラメータ</summary>
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{	
			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.TOP_DailyMission));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			/// <summary>
			/// Returned by the server but not read anywhere in this class.
			/// </summary>
			public DailyMissionDetail dailymission;
			public int current_time;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskTopDailyMission

} //BCR.Network.Task
