/*
 * Drives the multiplayer matching screen: players pick random matching, create a room or enter a
 * room code, then watch matched players fill four slots until the battle scene loads. Button
 * handlers lock the choices, connect through the WebSocket manager and move out to this same scene
 * with caching; IsInitialized then turns the SELECT_* state into the TYPE_* layout. While in a
 * TYPE_* state and connected, each frame reads the shared socket database to animate slots, run
 * the countdown or show the room code. Once four users are shown and the server reaches
 * BattleReady, it waits m_delay seconds and loads the in-game scene. Without a login it fills a
 * local database with dummy users and timers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アウトゲーム：マッチングシーン Function
/// </summary>
public class BCF_OutGame_Matching : BCR_OutGame_Base
{
	[SerializeField] private UILabel m_LabelCountNum			 = null;
	/// <summary>
	/// Seconds between adding or removing one slot, so several arrivals in one frame still appear
	/// one by one.
	/// </summary>
	[SerializeField] private float m_UserViewDelay               = 0.3f;
	/// <summary>
	/// Added to the server timer by GetMatchingTimer, so the countdown reads this many seconds more
	/// than the raw value.
	/// </summary>
	[SerializeField] private int m_MatchingTimerEndOffset        = 2;
	[SerializeField] private Animation m_LabelCountNumAnim       = null;
    [SerializeField] private GameObject m_ObjButton              = null;
	[SerializeField] private List<BCF_OutGame_Matching_NoEntry> m_NoEntrys           = null;
	[SerializeField] private List<BCF_OutGame_Matching_MatchingUser> m_MatchingUsers = null;
	[SerializeField] private GameObject m_matchingUser      = null;
	[SerializeField] private GameObject m_noEntry           = null;
	[SerializeField] private GameObject m_randomObj         = null;
	[SerializeField] private GameObject m_friendObj         = null;
	[SerializeField] private GameObject m_prefabRoomCode3033= null;
	[SerializeField] private OBMEREX_UILabel m_labelNumHelp                      = null;
	[SerializeField] private BCR_UIButton m_buttonFriend                     = null;
	[SerializeField] private BCR_UIButton m_buttonRandom                     = null;
	[SerializeField] private BCR_UIButton m_buttonRoomInput                  = null;
	[SerializeField] private List<GameObject> m_footerList                   = null;
	[SerializeField] private List<BCR_UIButton> m_footerButtonList           = null;
	/// <summary>
	/// Name of the clip played once when the countdown reaches two seconds.
	/// </summary>
	private readonly string m_LabelAnimName1 = "BCF_MatchingCount_anim";
	/// <summary>
	/// While this clip plays, UpdateCounter scales the count up from zero instead of counting down.
	/// </summary>
	private readonly string m_LabelAnimName2 = "BCF_MatchingCountReset_anim";
	/// <summary>
	/// Slot indices freed by removed users, kept ascending so the lowest free slot is filled first.
	/// </summary>
	private List<int> m_deleteIndexList = new List<int>();

    // 表示するかどうか
    private bool m_AllMatchingView                  = true;
	/// <summary>
	/// Flow: TOP, then a button sets SELECT_RANDOM or SELECT_FRIEND, IsInitialized turns those into
	/// TYPE_RANDOM or TYPE_FRIEND, and Back from TYPE_FRIEND goes through DISCONNECT_WAIT and
	/// DISCONNECT back to TOP.
	/// </summary>
	private enum MatchingState
	{
		TOP,			/// <トップ
		SELECT_FRIEND,	/// <プレイヤー選択(ワドラーもみんなで倒そう)
		SELECT_RANDOM,	/// <プレイヤー選択(パンチング)
		TYPE_FRIEND,	/// <遊び方種類選択ルームコード発行
		TYPE_RANDOM,	/// <遊び方種類選択全力パンチング
		DISCONNECT,		/// <解散
		DISCONNECT_WAIT,/// <解散待ち
	};

	/// <summary>
	/// Shared matching data: the socket manager's database when logged in, or a local one filled
	/// with dummy values in debug mode.
	/// </summary>
	private BCR_WebSocketDatabase mp_data;
	/// <summary>
	/// True only when InitMatching found no login; it enables UpdateDummy and lets
	/// OnButtonAllMatching write mb_state directly.
	/// </summary>
	private bool m_debug;
	private float m_debug_dummy_timer;
	/// <summary>
	/// Displayed countdown in seconds, kept as a float so the label can show hundredths.
	/// </summary>
	private float m_counter;
	/// <summary>
	/// Timer value from the previous frame; a change resyncs m_counter to the new server value.
	/// </summary>
	private int m_pre_counter;
	/// <summary>
	/// Number of slots currently shown; it moves by one step at a time toward the count of matching
	/// users.
	/// </summary>
	private int m_user_view_num;
	/// <summary>
	/// Starts at 0, so the first slot change happens at once and later ones wait m_UserViewDelay.
	/// </summary>
	private float m_user_view_delay;
	/// <summary>
	/// Gates the per-frame view updates; EndSceneMoveIn sets it and EndNetworkMBStart clears it
	/// while the scene moves out.
	/// </summary>
	private bool m_start_view;
	private MatchingState m_state;
	private OBMEREX_AssetRequest m_RequestIcon;
	/// <summary>
	/// Set once the in-game scene load is requested, so the load is not requested twice and the
	/// indicator stops being refreshed.
	/// </summary>
	private bool m_end;
	/// <summary>
	/// Seconds to wait after all battle conditions hold before loading the battle scene, for
	/// example about 90 frames at 60 fps.
	/// </summary>
	private float m_delay = 1.5f;

	private List<OBMEREX_AssetBundleRequest> m_bundleRequestList = new List<OBMEREX_AssetBundleRequest>();

	protected override void _DebugOnBoot()
	{
	}

    /// <summary>
    /// 開始を遅らせる
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayBoot()
    {
        yield return new WaitForSeconds(1);
        m_start_view = true;
    }

	/// <summary>
	/// 起動確認
	/// オーバーライドして機能追加してください。
	/// </summary>
	protected override void Awake()
	{
		// The counter label, slot roots and anim are put in the TOP layout here; MatchingTopActive
		// later switches to the matching layout.
		base.Awake();
		// カウンタはアクティブにしてDESTROYのままにしないとnullだよと怒られるため
		m_LabelCountNum.gameObject.SetActive(false);
		m_matchingUser.SetActive(false);
		m_noEntry.SetActive(false);
		m_randomObj.SetActive(true);
		m_friendObj.SetActive(true);
		m_LabelCountNumAnim.enabled = true;
		m_LabelCountNumAnim.Stop();
    }

	private void InitMatching()
	{
		// Without a login there is no server database, so debug mode builds a local one whose
		// counters UpdateDummySystem ticks down.
		if(OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn() == true)
		{
			mp_data = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase();
		}
		else
		{
			// デバック動作赤くなる
			m_debug = true;
			mp_data = new BCR_WebSocketDatabase();
			// Only entries 0 and 1 are read here: counter[0] in the friend state and counter[1] in
			// the all-matching state.
			mp_data.m_system.counter    = new List<int>(){10,10,30,30,30};
			mp_data.m_system.mb_state = 0;
		}

		// カウントアニメーション
		m_LabelCountNumAnim.enabled = true;
		// The anim stays enabled but stopped, so IsPlaying reports false until UpdateCounter plays
		// a clip.
		m_LabelCountNumAnim.Stop();
    }

	/// <summary>
	/// 起動確認
	/// オーバーライドして機能追加してください。
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// Only footers 1 and 2 are turned on at start; IsInitialized chooses footer visibility for
		// later states.
		m_footerList[1].SetActive(true);
		m_footerList[2].SetActive(true);
		StartDownload();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Releases the icon request and every bundle request held for the battle, so they do not
		// outlive this screen.
		UnloadRequest();
	}

	private void UnloadRequest()
	{
		if(m_RequestIcon != null)
		{
			m_RequestIcon.UnloadRequest();
			m_RequestIcon = null;
		}
		// Null entries can be present because DownloadMB_Asset and DownloadMB_Audio add results
		// without checking, so each one is tested.
		foreach(OBMEREX_AssetBundleRequest request in m_bundleRequestList)
		{
			if(request != null)
			{
				request.UnloadRequest();
			}
		}
		m_bundleRequestList.Clear();
	}

	private void StartDownload()
	{
		// iconのダウンロードを開始
		BCR_List_Character character = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>
            .Instance.GetCharacter(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance
            .Character().GetID());
		// Starts loading the current character's icon atlas; the completion callback unloads the
		// request at once.
		m_RequestIcon = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadAsset(character.icon_atlas,
			typeof(UIAtlas),(OBMEREX_AssetRequest request)=>{
				request.UnloadRequest();
			});
		// Battle bundles are requested right away, so downloading overlaps with the time spent
		// matching.
		DownloadMB();
	}

	private void DownloadMB()
	{
		// The list is cleared before the early returns, so a missing battle or param leaves it
		// empty instead of holding stale requests.
		m_bundleRequestList.Clear();

		if (BCF_OutGame_Database.Instance == null)
		{
			return ;
		}

		if (BCF_OutGame_Database.Instance.GetBattle() == null)
		{
			return ;
		}

		BCR_List_BattleMulti param = BCF_OutGame_Database.Instance.GetBattle().GetMultiParam();
		if(param == null)
		{
			return;
		}

		// 背景シーン
		string bundle = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetBundleNameBySceneName(param.scene_env);
		if(string.IsNullOrEmpty(bundle) == false)
		{
			// Loads the background scene bundle; a null request is logged and not stored, so
			// UnloadRequest never sees it.
			OBMEREX_AssetBundleRequest bundla_request = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadBundle(bundle,true);
			if(bundla_request != null)
			{
				m_bundleRequestList.Add(bundla_request);
			}
			else
			{
				Debug.LogError(" 背景シーンロードエラー scene_env = " + param.scene_env);
			}
		}
		// レベルデザインシーン
		bundle = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetBundleNameBySceneName(param.scene_ld);
		if(string.IsNullOrEmpty(bundle) == false)
		{
			// The level-design scene bundle follows the same rule: stored if the request exists,
			// logged otherwise.
			OBMEREX_AssetBundleRequest bundla_request = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadBundle(bundle,true);
			if(bundla_request != null)
			{
				m_bundleRequestList.Add(bundla_request);
			}
			else
			{
				Debug.LogError(" レベルデザインシーンロードエラー scene_ld = " + param.scene_ld);
			}
		}

		// ボスアセット
		DownloadMB_Asset(param);

		// サウンド
		DownloadMB_Audio(param);
	}

	/// <summary>
	/// Requests bundles for the boss actor and each weapon it uses; a bossenemy of 0 means no
	/// enemy, so no actor or weapon bundle is loaded.
	/// </summary>
	private void DownloadMB_Asset(BCR_List_BattleMulti param)
	{
		// 敵ID取得
		List<int> enemyType = new List<int>();
		if(param.bossenemy != 0)
		{
			enemyType.Add(param.bossenemy);
		}

		//-------------------------
		// 武器取得
		//-------------------------
		List<int> weaponIdList = new List<int>();
		for(int i = 0;i < enemyType.Count;i++)
		{
			// データ不正
			BCR_List_TPS_Enemy enemy_data = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTPSEnemy(enemyType[i]);
			// An id with no enemy data is skipped, and its weapons and actor are skipped with it.
			if(enemy_data == null)
			{
				continue;
			}

			for(int j = 0;j < enemy_data.weaponId.Length ;j++)
			{
				int weapon_id = enemy_data.weaponId[j];
				// Weapon ids are collected without duplicates, so a weapon shared by several
				// enemies is requested only once.
				if(weaponIdList.Exists( c => c == weapon_id)== false)
				{
					weaponIdList.Add(weapon_id);
				}
			}

			//-------------------------
			// アクター本体
			//-------------------------
			string bundle = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetBundleNameByAssetName(BCR_TPS_ActorBuilder.MakeActorAssetId(enemy_data.modelId));
			if(string.IsNullOrEmpty(bundle) == false)
			{
				m_bundleRequestList.Add(
					OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadBundle(bundle,true)
					);
			}
		}

		//----------------------------
		// 武器アセット
		//----------------------------
		for(int i = 0;i < weaponIdList.Count;i++)
		{
			// Weapon ids with no loadout data are skipped instead of stopping the loop.
			BCR_List_Loadout loadout_data = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(weaponIdList[i]);
			if(loadout_data == null)
			{
				continue;
			}

			string bundle = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetBundleNameByAssetName(BCR_TPS_ActorBuilder.MakeWeaponAssetId(loadout_data.asset_id));
			if(string.IsNullOrEmpty(bundle) == false)
			{
				m_bundleRequestList.Add(
					OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadBundle(bundle,true)
					);
			}
		}
	}

	private void DownloadMB_Audio(BCR_List_BattleMulti param)
	{
		// サウンド一通りダウンロード
		for(int AudioLoop = 0;AudioLoop < param.audio.Length;AudioLoop++)
		{
			// Each audio asset name is mapped to its bundle; names without a bundle are skipped.
			string bundle = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.GetBundleNameByAssetName(param.audio[AudioLoop]);
			if(string.IsNullOrEmpty(bundle) == false)
			{
				m_bundleRequestList.Add(
					OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.LoadBundle(bundle,true)
				);
			}
		}
	}

	/// <summary>
	/// 更新
	/// オーバーライドして機能追加してください
	/// </summary>
	protected override void OnUpdate()
	{
		// Without a live connection nothing in the matching view moves, so the shown slots and
		// counter stay as they were.
		if(OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.IsConnect() == false)
		{
			return;
		}

		if(m_state == MatchingState.TYPE_FRIEND || m_state == MatchingState.TYPE_RANDOM)
		{
			UpdateMatching();
		}
	}

	protected override void LateUpdate()
	{
		if(m_state != MatchingState.TYPE_FRIEND && m_state != MatchingState.TYPE_RANDOM)
		{
			return;
		}
		if(m_end == false)
		{
			// Refreshed every frame while matching, so the connection indicator stays on until the
			// battle load sets m_end.
			OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect(true);
		}
	}

	private void UpdateMatching()
	{
		// データを受け取ったら完了させる
		if(m_end == false)
		{
            // ロード終了
            if(mp_data.GetMbState() >= BCR_MB_DEFINE.STATE.BattleReady
				&& mp_data.m_wave != null
				&& mp_data.m_users.Count >= 4
				&& mp_data.m_matching_users.Count >= 4
				&& m_user_view_num >= 4)
			{
				// ボタン操作もできなくする
				m_footerButtonList.ForEach(c=>c.Lock(true));
				// All five conditions must hold on every frame of the wait; if one drops, m_delay
				// keeps what is left and the countdown resumes later.
				if (m_delay <= 0)
				{
					BCF_OutGame_Database.MultiBatteData multiBatteData = BCF_OutGame_Database.Instance.GetMBData ();
					// A GvG match with weapon id 0 is passed on as a no-weapon battle.
					bool isNoWeaponGvGMode = multiBatteData.IsGvG () && multiBatteData.GetIDWeapon() == 0;

					BCR_TPS_Main.SetMultiBattleStartParameter (OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetBattleId(), isNoWeaponGvGMode);
					// The matching scene is destroyed here, not cached, because the game moves on
					// to the battle scene.
					OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.INGAME_TPS ,
						BCR_SceneManager.SCENE_ANIM_TYPE.FADE,
						BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
					OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect(false);
					m_end = true;
				}
				else
				{
					m_delay -= Time.deltaTime;
				}
			}
		}

		// The slot and counter updates wait for the scene move-in to finish, while the battle
		// start check above still runs.
		if(m_start_view == false)
		{
			return;
		}

		// Order matters: dummy data is added first, so the counter and slot updates in the same
		// frame already see it.
		UpdateDummy();
		UpdateCounter();
		UpdateRoomCode();
		UpdateMatchingUser();
		OnChengeState();
	}

	/// <summary>
	/// マッチングのみの表示
	/// </summary>
	private void UpdateMatchingUser()
	{
		//------------------------------------
		// 人数が変わっていたらアニメーション
		//------------------------------------
		if(m_user_view_num == mp_data.m_matching_users.Count)
		{
			// Nothing to do when the shown count equals the data count, and the delay timer keeps
			// its value.
			return;
		}
		// Grows or shrinks by one slot per call, and only after the delay has run out, so a gap of
		// three takes three intervals.
		if(mp_data.m_matching_users.Count > m_user_view_num)
		{
			m_user_view_delay -= Time.deltaTime;

			// 遅延を実装
			if(m_user_view_delay > 0f)
			{
				return;
			}
			m_user_view_delay = m_UserViewDelay;

			// キャラクターを一つ追加
			m_user_view_num++;

			// 表示してないIDを探す
			int index = 0;
			BCR.Network.WsTask.WsMbMatchingUser user = null;
			if(m_deleteIndexList.Count > 0)
			{
				// A freed slot is reused first; the user taken is the one at position
				// m_user_view_num-1 of the data list.
				index = m_deleteIndexList[0];
				m_deleteIndexList.Remove(m_deleteIndexList[0]);
				user = mp_data.m_matching_users[m_user_view_num-1];
			}
			else
			{
				// With no freed slot, the first user whose uid is not on any slot fills the next
				// slot in order.
				for(int i = 0;i < mp_data.m_matching_users.Count;i++)
				{
					if(ExistViewUser(mp_data.m_matching_users[i].uid) == false)
					{
						user = mp_data.m_matching_users[i];
						break;
					}
				}
				index = m_user_view_num-1;
			}

			// マッチングアップデート
			BCF_OutGame_Matching_MatchingUser matchingUser = m_MatchingUsers[index];
			m_NoEntrys[index].PlayMatchingUser();
			matchingUser.Setup(user);
		}
		else if(mp_data.m_matching_users.Count < m_user_view_num)
		{
			m_user_view_delay -= Time.deltaTime;

			// 遅延を実装
			if(m_user_view_delay > 0f)
			{
				return;
			}
			m_user_view_delay = m_UserViewDelay;

			// キャラクターを一つ減らす
			m_user_view_num--;
			int index = 0;
			// Finds the first slot whose user has left the data list; index stays 0 if no such
			// slot is found.
			for(int i = 0;i < m_MatchingUsers.Count;i++)
			{
				if(DeleteUserId(i))
				{
					index = i;
					break;
				}
			}
			m_NoEntrys[index].PlayMatchingUserReverse();

			// 次回起動時にすぐに消える可能性があるので管理リストを次回使用
			m_deleteIndexList.Add(index);
			// Sorted ascending, so the next addition takes the lowest freed slot; for example
			// freeing 2 then 1 gives [1, 2].
			m_deleteIndexList.Sort((int a, int b) => { return a - b; });

			// マッチングアップデート
			BCF_OutGame_Matching_MatchingUser matchingUser = m_MatchingUsers[index];
			matchingUser.SetupReverse();
		}
	}

	/// <summary>
	/// 表示しているかどうか
	/// </summary>
	/// <returns><c>true</c>, if view user was existed, <c>false</c> otherwise.</returns>
	private bool ExistViewUser(int uid)
	{
		// A slot counts only after Setup has run, so a cleared slot's old data is never matched.
		for(int i = 0;i < m_MatchingUsers.Count;i++)
		{
			if(m_MatchingUsers[i].IsSetuped() && (m_MatchingUsers[i].GetUserData().uid) == uid)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 表示している人が表示リストに見当たらないかどうか
	/// </summary>
	/// <returns><c>true</c>, if view user2 was existed, <c>false</c> otherwise.</returns>
	private bool ExistViewUser2(int index)
	{
		bool isAleady = false;
		if(index >= m_MatchingUsers.Count)
		{
			return false;
		}
		if(m_MatchingUsers [index].IsSetuped ())
		{
			for (int i = 0; i < mp_data.m_matching_users.Count; i++)
			{
				int uid = mp_data.m_matching_users [i].uid;
				// リストに見当たらないなら表示しない
				if(m_MatchingUsers.Exists(c=>c.GetUserData().uid == uid))
				{
					isAleady = false;
				}
			}
		}
		else
		{
			
		}
		return isAleady;
	}

	/// <summary>
	/// 表示している人のなかで存在しない人がいた場合にtrueを返す
	/// </summary>
	/// <returns><c>true</c>, if view user2 was existed, <c>false</c> otherwise.</returns>
	/// <param name="matchingUser">Matching user.</param>
	private bool DeleteUserId(int index)
	{
		// Empty slots are never reported, so only slots showing a user can be picked for removal.
		if(m_MatchingUsers [index].IsSetuped () == false)
		{
			return false;
		}
		
		int uid = m_MatchingUsers [index].GetUserData().uid;
		// リストに見当たらないなら表示しない
		return mp_data.m_matching_users.Exists (c => c.uid == uid) == false;
	}

	/// <summary>
	/// ステート変更
	/// </summary>
	private void OnChengeState()
	{
	}
	
	/// <summary>
	/// Runs only in random matching; TYPE_FRIEND uses the same label for the room code.
	/// </summary>
	private void UpdateCounter()
	{
		// 終了
		if(m_state != MatchingState.TYPE_RANDOM)
		{
			return;
		}

		// カウント停止
		int timer = GetMatchingTimer();
		if(m_LabelCountNumAnim.IsPlaying(m_LabelAnimName2))
		{
			// While the reset clip plays, the count rises from 0 to the timer by the clip's
			// progress, for example 0.5 of the clip with timer 12 gives 6.
			float scale = m_LabelCountNumAnim[m_LabelAnimName2].time / m_LabelCountNumAnim[m_LabelAnimName2].length;
			m_counter = timer * scale;
		}
		else
		{
			// Subtracts 0.01 less than the frame time, so the count runs a bit slower than real
			// time between server updates.
			m_counter -= Time.deltaTime - 0.01f;
			if(m_pre_counter != timer)
			{
				// A new server value overrides the local count, so drift is dropped whenever the
				// timer changes.
				m_counter = timer;
			}
			if(m_counter < 0)
			{
				m_counter = 0;
			}
		}

		// カウント表示
		m_pre_counter = timer;
		// Counts above 20 show an empty label; 7.5 shows as "07.50".
		if(m_counter > 20)
		{
			m_LabelCountNum.text = string.Empty;
		}
		else
		{
			m_LabelCountNum.text = m_counter.ToString("00.00");
		}

		// Fires when the integer part is 2 and the clip is not already playing, so it does not
		// restart every frame of that second.
		if(((int)m_counter == 2)
			&& (m_LabelCountNumAnim.IsPlaying(m_LabelAnimName1) == false))
		{
			m_LabelCountNumAnim.Rewind(m_LabelAnimName1);
			m_LabelCountNumAnim.Play(m_LabelAnimName1);
		}
	}

	/// <summary>
	/// ボタン表示停止
	/// </summary>
	private void UpdateButton()
	{
		// 表示選択を消す
		m_ObjButton.SetActive(mp_data.GetMbState() == BCR_MB_DEFINE.STATE.MatchingFriend);
	}

	private void UpdateRoomCode()
	{
		// Only the friend room shows a code; random matching uses the label for its countdown.
		if(m_state != MatchingState.TYPE_FRIEND)
		{
			return;
		}

		int RoomCode = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase().m_room_code;
		// A code of 0 clears the label and moves on to random matching through
		// OnButtonAllMatching; a code of 1 just blanks the label.
		if(RoomCode == 0)
		{
			m_LabelCountNum.text = string.Empty;
			OnButtonAllMatching();
		}
		else if(RoomCode == 1)
		{
			m_LabelCountNum.text = string.Empty;
		}
		else
		{
			m_LabelCountNum.text = RoomCode.ToString();
		}
	}

	/// <summary>
	/// ダミー追加
	/// </summary>
	private void UpdateDummy()
	{
		if(m_debug == false)
		{
			return;
		}

		// The state is moved forward before users are added, so the thresholds in
		// UpdateDummyMatchingUser see this frame's timer.
		UpdateDummySystem();
		UpdateDummyMatchingUser();
	}

	/// <summary>
	/// ダミーステートを一秒毎に進める
	/// </summary>
	private void UpdateDummySystem()
	{
		// １秒毎に主子行する。
		m_debug_dummy_timer += Time.deltaTime;
		// Subtracting one instead of resetting keeps the leftover, so 1.02 seconds leaves 0.02 for
		// the next second.
		if(m_debug_dummy_timer >= 1)
		{
			m_debug_dummy_timer--;
			if(mp_data.GetMbState() == BCR_MB_DEFINE.STATE.MatchingFriend)
			{
				mp_data.m_system.counter[0]--;
				if(mp_data.m_system.counter[0] <= 0)
				{
					// When counter[0] runs out the raw state is set to 1; counter[1] running out
					// sets it to 2.
					mp_data.m_system.mb_state = 1;
				}
			}
			else if(mp_data.GetMbState() == BCR_MB_DEFINE.STATE.MatchingAll)
			{
				mp_data.m_system.counter[1]--;
				if(mp_data.m_system.counter[1] <= 0)
				{
					mp_data.m_system.mb_state = 2;
				}
			}
		}
	}

	/// <summary>
	/// マッチング中のダミー設定
	/// </summary>
	private void UpdateDummyMatchingUser()
	{
		// 表示が終了していたら設定できない
		if(mp_data.m_matching_users.Count >= 4)
		{
			// Stops at four users, which is what UpdateMatching needs before starting the battle.
			return ;
		}

		// ダミーキャラを表示する。
		if(mp_data.m_matching_users.Count == 0)
		{
			// The local player is added first; the checks below run in order, so further dummies
			// can be added in the same call.
			mp_data.m_matching_users.Add(new BCR.Network.WsTask.WsMbMatchingUser(){
					uid = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId(),
					name = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserName(),
					clv = 1,
					chara = 1,
					eq_armours = new List<BCR.Network.Task.UserArmour>(){new BCR.Network.Task.UserArmour(){id=1000}}
				});
		}
		// ダミーキャラを表示する。
		if(mp_data.m_matching_users.Count == 1)
		{
			// Dummy1 joins in the all-matching state, or in other states once the timer is at most
			// 4.
			if((mp_data.GetMbState() != BCR_MB_DEFINE.STATE.MatchingAll && GetMatchingTimer() <= 4)
				|| mp_data.GetMbState() == BCR_MB_DEFINE.STATE.MatchingAll)
			{
					mp_data.m_matching_users.Add(new BCR.Network.WsTask.WsMbMatchingUser(){
						uid = 11111111,
						name = "Dummy1",
						clv = 2,
						chara = 2,
						eq_armours = new List<BCR.Network.Task.UserArmour>(){new BCR.Network.Task.UserArmour(){id=1000}},
						message = "abc",
						relation = 1,
						title = 2
					});
			}
		}
		// ダミーキャラを表示する。
		if(mp_data.m_matching_users.Count == 2)
		{
			// Dummy2 uses the same rule with a threshold of 3.
			if((mp_data.GetMbState() != BCR_MB_DEFINE.STATE.MatchingAll && GetMatchingTimer() <= 3)
				|| mp_data.GetMbState() == BCR_MB_DEFINE.STATE.MatchingAll)
			{
				mp_data.m_matching_users.Add(new BCR.Network.WsTask.WsMbMatchingUser(){
					uid = 222222222,
					name = "Dummy2",
					clv = 3,
					chara = 3,
					eq_armours = new List<BCR.Network.Task.UserArmour>(){new BCR.Network.Task.UserArmour(){id=1000}},
					message = "asd",
					title = 3
				});
			}
		}
		// ダミーキャラを表示する。
		if(mp_data.m_matching_users.Count == 3)
		{
			// Dummy3 joins only in the all-matching state with the timer at most 4, so a friend
			// room alone never fills in debug mode.
			if(mp_data.GetMbState() == BCR_MB_DEFINE.STATE.MatchingAll && GetMatchingTimer() <= 4)
			{
				mp_data.m_matching_users.Add(new BCR.Network.WsTask.WsMbMatchingUser(){
					uid = 333333333,
					name = "Dummy3",
					clv = 4,
					chara = 4,
					eq_armours = new List<BCR.Network.Task.UserArmour>(){new BCR.Network.Task.UserArmour(){id=1000}},
					message = "qwe",
					relation = 1,
					title = 1
				});
			}
		}
	}

    /// <summary>
    /// マッチングが終了するタイマー
    /// </summary>
    /// <returns></returns>
    private int GetMatchingTimer()
	{
		// For example, with the debug counter[1] of 10 in the all-matching state and an offset of
		// 2, this returns 12.
		return m_MatchingTimerEndOffset + __GetMatchingTimer();
	}

	private int __GetMatchingTimer()
	{
		if(mp_data.GetMbState() == BCR_MB_DEFINE.STATE.MatchingFriend)
		{
			// In the friend state the all-matching time is added on top of counter[0], so the
			// shown total covers both phases.
			int timer = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance
				.GetConstValue(BCR_Define_ConstValue.MULTI_TIME_ALL_MATCHING);

			// 全員マッチングに必要な時間を加算する
			return mp_data.m_system.counter[0] + timer;
		}
		else
		{
			return mp_data.m_system.counter[1];
		}
	}

	/// <summary>
	/// 全員マッチングボタン
	/// </summary>
	public void OnButtonAllMatching()
    {
        if(m_state != MatchingState.TYPE_FRIEND)
		{
			return ;
		}
		
		// No switch once four users are present or shown, so a full room goes on to the battle.
		if(mp_data.m_users.Count >= 4 || mp_data.m_matching_users.Count >= 4)
		{
			return;
		}
		if(m_user_view_num >= 4)
		{
			return ;
		}
		
		if(m_debug)
		{
			// In debug mode the local state is set by hand, because no server answers
			// SendMatchingGotoRandom.
			mp_data.m_system.mb_state = 1;
		}
		// SELECT_RANDOM is the state IsInitialized turns into the random matching layout with a
		// reset counter and empty slots.
		m_state = MatchingState.SELECT_RANDOM;
		m_LabelCountNumAnim.Stop();
		m_LabelCountNumAnim.enabled = false;
		// Old freed indices refer to the friend layout's slots, so they are dropped before the
		// slots are rebuilt.
		m_deleteIndexList.Clear();
		OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SendMatchingGotoRandom();


		// 表示を優しく消して更新用にしておく
		BeginSceneMoveOut (BCR_SceneManager.SCENE_ID.MATCHING, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
    }

    /// <summary>
    /// ランダムボタン
    /// </summary>
    public void OnButtonRandom()
    {
        // Accepted only from TOP, so repeated taps while connecting do nothing.
        if(m_state != MatchingState.TOP)
		{
			return ;
		}

		// 入力情報取得
		int select = BCF_OutGame_Database.Instance.GetMBData().GetIDSelect();
		int weapon = BCF_OutGame_Database.Instance.GetMBData().GetIDWeapon();
		bool free = BCF_OutGame_Database.Instance.GetMBData().GetFree();
		// All three entry buttons stay locked until IsInitialized handles DISCONNECT.
		m_buttonRandom.Lock(true);
		m_buttonFriend.Lock(true);
		m_buttonRoomInput.Lock(true);

		// 接続する
		m_state = MatchingState.SELECT_RANDOM;
		// Errors go to EndNetworkMBError; success goes to EndNetworkMBStart, which restarts this
		// scene as the random layout.
		OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SetErrorCallback(EndNetworkMBError);
		OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.ConnectRandomMatching(select,weapon,free,EndNetworkMBStart);
    }

    /// <summary>
    /// ルーム作成ボタン
    /// </summary>
    public void OnButtonRoomCreate()
    {
        if(m_state != MatchingState.TOP)
		{
			return ;
		}
		
		// 入力情報取得
		int select = BCF_OutGame_Database.Instance.GetMBData().GetIDSelect();
		int weapon = BCF_OutGame_Database.Instance.GetMBData().GetIDWeapon();
		bool free = BCF_OutGame_Database.Instance.GetMBData().GetFree();
		
		m_buttonRandom.Lock(true);
		m_buttonFriend.Lock(true);
		m_buttonRoomInput.Lock(true);
		
		// 接続する
		m_state = MatchingState.SELECT_FRIEND;
		OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SetErrorCallback(EndNetworkMBError);
		// Same flow as random matching, but the SELECT_FRIEND state leads to the room code layout.
		OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.ConnectCreateRoom(select,weapon,free,EndNetworkMBStart);
    }

    /// <summary>
    /// ルーム入力ボタン
    /// </summary>
    public void ButtonRoomCodeWindow()
    {
        if(m_state != MatchingState.TOP)
		{
			return ;
		}
		
		// The popup callback sets SELECT_FRIEND and starts the scene change like a room creation.
		BCR_PopupManager.Instance.OpenWindow3033(m_prefabRoomCode3033,RoomCodeCallback);
    }

	private void RoomCodeCallback()
	{
		// Joining by code goes through the same friend layout as creating a room.
		m_state = MatchingState.SELECT_FRIEND;
		EndNetworkMBStart();
	}

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnButtonBack()
    {
		// 切断できなかったら切断できないようにしておく
		if(mp_data != null)
		{
			// Back is ignored once four users are present or shown, so a match about to start
			// cannot be left.
			if(mp_data.m_users.Count >= 4 || mp_data.m_matching_users.Count >= 4)
			{
				return;
			}
			if(m_user_view_num >= 4)
			{
				return ;
			}
		}
	
		// Only TOP and TYPE_FRIEND react; random matching and the wait or disconnect states ignore
		// Back.
		switch(m_state)
		{
		case MatchingState.TOP:
			// 戻る
			BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE,BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE,BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
			break;
		case MatchingState.TYPE_FRIEND:
			// ネットワーク切断
			m_deleteIndexList.Clear();
			m_state = MatchingState.DISCONNECT_WAIT;
			// The state stays DISCONNECT_WAIT until the server answers; success goes to
			// DISCONNECT, failure back to TYPE_FRIEND.
			OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SendMatchingQuit(SuccessMatchingQuit,ErrorMatchingQuit);
			break;
		}
    }

    /// <summary>
    /// だれかとボタン
    /// </summary>
    public void OnButtonToRandom()
    {
    }

	/// <summary>
	/// 初期化通知
	/// </summary>
	public override bool IsInitialized()
	{
		// Runs whatever state is pending and always reports true; each branch sets up a layout and
		// moves SELECT_* or DISCONNECT on to its next state.
		if(m_state == MatchingState.SELECT_RANDOM)
		{
			MatchingTopActive();
			InitMatching();
			m_user_view_num = 0;
			m_counter = 0;
			m_labelNumHelp.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
				BCR_ParamMessageManager.Sheet.UI,"UI_Matching_Time");
            m_AllMatchingView = true;
			m_state = MatchingState.TYPE_RANDOM;
			// All slots and no-entry marks are reset, so the random layout starts empty with
			// m_user_view_num at 0.
			m_MatchingUsers.ForEach(c=>c.SetupReverse());
			m_NoEntrys.ForEach(c=>c.PlayMatchingUserReverse());
			for (int i = 0; i < m_footerList.Count; i++)
			{
				m_footerList [i].SetActive (false);
			}
		}
		else if(m_state == MatchingState.SELECT_FRIEND)
		{
			MatchingTopActive();
			InitMatching();
			// The friend layout shows every footer button, while the random layout hides them all.
			m_footerList.ForEach(c=>c.SetActive(true));
			m_labelNumHelp.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
				BCR_ParamMessageManager.Sheet.UI,"UI_Matching_RoomCode");
			// Shows the room code right away, before UpdateRoomCode runs on later frames.
			m_LabelCountNum.text = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase().m_room_code.ToString();
			// Passed to PlayStart in EndSceneMoveIn, so the friend room starts its no-entry marks
			// in the other mode.
			m_AllMatchingView = false;
			m_state = MatchingState.TYPE_FRIEND;
		}
		else if(m_state == MatchingState.DISCONNECT)
		{
			m_NoEntrys.ForEach(c=>c.PlayMatchingUserReverse());
			m_MatchingUsers.ForEach(c=>c.SetupReverse());
			m_LabelCountNum.gameObject.SetActive(false);
			m_matchingUser.SetActive(false);
			m_noEntry.SetActive(false);
			m_randomObj.SetActive(true);
			m_friendObj.SetActive(true);
			m_labelNumHelp.text = string.Empty;
			m_buttonRandom.UnLock();
			m_buttonFriend.UnLock();
			m_buttonRoomInput.UnLock();
			m_state = MatchingState.TOP;
			// Starts at index 1, so footer 0 keeps whatever state it had.
			for (int i = 1; i < m_footerList.Count; i++)
			{
				m_footerList [i].SetActive (true);
			}
		}
		return true;
	}

	protected override void EndSceneMoveIn()
	{
		base.EndSceneMoveIn();
		// m_AllMatchingView was set by IsInitialized for the pending layout before this move-in
		// ends.
		m_NoEntrys.ForEach(c=>c.PlayStart(m_AllMatchingView, false));
		// View updates start only after the move-in animation has finished.
		m_start_view = true;
	}

	protected override void EndSceneMoveOut()
	{
		// 気休めに消しておく
		base.EndSceneMoveOut();
		// Hides every footer while the scene moves out; IsInitialized chooses which ones return.
		for (int i = 0; i < m_footerList.Count; i++)
		{
			m_footerList [i].SetActive (false);
		}
	}

	/// <summary>
	/// ネットワーク接続終了時のコールバック、ネットワークとの接続が終了した時に呼ばれる。
	/// </summary>
	private void EndNetworkMBStart()
	{
		// StartBattle runs before the move-out, so the battle data is ready when the matching
		// layout is built.
		BCF_OutGame_Database.Instance.GetBattle().StartBattle();
		// Holds the slot and counter updates until EndSceneMoveIn sets the flag again.
		m_start_view = false;


		// ゲームスタート

		// 表示を優しく消して更新用にしておく
		BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.MATCHING,BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE,BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
	}

	private void EndNetworkMBError()
	{
		// Gives input back after a failed connection; the entry buttons keep the locks set by the
		// button handlers.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
	}

	private void SuccessMatchingQuit()
	{
        // The slot count is reset so the next matching session starts from zero shown users.
        m_user_view_num = 0;
        m_state = MatchingState.DISCONNECT;
		// The socket is closed and the indicator turned off before the move-out, which leads
		// IsInitialized into the DISCONNECT branch.
		OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.Disconnect();
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect(false);
		m_LabelCountNumAnim.Stop();
		m_LabelCountNumAnim.enabled = false;
		BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.MATCHING,BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE,BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
	}

	private void ErrorMatchingQuit()
	{
		// A failed quit keeps the room open, so the friend matching view resumes.
		m_state = MatchingState.TYPE_FRIEND;
	}

	private void MatchingTopActive()
	{
		// Shows the slot and counter objects and hides the random and friend selection objects,
		// the reverse of the TOP layout.
		m_matchingUser.SetActive(true);
		m_noEntry.SetActive(true);
		m_LabelCountNum.gameObject.SetActive(true);
		m_randomObj.SetActive(false);
		m_friendObj.SetActive(false);
	}
}
