/*
 * Asks the server to recover single-battle tickets and, on success, stores the returned gold and
 * ticket state in BCR_UserData. The request takes no arguments of its own. Start builds it once,
 * and a repeated call reuses it with a refreshed session ID. Done applies gold first, then
 * tickets, both taken from the same response.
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
	/// シングルバトルチケット回復
	/// </summary>
	public class TaskSingleBattleTicketRecovery : BCR_NetworkTaskBase
	{
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskSingleBattleTicketRecovery( CallbackComplete cmp_func, CallbackError error_func )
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

			// No response gives false; an error response gives true and changes nothing.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
				var userdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;

				// Gold is updated together with the tickets because this response carries both. It
				// has no current_time, so the stored server time is not touched.
				userdata.Status().ReceiveGold( res.gold );
				userdata.Character().ReceiveTicketSB( res.ticket_s );
			}
			return true;
		} //Done()

		/// <summary>リクエスト用パラメータ</summary>
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{	
			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SB_RecoveryTicket));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserGold gold;
			public UserTicket ticket_s;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskSingleBattleTicketRecovery

} //BCR.Network.Task
