/*
 * Static front end for the client's server API. Each Request method packs its arguments into a
 * task object from BCR.Network.Task, sometimes adding values read at call time from singleton
 * managers such as the current character ID. It passes that task, with the caller's completion and
 * error callbacks, to NetworkTaskManager.AddTask and then calls RequestCommon to set the
 * connecting indicator on BCR_LoginManager. Results reach callers only through those callbacks.
 * IsBusy and CancelAllDelete let callers poll or clear pending work. The API enum and the
 * API_NAMES array form a parallel lookup table read by GetAPIName, and one static
 * completion-display time is kept through a getter and setter.
 */
using UnityEngine;

/// <summary>
/// Holds no instance state: every member is static, so the class is used without construction and
/// its two static fields are shared by the whole program.
/// </summary>
public class BCR_NetworkInterface
{
	/// <summary>
	/// The ordinal of each member is the index GetAPIName reads from API_NAMES: ROOT_PatchInfo is 0
	/// and EVENT_WarRanking is 67. Inserting a member anywhere without inserting a string at the
	/// same position in API_NAMES shifts every later lookup.
	/// </summary>
	public enum API
	{
		ROOT_PatchInfo,
		ROOT_Text,
		LOGIN_LoginQueue,
		LOGIN_PreLogin,
		LOGIN_Login,
		LOGIN_StartSession,
		USER_Regist,
		TOP_Get,
		TOP_Infomation,
		TOP_PresentList,
		TOP_PresentReceive,
		TOP_DailyMission,
		USER_Detail,
		USER_Title,
		USER_Message,
		USER_Record,
		USER_Inheritance_Id,
		USER_Inheritance_Pass,
		USER_Inheritance_Exe,
		USER_Tutorial,
		CHARA_Ability,
		CHARA_LoadoutUnlock,
		CHARA_LoadoutEquip,
		CHARA_ArmourEquip,
		CHARA_GachaInfo,
		CHARA_GachaExe,
		CHARA_GetList,
		CHARA_Select,
		CHARA_Recovery,
		SB_GetInfo,
		SB_GetSupport,
		SB_Start,
		SB_Clear,
		SB_Finish,
		SB_RecoveryTicket,
		SB_Continue,
		MB_GetInfo,
		MB_RecoveryTicket,
		RankingBorder,
		RankingReward,
		FRI_GetList,
		FRI_GetOfferList,
		FRI_GetRequestList,
		FRI_OK_Offer,
		FRI_NG_Offer,
		FRI_RequestSend,
		FRI_RequestCancel,
		FRI_Reset,
		SHOP_Cash,
		SHOP_GoldiOS,
		SHOP_GoldAndroid,
		SHOP_ItemBuy,
		SHOP_ItemUse,
		OTHER_PushSet,
		OTHER_SerialcodeInfo,
		OTHER_SerialcodeRegist,
		EVENT_Info,
		EVENT_CharaRanking,
		/// <summary>
		/// From here the members leave their prefix groups. Position, not prefix, decides the
		/// string each one maps to: SHOP_ItemSetBuy is ordinal 58 and reads
		/// "shop_item_set_purchase".
		/// </summary>
		SHOP_ItemSetBuy,
		SB_GetStarRewardInfo,
		TOP_BattleInfo,
		CHARA_ArmourCombine,
		CHARA_ArmourEvolve,
		CHARA_ArmourSell,
		USER_TitleProgress,
		EVENT_WarInfo,
		EVENT_WarDonation,
		EVENT_WarRanking,
	};

