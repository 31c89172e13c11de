/*
 * Claims the presents whose ids are passed in and hands the resulting reward result to
 * BCR_UserData. The id list is stored at construction and placed into the request on the first
 * Start. A repeated Start reuses that request with a renewed session ID. Done applies the reward
 * result only when no error is flagged.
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
	/// プレゼント受け取り
	/// </summary>
	public class TaskTopPresentReceive : BCR_NetworkTaskBase
	{
		private List<int> m_pids;
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskTopPresentReceive( List<int> _pids, CallbackComplete cmp_func, CallbackError error_func )
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			// The list is kept by reference, not copied, so changes the caller makes to it before
			// the request is sent appear in the request.
			m_pids = _pids;
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			if( m_req == null ){
				var param = new HttpRequestParam();
				param.pids = m_pids;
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

			if( res == null ){
				// No response gives false; an error response gives true with nothing applied.
				return false;
			}

			if( !this.IsError() ){
				var userdata = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;

				// Only reward_result is applied; the presents list in the response is left as it
				// is.
				userdata.ReceiveRewardResult( res.reward_result );
			}
			return true;
		} //Done()

		/// <summary>リクエスト用パラメータ</summary>
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{	
			public List<int> pids;

			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.TOP_PresentReceive));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<PresentInfo> presents;
			public RewardResult reward_result;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskTopPresentReceive

} //BCR.Network.Task
