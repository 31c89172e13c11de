/*
 * Loads the main top-screen data. On success it applies the time, user status, character data and
 * daily mission to BCR_UserData, in that order. Start builds the request once and refreshes its
 * session ID on repeated calls. Done skips all updates when the response is missing or flagged as
 * an error. The top page and gacha list are left in the response object.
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
	/// TOP情報取得
	/// </summary>
	public class TaskTopGet : BCR_NetworkTaskBase
	{
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskTopGet( CallbackComplete cmp_func, CallbackError error_func )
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

			// False only when no typed response exists; errors return true with no updates.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
				var userdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;

				userdata.Time().Receive( res.current_time );

				userdata.Status().Receive( res.status );

				userdata.Receive( res.character, true );

				// Uses ReceiveDailyMission, not the battle variant, because this response carries
				// a DailyMission rather than a DailyMissionBattle.
				userdata.ReceiveDailyMission( res.dailymission );
			}
			return true;
		} //Done()

		/// <summary>リクエスト用パラメータ</summary>
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{	
			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.TOP_Get));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserStatus status;
			public UserCharacter character;
			public TopPage top;
			public DailyMission dailymission;
			/// <summary>
			/// Not applied to user data by this task.
			/// </summary>
			public List<GachaInfo> gacha;
			public int current_time;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskTopGet

} //BCR.Network.Task
