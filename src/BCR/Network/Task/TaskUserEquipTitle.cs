/*
 * Equips a title and, on success, records the title id in the user status. Start builds the
 * request once with the id and refreshes its session ID on repeated calls. The response carries no
 * fields. The local update therefore uses the id this task was constructed with, not anything the
 * server returns.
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
	/// 称号装備
	/// </summary>
	public class TaskUserEquipTitle : BCR_NetworkTaskBase
	{
		private int m_title_id;
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskUserEquipTitle( int _title_id, CallbackComplete cmp_func, CallbackError error_func )
		{
			m_title_id = _title_id;
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			if( m_req == null ){
				var param = new HttpRequestParam();
				param.title_id = m_title_id;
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

			// No response gives false; an error response gives true without changing the status.
			if( res == null ){
				return false;
			}

			if( !this.IsError() ){
				var userdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;

				// Uses the requested id, so the stored title matches what was asked for whenever
				// the server reports no error.
				userdata.Status().ReceiveTitle( m_title_id );
			}
			return true;
		} //Done()

		/// <summary>リクエスト用パラメータ</summary>
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{	
			/// <summary>
			/// Sent as-is; no check against the titles the user owns is made here.
			/// </summary>
			public int title_id;

			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.USER_Title));	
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
	} //TaskUserEquipTitle

} //BCR.Network.Task
