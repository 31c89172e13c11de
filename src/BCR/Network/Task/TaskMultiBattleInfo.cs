/*
 * Fetches multiplayer battle info. On success, Done copies the server time and user status into
 * BCR_UserData and gives the WebSocket URL to BCR_WebSocketManager. The request carries only the
 * inherited session fields. The battle list and weekly info are left in the response object.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskMultiBattleInfo :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {

            public HttpRequestParam() : base() {

            }

            public override string GetCommandUrl()
            {
                // Endpoint chosen by the MB_GetInfo API name.
                return BCR_LoginManager.Instance.GetApiUrl( BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.MB_GetInfo ) );
            }
        }

        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase
        {
            public UserStatus                          status;                 // ステータス
            public List<Battle>                        battles;                // MB一覧
            public string                              wsurl;                  // MBServerURL
            public int                                 current_time;           // サーバ時間
            public MbWeekRankingInfo                   info;                   // MB週間情報

            public HttpResponseParam()
            {
            }

			public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson( this );
			}
        }

        public TaskMultiBattleInfo (
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
		}
		
		public override bool Start ()
		{
			// 指定のdataを作成
			var req_data = new TaskMultiBattleInfo.HttpRequestParam();
			
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( req_data ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			var data = GetResponse<TaskMultiBattleInfo.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ) {
                BCR_UserData ud = BCR_UserData.Instance;
                // The clock is updated before the status is stored, so anything that reacts to the
                // new status already sees this reply's server time.
                ud.Time().Receive( data.current_time );
                ud.Status().Receive( data.status );
                // The WebSocket URL is handed to its manager here, so a socket connection opened
                // after this task uses the URL from the latest reply.
                OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SetWsUrl( data.wsurl );
			}
			
			// Returns true even if IsError() is set. Only a null response returns false.
			return true;
		}
	}
}
