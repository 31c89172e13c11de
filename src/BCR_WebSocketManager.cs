/*
 * Runs the client side of a multi battle through the shared socket manager. A connect call stores
 * the battle, weapon, support flag and room, resets the database and opens the socket with
 * OnNotify and OnLost as handlers. Update waits until the socket is open and sends mb_connect; its
 * reply triggers mb_entry, and that reply updates the user's tickets and cash and then calls the
 * entry callback. A failed request disconnects and calls the error callback, and a lost connection
 * calls it too. Each battle event goes out as its own send_battle message, while pushed
 * notifications merge into the one database object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBMEREX.Network;
using OBMEREX.Network.WebSocketParam;
using BCR.Network.Task;
using BCR.Network.WsTask;

/// <summary>
/// Multi battle over the WebSocket: connects and enters a match (mb_connect, then mb_entry), sends
/// the player's events, and keeps the database current from the notify_* messages the server
/// pushes. The database is reset when a new connection starts and kept after Disconnect, so the
/// result screens can still read it.
/// </summary>
public class BCR_WebSocketManager : OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>
{
	// mb_entry の room: 0 ランダム, 1 ルーム作成, それ以外はルームコード
	private const int ROOM_RANDOM = 0;
	private const int ROOM_CREATE = 1;

	// send_matching の all_matching
	private const int MATCHING_QUIT = 0;
	private const int MATCHING_ALL = 1;
	private const int MATCHING_RANDOM = 2;

	/// <summary>
	/// Must be set through SetWsUrl before a connect, since _Connect hands it to the socket manager
	/// as it is; it starts null.
	/// </summary>
	private string m_wsUrl = null;
	private Action m_errorCallback = null;
	/// <summary>
	/// Created and reset in the field initialiser, so GetDatabase returns an object even before the
	/// first connection. _Connect resets this same object instead of replacing it, so a reference
	/// that a view already holds keeps seeing the new data.
	/// </summary>
	private BCR_WebSocketDatabase m_database = NewDatabase();
	/// <summary>
	/// Battle id of the latest _Connect. It is sent with mb_entry, returned by GetBattleId and kept
	/// after Disconnect.
	/// </summary>
	private int m_battleId = 0;

	// 接続が開いたら送るエントリー
	private bool m_entryWait = false;
	/// <summary>
	/// _Connect stores these entry values and only OnConnect reads them, after the socket has
	/// opened, so a second _Connect before that point replaces them.
	/// </summary>
	private int m_entryWeaponId = 0;
	private int m_entrySupport = 0;
	private int m_entryRoom = 0;
	private Action m_entryCallback = null;

	/// <summary>
	/// Static so that the field initialiser above can call it, since a C# field initialiser cannot
	/// call an instance method; the database it returns is already reset.
	/// </summary>
	private static BCR_WebSocketDatabase NewDatabase()
	{
		BCR_WebSocketDatabase database = new BCR_WebSocketDatabase();
		database.ResetDatabase();
		return database;
	}

	/// <summary>
	/// Only the next _Connect uses the new address; a connection that is already open is left
	/// alone.
	/// </summary>
	public void SetWsUrl( string url )
	{
		m_wsUrl = url;
	}

	public void SetEnableDebugLog( bool flag )
	{
		WebSocketConnection.SetDebugLogEnabled( flag );
	}

	/// <summary>
	/// Called when connecting or entering fails, or when the connection is lost.
	/// </summary>
	public void SetErrorCallback( Action callback )
	{
		m_errorCallback = callback;
	}

	/// <summary>
	/// Behaves exactly like ConnectRandomMatching: both enter with room 0.
	/// </summary>
	public void Connect( int bid, int wid, bool support, Action callback )
	{
		_Connect( bid, wid, support, ROOM_RANDOM, callback );
	}

	public void ConnectRandomMatching( int bid, int wid, bool support, Action callback )
	{
		_Connect( bid, wid, support, ROOM_RANDOM, callback );
	}

	public void ConnectCreateRoom( int bid, int wid, bool support, Action callback )
	{
		_Connect( bid, wid, support, ROOM_CREATE, callback );
	}

	/// <summary>
	/// room is the room code, sent as it is in mb_entry.
	/// </summary>
	public void ConnectJoinRoom( int bid, int wid, bool support, int room, Action callback )
	{
		_Connect( bid, wid, support, room, callback );
	}

	/// <summary>
	/// The database is reset and the entry stored before the socket opens, so notifications from
	/// the new connection land in a clean database. The entry is not sent here; Update sends it
	/// once IsConnect reports the socket open. Example: ConnectCreateRoom(5, 12, true, cb) stores
	/// battle 5, weapon 12, support 1 and room 1.
	/// </summary>
	private void _Connect( int bid, int wid, bool support, int room, Action callback )
	{
		m_battleId = bid;
		m_database.ResetDatabase();
		m_entryWait = true;
		m_entryWeaponId = wid;
		m_entrySupport = support ? 1 : 0;
		m_entryRoom = room;
		m_entryCallback = callback;
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.Open( m_wsUrl, OnNotify, OnLost );
	}

	/// <summary>
	/// Clearing m_entryWait stops Update from sending mb_connect if the socket was still opening.
	/// The database is left as it is.
	/// </summary>
	public void Disconnect()
	{
		m_entryWait = false;
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.Close();
	}

	public bool IsConnect()
	{
		return OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.IsOpen();
	}

	/// <summary>
	/// Looks for the player's user id from RequestSetting in the last users list the server sent.
	/// It returns false while the player is not in that list, e.g. before the first notify_matching
	/// arrives.
	/// </summary>
	public bool IsHost()
	{
		int uid = RequestSetting.GetUserId();
		WsMbUser user = m_database.m_users.Find( c => c.uid == uid );
		return user != null && user.host != 0;
	}

	public BCR_WebSocketDatabase GetDatabase()
	{
		return m_database;
	}

	public BCR_MB_DEFINE.STATE GetMbState()
	{
		return m_database.GetMbState();
	}

	/// <summary>
	/// The server counter of the current state (system.counter is indexed by mb_state).
	/// </summary>
	public int GetMbStateConter()
	{
		// Example: state 2 with counter [5, 8, 3] gives 3. A missing list, a negative state, or
		// state 3 with that same list all give 0.
		int state = (int)m_database.GetMbState();
		List<int> counter = m_database.m_system.counter;
		if( counter == null || state < 0 || counter.Count <= state )
		{
			return 0;
		}
		return counter[state];
	}

	public int GetBattleId()
	{
		return m_battleId;
	}

	//--------------------------------------------------------------------------------
	// マッチング
	//--------------------------------------------------------------------------------
	public void SendMatchingAll()
	{
		BCR_WebSocketInterface.RequestMatchingSend( MATCHING_ALL );
	}

	public void SendMatchingGotoRandom()
	{
		BCR_WebSocketInterface.RequestMatchingSend( MATCHING_RANDOM );
	}

	public void SendMatchingQuit( Action success, Action error )
	{
		// The response and the error code are dropped, and either callback may be null.
		BCR_WebSocketInterface.RequestMatchingSend( MATCHING_QUIT,
			res => { if( success != null ) success(); },
			code => { if( error != null ) error(); } );
	}

	public void SendBattleReady( int progress )
	{
		BCR_WebSocketInterface.RequestReady( progress, null, null );
	}

	//--------------------------------------------------------------------------------
	// バトル (send_battle 一件に一つのイベント。uid を省くと自分)
	//--------------------------------------------------------------------------------
	public void SendGame_MyDamage( int damage )
	{
		// Damage to the player itself: MyUid is both the owner and the damaged user.
		SendGame_UserDamage( MyUid(), damage );
	}

	public void SendGame_UserDamage( int uid, int damage )
	{
		// The player reports the damage taken by user uid.
		SendGame_UserDamage( MyUid(), uid, damage );
	}

	/// <summary>
	/// owner_uid goes in the entry's uid and the damaged user goes in its users list, as a single
	/// entry.
	/// </summary>
	public void SendGame_UserDamage( int owner_uid, int uid, int damage )
	{
		WsMbRequestDamage d = new WsMbRequestDamage();
		d.uid = owner_uid;
		d.users = new List<WsMbRequestUser>{ new WsMbRequestUser{ uid = uid, damage = damage } };
		SendDamage( d );
	}

	public void SendGame_EnemyDamage( int id, int life_damage, int endurance_damage )
	{
		SendGame_EnemyDamage( MyUid(), id, life_damage, endurance_damage );
	}

	public void SendGame_EnemyDamage( int owner_uid, int id, int life_damage, int endurance_damage )
	{
		WsMbRequestDamage d = new WsMbRequestDamage();
		d.uid = owner_uid;
		// life_damage goes in damage and endurance_damage goes in down_hp_dmg of one enemy entry.
		d.enemys = new List<WsMbRequestEnemy>{ new WsMbRequestEnemy{ id = id, damage = life_damage, down_hp_dmg = endurance_damage } };
		SendDamage( d );
	}

	public void SendGame_EnemyDownDamage( int enemy_id, int down_id, int damage )
	{
		SendGame_EnemyDownDamage( MyUid(), enemy_id, down_id, damage );
	}

	/// <summary>
	/// Damage to down part down_id of enemy enemy_id, nested as enemy, then downs. The enemy's own
	/// damage fields keep their default values.
	/// </summary>
	public void SendGame_EnemyDownDamage( int owner_uid, int enemy_id, int down_id, int damage )
	{
		WsMbRequestEnemy e = new WsMbRequestEnemy();
		e.id = enemy_id;
		e.downs = new List<WsMbRequestEnemyDown>{ new WsMbRequestEnemyDown{ id = down_id, damage = damage } };
		WsMbRequestDamage d = new WsMbRequestDamage();
		d.uid = owner_uid;
		d.enemys = new List<WsMbRequestEnemy>{ e };
		SendDamage( d );
	}

	public void SendGame_Burst( int burst_id, int[] target_id )
	{
		WsMbBurstEvent burst = new WsMbBurstEvent();
		burst.uid = MyUid();
		burst.burst_id = burst_id;
		burst.target_id = target_id;
		// The uid is always the player's own, and the target_id array reference is stored as
		// given.
		SendGame( null, burst, null, null, null, null, null, null, null );
	}

	public void SendGame_Rescue( int target_uid )
	{
		SendGame_Rescue( MyUid(), target_uid );
	}

	public void SendGame_Rescue( int uid, int target_uid )
	{
		List<WsMbRescueEvent> rescue = new List<WsMbRescueEvent>{ new WsMbRescueEvent{ uid = uid, target_uid = target_uid } };
		SendGame( null, null, null, rescue, null, null, null, null, null );
	}

	public void SendGame_Room( int room )
	{
		SendGame_Room( MyUid(), room );
	}

	public void SendGame_Room( int uid, int room )
	{
		SendGame( null, null, null, null, new WsMbRoomMove{ uid = uid, room = room }, null, null, null, null );
	}

	public void SendGame_Spawn( int enemy_id, int hp, int pos, int time, List<WsMbSpawnEnemyDown> downs )
	{
		WsMbSpawnEvent spawn = new WsMbSpawnEvent();
		spawn.enemy_id = enemy_id;
		spawn.hp = hp;
		spawn.pos = pos;
		spawn.time = time;
		spawn.downs = downs;
		WsMbHostEvent host = new WsMbHostEvent();
		host.spawn = new List<WsMbSpawnEvent>{ spawn };
		// Sent as a host event holding one spawn; downs is passed on as given and may be null.
		SendGame( null, null, host, null, null, null, null, null, null );
	}

	public void SendGame_Chat( int chat )
	{
		List<WsMbChat> list = new List<WsMbChat>{ new WsMbChat{ uid = MyUid(), chat = chat } };
		SendGame( null, null, null, null, null, list, null, null, null );
	}

	public void SendGame_UserMove( int pos )
	{
		SendGame_UserMove( MyUid(), pos );
	}

	public void SendGame_UserMove( int uid, int pos )
	{
		List<WsMbUserMove> move = new List<WsMbUserMove>{ new WsMbUserMove{ uid = uid, pos = pos } };
		SendGame( null, null, null, null, null, null, move, null, null );
	}

	public void SendGame_UserUpdate( int pos, int state, int target, int slot )
	{
		SendGame_UserUpdate( MyUid(), pos, state, target, slot );
	}

	public void SendGame_UserUpdate( int uid, int pos, int state, int target, int slot )
	{
		List<WsMbUserUpdate> list = new List<WsMbUserUpdate>{ new WsMbUserUpdate{ uid = uid, pos = pos, state = state, target = target, slot = slot } };
		SendGame( null, null, null, null, null, null, null, list, null );
	}

	public void SendGame_EnemyUpdate( int id, int pos, int state, int target, int slot, int timing )
	{
		// This event has no uid field; only the enemy id marks whose update it is.
		List<WsMbEnemyUpdate> list = new List<WsMbEnemyUpdate>{ new WsMbEnemyUpdate{ id = id, pos = pos, state = state, target = target, slot = slot, timing = timing } };
		SendGame( null, null, null, null, null, null, null, null, list );
	}

	private void SendDamage( WsMbRequestDamage damage )
	{
		SendGame( new List<WsMbRequestDamage>{ damage }, null, null, null, null, null, null, null, null );
	}

	/// <summary>
	/// Every public send fills exactly one of these slots and leaves the others null, so each call
	/// sends one send_battle message carrying one event.
	/// </summary>
	private void SendGame( List<WsMbRequestDamage> damages, WsMbBurstEvent burst, WsMbHostEvent host, List<WsMbRescueEvent> rescue, WsMbRoomMove room, List<WsMbChat> chat, List<WsMbUserMove> move, List<WsMbUserUpdate> ud_users, List<WsMbEnemyUpdate> ud_enemys )
	{
		BCR_WebSocketInterface.RequestGame( damages, burst, host, rescue, room, chat, move, ud_users, ud_enemys, null, null );
	}

	private int MyUid()
	{
		return RequestSetting.GetUserId();
	}

	//--------------------------------------------------------------------------------
	// リザルト
	//--------------------------------------------------------------------------------
	public void SendResult( int star, int shot, BattleAI ai, TitleAchievement title_achievement )
	{
		WsMbClientResult result = new WsMbClientResult();
		result.star = star;
		result.shot = shot;
		// The response goes to OnResult. A send error takes the same path as a connect error: it
		// disconnects and calls the error callback.
		BCR_WebSocketInterface.RequestResult( result, ai, title_achievement, OnResult, OnSendError );
	}

	public void SendResult_Good( int target_uid )
	{
		BCR_WebSocketInterface.RequestResultGood( target_uid, null, null );
	}

	private void OnResult( ResponseParamBase _res )
	{
		// result_res is stored even when it is null, so a reply without it replaces an earlier
		// value with null. Rewards are applied to the user data only when the result is present.
		BCR_WsTaskResultSend.WsResponse res = (BCR_WsTaskResultSend.WsResponse)_res;
		m_database.m_result_res = res.result_res;
		if( res.result_res != null )
		{
			BCR_UserData.Instance.ReceiveRewardResult( res.result_res.reward_result );
		}
	}

	//--------------------------------------------------------------------------------
	// 接続とエントリー
	//--------------------------------------------------------------------------------
	void Update()
	{
		// Polled every frame. The flag is cleared before the request, so mb_connect is sent once
		// per _Connect even while the socket stays open.
		if( m_entryWait && IsConnect() )
		{
			m_entryWait = false;
			BCR_WebSocketInterface.RequestConnect( OnConnect, OnSendError );
		}
	}

	/// <summary>
	/// The mb_connect reply is not read; it only triggers mb_entry with the stored entry and the
	/// current character id. A failure in either step goes to OnSendError.
	/// </summary>
	private void OnConnect( ResponseParamBase res )
	{
		BCR_WebSocketInterface.RequestMatchingEntry( m_battleId, BCR_UserData.Instance.Character().GetID(), m_entryWeaponId, m_entrySupport, m_entryRoom, OnEntry, OnSendError );
	}

	private void OnEntry( ResponseParamBase _res )
	{
		// The ticket is applied only when the reply carries one, but cash is always applied. The
		// entry callback is kept after the call, not cleared.
		BCR_WsTaskMatchingEntry.WsResponse res = (BCR_WsTaskMatchingEntry.WsResponse)_res;
		BCR_UserData ud = BCR_UserData.Instance;
		if( res.ticket_m != null )
		{
			ud.Character().ReceiveTicketMB( res.ticket_m );
		}
		ud.Status().ReceiveCash( res.cash );
		if( m_entryCallback != null )
		{
			m_entryCallback();
		}
	}

	/// <summary>
	/// Disconnects before calling the error callback, so a pending entry is dropped as well.
	/// </summary>
	private void OnSendError( string code )
	{
		Debug.LogWarning( "WebSocket error: " + code );
		Disconnect();
		if( m_errorCallback != null )
		{
			m_errorCallback();
		}
	}

	private void OnLost()
	{
		// Does not call Disconnect; it only stops a pending entry, and the database is kept.
		m_entryWait = false;
		if( m_errorCallback != null )
		{
			m_errorCallback();
		}
	}

	//--------------------------------------------------------------------------------
	// サーバーからの通知
	//--------------------------------------------------------------------------------
	private void OnNotify( string e_name, string response )
	{
		// Each message is parsed with the current connection. An unknown event name is ignored,
		// and an exception from parsing or handling is only logged, so later messages are still
		// handled.
		WebSocketConnection conn = OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.GetConnection();
		BCR_WebSocketDatabase db = m_database;
		try
		{
			switch( e_name )
			{
			case "notify_matching":
				{
					BCR_WsTaskMatchingNotify.WsResponse res = conn.GetResponse<BCR_WsTaskMatchingNotify.WsResponse>( response );
					SetMatching( res.system, res.match_users, res.wave, res.users, res.war_ene_users, res.war_scene );
					// The room code and room state are copied even when null, unlike the fields
					// that SetMatching merges.
					db.m_room_code = res.room_code;
					db.m_room_state = res.room_state;
				}
				break;
			case "notify_ready":
				{
					BCR_WsTaskReadyNotify.WsResponse res = conn.GetResponse<BCR_WsTaskReadyNotify.WsResponse>( response );
					// Same merge as notify_matching, but the stored room code and room state are
					// kept.
					SetMatching( res.system, res.match_users, res.wave, res.users, res.war_ene_users, res.war_scene );
				}
				break;
			case "notify_battle":
				{
					BCR_WsTaskGameNotify.WsResponse res = conn.GetResponse<BCR_WsTaskGameNotify.WsResponse>( response );
					// Each part replaces the stored one only when it is present. For example, a
					// notify_battle that carries only users keeps the last enemies, bursts,
					// rescues and chat.
					if( res.system != null )	db.m_system = res.system;
					if( res.users != null )		db.m_users = res.users;
					if( res.enemys != null )	db.m_enemys = res.enemys;
					if( res.burst != null )		db.m_burst = res.burst;
					if( res.rescue != null )	db.m_rescue = res.rescue;
					if( res.chat != null )		db.m_chat = res.chat;
					if( res.host != null )
					{
						if( res.host.spawn == null )
						{
							// An empty spawn list is put in, so code that reads db.m_host can loop
							// over spawn without a null check.
							res.host.spawn = new List<WsMbSpawnEvent>();
						}
						db.m_host = res.host;
					}
				}
				break;
			case "notify_result":
				{
					BCR_WsTaskResultNotify.WsResponse res = conn.GetResponse<BCR_WsTaskResultNotify.WsResponse>( response );
					if( res.system != null )	db.m_system = res.system;
					// The users and the result are replaced even when null; only system is merged.
					db.m_result_users = res.users;
					db.m_result = res.result;
					if( res.result != null )
					{
						BCR_UserData ud = BCR_UserData.Instance;
						if( res.result.character != null )
						{
							ud.Character().Receive( res.result.character );
						}
						if( res.result.lottery_result != null )
						{
							ud.ReceiveRewardResult( res.result.lottery_result.reward_result );
						}
					}
				}
				break;
			}
		}
		catch( Exception e )
		{
			Debug.LogError( "WebSocket notify error: " + e_name + "\n" + e );
		}
	}

	private void SetMatching( WsMbSystem system, List<WsMbMatchingUser> match_users, WsMbWave wave, List<WsMbUser> users, List<WsMbMatchingUser> war_ene_users, WsMbWarScene war_scene )
	{
		BCR_WebSocketDatabase db = m_database;
		// Only the parts that are not null go into the database. A message without a wave, for
		// example, keeps the wave from an earlier message.
		if( system != null )		db.m_system = system;
		if( match_users != null )	db.m_matching_users = match_users;
		if( wave != null )			db.m_wave = wave;
		if( users != null )			db.m_users = users;
		if( war_ene_users != null )	db.m_war_ene_users = war_ene_users;
		if( war_scene != null )		db.m_war_scene = war_scene;
	}
}
