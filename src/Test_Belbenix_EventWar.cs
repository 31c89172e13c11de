/*
 * Draws an immediate-mode Unity GUI that drives the event-war and multibattle network calls by
 * hand. Start loads a saved device id. Each OnGUI pass then hands that id to the login manager,
 * and once logged in, shows the war info and rankings that HTTP callbacks have stored in fields on
 * earlier frames. A sortie button picks the battle id and weapon battle id, then starts a
 * coroutine that waits in turn for login, for the multibattle info response and for the WebSocket
 * entry callback. While the WebSocket is connected, the send controls switch on the database's
 * multibattle state, and the database contents are listed below them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using OBMEREX.Network;
using BCR.Network.Task;
using BCR.Network.WsTask;
using STATE = BCR_MB_DEFINE.STATE;

public class Test_Belbenix_EventWar : MonoBehaviour 
{
	/// <summary>
	/// Setup and the SetVirtualServer call run here, before the first OnGUI pass, so every request
	/// made from the panel comes after them.
	/// </summary>
	void Start () 
	{
		BCR_MainSystem.Setup();
		VirtualServer.SetVirtualServer( false );
		// Without a saved key, m_device_id keeps its field default "001".
		if( PlayerPrefs.HasKey( _key_did ) )
		{
			m_device_id = PlayerPrefs.GetString( _key_did );
		}
	}

	void Update () 
	{

	}

	// The pages below were drawn from nowhere (no OnGUI).
	void OnGUI()
	{
		// Clearing m_debug_gui hides the whole panel, including the login controls.
		if( !m_debug_gui )
		{
			return;
		}
		// opt and m_screen_rect are rebuilt on every pass so that a resized window is picked up;
		// Screen.height / 24 is integer division, so a height of 1080 gives 45-pixel rows.
		opt = GUILayout.Height( Screen.height / 24 );
		m_screen_rect = new Rect( 0.0f, 0.0f, Screen.width, Screen.height );
		OnGUI_Common();
		// The login block is drawn before the logged-in check so the device id can be set and
		// login requested; everything after that check needs a completed login.
		OnGUI_Login();
		if( !BCR_LoginManager.Instance.IsLoggedIn() )
		{
			return;
		}
		GUILayout.Label( m_infomation );
		OnGUI_War();
		// The post controls and the database dump read BCR_WebSocketManager's database, so they
		// appear only while the socket reports connected.
		if( BCR_WebSocketManager.Instance.IsConnect() )
		{
			OnGUI_MBPost();
			OnGUI_MBDatabase();
		}
	}

	private void DrawTitle( string title, Color color )
	{
		// The tint is reset to white right after the field; without the reset it would carry over
		// to every later widget in the pass.
		GUI.color = color;
		GUILayout.TextField( title );
		GUI.color = Color.white;
	}

	private void DrawBox( string str )
	{
		GUILayout.Box( str );
	}

	/// <summary>
	/// Redraws the current value each pass and writes back only text that parses as an int, so a
	/// failed parse leaves value unchanged and the box snaps back on the next pass; for example,
	/// typing "12a" over 12 keeps 12, and clearing the box does too.
	/// </summary>
	private void DrawInputInt( string name, ref int value )
	{
		GUILayout.Label( name );
		string text = GUILayout.TextArea( value.ToString(), GUILayout.Width( Screen.width / 4 ), GUILayout.Height( Screen.height / 24 ) );
		int parsed;
		if( int.TryParse( text, out parsed ) )
		{
			value = parsed;
		}
	}

	private void DrawInputStr( string name, ref string value )
	{
		GUILayout.Label( name );
		// Unlike DrawInputInt, every edit is stored as typed, with no parsing.
		value = GUILayout.TextArea( value, GUILayout.Width( Screen.width / 4 ), GUILayout.Height( Screen.height / 24 ) );
	}
	
	private void CallbackComplete( HttpConnection.ResponseParamBase res )
	{
		// Counts completed HTTP responses and ignores their content; Coroutine_StartMultibattle
		// resets this count to 0 and waits for it to rise.
		++m_callback_complete_cnt;
	}
	private void CallbackError( int code )
	{
		// Only logs the code; no field is touched, so a failed war-info or ranking request leaves
		// the previous response on screen.
		Debug.LogWarning( "CallbackError = " + code );
	}

	//----------------------------------------------------------------------------
	// For WebSocket
	private void CallbackCompleteWs( OBMEREX.Network.WebSocketParam.ResponseParamBase res )
	{
		Debug.Log( "*Ws* CallbackComplete = " + res );
	}
	private void CallbackErrorWs( string code )
	{
		Debug.LogWarning( "*Ws* CallbackError = " + code );
	}

	//----------------------------------------------------------------------------
	private void CallbackComplete_WarInfo( HttpConnection.ResponseParamBase res )
	{
		// Each of these callbacks casts the base response to the concrete type of the request it
		// was paired with, and the cast throws if it is paired with a different request; OnGUI_War
		// draws from the stored field on later frames.
		m_war_info = (TaskEventWarInfo.HttpResponseParam)res;
	}
	private void CallbackComplete_Ranking21( HttpConnection.ResponseParamBase res )
	{
		// Receives the MB_WarTeam border ranking requested by the team-rank button.
		m_ranking_21 = (TaskMultiWeekRankingBorder.HttpResponseParam)res;
	}
	private void CallbackComplete_Ranking22( HttpConnection.ResponseParamBase res )
	{
		// Receives the MB_WarInvest border ranking requested by the investment-rank button.
		m_ranking_22 = (TaskMultiWeekRankingBorder.HttpResponseParam)res;
	}
	private void CallbackComplete_RankingTop10( HttpConnection.ResponseParamBase res )
	{
		m_ranking_top10 = (TaskEventWarRanking.HttpResponseParam)res;
	}

	private void OnGUI_Common()
	{
		// Fills the screen with an empty box as a backdrop behind the layout widgets.
		GUI.Box( m_screen_rect, string.Empty );
	}

	private void OnGUI_Login()
	{
		GUILayout.BeginHorizontal();
		{
			GUILayout.Box( "ユーザー識別IDを設定", opt );
			var s = GUILayout.TextArea( m_device_id, opt );
			// PlayerPrefs is written only when the text actually changed, not on every pass.
			if( !s.Equals( m_device_id ) )
			{
				m_device_id = s;
				PlayerPrefs.SetString( _key_did , m_device_id );
			}
			// The prefixed id is passed on every pass, so "001" reaches the login manager as
			// "BCR-DEBUG-001"; the stored value never includes the prefix.
			BCR_LoginManager.Instance.DebugDeviceId( _preset_did + m_device_id );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		{
			GUI.color = Color.red;
			if( GUILayout.Button( "ログイン開始！！", opt ) )
			{
				// Login starts only from this click; the coroutine merely waits on IsLoggingIn and
				// IsLoggedIn.
				BCR_LoginManager.Instance.RequestLogin();
			}
			GUI.color = Color.white;
		}
		GUILayout.EndHorizontal();
	}

	private void OnGUI_War()
	{
		// The war block needs a stored war-info response. The ranking panels and the request
		// buttons below are drawn either way, so the first fetch can always be made.
		if( m_war_info != null )
		{
			DrawTitle( "大規模戦情報", Color.cyan );
			// my_team 0 is shown as red and any other value as blue; the same test picks the red
			// or blue weapon battle id further down.
			GUILayout.Label( ( m_war_info.my_team == 0 ) ? "赤" : "青" );
			for( int i = 0; i < m_war_info.battles.Count; i++ )
			{
				GUILayout.BeginHorizontal();
				EventWarBattle battle = m_war_info.battles[i];
				string str_stack = string.Empty;
				for( int j = 0; j < battle.weapon_stack.Count; j++ )
				{
					EventWarWeaponStack ws = battle.weapon_stack[j];
					// Each stack entry adds one bracketed group, such as "[wid:3,cnt:5,wbid:7]".
					str_stack += "["+"wid:" + ws.weapon_id + ",cnt:" + ws.kill_cnt + ",wbid:" + ws.weapon_battle_id + "]";
				}
				GUILayout.Label( "BID:" + battle.battle_id + ",赤:" + battle.point_red + ",青:" + battle.point_blue + str_stack );
				GUI.color = Color.red;
				// A battle with stacked weapons offers a weapon sortie built from the first stack
				// entry only; otherwise it offers a plain sortie on the battle's own id with
				// weapon battle id 0.
				if( battle.weapon_stack.Count > 0 )
				{
					EventWarWeaponStack ws = battle.weapon_stack[0];
					if( GUILayout.Button( "兵器戦出撃", opt ) )
					{
						EventWarWeaponInfo winfo;
						// List.Find returns null when no weapon info has this weapon_id; that case
						// is logged and no sortie starts.
						winfo = m_war_info.weapon_infos.Find(
							delegate( EventWarWeaponInfo a ){ return a.weapon_id == ws.weapon_id; }
						);
						if( winfo == null )
						{
							Debug.LogError( "winfo = null . weapon_id = " + ws.weapon_id );
						}
						else
						{
							// The battle id comes from the weapon info's team-specific id, not
							// from battle.battle_id; for example, my_team 1 takes battle_id_blue.
							m_battle_id = ( m_war_info.my_team == 0 ) ? winfo.battle_id_red : winfo.battle_id_blue;
							m_battle_weapon_id = ws.weapon_battle_id;
							// The coroutine reads m_battle_id and m_battle_weapon_id only when it
							// reaches Connect, after login and the MB info response.
							StartCoroutine( Coroutine_StartMultibattle() );
						}
					}
				}
				else
				{
					if( GUILayout.Button( "出撃", opt ) )
					{
						m_battle_id = battle.battle_id;
						m_battle_weapon_id = 0;
						StartCoroutine( Coroutine_StartMultibattle() );
					}
				}
				// Resetting the tint before EndHorizontal keeps the next battle row and the later
				// labels from being drawn red.
				GUI.color = Color.white;
				GUILayout.EndHorizontal();
			}
			GUILayout.Label( "チーム資金:" + m_war_info.team_cash );

			// Server times, here and in the log list, go through
			// OBMEREX_Utility_DateTime.GetLocalTime before display.
			System.DateTime next_time = OBMEREX_Utility_DateTime.GetLocalTime( m_war_info.next_weapon_time );
			GUILayout.Label( "次の兵器時刻:" + next_time.ToString() );
			
			// The scroll position lives in a field so that it survives from one pass to the next.
			mScrollLog = GUILayout.BeginScrollView( mScrollLog );
			for( int i = 0; i < m_war_info.logs.Count; i++ )
			{
				EventWarLog log = m_war_info.logs[i];
				System.DateTime time = OBMEREX_Utility_DateTime.GetLocalTime( log.time );
				GUILayout.Label( time.ToString() + ":" + log.msg );
			}
			GUILayout.EndScrollView();
		}
		DrawTitle( "ランキング情報", Color.cyan );
		if( m_ranking_21 != null )
		{
			DrawTitle( "チーム別ランキング情報", Color.cyan );
			// my_rank is null when the player is unranked, which shows the out-of-rank label
			// instead of point, rank and range.
			var my = m_ranking_21.info.my_rank;
			if( my == null )
			{
				GUILayout.Label( "ランク外" );
			}
			else
			{
				GUILayout.Label( m_ranking_21.info.my_point + ":,Rank:" + my.rank + ",Range:" + my.range );
			}
			mScrollRanking21 = GUILayout.BeginScrollView( mScrollRanking21 );
			// Each border row shows its percentile and point threshold.
			for( var i = 0; i < m_ranking_21.table.Count; i++ )
			{
				GUILayout.Label( m_ranking_21.table[i].percentile + ":,Pt:" + m_ranking_21.table[i].point );
			}
			GUILayout.EndScrollView();
		}

		if( m_ranking_22 != null )
		{
			DrawTitle( "出資ランキング情報", Color.cyan );
			var my = m_ranking_22.info.my_rank;
			if( my == null )
			{
				GUILayout.Label( "ランク外" );
			}
			else
			{
				GUILayout.Label( m_ranking_22.info.my_point + ":,Rank:" + my.rank + ",Range:" + my.range );
			}
			mScrollRanking22 = GUILayout.BeginScrollView( mScrollRanking22 );
			for( var i = 0; i < m_ranking_22.table.Count; i++ )
			{
				GUILayout.Label( m_ranking_22.table[i].percentile + ":,Pt:" + m_ranking_22.table[i].point );
			}
			GUILayout.EndScrollView();
		}

		if( m_ranking_top10 != null )
		{
			DrawTitle( "TOP10ランキング情報", Color.cyan );
			// The top-10 response carries my_rank directly rather than under info, and its rows
			// add a name.
			var my = m_ranking_top10.my_rank;
			if( my == null )
			{
				GUILayout.Label( "ランク外" );
			}
			else
			{
				GUILayout.Label( "Rank:" + my.rank + ",Pt:" + my.point );
			}
			mScrollRankingTop10 = GUILayout.BeginScrollView( mScrollRankingTop10 );
			for( var i = 0; i < m_ranking_top10.table.Count; i++ )
			{
				GUILayout.Label( m_ranking_top10.table[i].rank + ":,Pt:" + m_ranking_top10.table[i].point + "," + m_ranking_top10.table[i].name );
			}
			GUILayout.EndScrollView();
		}

		if( GUILayout.Button( "大規模戦情報取得", opt ) )
		{
			// A refresh replaces m_war_info only when its response arrives; until then the old
			// data stays on screen.
			BCR_NetworkInterface.RequestEventWarInfo( CallbackComplete_WarInfo, CallbackError );
		}

		DrawTitle( "送信コマンド", Color.magenta );
		GUILayout.BeginHorizontal();
			if( GUILayout.Button( "チーム別Rank", opt ) )
			{
				// Both border rankings use the same request and differ only by ranking id and by
				// the callback field they fill.
				BCR_NetworkInterface.RequestRankingBorder( TaskMultiWeekRankingBorder.RANKING_ID.MB_WarTeam, CallbackComplete_Ranking21, CallbackError );
			}
			if( GUILayout.Button( "出資Rank", opt ) )
			{
				BCR_NetworkInterface.RequestRankingBorder( TaskMultiWeekRankingBorder.RANKING_ID.MB_WarInvest, CallbackComplete_Ranking22, CallbackError );
			}
			if( GUILayout.Button( "トップ10Rank", opt ) )
			{
				BCR_NetworkInterface.RequestEventWarRanking( CallbackComplete_RankingTop10, CallbackError );
			}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
			// m_war_donation starts at 100 and is sent as entered; its completion only increments
			// the shared counter.
			DrawInputInt( "cash" , ref m_war_donation );
			if( GUILayout.Button( "出資実行", opt ) )
			{
				BCR_NetworkInterface.RequestEventWarDonation( m_war_donation, CallbackComplete, CallbackError );
			}
		GUILayout.EndHorizontal();
	}

	private IEnumerator Coroutine_StartMultibattle()
	{
		// Runs three polling waits in order, yielding once per frame each: login finishing, the MB
		// info response, then the WebSocket entry callback. m_infomation gathers the progress
		// lines shown under the login block.
		m_infomation = "ログイン中・・・";
		while( BCR_LoginManager.Instance.IsLoggingIn() )
		{
			yield return null;
		}

		// The counter is reset before the request is sent, so that earlier completions cannot end
		// the wait below.
		m_callback_complete_cnt = 0;
		// If login did not succeed after the wait, only the failure line is added and nothing is
		// requested.
		if( BCR_LoginManager.Instance.IsLoggedIn() )
		{
			m_infomation += "\nログイン完了！";
			BCR_NetworkInterface.RequestMBInfo( CallbackComplete, CallbackError );
			
			m_infomation += "\nマルチバトル情報取得中・・・";
			while( m_callback_complete_cnt == 0 )
			{
				yield return null;
			}

			m_infomation += "\nマルチバトル情報取得完了！";
			BCR_WebSocketManager bcr_wsm = BCR_WebSocketManager.Instance;
			// Connect gets the ids chosen by the sortie button; OnEntryComplete sets the flag that
			// the next loop polls.
			bcr_wsm.Connect( m_battle_id, m_battle_weapon_id, true, OnEntryComplete );
			m_infomation += "\nマルチバトルマッチングサーバーへ接続中・・・";
			while( !m_entry_complete )
			{
				yield return null;
			}

			m_infomation += "\nマルチバトルマッチングサーバーへ接続完了！";
			// The progress text stays visible for 3 seconds and is then cleared.
			yield return new WaitForSeconds( 3.0f );
			m_infomation = string.Empty;
		}
		else
		{
			m_infomation += "\nログイン失敗";
		}
	}

	private void OnEntryComplete()
	{
		// Passed to Connect as its entry callback.
		m_entry_complete = true;
	}

	private void OnGUI_MBPost()
	{
		// Draws the controls for the database's current multibattle state; any state without a
		// case draws nothing. Because m_mb_state_old is updated at the end of every pass, the
		// BattleReady setup runs only on the first pass after entering that state.
		BCR_WebSocketManager bcr_wsm = BCR_WebSocketManager.Instance;
		BCR_WebSocketDatabase bcr_db = bcr_wsm.GetDatabase();

		var opt_2 = GUILayout.Height( Screen.height / 24 );
		switch( bcr_db.GetMbState() )
		{
			case STATE.MatchingFriend:
				if( GUILayout.Button( "Go to All Matching", opt_2 ) )
				{
					bcr_wsm.SendMatchingAll();
				}
				break;
			case STATE.BattleReady:
				// On entering BattleReady, the AI owner id defaults to the first user whose
				// connect is 0.
				if( m_mb_state_old != bcr_db.GetMbState() )
				{
					WsMbUser user;
					user = bcr_db.m_users.Find(
						delegate( WsMbUser a ){ return a.connect == 0; }
					);
					
					if( user != null )
					{
						m_ws_game_owner_user_id = user.uid;
					}
					else if( bcr_db.m_users.Count > 2 )
					{
						// When no user has connect == 0, the owner falls back to the third entry
						// if there is one; otherwise the current value is kept.
						m_ws_game_owner_user_id = bcr_db.m_users[2].uid;
					}
					// The default target is the second user entry when the list has at least two
					// users.
					if( bcr_db.m_users.Count > 1 )
					{
						m_ws_game_user_id = bcr_db.m_users[1].uid;
					}
				}
				GUILayout.BeginHorizontal();
				// m_ws_ready starts at 10000 and is sent as typed.
				DrawInputInt( "ready" , ref m_ws_ready );
				if( GUILayout.Button( "Send Ready", opt_2 ) )
				{
					bcr_wsm.SendBattleReady( m_ws_ready );
				}
				GUILayout.EndHorizontal();
				break;
			case STATE.Battle:
				GUILayout.BeginHorizontal();
				DrawInputInt( "Damage", ref m_ws_game_my_damage );
				if( GUILayout.Button( "Send My Damage", opt_2 ) )
				{
					bcr_wsm.SendGame_MyDamage( m_ws_game_my_damage );
				}
				GUILayout.EndHorizontal();

				// Host-only controls: user damage to the typed user, and the same damage through
				// the overload that also takes the AI User id first.
				if( bcr_wsm.IsHost() )
				{
					GUILayout.BeginHorizontal();
					DrawInputInt( "User", ref m_ws_game_user_id );
					DrawInputInt( "Damage", ref m_ws_game_user_damage );
					if( GUILayout.Button( "Send User Damage", opt_2 ) )
					{
						bcr_wsm.SendGame_UserDamage( m_ws_game_user_id, m_ws_game_user_damage );
					}
					GUILayout.EndHorizontal();

					GUILayout.BeginHorizontal();
					DrawInputInt( "AI User", ref m_ws_game_owner_user_id );
					if( GUILayout.Button( "Send AI User Damage", opt_2 ) )
					{
						bcr_wsm.SendGame_UserDamage( m_ws_game_owner_user_id, m_ws_game_user_id, m_ws_game_user_damage );
					}
					GUILayout.EndHorizontal();
				}

				GUILayout.BeginHorizontal();
				DrawInputInt( "Enemy Instance id", ref m_ws_game_enemy_id );
				DrawInputInt( "Damage", ref m_ws_game_enemy_damage );
				if( GUILayout.Button( "Send Enemy Damage", opt_2 ) )
				{
					bcr_wsm.SendGame_EnemyDamage( m_ws_game_enemy_id, m_ws_game_enemy_damage, 0 );
				}
				GUILayout.EndHorizontal();

				// Down
				GUILayout.BeginHorizontal();
				DrawInputInt( "Down idx", ref m_ws_game_enemy_down_idx );
				// Down damage needs the enemy with the typed instance id in the database and a
				// down entry at the typed index; for example, index 2 on an enemy with two downs
				// hides the button.
				WsMbEnemy enemy = bcr_db.m_enemys.Find(
					delegate( WsMbEnemy a ){ return a.id == m_ws_game_enemy_id; }
				);
				if( enemy != null && (enemy.downs != null) && ( enemy.downs.Count > m_ws_game_enemy_down_idx ) )
				{
					var down = enemy.downs[m_ws_game_enemy_down_idx];
					int down_enemy_id = down.id;
					if( GUILayout.Button( "Send Enemy DownDamage > id:" + down_enemy_id, opt_2 ) )
					{
						// Sends the down entry's own id with the enemy id, reusing the damage
						// typed for enemy damage.
						bcr_wsm.SendGame_EnemyDownDamage( m_ws_game_enemy_id, down_enemy_id, m_ws_game_enemy_damage );
					}
				}
				GUILayout.EndHorizontal();
				if( bcr_wsm.IsHost() )
				{
					GUILayout.BeginHorizontal();
					DrawInputInt( "AI User", ref m_ws_game_owner_user_id );
					if( GUILayout.Button( "Send AI Enemy Damage", opt_2 ) )
					{
						bcr_wsm.SendGame_EnemyDamage( m_ws_game_owner_user_id, m_ws_game_enemy_id, m_ws_game_enemy_damage, 0 );
					}
					GUILayout.EndHorizontal();
				}

				GUILayout.BeginHorizontal();
				DrawInputInt( "Burst id", ref m_ws_game_burst_id );
				if( GUILayout.Button( "Send Burst", opt_2 ) )
				{
					bcr_wsm.SendGame_Burst( m_ws_game_burst_id, null );
				}
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				WsMbMatchingUser match_user;
				// Picks the first matching user whose uid differs from the local user's id.
				match_user = bcr_db.m_matching_users.Find(
					delegate( WsMbMatchingUser a ){ return a.uid != BCR_UserData.Instance.GetUserId(); }
				);
				// The rescue uid is reset from the first other matching user every frame, so a
				// typed value only holds for the frame the button is pressed. If no other user is
				// found, the current value is kept.
				if( match_user != null )
				{
					m_ws_game_rescue_uid = match_user.uid;
				}
				DrawInputInt( "Rescue uid", ref m_ws_game_rescue_uid );
				if( GUILayout.Button( "Send Rescue", opt_2 ) )
				{
					bcr_wsm.SendGame_Rescue( m_ws_game_rescue_uid );
				}
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				DrawInputInt( "room", ref m_ws_game_room );
				if( GUILayout.Button( "Send Room", opt_2 ) )
				{
					bcr_wsm.SendGame_Room( m_ws_game_room );
				}
				// The second room button appears only when such another user exists, and targets
				// that user's uid.
				if( match_user != null && GUILayout.Button( "Send Room " + match_user.uid, opt_2 ) )
				{
					bcr_wsm.SendGame_Room( match_user.uid, m_ws_game_room );
				}
				GUILayout.EndHorizontal();

				if( bcr_wsm.IsHost() )
				{
					GUILayout.BeginHorizontal();
					// Spawn values are typed here; Send Spawn passes null for the down list, while
					// Send Spawn Down attaches three fixed entries to the same values.
					DrawInputInt( "Enemy Id", ref m_ws_game_spawn_enemy_id );
					DrawInputInt( "HPid", ref m_ws_game_spawn_hp );
					DrawInputInt( "Pos", ref m_ws_game_spawn_pos );
					DrawInputInt( "Time", ref m_ws_game_spawn_time );
					GUILayout.EndHorizontal();
					if( GUILayout.Button( "Send Spawn", opt_2 ) )
					{
						bcr_wsm.SendGame_Spawn( m_ws_game_spawn_enemy_id, m_ws_game_spawn_hp, m_ws_game_spawn_pos, m_ws_game_spawn_time, null );
					}
					if( GUILayout.Button( "Send Spawn Down", opt_2 ) )
					{
						List<WsMbSpawnEnemyDown> list_down = new List<WsMbSpawnEnemyDown>();
						list_down.Add( new WsMbSpawnEnemyDown(){ id=1, hp=100, pos=1, time=50, type=1 } );
						list_down.Add( new WsMbSpawnEnemyDown(){ id=1, hp=100, pos=2, time=30, type=1 } );
						list_down.Add( new WsMbSpawnEnemyDown(){ id=1, hp=1000, pos=1, time=30, type=2 } );
						bcr_wsm.SendGame_Spawn( m_ws_game_spawn_enemy_id, m_ws_game_spawn_hp, m_ws_game_spawn_pos, m_ws_game_spawn_time, list_down );
					}
				}
				break;
			case STATE.Result:
				if( GUILayout.Button( "Send Result", opt_2 ) )
				{
					TitleAchievement achievement = new TitleAchievement();
					// Sends the fixed values 1 and 10, the m_ws_ai preset and a new, empty
					// TitleAchievement.
					bcr_wsm.SendResult( 1, 10, m_ws_ai, achievement );
				}
				// One Good button per matching user, each sending that user's uid.
				for( int i = 0; i < bcr_db.m_matching_users.Count; i++ )
				{
					if( GUILayout.Button( "Good > " + bcr_db.m_matching_users[i].name, opt_2 ) )
					{
						bcr_wsm.SendResult_Good( bcr_db.m_matching_users[i].uid );
					}
				}
				break;
		}
		m_mb_state_old = bcr_db.GetMbState();
	}

	private void OnGUI_MBDatabase()
	{
		// Lists each database section inside one scroll view, using each value's string
		// conversion. Wave, result and result response are skipped when null; result users are
		// skipped when the list is null and per null entry. The other collections are iterated
		// directly.
		BCR_WebSocketManager bcr_wsm = BCR_WebSocketManager.Instance;
		BCR_WebSocketDatabase bcr_db = bcr_wsm.GetDatabase();

		GUILayout.Label( "Is Host: " + bcr_wsm.IsHost() );
		DrawTitle( "System", Color.magenta );
		// The counter comes from GetMbStateConter, shown next to the state and result.
		GUILayout.Label( "state : " + bcr_db.m_system.mb_state + " , counter : " + bcr_wsm.GetMbStateConter() + " , result : " + bcr_db.m_system.mb_result );
		m_scrollPosition = GUILayout.BeginScrollView( m_scrollPosition );
		DrawTitle( "Wave", Color.green );
		if( bcr_db.m_wave != null )
		{
			GUILayout.Label( string.Empty + bcr_db.m_wave );
		}
		DrawTitle( "Match User", Color.magenta );
		foreach( var v in bcr_db.m_matching_users )
		{
			GUILayout.Label( string.Empty + v );
		}
		DrawTitle( "User", Color.green );
		foreach( var v in bcr_db.m_users )
		{
			GUILayout.Label( string.Empty + v );
		}
		DrawTitle( "Enemy", Color.magenta );
		foreach( var v in bcr_db.m_enemys )
		{
			GUILayout.Label( string.Empty + v );
		}
		DrawTitle( "Burst", Color.green );
		foreach( var v in bcr_db.m_burst )
		{
			GUILayout.Label( string.Empty + v );
		}
		DrawTitle( "Host", Color.magenta );
		foreach( var v in bcr_db.m_host.spawn )
		{
			GUILayout.Label( string.Empty + v );
		}

		DrawTitle( "Rescue", Color.blue );
		foreach( var v in bcr_db.m_rescue )
		{
			GUILayout.Label( string.Empty + v );
		}

		DrawTitle( "Result", Color.green );
		if( bcr_db.m_result != null )
		{
			GUILayout.Label( string.Empty + bcr_db.m_result );
		}
		DrawTitle( "Result User", Color.magenta );
		if( bcr_db.m_result_users != null )
		{
			foreach( var v in bcr_db.m_result_users )
			{
				if( v != null )
				{
					GUILayout.Label( string.Empty + v );
				}
			}
		}
		DrawTitle( "Result Res", Color.green );
		if( bcr_db.m_result_res != null )
		{
			GUILayout.Label( string.Empty + bcr_db.m_result_res );
		}

		GUILayout.EndScrollView();
	}

	
	//-----------------------------------------
	private string _preset_did = "BCR-DEBUG-";
	/// <summary>
	/// PlayerPrefs key under which the unprefixed device id is saved between runs.
	/// </summary>
	private string _key_did = "_DEBUG_DeviceId";
	/// <summary>
	/// Used until Start loads a saved id.
	/// </summary>
	private string m_device_id = "001";

	// TaskEventWarInfo
	private TaskEventWarInfo.HttpResponseParam m_war_info = null;
	/// <summary>
	/// Each response field stays null until its first callback, and its panel stays hidden until
	/// then.
	/// </summary>
	private TaskMultiWeekRankingBorder.HttpResponseParam m_ranking_21 = null;
	private TaskMultiWeekRankingBorder.HttpResponseParam m_ranking_22 = null;
	private TaskEventWarRanking.HttpResponseParam m_ranking_top10 = null;
	
	//-----------------------------------------
	private bool m_debug_gui = true;
	/// <summary>
	/// Set from the screen size on each OnGUI.
	/// </summary>
	private GUILayoutOption opt;
	/// <summary>
	/// Full-screen rectangle, rebuilt on each OnGUI, for the backdrop box.
	/// </summary>
	private Rect m_screen_rect;
	private Vector2 mScrollLog = new Vector2();
	private Vector2 mScrollRanking21 = new Vector2();
	private Vector2 mScrollRanking22 = new Vector2();
	private Vector2 mScrollRankingTop10 = new Vector2();

	/// <summary>
	/// Set by OnEntryComplete and polled by Coroutine_StartMultibattle.
	/// </summary>
	private bool m_entry_complete = false;

	/// <summary>
	/// Progress text built by the coroutine and shown once logged in.
	/// </summary>
	private string m_infomation = string.Empty;

	//-----------------------------------------
	// TaskEventWarInfo
	private int m_war_donation = 100;

	//-----------------------------------------
	// TaskMBInfo
	private int m_callback_complete_cnt = 0;

	//-----------------------------------------
	// TaskMBEntry
	private int m_battle_id = 8;
	/// <summary>
	/// Sent with Connect: 0 for a plain sortie, otherwise the first weapon stack's
	/// weapon_battle_id.
	/// </summary>
	private int m_battle_weapon_id = 0;

	/// ポスト系
	//-----------------------------------------
	// to Server BattleReady
	private int m_ws_ready = 10000;
	
	// to Server MyDamage
	private int m_ws_game_my_damage = 1;
	
	// to Server UserDamage
	private int m_ws_game_owner_user_id = 1;
	/// <summary>
	/// Target user for user damage; it is also filled from the second user entry on entering
	/// BattleReady.
	/// </summary>
	private int m_ws_game_user_id = 1;
	/// <summary>
	/// Damage shared by both user-damage buttons.
	/// </summary>
	private int m_ws_game_user_damage = 1;
	
	// to Server EnemyDamage
	private int m_ws_game_enemy_id = 1;
	/// <summary>
	/// Shared by the enemy damage, down damage and AI enemy damage buttons.
	/// </summary>
	private int m_ws_game_enemy_damage = 1;
	/// <summary>
	/// An index into the selected enemy's downs list, not an id.
	/// </summary>
	private int m_ws_game_enemy_down_idx = 0;
	
	// to Server Burst
	private int m_ws_game_burst_id = 1;
	
	// to Server Rescue
	private int m_ws_game_rescue_uid = 1;
	
	// to Server Room
	private int m_ws_game_room = 2;
	
	// to Server Spawn
	private int m_ws_game_spawn_enemy_id = 1;
	/// <summary>
	/// Spawn defaults, editable in the host spawn row and sent with both spawn buttons.
	/// </summary>
	private int m_ws_game_spawn_hp = 100;
	private int m_ws_game_spawn_pos = 2;
	private int m_ws_game_spawn_time = 10;
	
	// to SERVER Result
	private BattleAI m_ws_ai = new BattleAI()
	{
		atk = 100,
		avg = 80,
		hide = 30,
		idle = 40,
		mov = 5,
		reload = 20,
		loadouts = new List<BattleAILoadout>()
		{
			new BattleAILoadout(){ hit=100, shot=100, use=100 }
		}
	};
	
	//-----------------------------------------
	// Database
	private STATE m_mb_state_old = STATE.None;

	// scroll pos
	private Vector2 m_scrollPosition;
}
