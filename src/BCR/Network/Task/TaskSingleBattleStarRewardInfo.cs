/*
 * Requests star-reward info for one battle id. Start builds the request once and refreshes its
 * session ID on repeated calls. Done only checks that a typed response arrived and writes nothing
 * to shared state, so the rewards and star count are left in the response object.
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
	/// シングルバトル星報酬情報取得
	/// </summary>
	public class TaskSingleBattleStarRewardInfo : BCR_NetworkTaskBase
	{
		private int m_battle_id;
		private HttpRequestParam m_req;

		/// <summary>コンストラクタ</summary>
		public TaskSingleBattleStarRewardInfo( int _battle_id, CallbackComplete cmp_func, CallbackError error_func )
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			m_battle_id = _battle_id;
		}

		/// <summary>開始処理</summary>
		public override bool Start()
		{
			if( m_req == null ){
				var param = new HttpRequestParam();
				// battle_id is fixed at the first Start; later Starts keep it and renew only the
				// session ID.
				param.battle_id = m_battle_id;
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

			// False only when no response could be read as HttpResponseParam; a server error still
			// falls through to true.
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
			/// Filled from the constructor argument, never from elsewhere in this class.
			/// </summary>
			public int battle_id;

			/// <summary>コマンドURL</summary>
			public override string GetCommandUrl()
			{
			    return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SB_GetStarRewardInfo));	
			}

		} //HttpRequestParam()

		/// <summary>レスポンス用パラメータ</summary>
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public List<Reward> rewards;
			public int star;

			/// <summary>文字列出力</summary>
			public override string ToString()
			{
			   return JsonMapper.ToJson( this );
			}

		} //HttpResponseParam()
	} //TaskSingleBattleStarRewardInfo

} //BCR.Network.Task
