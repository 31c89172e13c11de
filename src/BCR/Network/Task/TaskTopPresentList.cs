/*
 * Fetches a page of presents selected by a limit and an offset. The constructor stores both
 * values, and Start copies them into the request the first time. Repeated Starts only renew the
 * session ID. Done checks for a typed response and applies nothing, leaving presents and total in
 * the response object.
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
	/// プレゼント情報取得
	/// </summary>
	public class TaskTopPresentList : BCR_NetworkTaskBase
	{
		private int m_limit;
		private int m_offset;
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskTopPresentList( int _limit, int _offset, CallbackComplete cmp_func, CallbackError error_func )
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
				// Example: built with limit 10 and offset 0, every Start of this instance asks for
				// limit=10, offset=0.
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

			// A missing response gives false; an error response falls through to true.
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
			/// <summary>
			/// These zero initializers are overwritten in Start with the constructor values, so
			/// they only show if the request is built some other way.
			/// </summary>
			public int limit = 0;
			public int offset = 0;

			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.TOP_PresentList));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<PresentInfo> presents;
			public int total;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskTopPresentList

} //BCR.Network.Task
