/*
 * Static entry points for the WebSocket side of a battle session. Each method only builds one task
 * object from its arguments and passes it to AddTask on the OBMEREX_WebSocketManager singleton.
 * The completion and error callbacks are handed to the task along with the data. Nothing here
 * keeps state or returns a result, so callers learn the outcome through those callbacks.
 */
using UnityEngine;
using OBMEREX.Network.WsTask;

using BCR.Network.WsTask;

using System.Collections.Generic;

public class BCR_WebSocketInterface
{
	/// <summary>
	/// The class has no instance state. The constructor does nothing, and every member below is
	/// static.
	/// </summary>
	public BCR_WebSocketInterface()
	{
	}
	
	public static void RequestConnect( WsTaskBase.CallbackComplete func_cmp, WsTaskBase.CallbackError func_err )
	{
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.AddTask( new BCR_WsTaskConnect( func_cmp, func_err ) );
	}
	
	// マッチング リクエスト
	public static void RequestMatchingEntry( int _bid, int _cid, int _wid, int support, int room, WsTaskBase.CallbackComplete func_cmp, WsTaskBase.CallbackError func_err )
	{
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.AddTask( new BCR_WsTaskMatchingEntry( _bid, _cid, _wid, support, room, func_cmp, func_err ) );
	}
	
	// マッチング送信
	public static void RequestMatchingSend( int all_matching, WsTaskBase.CallbackComplete func_cmp = null, WsTaskBase.CallbackError func_err = null )
	{
		// This is the only request whose callbacks default to null, so callers may hand it off
		// without any completion or error handling.
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.AddTask( new BCR_WsTaskMatchingSend( all_matching, func_cmp, func_err ) );
	}
	
	// リクエスト バトルレディ
	public static void RequestReady( int progress, WsTaskBase.CallbackComplete func_cmp, WsTaskBase.CallbackError func_err )
	{
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.AddTask( new BCR_WsTaskReadySend( progress, func_cmp, func_err ) );
	}
	
	// リクエスト ゲーム
	public static void RequestGame( List<WsMbRequestDamage> damages, WsMbBurstEvent burst, WsMbHostEvent host, List<WsMbRescueEvent> rescue, WsMbRoomMove room, List<WsMbChat> chat, List<WsMbUserMove> move, List<WsMbUserUpdate> ud_users, List<WsMbEnemyUpdate> ud_enemys, WsTaskBase.CallbackComplete func_cmp, WsTaskBase.CallbackError func_err )
	{
		// All nine game payloads pass through unchanged into one task, in the order damages,
		// burst, host, rescue, room, chat, move, user updates, enemy updates. Keep that order the
		// same in both signatures when changing either.
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.AddTask( new BCR_WsTaskGameSend( damages, burst, host, rescue, room, chat, move, ud_users, ud_enemys, func_cmp, func_err ) );
	}
	
	// リクエスト リザルト
	public static void RequestResult( WsMbClientResult result, BCR.Network.Task.BattleAI ai, BCR.Network.Task.TitleAchievement title_achievement, WsTaskBase.CallbackComplete func_cmp, WsTaskBase.CallbackError func_err )
	{
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.AddTask( new BCR_WsTaskResultSend( result, ai, title_achievement, func_cmp, func_err ) );
	}
	
	// リクエスト GOODサイン
	public static void RequestResultGood( int target_uid, WsTaskBase.CallbackComplete func_cmp, WsTaskBase.CallbackError func_err )
	{
		OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.AddTask( new BCR_WsTaskResultGoodSend( target_uid, func_cmp, func_err ) );
	}
}
