/*
 * Starts a session and loads the player's state. Start sends a request carrying only the inherited
 * session fields to the start API URL. On success, Done feeds each part of the reply into
 * BCR_UserData in a fixed order: time, name, status, armours, loadouts, character, titles, items
 * and the push setting. It then saves the resulting character id through BCR_LocalSaveManager.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskStartSession :  BCR_NetworkTaskBase
	{

        public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
        {
            public HttpRequestParam() : base() {
            }

            public override string GetCommandUrl() {
                // The start URL comes from its own login manager method, not from the API name
                // table.
                return BCR_LoginManager.Instance.GetStartApiUrl();
            }
        }

        public class HttpResponseParam : OBMEREX.Network.HttpConnection.ResponseParamBase {

            public string                   uname;              // ユーザ名
            public UserStatus               status;             // ユーザステータス
            public UserCharacter            character;          // キャラ決定
            public List<UserArmour>         armours;            // アーマー
            public List<UserLoadout>        loadouts;           // ロードアウト
            public List<int>                titles;             // 称号
            public List<UserItem>           items;              // アイテム
            public int                      current_time;       // サーバ時間
            
            public int                      push_off;           // Push通知: 0 = 通知停止
            
            public HttpResponseParam() {
            }
            
			public override string ToString () {
				return LitJson.JsonMapper.ToJson( this );
			}
        }

        public TaskStartSession (
            TaskBase.CallbackComplete cmp_func,
            TaskBase.CallbackError error_func )
		{
			SetCallcakComplete ( cmp_func );
			SetCallcakError ( error_func );
		}
		
		public override bool Start ()
		{
			// The request object is created inline because it has no fields to fill.
			SetConnection ( OBMEREX.Network.HttpConnection.StartRequest ( new TaskStartSession.HttpRequestParam() ) );
			
			return true;
		}
		
		public override bool Done ()
		{
			base.Done ();
			
			var data = GetResponse<TaskStartSession.HttpResponseParam>();
			
			// 取得失敗
			if ( data == null ) {
				return false;
			}
			
			if ( !IsError() ) {
				
				BCR_UserData ud = BCR_UserData.Instance;
                // The clock is set first, so every later Receive call sees the server time of this
                // reply.
                ud.Time().Receive( data.current_time );
                ud.Status().ReceiveName( data.uname );		// Status を先に Receive
				ud.Status().Receive( data.status );
				ud.Receive( data.armours );					// Character を receive する前に armour receive( default装備をロードする処理を回避 )
				ud.Receive( data.loadouts );				// armour receive 前に loadout receive( 結局場所が逆になる )
				// The character is applied only after both armours and loadouts, as the order
				// described in the comments above requires.
				ud.Receive( data.character, false );
				ud.ReceiveTitles( data.titles);
				ud.ReceiveItems ( data.items);
				ud.ReceiveOptionPushOff( data.push_off );
				
				// Read back from user data after the character was received, so the saved id is
				// the one just applied. Moving this above the character Receive call would save
				// the previous id.
				int id = ud.Character().GetID();
				OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetCharaId ( id );
			}
			// Returns true whether or not IsError() is set. Only a null response returns false.
			return true;
		}
	}
}