	/// <summary>
	/// Starts at 0 and changes only through SetNetworkCompleteTime. Because it is static, one value
	/// is seen by every caller.
	/// </summary>
	private static int m_net_complete_time;
	/// <summary>
	/// Names are in enum order: entry i belongs to the API member whose ordinal is i, and both
	/// lists hold 68 entries. A name need not echo its enum member; for example SB_Finish, ordinal
	/// 33, maps to "single_battle_stage_chain_finish".
	/// </summary>
	private static string[] API_NAMES = 
	{
		"patch",
		"clienttext",
		"login_queue",
		"prelogin",
		"login",
		"start",
		"regist",
		"home_top_page",
		"home_info_list",
		"home_present_list",
		"home_present_receive",
		"home_dailymission",
		"user_detail",
		"user_title_set",
		"user_message_set",
		"user_statistics_record",
		"user_handover_id",
		"user_handover_passwd_set",
		"user_handover",
		"user_tutorial_set",
		"character_ability_unlock",
		"character_loadout_unlock",
		"character_loadout_set",
		"character_armour_set",
		"gacha_list",
		"gacha_lottery",
		"character_list",
		"character_set",
		"CARA_recovery###",
		"single_battle_stage_list",
		"single_battle_support_list",
		"single_battle_stage_start",
		"single_battle_stage_clear",
		"single_battle_stage_chain_finish",
		"single_battle_ticket_recovery",
		"single_battle_stage_continue",
		"mb_info",
		"mb_ticket_recovery",
		"ranking_border_info",
		"ranking_reward_info",
		"friend_list",
		"friend_request_list",
		"FRI_###",
		"friend_request_accept",
		"friend_request_reject",
		"friend_request",
		"FRI_RequestCancel###",
		"friend_release",
		"shop_cash_charge",
		"shop_gold_charge_ios",
		"shop_gold_charge_android",
		"shop_item_purchase",
		"shop_item_use",
		"setting_push_off",
		"serialcode_list",
		"serialcode_use",
		"event_list",
		"ranking_chara_info",
		"shop_item_set_purchase",
		"single_battle_eval_reward_info",
		"home_battle_info",
		"character_armour_reinforce",
		"character_armour_evolution",
		"character_armour_sale",
		"user_title_progress",
		"mb_rvr_info",
		"mb_rvr_invest",
		"mb_rvr_ranking",
	};

	//----------------------------------------------------------------------------

