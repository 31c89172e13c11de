/*
 * Runtime debug panel that drives the game's HTTP API and its multiplayer WebSocket session by
 * hand, through Unity's immediate-mode GUI. Start prepares the main system and the login manager
 * with a debug device id. OnGUI shows only a Login button until the login manager reports a
 * session; after that, a row of page buttons picks one of three pages, which are redrawn on every
 * pass. Each input box reads and writes a private field, so typed values persist across frames and
 * feed the next request. Every HTTP button passes the same success and error callbacks, and the
 * pages also print live state read from the user-data and WebSocket singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using BCR;
using BCR.Network;
using BCR.Network.BASE;
using BCR.Network.Task;
using BCR.Network.WsTask;
using LitJson;

/// <summary>
/// Unity calls Start once and OnGUI one or more times per frame. All request parameters live in the
/// fields below, so what is drawn in one pass carries over to the next.
/// </summary>
public class Test_Belbenix_Network : MonoBehaviour
{
	/// <summary>
	/// Page picked by the top button row: 0 draws the network request sections, 1 draws user and
	/// character status, and 2 draws the multiplayer session.
	/// </summary>
	private int m_page = 0;
	/// <summary>
	/// Checked first in OnGUI. The Open Popup button clears it to hand the screen to the shop
	/// popup, and no line in this class sets it back to true.
	/// </summary>
	private bool m_debug_gui = true;
	/// <summary>
	/// Row height shared by every button and input box. It is recomputed at the start of each OnGUI
	/// pass, so the drawing helpers depend on OnGUI having set it before they run.
	/// </summary>
	private GUILayoutOption opt;
	/// <summary>
	/// Prefix joined in front of the device id before it is handed to the login manager.
	/// </summary>
	private string _preset_did = "BCR-DEBUG-";
	/// <summary>
	/// PlayerPrefs key; when a string is stored under it, Start uses that string in place of the
	/// default device id below.
	/// </summary>
	private string _key_did = "_DEBUG_DeviceId";
	/// <summary>
	/// Default id when nothing is saved. With no saved key, Start passes "BCR-DEBUG-" followed by
	/// this whole value to the login manager.
	/// </summary>
	private string m_device_id = "BCR-DEBUG-DEV002";
	private string m_user_name = "a";
	private string m_user_message = "ms";
	private int m_text_id = 1;
	private int m_title_id = 1;
	private int m_record_type = 0;
	private int m_record_val = 1;
	private string m_InheritancePass = "pass";
	private string m_InheritanceId = "id";
	private int m_tutorial_state = 0;
	private int m_cid = 1;
	private int m_type = 0;
	private int m_type_id = 1;
	private int m_ability_line = 1;
	private int m_ability_line_index = 1;
	private int m_loadout_id = 1;
	/// <summary>
	/// Exactly three entries. OnGUI_Net_Chara reads and writes indexes 0 to 2 and has no resize
	/// control, so this list must keep at least three elements.
	/// </summary>
	private List<int> m_equip_loadouts = new List<int>(){ 156,231,286 };
	private List<int> m_equip_armours = new List<int>(){ 1,1000,200 };
	private int m_armour_up_id = 1;
	/// <summary>
	/// Material armour ids. Changing mat_num refills the list with 1..n; an edited entry is stored
	/// only when the user-data armour list resolves it.
	/// </summary>
	private List<int> m_armour_up_items = new List<int>(){ 4 };
	private int m_gacha_id = 1;
	private bool m_gacha_use_item = false;
	private int m_battle_id = 1;
	private int m_sup_uid = 99999;
	private int m_continue_flag = 0;
	/// <summary>
	/// Battle result sent by the Single Battle Clear button. kill, rate, score, star and gold_enemy
	/// are edited on screen, and dm_kill is copied from kill on every pass.
	/// </summary>
	private SBResult m_result = new SBResult() { kill = 1, rate = 100, score = 100, shot = 5, star = 1 };
	/// <summary>
	/// Fixed battle statistics sent with Clear. No input box edits them, so every Clear request
	/// carries these same values.
	/// </summary>
	private BattleAI m_ai = new BattleAI() {
		atk = 40, avg = 2, hide = 40, mov = 29, reload = 20, loadouts = new List<BattleAILoadout>() {
			new BattleAILoadout(){ hit = 71, shot = 6, use = 100 }
		}
	};
	private int m_target_uid = 192316726;
	private int m_item_id = 1000;
	private int m_cash_id = 1;
	private string m_product_id = "DORBEVAN0168_ZSPD001";
	private int m_push_off = 0;
	private int m_info_offset = 0;
	private int m_info_limit = 10;
	private int m_friend_offset = 0;
	private int m_friend_limit = 10;
	private int m_present_offset = 0;
	private int m_present_limit = 10;
	/// <summary>
	/// Present ids sent by PReceive. Changing p_num rebuilds the list as 1..n.
	/// </summary>
	private List<int> m_pids = new List<int>(){ 1,2 };
	private int m_serialcode_id = 1;
	private int m_war_donation = 100;
	/// <summary>
	/// Starts empty, so SerialRegist sends an empty code until something is typed.
	/// </summary>
	private string m_serialcode_code = string.Empty;

	/// <summary>
	/// Multiplayer test inputs. They are shown only on the MB page, and only while the session is
	/// in the state that uses them.
	/// </summary>
	private int m_ws_ready = 10;
	private int m_ws_game_my_damage = 0x01;
	private int m_ws_game_user_id = 1;
	private int m_ws_game_user_damage = 0x01;
	private int m_ws_game_enemy_id = 0x01;
	private int m_ws_game_enemy_damage = 0x01;
	private int m_ws_game_burst_id = 1;
	private int m_ws_game_spawn_enemy_id = 0x01;
	private int m_ws_game_spawn_hp = 100;
	private int m_ws_game_spawn_pos = 2;
	private int m_ws_game_spawn_time = 10;
	/// <summary>
	/// Scroll offset of the MB page's list area. It is kept here because GUILayout.BeginScrollView
	/// returns the new offset each pass.
	/// </summary>
	private Vector2 m_scrollPosition;

	//--------------------------------------------
	// ■初期化
	//--------------------------------------------
	void Start()
	{
		// Runs first, because the lines below use the network and login manager singletons.
		BCR_MainSystem.Setup();
	
		// 仮想サーバを利用しない
		OBMEREX.Network.VirtualServer.SetVirtualServer( false );
	
		// WebSocket詳細ログ出力
		BCR_WebSocketManager.Instance.SetEnableDebugLog( true );
	
		// A saved device id overrides the default; the combined prefix and id are then handed to
		// the login manager for the debug login.
		if ( PlayerPrefs.HasKey( _key_did ) )
		{
			m_device_id = PlayerPrefs.GetString( _key_did );
		}

		// DeviceIDをIDにする場合はこちらをテストする
		BCR_LoginManager.Instance.DebugDeviceId( _preset_did + m_device_id );
	}

	//--------------------------------------------
	// ■更新
	//--------------------------------------------
	void Update()
	{
	}

	//--------------------------------------------
	// ■描画 (the pages above were drawn from nowhere: no OnGUI, opt never set)
	//--------------------------------------------
	void OnGUI()
	{
		// When cleared, nothing is drawn at all, not even the Login button.
		if ( !m_debug_gui )
		{
			return;
		}
		// Integer division: a 1080-pixel-high screen gives 45-pixel rows, and a 700-pixel screen
		// gives 29.
		opt = GUILayout.Height( Screen.height / 24 );
		// Until a session exists, only the Login button is drawn. The early return keeps every
		// page from touching user data that login has not yet filled.
		if ( !BCR_LoginManager.Instance.IsLoggedIn() )
		{
			if ( GUILayout.Button( "Login", opt ) )
			{
				BCR_LoginManager.Instance.RequestLogin();
			}
			return;
		}
		GUILayout.BeginHorizontal();
		// Each button's index is the page number used by the switch below. m_page is set before
		// the switch, so a click takes effect in the same pass.
		string[] pages = { "Net", "Status", "MB" };
		for ( int i = 0; i < pages.Length; ++i )
		{
			if ( GUILayout.Button( pages[ i ], opt ) )
			{
				m_page = i;
			}
		}
		GUILayout.EndHorizontal();
		switch ( m_page )
		{
			case 0: OnGUI_Net(); break;
			// Page 1 stacks two read-only sections: user status first, then character tickets.
			case 1: OnGUI_Status(); OnGUI_Chara(); break;
			case 2: OnGUI_MB(); break;
		}
	}
	
	//---------------------------------------
	private void DrawTitle( string title, Color color )
	{
		// Tints the title, then restores white so later controls are not tinted. The TextField's
		// return value is discarded, so any edit made to a title reverts on the next pass.
		GUI.color = color;
		GUILayout.TextField( title );
		GUI.color = Color.white;
	}
	private void DrawBox( string str )
	{
		GUILayout.Box( str );
	}
	private void DrawInputInt( string name, ref int value )
	{
		GUILayout.Label( name );
		// Round trip on every pass: the int is shown as text and the edited text is parsed back.
		// Convert.ToInt32 throws FormatException on text that is not an integer, including an
		// emptied box, and OverflowException on values beyond int range.
		value = System.Convert.ToInt32( GUILayout.TextArea( value.ToString(), opt ) );
	}
	private void DrawInputStr( string name, ref string value )
	{
		GUILayout.Label( name );
		value = GUILayout.TextArea( value, opt );
	}
	private void DrawInputBool( string name, ref bool value )
	{
		// Toggle returns the new state whenever the label is clicked.
		value = GUILayout.Toggle( value, name, opt );
	}
	
	/// <summary>
	/// HTTP success needs no handling here; the Status page reads state straight from the user-data
	/// singleton on each pass.
	/// </summary>
	private void CallbackComplete( OBMEREX.Network.HttpConnection.ResponseParamBase res )
	{
	}
	
	/// <summary>
	/// HTTP failure only logs the numeric code as a warning.
	/// </summary>
	private void CallbackError(int code)
	{
		Debug.LogWarning( "CallbackError = " + code );
	}
	
	/// <summary>
	/// WebSocket counterpart of the success callback; it logs the whole response through ToString.
	/// </summary>
	private void CallbackCompleteWs( OBMEREX.Network.WebSocketParam.ResponseParamBase res )
	{
		Debug.Log( "*Ws* CallbackComplete = " + res.ToString() );
	}
	
	/// <summary>
	/// WebSocket counterpart of the error callback; its code is a string rather than an int.
	/// </summary>
	private void CallbackErrorWs( string code )
	{
		Debug.LogWarning( "*Ws* CallbackError = " + code );
	}
	
	//---------------------------------------
	private void OnGUI_Net()
	{
		// Draws the network sections top to bottom in one pass, in this order.
		OnGUI_Net_Top();
		OnGUI_Net_User();
		OnGUI_Net_Chara();
		OnGUI_Net_SB();
		OnGUI_Net_MB();
		OnGUI_Net_Friend();
		OnGUI_Net_Shop();
	}
	
	private void OnGUI_Net_Top()
	{
		DrawTitle( "Top", Color.green );
		GUILayout.BeginHorizontal();
		DrawInputInt( "text", ref m_text_id );
		if ( GUILayout.Button( "Text", opt ) )
		{
			BCR_NetworkInterface.RequestRootText(
				m_text_id, CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Get", opt ) )
		{
			BCR_NetworkInterface.RequestTopGet(
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "DailyM", opt ) )
		{
			BCR_NetworkInterface.RequestDailyMission(
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "BattleInfo", opt ) )
		{
			BCR_NetworkInterface.RequestBattleInfo(
				CallbackComplete, CallbackError );
		}
		DrawInputInt( "offset", ref m_info_offset );
		DrawInputInt( "limit", ref m_info_limit );
		// The arguments go as limit then offset, the reverse of the order the two boxes appear on
		// screen.
		if ( GUILayout.Button( "Infomation", opt ) )
		{
			BCR_NetworkInterface.RequestInfomation(
				m_info_limit, m_info_offset,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		DrawInputInt( "present_offset", ref m_present_offset );
		DrawInputInt( "present_limit", ref m_present_limit );
		if ( GUILayout.Button( "PList", opt ) )
		{
			// Same limit-then-offset order as the Infomation request.
			BCR_NetworkInterface.RequestPresentList(
				m_present_limit, m_present_offset,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		// Typing a new count rebuilds the list from scratch. For example, entering 3 gives [1,2,3]
		// and drops earlier edits; entering 0 or a negative number empties it.
		int num = m_pids.Count;
		DrawInputInt( "p_num", ref num );
		if ( num != m_pids.Count )
		{
			m_pids.Clear();
			for ( int i = 0; i < num; ++i )
			{
				m_pids.Add( i + 1 );
			}
		}
		for ( int p = 0; p < m_pids.Count; ++p )
		{
			// Copied through a local because a List indexer cannot be passed by ref; the value is
			// written back after editing.
			int pid = m_pids[ p ];
			DrawInputInt( "p[" + p + "]", ref pid );
			m_pids[ p ] = pid;
		}
		if ( GUILayout.Button( "PReceive", opt ) )
		{
			BCR_NetworkInterface.RequestPresentReceive(
				m_pids, CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
	}
	
	private void OnGUI_Net_User()
	{
		DrawTitle( "User", Color.cyan );
		
		GUILayout.BeginHorizontal();
		DrawInputStr( "name", ref m_user_name );
		if ( GUILayout.Button( "Regist", opt ) )
		{
			BCR_NetworkInterface.RequestUserRegist(
				m_user_name, CallbackComplete, CallbackError );
		}
		DrawInputInt( "target_uid", ref m_target_uid );
		if ( GUILayout.Button( "Detail", opt ) )
		{
			BCR_NetworkInterface.RequestUserDetail(
				m_target_uid, CallbackComplete, CallbackError );
		}
		DrawInputInt( "title_id", ref m_title_id );
		if ( GUILayout.Button( "TitleSet", opt ) )
		{
			BCR_NetworkInterface.RequestUserTitle(
				m_title_id, CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "TitleGet", opt ) )
		{
			BCR_NetworkInterface.RequestUserTitleProgress(
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		DrawInputStr( "msg", ref m_user_message );
		if ( GUILayout.Button( "Message", opt ) )
		{
			BCR_NetworkInterface.RequestUserMessage(
				m_user_message, CallbackComplete, CallbackError );
		}
		DrawInputInt( "type", ref m_record_type );
		DrawInputInt( "val", ref m_record_val );
		if ( GUILayout.Button( "Record", opt ) )
		{
			// The third argument is fixed at true; only type and val come from the boxes.
			BCR_NetworkInterface.RequestUserRecord(
				m_record_type, m_record_val, true,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if ( GUILayout.Button( "InhId", opt ) )
		{
			BCR_NetworkInterface.RequestUserInheritanceId(
				CallbackComplete, CallbackError );
		}
		DrawInputStr( "Pass", ref m_InheritancePass );
		if ( GUILayout.Button( "InhPass", opt ) )
		{
			BCR_NetworkInterface.RequestUserInheritancePass(
				m_InheritancePass,
				CallbackComplete, CallbackError );
		}
		DrawInputStr( "ID", ref m_InheritanceId );
		if ( GUILayout.Button( "InhExe", opt ) )
		{
			BCR_NetworkInterface.RequestUserInheritanceExe(
				m_InheritanceId, m_InheritancePass,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		DrawInputInt( "tutorial_state", ref m_tutorial_state );
		if ( GUILayout.Button( "Tutorial", opt ) )
		{
			// The typed int is cast directly to TutorialState, so it must match an enum member's
			// value. No callbacks are passed, and the second argument is fixed at false.
			BCR_NetworkInterface.RequestUserTutorial( (BCR_UserData_Status.TutorialState)m_tutorial_state, false );
		}
		GUILayout.EndHorizontal();
	}
	
	private void OnGUI_Net_Chara()
	{
		DrawTitle( "Chara", Color.yellow );
		
		GUILayout.BeginHorizontal();
		DrawInputInt( "cid", ref m_cid );
		// GetList ignores the cid box; only Select sends it.
		if ( GUILayout.Button( "GetList", opt ) )
		{
			BCR_NetworkInterface.RequestCharaGetList(
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Select", opt ) )
		{
			BCR_NetworkInterface.RequestCharaSelect(
				m_cid, CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		DrawInputInt( "type", ref m_type );
		DrawInputInt( "type_id", ref m_type_id );
		DrawInputInt( "ability_line", ref m_ability_line );
		DrawInputInt( "ability_line_index", ref m_ability_line_index );
		if ( GUILayout.Button( "Ability", opt ) )
		{
			BCR_NetworkInterface.RequestCharaUnlockAbility(
				m_type, m_type_id, m_ability_line, m_ability_line_index, CallbackComplete, CallbackError );
		}
		DrawInputInt( "loadout_id", ref m_loadout_id );
		if ( GUILayout.Button( "UnlockLoadout", opt ) )
		{
			BCR_NetworkInterface.RequestCharaUnlockLoadout(
				m_loadout_id, CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		// Copied into locals because list elements cannot be passed by ref. They are written back
		// unconditionally, so any typed integer is kept.
		int l0 = m_equip_loadouts[ 0 ];
		int l1 = m_equip_loadouts[ 1 ];
		int l2 = m_equip_loadouts[ 2 ];
		DrawInputInt( "[0]", ref l0 );
		DrawInputInt( "[1]", ref l1 );
		DrawInputInt( "[2]", ref l2 );
		m_equip_loadouts[ 0 ] = l0;
		m_equip_loadouts[ 1 ] = l1;
		m_equip_loadouts[ 2 ] = l2;
		if ( GUILayout.Button( "EqLoadout", opt ) )
		{
			BCR_NetworkInterface.RequestCharaEquipLoadout(
				m_equip_loadouts, CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		int a0 = m_equip_armours[ 0 ];
		int a1 = m_equip_armours[ 1 ];
		int a2 = m_equip_armours[ 2 ];
		DrawInputInt( "[0]", ref a0 );
		DrawInputInt( "[1]", ref a1 );
		DrawInputInt( "[2]", ref a2 );
		m_equip_armours[ 0 ] = a0;
		m_equip_armours[ 1 ] = a1;
		m_equip_armours[ 2 ] = a2;
		if ( GUILayout.Button( "EqArmour", opt ) )
		{
			BCR_NetworkInterface.RequestCharaEquipArmour(
				m_equip_armours, CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
		// Fetched once per pass and used both to check material ids and for the cost preview
		// below.
		BCR_UserData_ArmourList armours = BCR_UserData.Instance.Armour();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label( "アーマー合成、進化、売却" );
		DrawInputInt( "dbid", ref m_armour_up_id );
		int n = m_armour_up_items.Count;
		DrawInputInt( "mat_num", ref n );
		// Same rebuild rule as the present ids: a changed count refills the list with 1..n,
		// whether or not those armours exist.
		if ( n != m_armour_up_items.Count )
		{
			m_armour_up_items.Clear();
			for ( int i = 0; i < n; ++i )
			{
				m_armour_up_items.Add( i + 1 );
			}
		}
		for ( int l = 0; l < m_armour_up_items.Count; ++l )
		{
			int b = m_armour_up_items[ l ];
			DrawInputInt( "[" + l + "]", ref b );
			// An edit is stored only if the armour list finds that id. Otherwise the stored id is
			// kept, and the box shows it again on the next pass.
			BCR_UserData_Armour a = armours.GetArmour( b );
			if ( a != null )
			{
				m_armour_up_items[ l ] = b;
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		// The preview skips material ids that do not resolve, and it appears only when the target
		// resolves and at least one material does.
		BCR_UserData_Armour dst = armours.GetArmour( m_armour_up_id );
		List<BCR_UserData_Armour> src = new List<BCR_UserData_Armour>();
		for ( int i = 0; i < m_armour_up_items.Count; ++i )
		{
			BCR_UserData_Armour s = armours.GetArmour( m_armour_up_items[ i ] );
			if ( s != null )
			{
				src.Add( s );
			}
		}
		if ( dst != null && src.Count > 0 )
		{
			// Shows the target's current EXP against the amount needed for the next level,
			// followed by the cost and EXP the armour list computes for this combination.
			GUILayout.Label( "EXP " + dst.GetExp() + "/" + dst.GetExpNextLevel() );
			int cash = armours.CalcCombineCash( dst, src );
			int exp = armours.CalcCombineExp( dst, src );
			GUILayout.Label( "合成CASH＝" + cash );
			GUILayout.Label( "獲得EXP＝" + exp );
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		// Combine and Evolve send the target id with the stored material list; Sell sends only the
		// list. Any ids filled in by a count change are sent as they are, unchecked.
		if ( GUILayout.Button( "ArmourCombine", opt ) )
		{
			BCR_NetworkInterface.RequestArmourCombine(
				m_armour_up_id, m_armour_up_items,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "ArmourEvolve", opt ) )
		{
			BCR_NetworkInterface.RequestArmourEvolve(
				m_armour_up_id, m_armour_up_items,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "ArmourSell", opt ) )
		{
			BCR_NetworkInterface.RequestArmourSell(
				m_armour_up_items,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if ( GUILayout.Button( "GachaInfo", opt ) )
		{
			BCR_NetworkInterface.RequestGachaInfo(
				CallbackComplete, CallbackError );
		}
		DrawInputInt( "gacha_id", ref m_gacha_id );
		DrawInputBool( "gacha_use_item", ref m_gacha_use_item );
		if ( GUILayout.Button( "GachaExe", opt ) )
		{
			BCR_NetworkInterface.RequestGachaExe(
				m_gacha_id, m_gacha_use_item,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
	}
	
	private void OnGUI_Net_SB()
	{
		// The character id is read from user data on each pass, so Info, Start and Clear follow
		// the currently selected character, not the cid box in the Chara section.
		int cid = BCR_UserData.Instance.Character().GetID();
		
		DrawTitle( "Single Battle", Color.red );
		
		GUILayout.BeginHorizontal();
		if ( GUILayout.Button( "Info", opt ) )
		{
			BCR_NetworkInterface.RequestSBInfo(
				cid, CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Support", opt ) )
		{
			BCR_NetworkInterface.RequestSBSupport(
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		DrawInputInt( "battle_id", ref m_battle_id );
		DrawInputInt( "sup_uid", ref m_sup_uid );
		DrawInputInt( "continue_flag", ref m_continue_flag );
		if ( GUILayout.Button( "Start", opt ) )
		{
			BCR_NetworkInterface.RequestSBStart(
				cid, m_battle_id, m_sup_uid, m_continue_flag,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		DrawInputInt( "kill", ref m_result.kill );
		// dm_kill is kept equal to kill so that both go out together in the Clear result.
		m_result.dm_kill = m_result.kill;
		DrawInputInt( "rate", ref m_result.rate );
		DrawInputInt( "score", ref m_result.score );
		DrawInputInt( "star", ref m_result.star );
		DrawInputInt( "gold enemy", ref m_result.gold_enemy );
		if ( GUILayout.Button( "Clear", opt ) )
		{
			// The achievement payload is fixed, with kill_ls set to 8.
			TitleAchievement achievement = new TitleAchievement() { kill_ls = 8 };
			BCR_NetworkInterface.RequestSBClear(
					cid, m_result, m_ai, achievement,
					CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Finish", opt ) )
		{
			// Finish and StarReward send only battle_id; Start also sends sup_uid and
			// continue_flag.
			BCR_NetworkInterface.RequestSBFinish(
				m_battle_id,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if ( GUILayout.Button( "Recovery", opt ) )
		{
			BCR_NetworkInterface.RequestSBTicketRecovery(
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Continue", opt ) )
		{
			BCR_NetworkInterface.RequestSBContinue(
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "StarReward", opt ) )
		{
			BCR_NetworkInterface.RequestSBStarRewardInfo(
				m_battle_id,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
	}
	
	private void OnGUI_Net_MB()
	{
		DrawTitle( "Multi Battle", Color.magenta );
		
		GUILayout.BeginHorizontal();
		if ( GUILayout.Button( "Info", opt ) )
		{
			BCR_NetworkInterface.RequestMBInfo(
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Recovery", opt ) )
		{
			BCR_NetworkInterface.RequestMBTicketRecovery(
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label( "SB Ranking" );
		// Border and Reward buttons use two separate RANKING_ID enums, one nested in each task
		// type, with matching member names.
		if ( GUILayout.Button( "Star Border", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.SB_Star,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Star Reward", opt ) )
		{
			BCR_NetworkInterface.RequestRankingReward(
				TaskMultiWeekRankingReward.RANKING_ID.SB_Star,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Kill Border", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.SB_Kill,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Kill Reward", opt ) )
		{
			BCR_NetworkInterface.RequestRankingReward(
				TaskMultiWeekRankingReward.RANKING_ID.SB_Kill,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label( "MB Ranking" );
		if ( GUILayout.Button( "Border", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_Point,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "Reward", opt ) )
		{
			BCR_NetworkInterface.RequestRankingReward(
				TaskMultiWeekRankingReward.RANKING_ID.MB_Point,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		// Character rankings get Border buttons only, one for each of the seven character members.
		GUILayout.Label( "MBChara Ranking Border" );
		if ( GUILayout.Button( "1", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara1,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "2", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara2,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "3", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara3,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "4", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara4,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "5", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara5,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "6", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara6,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "7", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara7,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label( "大規模戦ランキング" );
		if ( GUILayout.Button( "チーム別", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_WarTeam,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "出資", opt ) )
		{
			BCR_NetworkInterface.RequestRankingBorder(
				TaskMultiWeekRankingBorder.RANKING_ID.MB_WarInvest,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		// Shows either Disconnect or Connect, depending on the current connection, so the label
		// always offers the opposite of the present state.
		BCR_WebSocketManager webSocketManager = BCR_WebSocketManager.Instance;
		if ( webSocketManager != null )
		{
			if ( webSocketManager.IsConnect() )
			{
				if ( GUILayout.Button( "Disconnect", opt ) )
				{
					webSocketManager.Disconnect();
				}
			}
			else
			{
				if ( GUILayout.Button( "Connect", opt ) )
				{
					// Connect arguments are fixed literals.
					webSocketManager.Connect( 1, 0, true, null );
				}
			}
		}
		GUILayout.EndHorizontal();
	}
	
	private void OnGUI_Net_Friend()
	{
		DrawTitle( "Friend", Color.green );

		GUILayout.BeginHorizontal();
		if ( GUILayout.Button( "*Friends", opt ) )
		{
			BCR_NetworkInterface.RequestFriendList(
				CallbackComplete, CallbackError );
		}
		DrawInputInt( "offset", ref m_friend_offset );
		DrawInputInt( "limit", ref m_friend_limit );
		if ( GUILayout.Button( "*Offers", opt ) )
		{
			BCR_NetworkInterface.RequestFriendOfferList(
				m_friend_limit, m_friend_offset, 
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		// Uses the same field as the User section's target_uid box, so editing one changes both.
		DrawInputInt( "target_uid", ref m_target_uid );
		if ( GUILayout.Button( "@OfferOK", opt ) )
		{
			BCR_NetworkInterface.RequestFriendOfferOK(
				m_target_uid,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "@OfferNG", opt ) )
		{
			BCR_NetworkInterface.RequestFriendOfferNG(
				m_target_uid,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "#ReqSend", opt ) )
		{
			BCR_NetworkInterface.RequestFriendRequest(
				m_target_uid,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "FriCancel", opt ) )
		{
			BCR_NetworkInterface.RequestFriendCancel(
				m_target_uid,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();
	}
	
	private void OnGUI_Net_Shop()
	{
		DrawTitle( "Shop", Color.cyan );
		
		GUILayout.BeginHorizontal();
		DrawInputInt( "cash_id", ref m_cash_id );
		if ( GUILayout.Button( "Cash", opt ) )
		{
			BCR_NetworkInterface.RequestShopCash(
				m_cash_id, CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		DrawInputStr( "product_id", ref m_product_id );
		if ( GUILayout.Button( "GoldiOS", opt ) )
		{
			// iOS purchase with the product id from the box and fixed placeholder transaction,
			// receipt, price and count arguments.
			BCR_NetworkInterface.RequestShopGoldiOS(
				m_product_id,
				"DebugTransaction",
				"DebugReceipt",
				1, "100￥", 1,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "GoldAndroid", opt ) )
		{
			BCR_NetworkInterface.RequestShopGoldAndroid(
				"DebugOrder",
				m_product_id,
				"DebugPayload",
				"DebugSigneture",
				"DebugJson",
				"100￥", 1,
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "GoldAndroidResip", opt ) )
		{
			// Second Android call that uses fixed literal order, product, payload and signature
			// values in place of the debug placeholders. Its last int is 0 instead of the 1 passed
			// above.
			BCR_NetworkInterface.RequestShopGoldAndroid(
				"12999763169054705758",
				"pgutestapp_product_001",
				"2vsw1kkjgu",
				"V3/wLl7syrn5qQvevG+TiW+zPnyasdHgynpMygtGhETEIo824zyQG2BjLsK4purh0mRsB1kqt2RyHFOIMfAgOU97Z2OjxwkO2gPxtybJbHndyBHpl8zgiSMyOVS9Rgp0PU+0a7VjO8Yb8efqrk1l376zn2nKreIt7IHzGgYpjrXD3q+9l1Ox7QzO4qsIRDMwyZMs7p3eLn5OVOmtSo6Beev/ORxMDBqa6YzcG6vCLSizSFfuPpdE7vGqFWYoRBBo0vkuY+i/IASNf0z0DTtGsleMlsIfzD8nrWpQsxG33JgrRu8hfxRfCubdj3d/eEooMEvbVRUp8wAFx6rTWYGpMQ==",
				"DebugJson",
				"100￥", 0,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		DrawInputInt( "item_id", ref m_item_id );
		if ( GUILayout.Button( "ItemBuy", opt ) )
		{
			BCR_NetworkInterface.RequestShopItemBuy(
				m_item_id, CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "ItemSetBuy", opt ) )
		{
			BCR_NetworkInterface.RequestShopItemSetBuy(
				m_item_id, CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "ItemUse", opt ) )
		{
			// ItemUse takes a trailing true after the two callbacks.
			BCR_NetworkInterface.RequestShopItemUse(
				m_item_id, CallbackComplete, CallbackError, true );
		}
		DrawInputInt( "push_off", ref m_push_off );
		if ( GUILayout.Button( "PushOff", opt ) )
		{
			BCR_NetworkInterface.RequestOtherSetPushOff(
				m_push_off, CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		DrawInputInt( "serialcode_id", ref m_serialcode_id );
		DrawInputStr( "serialcode", ref m_serialcode_code );
		if ( GUILayout.Button( "SerialInfo", opt ) )
		{
			BCR_NetworkInterface.RequestOtherSerialcodeInfo(
				m_serialcode_id, CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "SerialRegist", opt ) )
		{
			BCR_NetworkInterface.RequestOtherSerialcodeRegist(
				m_serialcode_id, m_serialcode_code,
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if ( GUILayout.Button( "EventInfo", opt ) )
		{
			BCR_NetworkInterface.RequestEventInfo(
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "EventCharaRanking", opt ) )
		{
			BCR_NetworkInterface.RequestEventCharaRanking(
				CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "WarInfo", opt ) )
		{
			BCR_NetworkInterface.RequestEventWarInfo(
				CallbackComplete, CallbackError );
		}
		DrawInputInt( "cash", ref m_war_donation );
		if ( GUILayout.Button( "WarDonation", opt ) )
		{
			BCR_NetworkInterface.RequestEventWarDonation(
				m_war_donation, CallbackComplete, CallbackError );
		}
		if ( GUILayout.Button( "WarRanking", opt ) )
		{
			BCR_NetworkInterface.RequestEventWarRanking(
				CallbackComplete, CallbackError );
		}
		GUILayout.EndHorizontal();

		// Enables the purchase manager's debug GUI, opens the shop popup on its Gold tab, and
		// hides this panel by clearing m_debug_gui. OnClosePopup is empty, so closing the popup
		// does not bring the panel back.
		if ( GUILayout.Button( "Open Popup", opt ) )
		{
			OBMEREX_InAppPurchaseManager.Instance.SetEnableDebugGUI( true );
			BCR_PopupManager.Instance.OpenWindow0002( Vector3.zero, OnClosePopup, BCR_Popup_Shop.ShopTab.Gold );
			m_debug_gui = false;
		}
		if ( GUILayout.Button( "Close Popup", opt ) )
		{
			// Closes every popup through the popup manager; the button is reachable only while
			// this panel is drawn.
			BCR_PopupManager.Instance.CloseAll();
		}
		if ( GUILayout.Button( "Purchase Log ON", opt ) )
		{
			OBMEREX_InAppPurchaseManager.Instance.SetEnableDebugGUI( true );
		}
	}
	
	private void OnClosePopup()
	{
	}
	
	/// <summary>
	/// Reads everything fresh from the user-data singleton on each pass, so values change as
	/// responses update it.
	/// </summary>
	private void OnGUI_Status()
	{
		BCR_UserData userData = BCR_UserData.Instance;
		int uid = userData.GetUserId();
		string name = userData.GetUserName();
		BCR_UserData_Time time = userData.Time();
		BCR_UserData_Status status = userData.Status();

		DrawTitle( "User Status", Color.green );
		
		GUILayout.BeginHorizontal();
		DrawBox( "uid:" + uid );
		DrawBox( "name:" + name );
		DrawBox( "server_time:" + time.GetRealTime() );
		// Server time and device Unix time are shown side by side for comparison.
		DrawBox( "device_time:" + OBMEREX_Utility_DateTime.GetNowUnixTime() );
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		DrawBox( "Title:" + status.GetTitle() + ":" + status.GetTitleId() );
		DrawBox( "Cash:" + status.GetCash() );
		// Total gold, followed by its free and purchased parts in parentheses.
		DrawBox(	"Gold:" + status.GetGold()
				+ "(" + status.GetGoldFree()
				+ "," + status.GetGoldPurchase() + ")" );
		GUILayout.EndHorizontal();
	
		GUILayout.BeginHorizontal();
		BCR_UserData_LoadoutList loadouts = userData.Loadout();
		DrawBox( "Loadouts:" + loadouts.GetLoadouts().Count );
		BCR_UserData_ArmourList armours = userData.Armour();
		DrawBox( "Armours:" + armours.GetArmours().Count );
		GUILayout.EndHorizontal();
	}
	
	private void OnGUI_Chara()
	{
		BCR_UserData userData = BCR_UserData.Instance;
		BCR_UserData_Character character = userData.Character();
		
		DrawTitle( "Characters", Color.yellow );
		GUILayout.BeginHorizontal();
		// Current and maximum ticket counts for single and multi battle, each followed by the
		// value its CmpTime getter returns.
		DrawBox(	"TicketS:"
				+ character.GetSBTicketNow()
				+ "/" + character.GetSBTicketMax()
				+ " " + character.GetSBTicketCmpTime() );
		DrawBox(	"TicketM:"
				+ character.GetMBTicketNow() 
				+ "/" + character.GetMBTicketMax()
				+ " " + character.GetMBTicketCmpTime() );
		GUILayout.EndHorizontal();
	}
	
	private void OnGUI_MB()
	{
		// The MB page repeats the Multi Battle request section, then draws the live session below
		// it.
		OnGUI_Net_MB();

		BCR_WebSocketManager webSocketManager = BCR_WebSocketManager.Instance;
		// The database is fetched before the connection check, and the display further down reads
		// it whether or not a connection exists.
		BCR_WebSocketDatabase data = webSocketManager.GetDatabase();

		GUILayout.Box( " Connect " + webSocketManager.IsConnect() );
		if ( webSocketManager.IsConnect() )
		{
			// Only three session states get controls here; any other state draws nothing in this
			// block.
			switch ( data.GetMbState() )
			{
				case BCR_MB_DEFINE.STATE.MatchingFriend:
				{
					if ( GUILayout.Button( "Go to All Matching", opt ) )
					{
						webSocketManager.SendMatchingAll();
					}
				}
				break;
				
				case BCR_MB_DEFINE.STATE.BattleReady:
				{
					GUILayout.BeginHorizontal();
					DrawInputInt( "ready", ref m_ws_ready );
					if ( GUILayout.Button( "Send Ready", opt ) )
					{
						webSocketManager.SendBattleReady( m_ws_ready );
					}
					GUILayout.EndHorizontal();
				}
				break;
				
				case BCR_MB_DEFINE.STATE.Battle:
				{
					GUILayout.BeginHorizontal();
					DrawInputInt( "Damage", ref m_ws_game_my_damage );
					if ( GUILayout.Button( "Send My Damage", opt ) )
					{
						webSocketManager.SendGame_MyDamage( m_ws_game_my_damage );
					}
					GUILayout.EndHorizontal();
					
					// User damage and spawn events are offered only when this client is the host.
					if ( webSocketManager.IsHost() )
					{
						GUILayout.BeginHorizontal();
						DrawInputInt( "User", ref m_ws_game_user_id );
						DrawInputInt( "Damage", ref m_ws_game_user_damage );
						if ( GUILayout.Button( "Send User Damage", opt ) )
						{
							webSocketManager.SendGame_UserDamage( m_ws_game_user_id, m_ws_game_user_damage );
						}
						GUILayout.EndHorizontal();
					}
					
					GUILayout.BeginHorizontal();
					DrawInputInt( "Enemy Instance id", ref m_ws_game_enemy_id );
					DrawInputInt( "Damage", ref m_ws_game_enemy_damage );
					if ( GUILayout.Button( "Send Enemy Damage", opt ) )
					{
						// The third argument is fixed at 0; Burst and Spawn below pass null as
						// their last argument.
						webSocketManager.SendGame_EnemyDamage( m_ws_game_enemy_id, m_ws_game_enemy_damage, 0 );
					}
					GUILayout.EndHorizontal();
					
					GUILayout.BeginHorizontal();
					DrawInputInt( "Burst id", ref m_ws_game_burst_id );
					if ( GUILayout.Button( "Send Burst", opt ) )
					{
						webSocketManager.SendGame_Burst( m_ws_game_burst_id, null );
					}
					GUILayout.EndHorizontal();
					
					if ( webSocketManager.IsHost() )
					{
						GUILayout.BeginHorizontal();
						DrawInputInt( "Enemy Id", ref m_ws_game_spawn_enemy_id );
						DrawInputInt( "HPid", ref m_ws_game_spawn_hp );
						DrawInputInt( "Pos", ref m_ws_game_spawn_pos );
						DrawInputInt( "Time", ref m_ws_game_spawn_time );
						if ( GUILayout.Button( "Send Spawn", opt ) )
						{
							webSocketManager.SendGame_Spawn( m_ws_game_spawn_enemy_id, m_ws_game_spawn_hp, m_ws_game_spawn_pos, m_ws_game_spawn_time, null );
						}
						GUILayout.EndHorizontal();
					}
				}
				break;
			}
		}
		else
		{
			// A second Connect button, drawn at default height (no opt), with the same fixed
			// arguments as the one in the Multi Battle section.
			if ( GUILayout.Button( "Connect" ) )
			{
				webSocketManager.Connect( 1, 0, true, null );
			}
		}
		GUILayout.Label( "Is Host: " + webSocketManager.IsHost() );
		
		DrawTitle( "System", Color.magenta );
		// Prints the session state, the manager's state counter and the result value in one line.
		GUILayout.Label(	"state : " + data.m_system.mb_state +
							" , counter : " + webSocketManager.GetMbStateConter() +
							" , result : " + data.m_system.mb_result );
		
		DrawTitle( "Wave", Color.green );
		// Wave, result, result users and result response are null-checked before being printed.
		if ( data.m_wave != null )
		{
			GUILayout.Label( "" + data.m_wave.ToString() );
		}
		
		// 戦闘開始時のマッチングユーザリスト
		DrawTitle( "Match User", Color.magenta );
		// The matching-user, user, enemy, burst and host spawn collections are iterated without a
		// null check, so the database must provide them as non-null collections.
		foreach ( WsMbMatchingUser user in data.m_matching_users )
		{
			GUILayout.Label( "" + user.ToString() );
		}
		
		// The scroll view wraps everything from the User list to Result Res, and it must be closed
		// by the EndScrollView at the end of this method.
		m_scrollPosition = GUILayout.BeginScrollView( m_scrollPosition );
		
		// Userリスト
		DrawTitle( "User", Color.green );
		foreach ( WsMbUser user in data.m_users )
		{
			GUILayout.Label( "" + user.ToString() );
		}
		
		// Enemyリスト
		DrawTitle( "Enemy", Color.magenta );
		foreach ( WsMbEnemy enemy in data.m_enemys )
		{
			GUILayout.Label( "" + enemy.ToString() );
		}

		// Burst
		DrawTitle( "Burst", Color.green );
		foreach ( WsMbBurstEvent burst in data.m_burst )
		{
			GUILayout.Label( "" + burst.ToString() );
		}
		
		// Host
		DrawTitle( "Host", Color.magenta );
		// Only the host record's spawn events are listed.
		foreach ( WsMbSpawnEvent host in data.m_host.spawn )
		{
			GUILayout.Label( "" + host.ToString() );
		}
		
		// Result
		DrawTitle( "Result", Color.green );
		if ( data.m_result != null )
		{
			GUILayout.Label( "" + data.m_result.ToString() );
		}
		
		// Result User
		DrawTitle( "Result User", Color.magenta );
		if ( data.m_result_users != null )
		{
			foreach ( WsMbResultUser user in data.m_result_users )
			{
				GUILayout.Label( "" + user.ToString() );
			}
		}
		
		// Result Res
		DrawTitle( "Result Res", Color.green );
		if ( data.m_result_res != null )
		{
			GUILayout.Label( "" + data.m_result_res.ToString() );
		}
		
		// Closes the scroll view opened above; GUILayout needs every Begin to be matched by its
		// End within the same pass.
		GUILayout.EndScrollView();
	}
}
