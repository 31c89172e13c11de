/*
 * Fetches single-battle info for one cid and, on success, feeds the server time and user status
 * into the shared BCR_UserData singleton. The constructor stores the cid and both callbacks. Start
 * builds the request on its first call and hands it to HttpConnection. A later Start on the same
 * instance reuses that request after refreshing its session ID. Done reads the typed response and
 * applies it.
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
	/// シングルバトル情報取得
	/// </summary>
	public class TaskSingleBattleInfo : BCR_NetworkTaskBase
	{
		private int m_cid;
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskSingleBattleInfo( int _cid, CallbackComplete cmp_func, CallbackError error_func )
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_cid = _cid;
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			// The cid is copied into the request only here, so a repeated Start resends the value
			// captured at construction with only the session ID renewed.
			if( m_req == null ){
				var param = new HttpRequestParam();
				param.cid = m_cid;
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

			// A missing response gives false. An error response still gives true, but user data is
			// left untouched.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
				var userdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;

				userdata.Time().Receive( res.current_time );

				userdata.Status().Receive( res.status );
			}
			return true;
		} //Done()

		/// <summary>リクエスト用パラメータ</summary>
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{	
			public int cid;

			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SB_GetInfo));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserStatus status;
			/// <summary>
			/// Not applied to user data in Done; it stays in the response object.
			/// </summary>
			public List<Battle> battles;
			public int current_time;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskSingleBattleInfo

} //BCR.Network.Task