	/// <summary>
	/// アプリのバージョン確認を行い、クライアント情報などを取得する
	/// </summary>
	/// <param name="_kind">端末区分</param>
	/// <param name="_app_ver">アプリケーションのバージョン</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestPatchInfo( int _kind, string _app_ver, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// The device kind and version go through the task's own HttpRequestParam wrapper rather
		// than straight into the constructor. The two callbacks are handed on untouched for the
		// task to use.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskPatchInfo(
			new BCR.Network.Task.TaskPatchInfo.HttpRequestParam(
				_kind
				,_app_ver
			)
			,cmp_func
			,error_func
		) );

		// Runs after the task has been handed over, with the default flag of true, so the
		// connecting sprite is allowed for this request.
		RequestCommon();
	}


	/// <summary>
	/// クライアント内テキストの取得
	/// </summary>
	/// <param name="_id">クライアント内テキスト区分</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestRootText( int _id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Only the text category ID is sent, with no wrapper object, unlike the patch and login
		// requests.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskRootText(
			_id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ログイン認証キューに登録する
	/// </summary>
	/// <param name="_sid">セッションID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestLoginQueue( string _sid, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// The session ID is forwarded exactly as given. Unlike RequestUserInheritanceExe, this
		// method does not read a stored temporary session ID itself.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskLoginQueue(
			_sid
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ログイン前処理
	/// </summary>
	/// <param name="_kind">端末区分</param>
	/// <param name="_sid">セッションID</param>
	/// <param name="_app_ver">アプリケーションのバージョン</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestPreLogin( int _kind, string _sid, string _app_ver, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Takes the same two values as RequestPatchInfo, kind and app version, with the session ID
		// placed between them in the wrapper.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskPreLogin(
			new BCR.Network.Task.TaskPreLogin.HttpRequestParam(
				_kind
				,_sid
				,_app_ver
			)
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ログイン処理
	/// </summary>
	/// <param name="_cid">クライアント管理番号</param>
	/// <param name="_sid">セッションID</param>
	/// <param name="_model">機種名</param>
	/// <param name="_lang">言語</param>
	/// <param name="_os">OSバージョン</param>
	/// <param name="_d_token">プッシュ通知用デバイストークン</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestLogin
	(
		string _cid
		, string _sid
		, string _model
		, int _lang
		, string _os
		, string _d_token
		, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func
		, OBMEREX.Network.Task.TaskBase.CallbackError error_func
	)
	{
		// Six device and session values are bundled into TaskLogin.HttpRequestParam. _lang is the
		// only integer; the five strings pass through with no null or emptiness checks in this
		// method.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskLogin(
			new BCR.Network.Task.TaskLogin.HttpRequestParam(
				_cid
				, _sid
				, _model
				, _lang
				, _os
				, _d_token
			)
			, cmp_func
			, error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// セッション開始処理
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestStartSession( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Carries nothing but the two callbacks. This is the shape of every parameterless request
		// below, such as RequestTopGet and RequestGachaInfo.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskStartSession(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ホーム画面の情報の取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestTopGet( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// None of these methods return data; the fetched result is delivered only through
		// cmp_func, and failure only through error_func.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskTopGet(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// お知らせの一覧取得
	/// </summary>
	/// <param name="limit">取得数</param>
	/// <param name="offset">オフセット</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestInfomation( int limit, int offset, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// limit and offset are forwarded without range checks, so zero or negative values reach
		// the task exactly as the caller gave them.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskTopInfomation(
			limit
			,offset
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// プレゼントの一覧取得
	/// </summary>
	/// <param name="limit">取得数</param>
	/// <param name="offset">オフセット</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestPresentList( int limit, int offset, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Uses the same limit and offset pair as RequestInfomation, again with no bounds checking
		// in this layer.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskTopPresentList(
			limit
			,offset
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// プレゼントの受け取り
	/// </summary>
	/// <param name="pids">プレゼントしたID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestPresentReceive( System.Collections.Generic.List<int> pids, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// pids travels to the task as a single list argument. An empty or null list is not
		// rejected here.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskTopPresentReceive(
			pids
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// デイリーミッションの受け取り
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestDailyMission( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Needs no argument beyond the callbacks; nothing identifying the mission is sent from
		// this method.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskTopDailyMission(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// バトル情報の取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestBattleInfo( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskTopBattleInfo(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ユーザー登録
	/// </summary>
	/// <param name="name">リーダー名</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserRegist( string name, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// name is not checked for length, emptiness or null here before the task is built.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserRegist(
			name
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}

	/// <summary>
	/// ユーザー情報の取得
	/// </summary>
	/// <param name="uid">ユーザーID 0に自分のユーザーID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserDetail( int uid, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// uid is forwarded unchanged. This method does not itself replace 0 with the stored user
		// ID.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserDetail(
			uid
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ユーザーの称号の更新
	/// </summary>
	/// <param name="title_id">称号ID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserTitle( int title_id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// No check that the player holds title_id is made before the task is queued.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserEquipTitle(
			title_id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ユーザー設定の更新
	/// </summary>
	/// <param name="message">ひとこと</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserMessage( string message, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// message is forwarded unchanged, with no trimming or length check in this method.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserSetMessage(
			message
			, cmp_func
			, error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// 統計データ更新
	/// </summary>
	/// <param name="type">統計先区分</param>
	/// <param name="value">設定値</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserRecord( int type, int value, bool ignore_error, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// ignore_error is absent from the parameter docs but is forwarded to TaskUserRecord
		// between value and the callbacks. How it alters error handling is decided inside that
		// task.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserRecord(
			type
			, value
			, ignore_error
			, cmp_func
			, error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ユーザー引継ぎID発行
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserInheritanceId( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Asks for a handover ID with no input. The ID it yields is one of the two values
		// RequestUserInheritanceExe later takes, the other being the password set through
		// RequestUserInheritancePass.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserInheritanceId(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ユーザー引継ぎパス設定
	/// </summary>
	/// <param name="pass">パスワード</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserInheritancePass( string pass, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// The password is forwarded as the given string; no hashing or format check happens in
		// this layer.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserInheritancePass(
			pass
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ユーザー引継ぎを実行
	/// </summary>
	/// <param name="id">引継ぎID</param>
	/// <param name="pass">引継ぎパスワード</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserInheritanceExe( string id, string pass, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Unlike the other requests, two values are read from singletons at call time: the
		// temporary session ID from OBMEREX_NetworkManager and the client ID from
		// BCR_LoginManager. Both singletons must exist when this is called.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserInheritanceExe(
			OBMEREX_SingletonMonoBehaviour<OBMEREX_NetworkManager>.Instance.GetTEMP_SESSION_ID()	//ここで多重ログインの番号取る
			,OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetCID()
			,id
			,pass
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// チュートリアル進捗設定
	/// </summary>
	/// <param name="_tutorial_state">チュートリアル進捗</param>
	public static void RequestUserTutorial( BCR_UserData_Status.TutorialState _tutorial_state, bool ignore_error = false )
	{
		// Casting to int makes the enum's numeric order the definition of progress that the
		// comparison in _RequestUserTutorial relies on.
		_RequestUserTutorial( (int)_tutorial_state, ignore_error );
	}
	/// <summary>
	/// Public despite the underscore, so a caller holding a raw int can skip the enum. It accepts
	/// no callbacks.
	/// </summary>
	public static void _RequestUserTutorial( int _tutorial_state, bool ignore_error )
	{
		// Sends only forward progress. With a stored state of 3, a request for 3 or 2 returns
		// here, while 5 continues. The early return also skips RequestCommon, so the connecting
		// indicator is left as it was.
		if( _tutorial_state <= (int)OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetTutorialState() ){
			return;
		}

		// Both callbacks are null, so no caller is told of completion or failure. ignore_error is
		// the only say the caller has over how a failure is treated.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserTutorial(
			_tutorial_state
			,ignore_error
			,null
			,null
		) );

		// Reached only when a task was actually queued.
		RequestCommon();
	}


	/// <summary>
	/// 称号選択肢取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestUserTitleProgress( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Forwards only the callbacks; the title choices come back through cmp_func.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskUserTitleProgress(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// キャラクターの能力解放要求
	/// </summary>
	/// <param name="_type">能力解放種別</param>
	/// <param name="_type_id">能力解放種別ID</param>
	/// <param name="_ability_line">能力位置</param>
	/// <param name="_ability_line_index">能力位置インデックス</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestCharaUnlockAbility( int _type, int _type_id, int _ability_line, int _ability_line_index, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// The character ID is not a parameter. It is read from BCR_UserData's current character at
		// call time, so the character selected at that moment is the one affected.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskCharaUnlockAbility(
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()
			, _type
			, _type_id
			, _ability_line
			, _ability_line_index
			, cmp_func
			, error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ロードアウト解放要求
	/// </summary>
	/// <param name="_loadout_id">装備の解放するロードアウトID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestCharaUnlockLoadout( int _loadout_id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// As in RequestCharaUnlockAbility, the character is the current one from BCR_UserData, not
		// one chosen by the caller.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskCharaUnlockLoadout(
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()
			, _loadout_id
			, cmp_func
			, error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ロードアウト装備要求
	/// </summary>
	/// <param name="_equip_loadouts">装備番号</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestCharaEquipLoadout( System.Collections.Generic.List<int> _equip_loadouts, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// _equip_loadouts is passed as one list alongside the current character's ID, with no
		// length check here.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskCharaEquipLoadout(
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()
			,_equip_loadouts
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// アーマー装備要求
	/// </summary>
	/// <param name="_eq_armours">装備アーマー番号</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestCharaEquipArmour( System.Collections.Generic.List<int> _eq_armours, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Armour numbers travel as one list, tied to the current character read from BCR_UserData.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskCharaEquipArmour(
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()
			,_eq_armours
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// アーマー強化要求
	/// </summary>
	/// <param name="dbid">アーマーのID</param>
	/// <param name="materials">素材にするアーマーのID群</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestArmourCombine( int dbid, System.Collections.Generic.List<int> materials, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Targets the armour by its database ID and sends no character ID, unlike the equip
		// requests above. materials is forwarded as is, so an empty list or repeated IDs are not
		// filtered here.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskArmourCombine(
			dbid
			,materials
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// アーマー進化要求
	/// </summary>
	/// <param name="dbid">アーマーのID</param>
	/// <param name="materials">素材にするアーマーのID群</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestArmourEvolve( int dbid, System.Collections.Generic.List<int> materials, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Same argument shape as RequestArmourCombine: a target ID plus a material list, both
		// forwarded without checks.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskArmourEvolve(
			dbid
			,materials
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// アーマー売却要求
	/// </summary>
	/// <param name="armours">売却するアーマーID群</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestArmourSell( System.Collections.Generic.List<int> armours, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Takes only the list of armour IDs to sell; no character ID is attached.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskArmourSell(
			armours
			, cmp_func
			, error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ガチャ情報取得処理
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestGachaInfo( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Only the callbacks are forwarded; the gacha list arrives through cmp_func.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskGachaInfo(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ガチャ実行処理
	/// </summary>
	/// <param name="gacha_id">実行するガチャのID</param>
	/// <param name="use_item">アイテムを使用するか</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestGachaExe( int gacha_id, bool use_item, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// use_item is turned into an integer flag, 1 for true and 0 for false, because the task
		// constructor takes an int here.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskGachaExe(
			gacha_id
			,(use_item ? 1 : 0)
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// キャラクターを取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestCharaGetList( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Parameterless fetch of the character list.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskCharaGetList(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// キャラクターの選択決定要求
	/// </summary>
	/// <param name="cid">キャラクターID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestCharaSelect( int cid, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// cid comes from the caller, unlike the requests that read the current character from
		// BCR_UserData.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskCharaSelect(
			cid
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ＨＰ回復要求
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestCharaRecovery( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Recovers the current character, whose ID is read from BCR_UserData at call time.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskCharaRecovery(
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// シングルバトル情報
	/// </summary>
	/// <param name="cid">キャラクターID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestSBInfo( int cid, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Here the character ID is supplied by the caller rather than read from BCR_UserData.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskSingleBattleInfo(
			cid
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// シングルバトル助っ人情報取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestSBSupport( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Only the callbacks are forwarded.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskSingleBattleSupport(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// バトルスタート要求
	/// </summary>
	/// <param name="cid">バトルリクエストのキャラクターID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestSBStart( int cid, int _battle_id, int _sup_uid, int _continue_flag, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Four integers reach the task in this order: character, battle ID, support user ID and
		// continue flag. _continue_flag is an int, and the values it accepts are decided by the
		// task.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskSingleBattleStart(
			cid
			,_battle_id
			,_sup_uid
			,_continue_flag
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// バトルクリア
	/// </summary>
	/// <param name="cid">キャラクターID</param>
	/// <param name="result">リザルト</param>
	/// <param name="ai">ＡＩ行動ログ</param>
	/// <param name="_title_achievement">称号達成値</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestSBClear( int cid, BCR.Network.Task.SBResult result, BCR.Network.Task.BattleAI ai, BCR.Network.Task.TitleAchievement _title_achievement, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Forwards the battle result, AI action log and title progress together with cid, and does
		// no checks of its own on any of them.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskSingleBattleClear(
			cid
			,result
			,ai
			,_title_achievement
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// Story連鎖完了要求
	/// </summary>
	/// <param name="battle_id">ステージ情報の取得から取る</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestSBFinish( int battle_id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Only battle_id is sent; the character ID is not included, unlike RequestSBStart and
		// RequestSBClear.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskSingleBattleFinish(
			battle_id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// シングルバトル回数回復処理を行う
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestSBTicketRecovery( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// No ticket count or item is passed; only the callbacks.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskSingleBattleTicketRecovery(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// コンテニュー
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestSBContinue( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Continues with no arguments, so nothing about the battle is sent from this method.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskSingleBattleContinue(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// シングルバトル評価報酬情報
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestSBStarRewardInfo( int battle_id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// battle_id is missing from the parameter docs but is the only value forwarded besides the
		// callbacks.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskSingleBattleStarRewardInfo(
			battle_id
			, cmp_func
			, error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// マルチバトル情報の取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestMBInfo( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Parameterless fetch of multi-battle info.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskMultiBattleInfo(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// マルチバトル回数回復処理を行う
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestMBTicketRecovery( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskMultiBattleTicketRecovery(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}

	/// <summary>
	/// マルチバトル週間ランキングボーダー取得要求
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestMBWeekRankingBorder( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Fixes the ranking kind to RANKING_ID.MB_Point. RequestRankingBorder is the general form
		// that lets the caller choose the kind.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskMultiWeekRankingBorder(
			BCR.Network.Task.TaskMultiWeekRankingBorder.RANKING_ID.MB_Point
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}

	/// <summary>
	/// マルチバトル週間ランキング報酬受け取り要求
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestMBWeekRankingReward( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Fixed to MB_Point in the same way as RequestMBWeekRankingBorder; RequestRankingReward
		// takes the kind from the caller.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskMultiWeekRankingReward(
			BCR.Network.Task.TaskMultiWeekRankingReward.RANKING_ID.MB_Point
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// フレンド情報の取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestFriendList( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Parameterless fetch of the friend list.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskFriendList(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// フレンド申請一覧取得要求
	/// </summary>
	/// <param name="_limit">取得数</param>
	/// <param name="_offset">オフセット</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestFriendOfferList( int _limit, int _offset, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Paging pair forwarded without range checks, as in RequestInfomation.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskFriendOfferList(
			_limit
			,_offset
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// フレンド申請に対するOKの返答
	/// </summary>
	/// <param name="uid">ユーザーID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestFriendOfferOK( int uid, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// This method and RequestFriendOfferNG differ only in the task type; each forwards uid
		// alone.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskFriendOfferOK(
			uid
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// フレンド申請に対するNGの返答
	/// </summary>
	/// <param name="uid">ユーザーID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestFriendOfferNG( int uid, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskFriendOfferNG(
			uid
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// フレンド申請
	/// </summary>
	/// <param name="uid">ユーザーID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestFriendRequest( int uid, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// uid is forwarded alone; no check against the existing friend list is made here.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskFriendRequest(
			uid
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// フレンド申請取消
	/// </summary>
	/// <param name="uid">ユーザーID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestFriendCancel( int uid, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Same single-uid shape as the other friend requests.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskFriendCancel(
			uid
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// 課金情報要求
	/// </summary>
	/// <param name="cash_id">cash_list.idのID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestShopCash( int cash_id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Attaches the current character's ID from BCR_UserData to cash_id, so the request is tied
		// to whichever character is selected when this runs.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskShopCash(
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID()
			, cash_id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ゴールド購入要求(iOS版)
	/// </summary>
	/// <param name="product_id">商品ID</param>
	/// <param name="transaction_id">トランザクション番号</param>
	/// <param name="base64EncodedTransactionReceipt">レシート情報</param>
	/// <param name="quantity">購入数</param>
	/// <param name="price">購入金額</param>
	/// <param name="debug">デバッグフラグ</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestShopGoldiOS( string product_id, string transaction_id, string base64EncodedTransactionReceipt, int quantity, string price, int debug, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// All receipt data is forwarded untouched, in the order the task constructor takes it.
		// price arrives as a string and debug as an int flag, and nothing in this method inspects
		// the receipt.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskShopGoldiOS(
			product_id
			,transaction_id
			,base64EncodedTransactionReceipt
			,quantity
			,price
			,debug
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// ゴールド購入要求(Android版)
	/// </summary>
	/// <param name="order_id">注文ID</param>
	/// <param name="product_id">商品ID</param>
	/// <param name="developer_payload">ペイロード文字列</param>
	/// <param name="signature">署名</param>
	/// <param name="original_json">レシートのjson</param>
	/// <param name="price">購入金額</param>
	/// <param name="debug">デバッグフラグ</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestShopGoldAndroid( string order_id, string product_id, string developer_payload, string signature, string original_json, string price, int debug, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Android counterpart of RequestShopGoldiOS. Order ID, signature and receipt JSON take the
		// place of the transaction number and base64 receipt, and there is no quantity argument.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskShopGoldAndroid(
			order_id
			,product_id
			,developer_payload
			,signature
			,original_json
			,price
			,debug
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// アイテム購入要求
	/// </summary>
	/// <param name="item_id">アイテムID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestShopItemBuy( int item_id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Only the item ID is sent; no price or currency is passed from here.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskShopItemBuy(
			item_id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// アイテムセット購入要求
	/// </summary>
	/// <param name="_id">アイテムセットの番号</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestShopItemSetBuy( int _id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// _id names the item set; it is forwarded alone.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskShopItemSetBuy(
			_id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// アイテム使用
	/// </summary>
	/// <param name="item_id">アイテムID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	/// <param name="draw_connect">接続中スプライトの表示許可</param>
	public static void RequestShopItemUse( int item_id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func, bool draw_connect = true )
	{
		// draw_connect is not given to the task; it only affects the RequestCommon call below.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskShopItemUse(
			item_id
			,cmp_func
			,error_func
		) );

		// The only request method that forwards a caller-chosen flag to RequestCommon. Passing
		// false lets an item be used without the connecting sprite being allowed.
		RequestCommon( draw_connect );
	}


	/// <summary>
	/// プッシュ通知設定
	/// </summary>
	/// <param name="_push_off">プッシュ通知オフ設定</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestOtherSetPushOff( int _push_off, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// _push_off is an int setting passed straight to TaskOtherSetPushNotify.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskOtherSetPushNotify(
			_push_off
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// シリアルコード配布情報を取得
	/// </summary>
	/// <param name="_id">シリアルコード情報ID</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestOtherSerialcodeInfo( int _id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// _id is forwarded alone to fetch that distribution's details.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskOtherSerialcodeInfo(
			_id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// シリアルコードアイテム受け取り要求
	/// </summary>
	/// <param name="_id">シリアルコード情報ID</param>
	/// <param name="_code">シリアルコード</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestOtherSerialcodeRegist( int _id, string _code, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// _code is forwarded as typed; no trimming or format check is applied in this method.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskOtherSerialcodeRegist(
			_id
			,_code
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// イベント情報取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestEventInfo( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Parameterless fetch of event info.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskEventInfo(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// 週間ランキングボーダー取得要求
	/// </summary>
	/// <param name="id">ランキング種別</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestRankingBorder( BCR.Network.Task.TaskMultiWeekRankingBorder.RANKING_ID id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// General border request. The caller picks the kind, whose type is the RANKING_ID enum of
		// TaskMultiWeekRankingBorder.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskMultiWeekRankingBorder(
			id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// 週間ランキング報酬受け取り要求
	/// </summary>
	/// <param name="id">ランキング種別</param>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestRankingReward( BCR.Network.Task.TaskMultiWeekRankingReward.RANKING_ID id, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Takes the RANKING_ID of TaskMultiWeekRankingReward, a separate enum from the one used by
		// RequestRankingBorder.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskMultiWeekRankingReward(
			id
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}

	/// <summary>
	/// イベントのランキング情報の取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestEventCharaRanking( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Only the callbacks are forwarded.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskEventCharaRanking(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// 戦争イベント 情報の取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestEventWarInfo( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Parameterless fetch of war event info.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskEventWarInfo(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// 戦争イベント 寄付
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestEventWarDonation( int cash, OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// cash is undocumented above and is the only value forwarded. No check against the
		// player's balance is made here.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskEventWarDonation(
			cash
			,cmp_func
			,error_func
		) );

		RequestCommon();
	}


	/// <summary>
	/// 戦争イベント ランキング情報の取得
	/// </summary>
	/// <param name="cmp_func">完了時の処理</param>
	/// <param name="error_func">強制エラー時の処理</param>
	public static void RequestEventWarRanking( OBMEREX.Network.Task.TaskBase.CallbackComplete cmp_func, OBMEREX.Network.Task.TaskBase.CallbackError error_func )
	{
		// Only the callbacks are forwarded.
		OBMEREX.Network.NetworkTaskManager.AddTask( new BCR.Network.Task.TaskEventWarRanking(
			cmp_func
			,error_func
		) );

		RequestCommon();
	}

	/// <summary>
	/// 処理をしている最中か判定する
	/// </summary>
	public static bool IsBusy()
	{
		// When the virtual server is in use, busy state comes from it alone; the task queue is not
		// counted in that mode.
		if( OBMEREX.Network.VirtualServer.GetVirtualServer() ){
			return !OBMEREX.Network.VirtualServer.Instance.IsDone();
		}
		// Otherwise busy means NetworkTaskManager still holds at least one task: a count of 1
		// gives true and 0 gives false.
		return (OBMEREX.Network.NetworkTaskManager.GetTaskNum() > 0);
	}


	/// <summary>
	/// 通信全体共通処理
	/// </summary>
	/// <param name="flag">接続中スプライトの表示許可判定</param>
	private static void RequestCommon(bool flag = true)
	{
		// Every request that actually queues a task calls this. The flag decides whether
		// BCR_LoginManager may draw its connecting sprite, so the BCR_LoginManager singleton must
		// be reachable whenever a request is made.
		OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.SetDrawConnecting( flag );
	}


	/// <summary>
	/// 全キャンセルと削除
	/// </summary>
	public static void CancelAllDelete()
	{
		// Aborting runs before deletion, so running work is stopped first and the task list is
		// emptied afterwards.
		OBMEREX.Network.NetworkTaskManager.AbortTask();
		// Once the list is empty, IsBusy in normal mode reports false, because it depends only on
		// GetTaskNum.
		OBMEREX.Network.NetworkTaskManager.DeleteAllTask();
	}


	//通信完了文言ビュー表示時間取り扱い

	/// <summary>
	/// 通信完了文言ビューの表示時間を取得する
	/// </summary>
	/// <returns>通信完了文言ビューの表示時間</returns>
	public static int GetNetworkCompleteTime()
	{
		// Returns 0 until SetNetworkCompleteTime is first called, since a static int starts at
		// zero.
		return m_net_complete_time;
	}


	/// <summary>
	/// 通信完了文言ビューの表示時間を設定する
	/// </summary>
	/// <param name="time">通信完了文言ビューの表示時間</param>
	public static void SetNetworkCompleteTime( int time )
	{
		// Any int is stored, including zero or negative values, with no clamping.
		m_net_complete_time = time;
	}


	/// <summary>
	/// APIの識別名を取得
	/// </summary>
	/// <param name="api">API種別</param>
	/// <returns>識別名文字列</returns>
	public static string GetAPIName( API api )
	{
		// Indexes by the enum ordinal: API.LOGIN_Login is 4 and yields "login". A value cast from
		// an int outside 0 to 67 throws IndexOutOfRangeException rather than returning null.
		string sRet = API_NAMES[(int)api];
		return sRet;
	}
}
