/*
 * Runs a debug multi-battle session from login to the in-game scene. Start runs the setup and
 * restores the device and battle IDs from PlayerPrefs; if a login already exists, it drops any
 * open WebSocket and starts Coroutine_StartMultibattle. The coroutine waits for login and fetches
 * battle info over HTTP. It then connects by random match, room creation or room join, and waits
 * for OnEntryComplete. While no socket is connected, OnGUI draws a setup form; once connected, it
 * draws per-state send buttons and a dump of the socket database. Each frame, Update polls that
 * same database and loads the in-game scene once, when BattleReady is reached with valid users and
 * the toggle on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BCR.Network.WsTask;

/// <summary>
/// マルチバトルのテストをするクラス
/// </summary>
public class Test_Belbenix_MultiBattle : MonoBehaviour
{
    //-----------------------------------------------
    // プリセットのID
    private string _preset_did = "BCR-DEBUG-";
    // デバイスIDのPlayerPrefKey
    private string _key_did = "_DEBUG_DeviceId";
    // BattleIDのPlayerPrefKey
    private string _key_bmid = "_DEBUG_MBID";

    //-----------------------------------------------
    // デバイスID
    private string m_device_id = "001";
    // ゲームに入るかのフラグ
    private bool m_go_to_ingame;
    // ルームを作成するか
    // 0 : ランダム
    // 1 : 作成
    // 2 : 入場
    private int m_room_matching = 0;
    // ルームコード
    private int m_room_code = 123456;
    // 助っ人フラグ
    private int m_support;
    // テストの終了フラグ
    private bool end;
    // デバッグフラグ
    private bool m_debug_gui = true;

    //-----------------------------------------------
    // マルチバトルの接続が完了したかのフラグ
    private bool m_entry_complete;
    // 情報
    private string m_infomation = string.Empty;
    // コールバック完了カウンター
    private int m_callback_complete_cnt;

    //-----------------------------------------------
    // 接続情報

    // バトルID
    private int m_battle_id = 8;

    //-----------------------------------------------
    // データベースの情報
    private int m_ws_ready = 10000;
    /// <summary>
    /// These defaults seed the input fields drawn by OnGUI_MBPost. DrawInputInt writes any parsable
    /// text back into them, so a value stays until edited again. Some are also overwritten by code:
    /// the owner and user IDs on entering BattleReady, and the rescue uid on every pass while
    /// another matching user exists.
    /// </summary>
    private int m_ws_game_my_damage = 1;
    /// <summary>
    /// Acting user ID for the host-only "AI" damage sends. It is passed ahead of the target user or
    /// enemy ID.
    /// </summary>
    private int m_ws_game_owner_user_id = 1;
    private int m_ws_game_user_id = 1;
    private int m_ws_game_user_damage = 1;
    private int m_ws_game_enemy_id = 1;
    private int m_ws_game_enemy_damage = 1;
    /// <summary>
    /// Sent as the down-damage argument of SendGame_EnemyDamage. The separate DownDamage button
    /// sends m_ws_game_enemy_damage instead.
    /// </summary>
    private int m_ws_game_enemy_damage_dwn = 2;
    /// <summary>
    /// Index into the downs list of the enemy whose id equals m_ws_game_enemy_id. The DownDamage
    /// button appears only while the index is in range; with two downs, for example, 0 and 1 show
    /// it and 2 hides it.
    /// </summary>
    private int m_ws_game_enemy_down_idx = 0;
    private int m_ws_game_burst_id = 1;
    /// <summary>
    /// Also used as the target user of the FMove and FUpdate buttons, not only Send Rescue.
    /// </summary>
    private int m_ws_game_rescue_uid = 1;
    private int m_ws_game_room = 2;
    private int m_ws_game_chat = 1;
    private int m_ws_game_move_pos = 1;
    private int m_ws_game_user_pos = 1;
    /// <summary>
    /// The state, target and slot fields below are shared by the user Update row and the host's
    /// EnemyUpdate row, so an edit in one row shows in the other.
    /// </summary>
    private int m_ws_game_user_state = 1;
    private int m_ws_game_user_target = 1;
    private int m_ws_game_user_slot = 1;
    /// <summary>
    /// Read only by the EnemyUpdate button.
    /// </summary>
    private int m_ws_game_user_timing = 1;
    private int m_ws_game_spawn_enemy_id = 1;
    private int m_ws_game_spawn_hp = 100;
    /// <summary>
    /// Doubles as the enemy position sent by EnemyUpdate.
    /// </summary>
    private int m_ws_game_spawn_pos = 2;
    private int m_ws_game_spawn_time = 10;

    //-----------------------------------------------
    private BCR.Network.Task.BattleAI m_ws_ai = new BCR.Network.Task.BattleAI()
    {
        atk = 100 ,
        avg = 80 ,
        hide = 30 ,
        idle = 40 ,
        mov = 5 ,
        reload = 20 ,
        loadouts = new List<BCR.Network.Task.BattleAILoadout>
        {
            new BCR.Network.Task.BattleAILoadout( )    {
                // The only loadout in m_ws_ai. The Send Result button passes the whole object as
                // it stands here.
                hit = 100 ,
                shot = 100 ,
                use = 100 ,
            }
        }
    };

    /// <summary>
    /// State seen at the end of the previous OnGUI_MBPost pass. Comparing against it lets
    /// BattleReady seed the user IDs only on the first pass after the state changes, so later edits
    /// to those fields are kept.
    /// </summary>
    private BCR_MB_DEFINE.STATE m_mb_state_old;
    private Vector2 m_scrollPosition;   /// スクロールのポジション

    /// <summary>
    /// Setup runs first, before any manager is used. The PlayerPrefs values then replace the field
    /// defaults before the GUI first shows them.
    /// </summary>
    void Start( )
    {
        // セットアップ
        BCR_MainSystem.Setup();
        // Called right after setup, before the login checks and requests below.
        OBMEREX.Network.VirtualServer.SetVirtualServer( false );

        // PlayerPrefsがあれば情報を反映する
        if( PlayerPrefs.HasKey( _key_did ) )
        {
            // Only the suffix is stored; OnGUI prepends _preset_did when it requests a login.
            m_device_id = PlayerPrefs.GetString( _key_did ) ;
        }

        // PlayerPrefsがあれば情報を反映する
        if( PlayerPrefs.HasKey( _key_bmid ) )
        {
            m_battle_id = PlayerPrefs.GetInt( _key_bmid ) ;
        }

        // ログイン済みならWS接続
        if( OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn() )
        {
            // WSに接続していたら切る
            if( OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.IsConnect() )
            {
                // Closes an existing socket so the coroutine's connect call starts from a
                // disconnected state.
                OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.Disconnect();
            }
            
            // スタートする
            StartCoroutine( Coroutine_StartMultibattle() );
        }
    }

    void Update()
    {
        // Once the scene load has been requested, every later frame returns here, so the load
        // happens only once.
        if( end == true )
        {
            return;
        }
        
        //-----------------------------------------------
        // マルチバトルの状態が決定次第バトルを開始する
        var ws_mgr = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance;
        var db = ws_mgr.GetDatabase();

        // Waits until the database reports BattleReady and no battle has yet been selected for the
        // in-game main.
        if( db.GetMbState() == BCR_MB_DEFINE.STATE.BattleReady && !BCR_TPS_Main.IsBattleSelected() )
        {
            bool isInvalidUser = false;

            // Every matching user needs both loadouts and armours. The first user with either one
            // null is logged and blocks the start for this frame; the check repeats next frame
            // because the state is polled.
            foreach( BCR.Network.WsTask.WsMbMatchingUser current_mu in db.m_matching_users )
            {
                if( current_mu.eq_loadouts == null || current_mu.eq_armours == null )
                {
                    Debug.LogError( "Invalid mathing user\n" + db.m_system.ToString( ) + "\n" + current_mu.ToString( ) );
                    isInvalidUser = true;

                    break;
                }
            }

            if( isInvalidUser == false )
            {
                // ゲームに行けるフラグがtrueだったら
                if( m_go_to_ingame )
                {
                    // The start parameters are set for m_battle_id before the scene load is
                    // requested.
                    BCR_TPS_Main.SetMultiBattleStartParameter( m_battle_id , false );

                    // ゲームのメインを起動する
                    OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(
                        BCR_SceneManager.SCENE_ID.INGAME_TPS ,
                        BCR_SceneManager.SCENE_ANIM_TYPE.FADE ,
                        BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );

                    end = true;
                }
            }
        }
    }

    //-----------------------------------------------
    // 描画処理

    // The pages below were drawn from nowhere (no OnGUI; the settings, the start and m_go_to_ingame never set).
    void OnGUI()
    {
        // When the debug flag is off, nothing is drawn and the Start button is unreachable.
        if( !m_debug_gui )
        {
            return;
        }
        // Progress text that the coroutine builds line by line.
        GUILayout.Label( m_infomation );
        // While the socket is not connected, only the setup form is shown. The return after the
        // Start button hides the battle controls until IsConnect reports true.
        if( !OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.IsConnect() )
        {
            DrawInputStr( "device_id" , ref m_device_id );
            DrawInputInt( "battle_id" , ref m_battle_id );
            // Expects 0 (random), 1 (create room) or 2 (join room); the coroutine switches on this
            // value.
            DrawInputInt( "room_matching" , ref m_room_matching );
            DrawInputInt( "room_code" , ref m_room_code );
            // The coroutine treats any value above 0 as true, so 0 and negatives both mean no
            // support.
            DrawInputInt( "support" , ref m_support );
            // The device ID is saved first. A login is requested with the prefixed ID only if not
            // already logged in. The coroutine starts either way, and it waits for any login in
            // progress itself.
            if( GUILayout.Button( "Start" , GUILayout.Height( Screen.height / 32 ) ) )
            {
                PlayerPrefs.SetString( _key_did , m_device_id );
                if( !OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn() )
                {
                    // With the default device ID, for example, this logs in as "BCR-DEBUG-001".
                    OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.DebugDeviceId( _preset_did + m_device_id );
                    OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.RequestLogin();
                }
                StartCoroutine( Coroutine_StartMultibattle() );
            }
            return;
        }
        // Read by Update to decide whether reaching BattleReady loads the in-game scene.
        m_go_to_ingame = GUILayout.Toggle( m_go_to_ingame , "Go to InGame" );
        OnGUI_MBPost();
        OnGUI_MBDatabase();
    }

    /// <summary>
    /// タイトルを描画する
    /// </summary>
    void DrawTitle( string title , Color color )
    {
        // Tints only the title; the colour is reset to white afterwards so later controls are not
        // tinted.
        GUI.color = color;
        // A TextField serves as a coloured header; its return value is ignored, so typed edits
        // vanish.
        GUILayout.TextField( title );
        GUI.color = Color.white;
    }

    /// <summary>
    /// テキストを描画する
    /// </summary>
    void DrawBox( string str )    
    {
        GUILayout.Box( str );
    }

    /// <summary>
    /// 整数の入力を描画する
    /// </summary>
    void DrawInputInt( string name , ref int value )
    {
        GUILayout.Label( name );
        // The box shows the current value every pass, so the text always reflects the last
        // accepted number.
        string text = GUILayout.TextArea( value.ToString() , GUILayout.Width( Screen.width / 8 ) , GUILayout.Height( Screen.height / 32 ) );
        int parsed;
        // Empty, non-numeric or out-of-range text fails to parse and leaves the value unchanged.
        // Typing "12a" over 12, for example, keeps 12, and the field shows 12 again on the next
        // pass.
        if( int.TryParse( text , out parsed ) )
        {
            value = parsed;
        }
    }

    /// <summary>
    /// 文字列の入力を描画する
    /// </summary>
    void DrawInputStr( string name , ref string value )
    {
        GUILayout.Label( name );
        // The string is written back as typed, so empty text is accepted as the device ID.
        value = GUILayout.TextArea( value , GUILayout.Width( Screen.width / 4 ) , GUILayout.Height( Screen.height / 32 ) );
    }

    //-----------------------------------------------
    // コールバックの処理

    /// <summary>
    /// コールバック
    /// </summary>
    private void CallbackComplete( OBMEREX.Network.HttpConnection.ResponseParamBase res )
    {
        // The coroutine waits on this counter after RequestMBInfo. It is reset to zero before the
        // request, so any single success ends the wait.
        m_callback_complete_cnt++;
    }

    /// <summary>
    /// エラーのコールバック
    /// </summary>
    private void CallbackError( int code )
    {
        // Only logs and leaves the counter untouched, so after an error the coroutine's wait for
        // battle info does not end.
        Debug.LogWarning( "CallbackError = " + code );
    }

    /// <summary>
    /// コールバック
    /// </summary>
    private void CallbackCompleteWs( OBMEREX.Network.WebSocketParam.ResponseParamBase res )
    {
        Debug.Log( "*Ws* CallbackComplete = " + res.ToString() );
    }

    /// <summary>
    /// エラーのコールバック
    /// </summary>
    private void CallbackErrorWs( string code )
    {
        Debug.LogWarning( "*Ws* CallbackError = " + code );
    }

    /// <summary>
    /// コールバック
    /// </summary>
    private void CallbackCompleteWs_Matching()
    {
        // Runs after a successful room quit: it shows a popup, then disconnects. OnGUI returns to
        // the setup form once IsConnect reports false.
        Debug.Log( "    ****    CallbackCompleteWs_Matching* " );
        Popup( "退出" , "ルームから退出しました" );
        OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.Disconnect();
    }

    /// <summary>
    /// エラーのコールバック
    /// </summary>
    private void CallbackErrorWs_Matching()
    {
        // On failure the socket is left connected, so the matching buttons stay available to
        // retry.
        Popup( "退出エラー" , "ルームから退出できませんでした" );
        Debug.Log( "    ****    CallbackErrorWs_Matching* " );
    }

    /// <summary>
    /// ポップアップを開く
    /// </summary>
    void Popup( string title , string mes)
    {
        // ポップアップを生成してキーを取る
        OBMEREX_Popup current_popup = new OBMEREX_Popup( null );

        // ボタンの情報
        var list = new List<BCR_PopupButtonParam>()
        {
            null ,
            null ,
            new BCR_PopupButtonParam()
            {
                onClick = OnPopupClose ,
                text = "OK" ,
            }
        };

        // The button list puts null in the first two slots and the OK button in the third. Open's
        // return value replaces the placeholder popup and is used to reach the window controller.
        current_popup = BCR_PopupManager.Instance.Open(
            BCR_CommonPopup.WindowL,
            current_popup,
            OBMEREX_PopupOpenMode.Normal,
            OBMEREX_PopupStack.Push,
            Vector3.zero,
            list,
            OBMEREX_PopupBackGround.Enable );

        // The WindowL controller of the opened popup gets the title and message.
        BCR_Popup_WindowL window = current_popup.GetController<BCR_Popup_WindowL>();

        window.Setup( title , mes );
    }

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    void OnPopupClose( )
    {
        // Bound to the OK button; it closes the popup through the manager.
        BCR_PopupManager.Instance.Close();
    }

    //-----------------------------------------------
    // コルーチン

    /// <summary>
    /// マルチバトルのコルーチン
    /// </summary>
    private IEnumerator Coroutine_StartMultibattle()
    {
        // Assigned, not appended, so each run starts with fresh progress text; later steps append
        // lines.
        m_infomation = "ログイン中・・・";

        // Yields one frame at a time while a login started by Start or OnGUI is still in progress.
        while( OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggingIn() )
        {
            yield return null;
        }

        // Reset before the request so that a count left from an earlier run cannot end the wait
        // below early.
        m_callback_complete_cnt = 0;

        if( OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn() )
        {
            m_infomation += "\nログイン完了！";

            // その他API
            BCR_NetworkInterface.RequestMBInfo(CallbackComplete, CallbackError);

            m_infomation += "\nマルチバトル情報取得中・・・";

            // Only CallbackComplete increments the counter, so an error response keeps this loop
            // waiting.
            while( m_callback_complete_cnt == 0 )
            {
                yield return null;
            }

            m_infomation += "\nマルチバトル情報取得完了！";

            // WebSocketマネージャー
            BCR_WebSocketManager ws_mgr = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance;
            // For example, m_support 2 sends true and 0 sends false to every connect call.
            bool _support = ( m_support > 0 );

            // 接続
            switch( m_room_matching )
            { 
            // ランダムマッチ
            case 0 :
                // A value other than 0, 1 or 2 matches no case: no connect call is made,
                // m_entry_complete stays false, and the loop below keeps waiting.
                ws_mgr.ConnectRandomMatching( m_battle_id , 0 , _support , OnEntryComplete );
                break;
            // ルームを作成
            case 1 :
                ws_mgr.ConnectCreateRoom( m_battle_id , 0 , _support , OnEntryComplete );
                break;
            // ルームに入場
            case 2 :
                ws_mgr.ConnectJoinRoom( m_battle_id , 0 , _support , m_room_code ,OnEntryComplete );
                break;
            }
            

            m_infomation += "\nマルチバトルマッチングサーバーへ接続中・・・";

            // Ends when OnEntryComplete, passed to whichever connect call ran, sets the flag.
            while( m_entry_complete == false )
            {
                yield return null;
            }

            m_infomation += "\nマルチバトルマッチングサーバーへ接続完了！";

            // 3秒ほど待つ
            yield return new WaitForSeconds( 3.0f );

            // After a three-second pause the progress text is cleared, leaving the label above the
            // battle controls empty.
            m_infomation = string.Empty;
        }
        else
        {
            m_infomation += "\nログイン失敗";
        }
    }

    //-----------------------------------------------
    // コールバック

    /// <summary>
    /// コールバックが完了
    /// </summary>
    void OnEntryComplete()
    {
        // Polled by the coroutine's wait loop after the connect call.
        m_entry_complete = true;
    }

    //-----------------------------------------------

    /// <summary>
    /// マルチバトルのポストを描画する
    /// </summary>
    void OnGUI_MBPost()
    {
        //-----------------------------------------------
        var db_handle = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance;
        var db = db_handle.GetDatabase();

        // All buttons here share this height. At 1080 pixels, for example, integer division gives
        // 1080 / 32 = 33.
        GUILayoutOption gui_option = GUILayout.Height( Screen.height / 32 );
      
        
        // The buttons drawn depend on the current state. States without a case draw nothing here,
        // but m_mb_state_old is still updated after the switch.
        switch( db.GetMbState() )
        {
        // マッチング中
        case BCR_MB_DEFINE.STATE.MatchingFriend:
            // Quit and switch-to-random are offered only after creating or joining a room; the
            // all-matching button is always drawn.
            if( m_room_matching != 0 )
            {
                if( GUILayout.Button( "ルームから退出" , gui_option ) )
                {
                    db_handle.SendMatchingQuit( CallbackCompleteWs_Matching , CallbackErrorWs_Matching );
                }

                if( GUILayout.Button( "ランダムマッチへ" , gui_option ) )
                {
                    db_handle.SendMatchingGotoRandom();
                }
            }

            if( GUILayout.Button( "Go to All Matching" ,gui_option ) )
            {
                db_handle.SendMatchingAll();
            }
            break;
        // 戦闘待機中
        case BCR_MB_DEFINE.STATE.BattleReady:
            //-----------------------------------------------
            if( m_mb_state_old != db.GetMbState() )
            {
                // Picks the first user whose connect equals 0 as the acting AI user.
                var user = db.m_users.Find( delegate(WsMbUser current){
                    return current.connect == 0;
                });

                if( user != null )
                {
                    m_ws_game_owner_user_id = user.uid;
                }
                else if( db.m_users.Count > 2 )
                {
                    // Falls back to the third entry when no user has connect 0, if there is one;
                    // otherwise the current value is kept.
                    m_ws_game_owner_user_id = db.m_users[ 2 ].uid;
                }

                // Seeds the target user from the second entry when m_users holds at least two
                // users on entering BattleReady.
                if( db.m_users.Count > 1 )
                {
                    m_ws_game_user_id = db.m_users[ 1 ].uid;
                }
            }
            //-----------------------------------------------
            
            GUILayout.BeginHorizontal();
            // Value sent with Send Ready.
            DrawInputInt( "ready" , ref m_ws_ready );
            if( GUILayout.Button( "Send Ready" , gui_option ) )
            {
                db_handle.SendBattleReady( m_ws_ready );
            }
            GUILayout.EndHorizontal();
            break;
        // 戦闘中
        case BCR_MB_DEFINE.STATE.Battle:
            // ヒット
            GUILayout.BeginHorizontal();
            DrawInputInt( "Damage" , ref m_ws_game_my_damage );
            if( GUILayout.Button( "Send My Damage", gui_option ) )
            {
                db_handle.SendGame_MyDamage( m_ws_game_my_damage );
            }
            GUILayout.EndHorizontal();

            // AI
            if( db_handle.IsHost() )
            {
                GUILayout.BeginHorizontal();
                DrawInputInt( "User" , ref m_ws_game_user_id );
                DrawInputInt( "Damage" , ref m_ws_game_user_damage );
                if( GUILayout.Button( "Send User Damage", gui_option ) )
                {
                    db_handle.SendGame_UserDamage( m_ws_game_user_id , m_ws_game_user_damage );
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                DrawInputInt( "AI User" , ref m_ws_game_owner_user_id );
                if( GUILayout.Button( "Send AI User Damage" , gui_option ) )
                {
                    db_handle.SendGame_UserDamage( m_ws_game_owner_user_id , m_ws_game_user_id , m_ws_game_user_damage );
                }
                GUILayout.EndHorizontal();
            }

            // ヒット
            GUILayout.BeginHorizontal();
            DrawInputInt( "Enemy Instance id" , ref m_ws_game_enemy_id );
            DrawInputInt( "Damage" , ref m_ws_game_enemy_damage );
            DrawInputInt( "DownDamage" , ref m_ws_game_enemy_damage_dwn );
            if( GUILayout.Button( "Send Enemy Damage", gui_option ) )
            {
                db_handle.SendGame_EnemyDamage( m_ws_game_enemy_id , m_ws_game_enemy_damage , m_ws_game_enemy_damage_dwn );
            }
            GUILayout.EndHorizontal();

            // ヒットダウン
            GUILayout.BeginHorizontal();
            DrawInputInt( "Down idx" , ref m_ws_game_enemy_down_idx );

            // The enemy is looked up by m_ws_game_enemy_id on every GUI pass, so the DownDamage
            // button follows the Enemy Instance id field.
            var enemy = db.m_enemys.Find( delegate( WsMbEnemy current ){
                
                return ( current.id == m_ws_game_enemy_id );    
            } );

            // エネミーが存在したら
            if( enemy != null && enemy.downs != null && enemy.downs.Count > m_ws_game_enemy_down_idx )
            {
                // With index 1 and two downs, for example, the second entry's id is sent and shown
                // on the button.
                var m_ws_game_enemy_down_id = enemy.downs[ m_ws_game_enemy_down_idx ].id;

                if( GUILayout.Button( "Send Enemy DownDamage > id:"+m_ws_game_enemy_down_id ,gui_option ) )
                {
                    // The down damage sent is the regular Damage field, not the DownDamage field.
                    db_handle.SendGame_EnemyDownDamage( m_ws_game_enemy_id , m_ws_game_enemy_down_id , m_ws_game_enemy_damage );
                }
            }

            GUILayout.EndHorizontal();

            // AI
            if( db_handle.IsHost() )
            {
                GUILayout.BeginHorizontal();
                DrawInputInt( "AI User" , ref m_ws_game_owner_user_id );
                if( GUILayout.Button( "Send AI Enemy Damage" , gui_option ) )
                {
                    // The acting user ID comes first, then the enemy and both damage values from
                    // the row above.
                    db_handle.SendGame_EnemyDamage( m_ws_game_owner_user_id , m_ws_game_enemy_id , m_ws_game_enemy_damage , m_ws_game_enemy_damage_dwn );
                }
                GUILayout.EndHorizontal();
            }


            // バースト
            GUILayout.BeginHorizontal();
            DrawInputInt( "Burst id" , ref m_ws_game_burst_id );
            if( GUILayout.Button( "Send Burst", gui_option ) )
            {
                // Sends two random values; Random.Range with int bounds excludes the maximum, so
                // each is 1 to 9.
                db_handle.SendGame_Burst( m_ws_game_burst_id , new int[]{ Random.Range( 1 , 10 ) , Random.Range( 1 , 10 ) } );
            }
            GUILayout.EndHorizontal();

            // 救出
            GUILayout.BeginHorizontal();
            // Finds the first matching user other than the local player; null when there is none.
            var match_user = db.m_matching_users.Find( delegate(WsMbMatchingUser current){
                // Compares against the local user's ID, so the local player is never picked.
                return current.uid != OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId();
            } );
            if( match_user != null )
            {
                // While such a user exists, this overwrites any typed rescue uid on every pass, so
                // manual edits do not stick.
                m_ws_game_rescue_uid = match_user.uid;
            }
            DrawInputInt( "Rescue uid" , ref m_ws_game_rescue_uid );
            if( GUILayout.Button( "Send Rescue", gui_option ) )
            {
                db_handle.SendGame_Rescue( m_ws_game_rescue_uid );
            }
            GUILayout.EndHorizontal();

            // ルーム人数
            GUILayout.BeginHorizontal();
            DrawInputInt( "room" , ref m_ws_game_room );
            if( GUILayout.Button( "Send Room" , gui_option ) )
            {
                db_handle.SendGame_Room( m_ws_game_room );
            }

            // Appears only when another matching user exists, and sends the room value for that
            // user's uid.
            if( match_user != null && GUILayout.Button( "Send Room " + match_user.uid , gui_option ) )
            {
                db_handle.SendGame_Room( match_user.uid , m_ws_game_room );
            }

            GUILayout.EndHorizontal();

            // チャット
            GUILayout.BeginHorizontal( );
            DrawInputInt( "chat" , ref m_ws_game_chat );
            if( GUILayout.Button( "Send Chat" , gui_option ) )
            {
                db_handle.SendGame_Chat( m_ws_game_chat );
            }
            DrawInputInt( "Pos" , ref m_ws_game_move_pos );
            if( GUILayout.Button( "Send Move" , gui_option ) )
            {
                db_handle.SendGame_UserMove( m_ws_game_move_pos );
            }
            if( GUILayout.Button( "Send FMove" , gui_option ) )
            {
                // FMove sends the move for the user in the rescue uid field instead of the local
                // user.
                db_handle.SendGame_UserMove( m_ws_game_rescue_uid , m_ws_game_move_pos );
            }
            GUILayout.EndHorizontal( );

            GUILayout.BeginHorizontal( );
            DrawInputInt( "pos" , ref m_ws_game_user_pos );
            DrawInputInt( "state" , ref m_ws_game_user_state );
            DrawInputInt( "target" , ref m_ws_game_user_target );
            DrawInputInt( "slot" , ref m_ws_game_user_slot );
            GUILayout.EndHorizontal( );

            GUILayout.BeginHorizontal( );
            // 更新
            if( GUILayout.Button( "Update" , gui_option ) )
            {
                db_handle.SendGame_UserUpdate( m_ws_game_user_pos , m_ws_game_user_state , m_ws_game_user_target , m_ws_game_user_slot );
            }

            // 更新
            if( GUILayout.Button( "FUpdate" , gui_option ) )
            {
                // Same fields as Update, with the rescue uid as the target user.
                db_handle.SendGame_UserUpdate( m_ws_game_rescue_uid , m_ws_game_user_pos , m_ws_game_user_state , m_ws_game_user_target , m_ws_game_user_slot );
            }
            GUILayout.EndHorizontal( );

            // AIマスター時の操作
            if( db_handle.IsHost() )
            {
                // スポーン
                GUILayout.BeginHorizontal();
                DrawInputInt( "Enemy Id" , ref m_ws_game_spawn_enemy_id );
                DrawInputInt( "HPid" , ref m_ws_game_spawn_hp );
                DrawInputInt( "Pos" , ref m_ws_game_spawn_pos );
                DrawInputInt( "Time" , ref m_ws_game_spawn_time );
                GUILayout.EndHorizontal();
                if( GUILayout.Button( "Send Spawn" , gui_option ) )
                {
                    // Spawns with no down list (null); the next button sends the fixed list built
                    // below.
                    db_handle.SendGame_Spawn( m_ws_game_spawn_enemy_id , m_ws_game_spawn_hp , m_ws_game_spawn_pos , m_ws_game_spawn_time , null );
                }

                if( GUILayout.Button( "Send Spawn Down" , gui_option ) )
                {
                    List<WsMbSpawnEnemyDown> downs = new List<WsMbSpawnEnemyDown>();

                    // Three fixed down entries that all use id 1 and differ in hp, pos, time and
                    // type.
                    downs.Add( new WsMbSpawnEnemyDown() { id = 1, hp = 100 , pos = 1 , time = 50 , type = 1 } );
                    downs.Add( new WsMbSpawnEnemyDown() { id = 1, hp = 100 , pos = 2 , time = 30 ,  type = 1 } ); 
                    downs.Add( new WsMbSpawnEnemyDown() { id = 1, hp = 1000 , pos = 1 , time = 30 ,  type = 2 } );

                    db_handle.SendGame_Spawn( m_ws_game_spawn_enemy_id , m_ws_game_spawn_hp , m_ws_game_spawn_pos , m_ws_game_spawn_time , downs );
                }

                // 敵情報
                GUILayout.BeginHorizontal();
                // EIID edits the same field as "Enemy Instance id", and pos, state, target and
                // slot edit the spawn and user fields, so the rows stay in step.
                DrawInputInt( "EIID" , ref m_ws_game_enemy_id );
                DrawInputInt( "pos" , ref m_ws_game_spawn_pos );
                DrawInputInt( "state" , ref m_ws_game_user_state );
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                DrawInputInt( "target" , ref m_ws_game_user_target );
                DrawInputInt( "slot" , ref m_ws_game_user_slot );
                DrawInputInt( "timing" , ref m_ws_game_user_timing );
                if( GUILayout.Button( "EnemyUpdate" , gui_option ) )
                {
                    // Uses the "EIID" field edited just above.
                    db_handle.SendGame_EnemyUpdate( m_ws_game_enemy_id , m_ws_game_spawn_pos , m_ws_game_user_state , m_ws_game_user_target , m_ws_game_user_slot , m_ws_game_user_timing );
                }
                GUILayout.EndHorizontal();
            }
            break;
        // リザルト
        case BCR_MB_DEFINE.STATE.Result:
            if( GUILayout.Button( "Send Result" , gui_option ) )
            {
                var ach = new BCR.Network.Task.TitleAchievement();
                // Sends fixed values 1 and 10, the m_ws_ai settings and a newly constructed
                // achievement object.
                db_handle.SendResult( 1 , 10 , m_ws_ai , ach );
            }
            
            // Draws one Good button per matching user, each sending that user's uid.
            for( int i = 0 ; i < db.m_matching_users.Count ; i++ )
            {
                if( GUILayout.Button( "Good > " + db.m_matching_users[ i ].name , gui_option ) )
                {
                    db_handle.SendResult_Good( db.m_matching_users[ i ].uid );
                }
            }

            break;
        }

        // Stored after the switch on every pass, whatever the state, so the BattleReady seeding
        // sees each change.
        m_mb_state_old = db.GetMbState();
    }

    /// <summary>
    /// マルチバトルのデータベースを描画する
    /// </summary>
    void OnGUI_MBDatabase()
    {
        /// -----------------------------------------------
        // データベース取得
        var ws_mgr = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance;
        var db = ws_mgr.GetDatabase();

        GUILayout.Label( "Is Host: " + ws_mgr.IsHost() );

        DrawTitle( "System" , Color.magenta );
        // The counter comes from the manager; the other fields come from the database.
        GUILayout.Label( "state : " + db.m_system.mb_state + " , counter : " + ws_mgr.GetMbStateConter() + " , result : " + db.m_system.mb_result + " ,room:" + db.m_room_code + ",room_st:" + db.m_room_state);

        // Everything below scrolls together; this call must stay paired with EndScrollView at the
        // end of the method.
        m_scrollPosition = GUILayout.BeginScrollView( m_scrollPosition );

        DrawTitle( "Wave" , Color.green );
        // The wave, result and result-response sections are null-checked, while the lists are
        // iterated directly.
        if( db.m_wave != null )
        {
            GUILayout.Label( ""+db.m_wave.ToString() );
        }
        
        DrawTitle( "Match User" , Color.magenta );
        foreach( BCR.Network.WsTask.WsMbMatchingUser mu in db.m_matching_users )
        {
            GUILayout.Label( ""+mu.ToString());
        }

        DrawTitle( "User" , Color.green );
        foreach( BCR.Network.WsTask.WsMbUser cu in db.m_users )
        {
            GUILayout.Label( ""+cu.ToString());
        }

        DrawTitle( "Enemy" , Color.magenta );
        foreach( BCR.Network.WsTask.WsMbEnemy em in db.m_enemys )
        {
            GUILayout.Label( ""+em.ToString());
        }

        DrawTitle( "Burst" , Color.green );
        foreach( BCR.Network.WsTask.WsMbBurstEvent mb in db.m_burst )
        {
            GUILayout.Label( ""+mb.ToString());
        }

        DrawTitle( "Host" , Color.magenta );
        // Lists the spawn events held in the host part of the database.
        foreach( WsMbSpawnEvent se in db.m_host.spawn )
        {
            GUILayout.Label( ""+se.ToString());
        }

        DrawTitle( "Rescue" , Color.blue );
        foreach( WsMbRescueEvent re in db.m_rescue )
        {
            GUILayout.Label( ""+re.ToString());
        }

        DrawTitle( "Chat" , Color.magenta );
        foreach( BCR.Network.WsTask.WsMbChat ch in db.m_chat )
        {
            GUILayout.Label( ""+ch.ToString());
        }

        DrawTitle( "Result" , Color.green );
        if( db.m_result != null )
        {
            GUILayout.Label( ""+db.m_result.ToString() );
        }

        DrawTitle( "Result User" , Color.magenta );
        // Both the list and each entry are null-checked, so gaps in the result users are skipped.
        if( db.m_result_users != null )
        {
            foreach( BCR.Network.WsTask.WsMbResultUser ru in db.m_result_users )
            {
                if( ru != null )
                {
                    GUILayout.Label( ""+ru.ToString());
                }
            }
        }

        DrawTitle( "Result Res" , Color.green );
        if( db.m_result_res != null )
        {
            GUILayout.Label( ""+db.m_result_res.ToString());
        }
        
        GUILayout.EndScrollView();
        
    }
}
