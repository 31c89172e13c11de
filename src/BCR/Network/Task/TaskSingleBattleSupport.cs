/*
 * Fetches the single-battle support user list. The request has no fields beyond those of
 * BCR_RequestParamBaseSIDUIDNID. Start creates the request once and refreshes its session ID on
 * later calls. Done only confirms that a typed response arrived and leaves the users list in the
 * response without touching shared user data.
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
	/// シングルバトル助っ人一覧取得
	/// </summary>
	public class TaskSingleBattleSupport : BCR_NetworkTaskBase
	{
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskSingleBattleSupport( CallbackComplete cmp_func, CallbackError error_func )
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

			// False when the response is missing; an error response still returns true.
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
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SB_GetSupport));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			/// <summary>
			/// Nothing in this class reads the list, so an empty list causes nothing different in
			/// Done.
			/// </summary>
			public List<SupportUser> users;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskSingleBattleSupport

} //BCR.Network.Task
