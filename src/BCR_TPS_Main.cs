/*
 * Drives the in-game TPS scene as a per-frame state machine on top of BCR_TPS_Manager. Static
 * setters, called before the scene loads, store the battle id, wave and support user. Start reads
 * them to build a game mode for the manager, then clears them. Update runs the manager until the
 * game ends: a clear stores the result and waits for the server (an HTTP callback for single play,
 * a WebSocket poll for multi), and a game over goes straight to exit. The exit runs over several
 * frames: it keeps the player objects for the result screen, shuts down the manager, unloads
 * assets and loads the next scene, while the static result and character table outlive this
 * object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームシーン全体を制御するクラス
/// </summary>
public class BCR_TPS_Main : MonoBehaviour {

	/// <summary>
	/// ゲーム終了処理の「ゲーム画面の準備が終わるまでの時間」
	/// </summary>
	private const float GameFadeOutTime = 3.0f;

	/// <summary>
	/// シーン終了時の処理
	/// </summary>
	private enum ExitState {
		/// <summary>
		/// UpdateStateExit runs one of these steps per frame, in the order ObjectDestroy,
		/// AssetUnload, SceneLoad; after SceneLoad the state becomes Init, which no case handles,
		/// so the sequence stops.
		/// </summary>
		Init,
		ObjectDestroy,
		AssetUnload,
		SceneLoad,
	}

	/// <summary>
	/// シーンの進行状態
	/// </summary>
	private enum State {
		/// <summary>
		/// Update has cases only for Active, ResultReport and Exit, so in any other state a frame
		/// does nothing.
		/// </summary>
		Init,
		Active,
		ResultReport,
		Exit,
		Error,
	}

	/// <summary>
	/// 戦闘選択済みフラグ
	/// </summary>
	private static bool s_battleSelected = false;

	/// <summary>
	/// ベースキャンプから戦闘シーンに入る時に,あらかじめ入手することができた
	/// 戦闘IDを保持しておく.有効な戦闘IDは戦闘準備に入ってから参照可能になる
	/// </summary>
	private static int s_battleId = -1;

	/// <summary>
	/// 戦闘継続開始時の継続フラグ
	/// </summary>
	private static bool s_continueBattle = false;

	/// <summary>
	/// 戦闘終了時の中断状態
	/// </summary>
	private static int s_battleState = 0;

	/// <summary>
	/// マルチ対戦時のフラグ
	/// </summary>
	private static bool s_multiBattle = false;
	/// <summary>
	/// マルチバトル時のエネミーユーザーを表示するかどうか
	/// </summary>
	private static bool s_enemyUserEnabled = false;

	/// <summary>
	/// 戦闘開始時の敵ウェーブ情報
	/// 連続戦闘についても最後の初期情報が保持される
	/// </summary>
	private static BCR.Network.Task.Wave s_singleBattleWave = null;

	/// <summary>
	/// 戦闘開始時の支援ユーザー情報
	/// 連続戦闘についても最後の初期情報が保持される
	/// </summary>
	private static BCR.Network.Task.SupportUser s_supportUser = null;

	/// <summary>
	/// リザルトクラス
	/// </summary>
	private static BCR_TPS_GameResult s_gameResult = null;

	/// <summary>
	/// リザルト画面用キャラクター管理テーブル
	/// </summary>
	private static Dictionary<int, GameObject> s_resultCharacterTable = null;

	/// <summary>
	/// ゲーム管理クラス
	/// </summary>
	private BCR_TPS_Manager m_manager = null;

	/// <summary>
	/// シーンの進行状態
	/// </summary>
	private State m_state = State.Init;

	/// <summary>
	/// シーン終了時の状態
	/// </summary>
	private ExitState m_exitState = ExitState.ObjectDestroy;

	/// <summary>
	/// 次のシーンID
	/// </summary>
	private BCR_TPS_NextScene m_nextSceneId = BCR_TPS_NextScene.Result;

	/// <summary>
	/// Set by the AssetUnload step and polled in SceneLoad; it stays null until AssetUnload has
	/// run.
	/// </summary>
	private AsyncOperation m_unloadRequest = null;

	/// <summary>
	/// ゲームの状態が途中でもクリアされる
	/// </summary>
	private static void ClearBattleParameter()
	{
		// s_gameResult and s_resultCharacterTable are left alone because the result scene still
		// reads them; afterwards s_battleId is -1 again until a setter runs.
		s_battleSelected = false;
		s_battleId = -1;
		s_continueBattle = false;
		s_battleState = 0;

		s_multiBattle = false;
		s_enemyUserEnabled = false;

		s_singleBattleWave = null;
		s_supportUser = null;
	}

	/// <summary>
	/// 戦闘選択状態の取得
	/// </summary>
	/// <returns>戦闘選択状態</returns>
	public static bool IsBattleSelected()
	{
		// True from a Set...StartParameter call until the next StartStateActive clears it.
		return s_battleSelected;
	}

	/// <summary>
	/// マルチ対戦かどうか
	/// </summary>
	/// <returns>true 対戦, false どちらでもない</returns>
	public static bool IsMultiBattle()
	{
		return s_multiBattle;
	}

	/// <summary>
	/// シングル戦闘準備フェーズ完了時のレスポンスに含まれる情報の保持
	/// </summary>
	/// <param name="a_battleId">バトルID</param>
	/// <param name="a_singleBattleStartResponse">シングル戦闘開始時のレスポンス </param>
	/// <param name="a_supportUser">戦闘支援ユーザー情報</param>
	/// <param name="a_continueBattle">継続フラグ</param>
	/// <param name="a_battleState">中断状態</param>
	public static void SetSingleBattleStartParameter(int a_battleId,
		BCR.Network.Task.TaskSingleBattleStart.HttpResponseParam a_singleBattleStartResponse,
		BCR.Network.Task.SupportUser a_supportUser,
		bool a_continueBattle,
		int a_battleState)
	{
		// The multi flags are reset here so that an earlier multi setup can't carry over into a
		// single battle.
		s_battleSelected = true;
		s_battleId = a_battleId;
		s_continueBattle = a_continueBattle;
		s_battleState = a_battleState;

		s_multiBattle = false;
		s_enemyUserEnabled = false;

		// A null response leaves s_singleBattleWave as it was, which is null after
		// ClearBattleParameter.
		if(null != a_singleBattleStartResponse)
		{
			s_singleBattleWave = a_singleBattleStartResponse.wave;
		}
		s_supportUser = a_supportUser;
	}

	/// <summary>
	/// マルチ戦闘準備フェーズ完了時のレスポンスに含まれる情報を保持
	/// </summary>
	/// <param name="a_battleId">バトルID</param>
	public static void SetMultiBattleStartParameter(int a_battleId, bool a_enemyUserEnabled)
	{
		// The continue flag, state, wave and support user are not touched here; the multi branch
		// of StartStateActive does not read them.
		s_battleSelected = true;
		s_battleId = a_battleId;
		s_multiBattle = true;
		s_enemyUserEnabled = a_enemyUserEnabled;
	}

	/// <summary>
	/// リザルトの取得
	/// </summary>
	/// <returns>リザルトクラス</returns>
	public static BCR_TPS_GameResult GetResult()
	{
		// Only StartStateResultReport assigns this, so it is null before the first clear, and a
		// game over leaves the previous clear's result in place.
		return s_gameResult;
	}

	/// <summary>
	/// ゲーム終了後、リザルト画面表示用のキャラクターデータ初期化
	/// </summary>
	private static void InitializeResultCharacter()
	{
		// Any earlier table is dropped without destroying its objects; only RemoveResultCharacter
		// destroys them.
		s_resultCharacterTable = new Dictionary<int, GameObject>();
	}

	/// <summary>
	/// リザルト画面表示用のプレイヤーを管理テーブルに登録する
	/// </summary>
	/// <param name="a_player">プレイヤー</param>
	private static void EntryResultCharacter(BCR_TPS_Actor a_player)
	{
		int uniqueId = a_player.GetUniqueId();

		// A player whose unique id is already registered is skipped, so it is never detached,
		// converted or removed twice.
		if (s_resultCharacterTable.ContainsKey(uniqueId))
		{
			return;
		}

		GameObject gameObject = a_player.gameObject;

		//キャラクターをテーブルに登録
		s_resultCharacterTable.Add(uniqueId, gameObject);

		//シーン切り替えでゲームオブジェクトを破棄しないようにする
		DontDestroyOnLoad(gameObject);

		//キャラクター全体にコンポーネントを付ける前にコントローラーを切り離す
		a_player.DetachController();

		//アタッチしたコントローラースクリプトうんぬんの前に
		//アタッチされているコントローラースクリプトを削除しないと
		//Scriptableobjectが残っちゃう。

		//コントローラー
		BCR_TPS_AIController controller_script = gameObject.GetComponent<BCR_TPS_AIController>();
		Destroy(controller_script);

		//いろいろ処理
		a_player.ConvertForOutGame();

		//マネージャーからプレイヤーを削除
		BCR_TPS_Manager.Instance.RemovePlayer(a_player);
	}

	/// <summary>
	/// リザルト画面表示用キャラクターの取得
	/// </summary>
	/// <param name="a_uniqueId">ユニークID</param>
	/// <returns>リザルト画面表示用キャラクター</returns>
	public static GameObject GetResultCharacter(int a_uniqueId)
	{
		// The table is null before InitializeResultCharacter and after RemoveResultCharacter; in
		// both cases, and for unknown ids, this returns null.
		if (null != s_resultCharacterTable)
		{
			GameObject resultCharacter = null;
			if (s_resultCharacterTable.TryGetValue(a_uniqueId, out resultCharacter))
			{
				return resultCharacter;
			}
		}
		return null;
	}

	/// <summary>
	/// リザルト画面表示用キャラクター全削除
	/// </summary>
	public static void RemoveResultCharacter()
	{
		if (null != s_resultCharacterTable)
		{
			foreach (var resultCharacter in s_resultCharacterTable.Values)
			{
				// The objects survive scene loads because of DontDestroyOnLoad, so they have to be
				// destroyed here; nulling the table afterwards makes GetResultCharacter return
				// null.
				Destroy(resultCharacter);
			}

			s_resultCharacterTable = null;
		}
	}

	/// [Mono] 初期化処理.
	private void Awake() {

		// The manager lives until UpdateStateExit or OnCallbackScene shuts it down, and this
		// object is kept across loads so the exit steps can finish.
		BCR_TPS_Manager.Initialize();
		m_manager = BCR_TPS_Manager.Instance;

		DontDestroyOnLoad(gameObject);

		BCR_SceneManager.Instance.RegistCallbackLoadLevel(OnCallbackScene);

		m_state = State.Init;
	}

	/// <summary>
	/// 初回更新処理
	/// </summary>
	private void Start()
	{
		// Start runs before the first Update, so the game mode is built from the static parameters
		// that were set before the scene load.
		BCR_MainSystem.Instance.FadeIn();
		StartStateActive();
	}

	/// [Mono] 更新処理.
	private void Update() {
		switch( m_state ) {
		case State.Active: {
			UpdateStateActive();
		}
		break;

		case State.ResultReport:
			{
				UpdateStateResultReport();
			}
			break;

		case State.Exit: {
			UpdateStateExit();
		}
		break;
		}
	}

	/// <summary>
	/// シーン破棄（次バトルコール時）
	/// </summary>
	/// <param name="a_id"></param>
	private void OnCallbackScene(BCR_SceneManager.SCENE_ID a_id)
	{
		// Tears everything down when a non-TPS scene is loaded before the exit sequence has nulled
		// m_manager; the null check stops Exit from running twice.
		if (BCR_SceneManager.SCENE_ID.INGAME_TPS != a_id && null != m_manager)
		{
			BCR_SceneManager.Instance.UnRegistCallbackLoadLevel(OnCallbackScene);

			m_manager = null;
			BCR_TPS_Manager.Exit();
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 「シーン開始」のステート開始
	/// </summary>
	private void StartStateActive()
	{
		m_state = State.Active;

		BCR_TPS_GameMode gameMode = null;
		// Multi play reads the TPS network manager's WebSocket database; the enemy users and war
		// scene stay null unless s_enemyUserEnabled is set.
		if (IsMultiBattle())
		{
			BCR_List_BattleMulti battleMulti = BCR_ParamManager.Instance.GetMultiBattle(s_battleId);

			BCR_WebSocketDatabase ws_database = BCR_TPS_NetworkManager.Instance.GetDatabase();
			List<BCR.Network.WsTask.WsMbMatchingUser> enemyUsers = null;
			BCR.Network.WsTask.WsMbWarScene warScene = null;
			if (s_enemyUserEnabled)
			{
				enemyUsers = ws_database.m_war_ene_users;
				warScene = ws_database.m_war_scene;
			}
			// マルチモード
			gameMode = new BCR_TPS_GameMode_MultiBattle(battleMulti,
														ws_database.m_wave,
														ws_database.m_matching_users,
														enemyUsers,
														warScene
														);
		}
		else 
		{
			BCR_UserData_Character userCharacter = BCR_UserData.Instance.Character();

			BCR_List_BattleSingle battleSingle = BCR_ParamManager.Instance.GetSingleBattle(s_battleId);

			// For Infiltration, or a type that matches no case, gameMode stays null and that null
			// is passed to SetupGame.
			switch ((BCR_Define_Battle)battleSingle.type)
			{
				// Standard is the only single mode that is not given s_singleBattleWave.
				case BCR_Define_Battle.SB_TYPE_Standard:
					{
						// TRY UP
						bool is_try_up = (battleSingle.id == 10);
						// スタンダードモード
						gameMode = new BCR_TPS_GameMode_SingleStandard(
							battleSingle,
							userCharacter,
							s_supportUser,
							s_continueBattle,
							s_battleState,
							is_try_up
						);
					}
					break;
				case BCR_Define_Battle.SB_TYPE_Survival:
					{
						//サバイバルモード
						gameMode = new BCR_TPS_GameMode_SingleSurvival(
							battleSingle,
							s_singleBattleWave,
                            userCharacter,
							s_supportUser,
							s_continueBattle,
							s_battleState
						);
					}
					break;
				case BCR_Define_Battle.SB_TYPE_Destroy:
					//ハイスコアモード
					gameMode = new BCR_TPS_GameMode_SingleDestroy(
						battleSingle,
						s_singleBattleWave,
                        userCharacter,
                        s_supportUser,
                        s_continueBattle,
                        s_battleState
					);
					break;
				case BCR_Define_Battle.SB_TYPE_Infiltration:
					//潜入モード
					break;
			}

		}

		//ゲームセットアップ
		m_manager.SetupGame(gameMode);

		// Runs after SetupGame, so the modes receive the values through their constructors; after
		// this call IsBattleSelected returns false.
		ClearBattleParameter();
	}

	/// <summary>
	/// 「シーン開始」ステートの更新
	/// </summary>
	private void UpdateStateActive() {
		// The end check follows the tick, so a game that ends during this update is handled in the
		// same frame.
		m_manager.Update();

		if (m_manager.IsGameEnd()) {
			EndStateActive();
		}
	}

	/// <summary>
	/// 「シーン開始」ステートの終了
	/// </summary>
	private void EndStateActive() {

		// If the game has ended but is neither cleared nor over, the state stays Active and this
		// check repeats every frame.
		if(m_manager.IsGameClear())
		{
			StartStateResultReport();
		}
		else if(m_manager.IsGameOver())
		{
			StartStateExit();
		}
	}

	/// <summary>
	/// 戦闘終了時のレスポンス待ち開始
	/// </summary>
	private void StartStateResultReport()
	{
		// Stored statically so the result scene can read it through GetResult; the response field
		// is filled in later by OnSingleBattleClearResponse.
		s_gameResult = m_manager.GetGameResult();

		// Offline, the waiting state is skipped and exit starts in this same frame; online multi
		// play sends nothing here and waits for the WebSocket result instead.
		if (BCR_TPS_Manager.IsNetworkEnable())
		{
			// クリアレスポンス待ち
			if (false == m_manager.IsMultiPlayMode())
			{
				BCR_UserData_Character userCharacter = BCR_UserData.Instance.Character();
				int character_id = userCharacter.GetID();

				// Seven summary fields go into the payload, and the AI report and title
				// achievement are passed as separate arguments.
				BCR.Network.Task.SBResult result_data = new BCR.Network.Task.SBResult() {
				// RESULT NET DATA
				rate				 = (int)s_gameResult.achievementRate,
				gold_enemy			 = (int)s_gameResult.goldEnemyKillCount,
				star				 = (int)s_gameResult.star,
				score				 = (int)s_gameResult.score,
				kill				 = (int)s_gameResult.enemyKillCount,
				shot				 = (int)s_gameResult.shootCount,
				dm_kill				 = (int)s_gameResult.missionKillCount,
				};

				BCR_NetworkInterface.RequestSBClear(
					character_id,
					result_data,
					s_gameResult.ai,
					s_gameResult.titleAchieve,
					new OBMEREX.Network.Task.TaskBase.CallbackComplete(
						OnSingleBattleClearResponse
					),
					null
				);
			}
			// For single play UpdateStateResultReport does nothing, so only the clear callback
			// moves the state on.
			m_state = State.ResultReport;
		}
		else
		{
			EndStateResultReport();
		}
	}

	/// <summary>
	/// マルチ対戦時のレスポンス待ち
	/// </summary>
	private void UpdateStateResultReport()
	{
		// Polled every frame until the database holds a result response.
		if(BCR_TPS_Manager.IsNetworkEnable() && true == m_manager.IsMultiPlayMode())
		{
			BCR_WebSocketDatabase database = BCR_WebSocketManager.Instance.GetDatabase();
			if(null != database.m_result_res)
			{
				EndStateResultReport();
			}
		}
	}

	/// <summary>
	/// 戦闘リザルトレスポンス待ち終了
	/// </summary>
	private void EndStateResultReport()
	{
		StartStateExit();
	}

	/// <summary>
	/// 戦闘終了時のレスポンス
	/// </summary>
	/// <param name="a_response"></param>
	private void OnSingleBattleClearResponse(OBMEREX.Network.HttpConnection.ResponseParamBase a_response)
	{
		// レスポンス情報を保存
		s_gameResult.response = a_response as BCR.Network.Task.TaskSingleBattleClear.HttpResponseParam;

		// If the response is not that type, the as cast stores null, but exit still begins.
		EndStateResultReport();
	}

	/// <summary>
	/// 「開始シーン終了」ステートの開始
	/// </summary>
	private void StartStateExit() {
		// Each call restarts the exit sequence at ObjectDestroy.
		m_state = State.Exit;
		m_exitState = ExitState.ObjectDestroy;
	}

	/// <summary>
	/// 「開始シーン終了」ステートの更新
	/// </summary>
	private void UpdateStateExit() {
		switch( m_exitState ) {
		case ExitState.ObjectDestroy:{
			//【ココでは3dオブジェクトを破棄とマネージャーの終了処理を行う.】
			//終了準備開始.
			m_exitState = ExitState.AssetUnload;
			// Unregistering first means OnCallbackScene does not run again for the scene load that
			// ends this sequence.
			BCR_SceneManager.Instance.UnRegistCallbackLoadLevel(OnCallbackScene);

			// Read here because m_manager is nulled and the manager shut down further down in this
			// step.
			m_nextSceneId = m_manager.GetNextSceneId();

			// Characters are kept only when going online to the result scene; no other path keeps
			// them.
			if (BCR_TPS_NextScene.Result == m_nextSceneId && BCR_TPS_Manager.IsNetworkEnable())
			{
				//リザルト画面で使うキャラクターの情報をとっておく
				InitializeResultCharacter();

				if (m_manager.IsMultiPlayMode())
				{
					LinkedList<BCR_TPS_Actor> playerList = m_manager.GetPlayerList();

					for (LinkedListNode<BCR_TPS_Actor> itr = playerList.First; itr != null; )
					{
						// The next node is saved before EntryResultCharacter removes the player
						// from the manager, so the loop does not depend on the current node after
						// that call.
						LinkedListNode<BCR_TPS_Actor> next = itr.Next;
						EntryResultCharacter(itr.Value);
						itr = next;
					}
				}
				else
				{
					EntryResultCharacter(m_manager.GetPlayer());
				}
			}

			//インゲームTPSが終わったのでワールドを破棄
			m_manager = null;
			// After this only the static data (result and character table) still holds state from
			// the battle.
			BCR_TPS_Manager.Exit();
		}
		break;
		case ExitState.AssetUnload:{
			// The step advances first, so the next frame goes on to SceneLoad.
			m_exitState = ExitState.SceneLoad;

			//GarbageCollectorを呼んでからアセットを一通り開放しなおす
			//こうしないと終了時にクラッシュする
			System.GC.Collect();

			m_unloadRequest = Resources.UnloadUnusedAssets();
		}
		break;
		case ExitState.SceneLoad:{
			// Waits across frames until the asset unload started in AssetUnload is complete.
			if (m_unloadRequest.isDone)
			{
				m_exitState = ExitState.Init;

				// Destroy takes effect at the end of the frame, so the scene load below is still
				// issued from this frame.
				Destroy(gameObject);

				// Online, each next-scene id loads an out-game scene with a fade and a destroyed
				// cache; offline, the TPS scene is loaded again.
				if (BCR_TPS_Manager.IsNetworkEnable())
				{
					switch (m_nextSceneId)
					{
						case BCR_TPS_NextScene.Armour:
							{
								//カスタムの初期化を行い,戦闘終了後はアーマーカスタムが表示されるようにする
								BCF_OutGame_Database.Instance.InitializeCustomize();
								// Armour and Loadout both reset the customize data, then open
								// CUSTOMIZE with a different tab selected.
								BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR, BCF_OutGame_Database.Customize.Active.TOP);
								BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
							}
							break;
						case BCR_TPS_NextScene.Gacha:
							{
								BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.GACHA, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
							}
							break;
						case BCR_TPS_NextScene.Loadout:
							{
								//カスタムの初期化を行い,戦闘終了後はロードアウトカスタムが表示されるようにする
								BCF_OutGame_Database.Instance.InitializeCustomize();
								BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT, BCF_OutGame_Database.Customize.Active.TOP);
								BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
							}
							break;
						case BCR_TPS_NextScene.LoadoutShop:
							{
								//ショップの直接表示は不要(ショップトップが出てくる)
								BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.SHOP_LOADOUT, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
							}
							break;
						case BCR_TPS_NextScene.Result:
							{
								BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.RESULT, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
							}
							break;
						case BCR_TPS_NextScene.BattleSelect:
						// Any id that matches no case is handled as BattleSelect; while the
						// tutorial state is OutgameStart, the TOP scene is loaded instead.
						default:
							{
								if (BCR_UserData.Instance.Status().GetTutorialState() == BCR_UserData_Status.TutorialState.OutgameStart)
								{
									//チュートリアル中はTOPに戻る
									BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.TOP, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
								}
								else
								{
									//通常の戦闘終了部分はバトルセレクトになる
									BCR_SceneManager.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
								}
							}
							break;
					}
				}
				else
				{
					//次の参照シーンへ
					Application.LoadLevelAsync("TPS");
				}
			}
		}
		break;
		}
	}
}
