/*
 * Fetches a page of notices selected by a limit and an offset. The constructor captures both
 * values, and Start copies them into the request on its first call. Later Starts refresh only the
 * session ID. Done checks that a typed response arrived and leaves infos and total in it without
 * touching shared state.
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
	/// お知らせ一覧取得
	/// </summary>
	public class TaskTopInfomation : BCR_NetworkTaskBase
	{
		private int m_limit;
		private int m_offset;
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskTopInfomation( int _limit, int _offset, CallbackComplete cmp_func, CallbackError error_func )
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_limit = _limit;
			m_offset = _offset;
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			if( m_req == null ){
				var param = new HttpRequestParam();
				// Example: a task built with limit 20 and offset 40 sends limit=20 and offset=40
				// on every Start of that instance. A different page needs a new task.
				param.limit = m_limit;
				param.offset = m_offset;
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

			// No response gives false; an error response still gives true.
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
			public int limit;
			public int offset;
			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.TOP_Infomation));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<Infomation> infos;
			/// <summary>
			/// Returned next to the list; nothing here compares it with the number of infos.
			/// </summary>
			public int total;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskTopInfomation

} //BCR.Network.Task
