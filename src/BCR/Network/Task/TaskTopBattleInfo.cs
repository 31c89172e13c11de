/*
 * Loads the top screen's single and multi battle info. It then updates the stored time and user
 * status and passes the returned WebSocket URL to BCR_WebSocketManager. Start builds the request
 * once and refreshes its session ID on repeated calls. Done applies the response only when no
 * error is flagged. The battle lists and events are left in the response object.
 */
using System.Collections.Generic;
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
	/// TOPシングル・マルチ情報取得
	/// </summary>
	public class TaskTopBattleInfo : BCR_NetworkTaskBase
	{
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskTopBattleInfo( CallbackComplete cmp_func, CallbackError error_func )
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

			// No response gives false; an error response gives true without any updates.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
				var userdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;

				userdata.Time().Receive( res.current_time );

				userdata.Status().Receive( res.status );

				// Runs only on a non-error response, so a failed call never reaches SetWsUrl.
				OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SetWsUrl( res.wsurl );
			}
			return true;
		} //Done()

		/// <summary>リクエスト用パラメータ</summary>
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{	
			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.TOP_BattleInfo));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserStatus status;
			public List<Battle> single_battles;
			public List<Battle> multi_battles;
			public string wsurl;
			public List<EventDetail> events;
			public int current_time;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskTopBattleInfo

} //BCR.Network.Task
