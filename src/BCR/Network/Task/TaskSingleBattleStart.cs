/*
 * Starts a single battle for a cid and battle id, with a support user id and a continue flag. On
 * success it applies the server's updated time, gold, single-battle tickets, cash and battle daily
 * mission to BCR_UserData. The four ints are captured in the constructor and copied into the
 * request on the first Start. A repeated Start resends the same request with a refreshed session
 * ID. Done reads the typed response and applies it only when no error is flagged.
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
	/// シングル開始
	/// </summary>
	public class TaskSingleBattleStart : BCR_NetworkTaskBase
	{
		private int m_cid;
		private int m_battle_id;
		private int m_sup_uid;
		/// <summary>
		/// Stored as an int and sent as-is; no range is checked here.
		/// </summary>
		private int m_continue_flag;
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskSingleBattleStart( int _cid, int _battle_id, int _sup_uid, int _continue_flag, CallbackComplete cmp_func, CallbackError error_func )
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_cid = _cid;
			m_battle_id = _battle_id;
			m_sup_uid = _sup_uid;
			m_continue_flag = _continue_flag;
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			// All four values are copied only when the request is first built, so one instance
			// always sends the values it was constructed with.
			if( m_req == null ){
				var param = new HttpRequestParam();
				param.cid = m_cid;
				param.battle_id = m_battle_id;
				param.sup_uid = m_sup_uid;
				param.continue_flag = m_continue_flag;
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

			// No response gives false; an error response gives true without changing user data.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
				// Each Receive call takes its own part of the response. The wave is not applied
				// here and stays in the response object.
				var userdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;

				userdata.Time().Receive( res.current_time );

				userdata.Status().ReceiveGold( res.gold );
				userdata.Character().ReceiveTicketSB( res.ticket_s );
				userdata.Status().ReceiveCash( res.cash );

				// Uses the battle variant of the daily-mission receiver because this response
				// carries a DailyMissionBattle.
				userdata.ReceiveDailyMissionBattle( res.daily_mission );
			}
			return true;
		} //Done()

		/// <summary>リクエスト用パラメータ</summary>
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{	
			public int cid;
			public int battle_id;
			public int sup_uid;
			public int continue_flag;

			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SB_Start));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserGold gold;
			public UserTicket ticket_s;
			public int cash;
			public Wave wave;
			public int current_time;
			public DailyMissionBattle daily_mission;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskSingleBattleStart

} //BCR.Network.Task
