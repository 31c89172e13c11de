/*
 * Runs the post-battle result screen as a state machine held in m_state, for a single battle or a
 * multiplayer win or loss. The base class polls IsInitialized every frame until it returns true.
 * On the first poll it builds m_rewards from the single-battle result or the websocket database.
 * It then loads one atlas per reward in sequence and sets m_sceneInitialized. After the scene
 * move-in, OnUpdate dispatches the current state's Update method. Each phase runs Begin, then
 * Update, then End, and its End calls the next phase's Begin. OnButton either sets a skip flag
 * that those Update methods poll, or advances from a resting state. Popup close callbacks chain
 * the later windows until End loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BCF_OutGame_Result2 : BCR_OutGame_Base
{
	//=================================================================
	// シリアライズメンバ.

	const int NoAnimScoreCount = 8;

	[SerializeField, Header("Result")]
	private Camera m_effectCamera = null;
	[SerializeField]
	private BCR_UIReward m_goldEnemyReward = null;
	[SerializeField]
	private UIWidget m_bottomBackWidget = null;

    /// <summary>
    /// Binds one render camera and one locator to a rank slot. The entry at index i serves
    /// m_resultRankList[i], so the list must hold at least as many entries as there are result
    /// users, or the indexing in InitializeMB and InitializeMBCharacter throws.
    /// </summary>
    [System.Serializable]
	private class ResultCharacter
	{
		public Camera camera = null;
		public Transform locator = null;
		[HideInInspector]
		public GameObject character = null;
	}
	[SerializeField]
	private List<ResultCharacter> m_characterDataList = null;
	
	[SerializeField]
	private BCR_UIOpenChapter m_openChapter = null;

	[SerializeField]
	private GameObject m_missionClearObj = null;
	[SerializeField]
	private AnimatedAlpha m_missionAlpha = null;
	[SerializeField]
	private UnityEngine.Animation m_missionClearAnim = null;

	[SerializeField, Header("Title")]
	private OBMEREX_UILabel m_titleLabel = null;
	[SerializeField]
	private OBMEREX_UILabel m_subTitleLabel = null;
	[SerializeField]
	private UISprite m_titleIcon = null;
	
	[SerializeField, Header("Button")]
	private BCR_UIWhiteButton m_button = null;

	[SerializeField, Header("Balloon")]
	private UIAnchor m_balloonAnchorLeft = null;
	[SerializeField]
	private UIAnchor m_balloonAnchorRight = null;
	[SerializeField]
	private UIPanel m_balloonPanel = null;

	[SerializeField, Header("Result_Score")]
	private GameObject m_scoreObj = null;
	[SerializeField]
	private UISprite m_scoreBGSprite = null;

	[SerializeField]
	private BCR_UITweenScore m_tweenScore = null;
	[SerializeField]
	private TweenAlpha m_tweenScoreAlpha = null;
	[SerializeField]
	private OBMEREX_UILabel m_scoreEffectLabel = null;
	[SerializeField]
	private UnityEngine.Animation m_scoreEffectAnim = null;
	[SerializeField, HideInInspector]
	private string m_scoreEffectAnimName = "BCF_EFF_ScoreNum_anim";
	
	[SerializeField]
	private BCR_UIAchivementIconGuage m_achivementGauge = null;
	[SerializeField]
	private BCR_UIAchivementIconAnimation m_scoreAchiveAnim = null;
	[SerializeField]
	private UIScrollView m_scoreScrollView = null;
	[SerializeField]
	private UITable m_scoreTable = null;
	[SerializeField]
	private TweenScale m_tweenScale = null;
	[SerializeField]
	private BCR_UITweenScrollBar m_tweenScrollBar = null;
	[SerializeField]
	private Transform m_scoreScrollTransform = null;
	[SerializeField]
	private UIWidget m_scoreBGWidget = null;
	[SerializeField]
	private BoxCollider m_scoreCollider = null;
	/// <summary>
	/// Score rows whose score is below this value are not created in BeginScoreList; with the
	/// default of 0, only negative scores are dropped.
	/// </summary>
	[SerializeField, HideInInspector]
	private int m_scoreMinimum = 0;
	[SerializeField]
	private UISprite m_scoreRankIcon = null;
	[SerializeField]
	private UISprite m_scoreCrownIcon = null;

	[SerializeField, Header("Result_Reward")]
	private BCR_UIResultReward m_reward = null;
	[SerializeField, HideInInspector]
	private float m_scoreAchiveDuration = 0.2f;
	[SerializeField]
	private TweenPosition m_scrollAnim = null;

	[SerializeField, Header("Resut_Achivement")]
	private BCR_UIResultAchivement m_resultAchivement = null;
	
	[SerializeField]
    [Header("ExpGet")]
    private BCR_UIResultExpGet m_resultExpGet = null;

	/// <summary>
	/// Fixes both which score rows are built and their display order. A type must not repeat among
	/// rows that pass m_scoreMinimum, because m_scoreDict.Add throws on a duplicate key.
	/// </summary>
	[SerializeField, HideInInspector]
	private List<BCR_UIScore.Type> m_scores = new List<BCR_UIScore.Type>();
	/// <summary>
	/// Number of row steps (0.1 s each) that the scroll-bar tween waits before it starts. For
	/// example, 4 gives a 0.4 s delay.
	/// </summary>
	[SerializeField,HideInInspector]
	private int m_tweenScrollBarDelayItemNum = 4;

	[SerializeField,Header("Result_Prefab")]
	private GameObject m_unitedFrontPtsRankPrefab = null;
	[SerializeField]
	private GameObject m_scoreNormalPrefab = null;
	[SerializeField]
	private GameObject m_scoreTechPrefab = null;
	[SerializeField]
	private GameObject m_blueprintCompPrefab = null;
	[SerializeField]
	private GameObject m_goldEnemyPrefab = null;
	[SerializeField]
	private GameObject m_goldEnemyResultPrefab = null;
	[SerializeField]
	private GameObject m_fullTicketPrefab = null;
	[SerializeField]
	private GameObject m_loadoutSellPrefab = null;
	[SerializeField]
	private GameObject m_resultRankPrefab = null;
	[SerializeField]
	private GameObject m_evPointsPrefab = null;
	[SerializeField]
	private GameObject m_characterAddPrefab = null;
	[SerializeField]
	private GameObject m_gachaResultPrefab = null;
	[SerializeField]
	private GameObject m_balloonLPrefab = null;
	[SerializeField]
	private GameObject m_balloonRPrefab = null;
	[SerializeField]
	private GameObject m_equipmentBoxPrefab = null;

	//=================================================================
	// プライベートメンバ.

	private BCR_TPS_GameResult m_result = null;
	/// <summary>
	/// Battle record taken from the database at setup. Its star field is the value held before this
	/// battle, and m_result.star is added to it where a combined total is needed.
	/// </summary>
	private BCR.Network.Task.Battle m_battle = null;
	private BCR_List_BattleSingle m_sbParam = null;
	private BCR_List_BattleMulti m_mbParam = null;
	private BCR.Network.WsTask.WsMbResultUser m_mbResultUser = null;
    /// <summary>
    /// Drives both OnUpdate dispatch and the meaning of OnButton. Most Begin methods return early
    /// if the state already matches, so a repeated call from a callback does not restart a phase.
    /// </summary>
    private State m_state = State.Init;
    private string m_evPtsName = string.Empty;

    /// <summary>
    /// Phases in roughly the order they run, although the actual order depends on m_resultType.
    /// Idle, ScoreAchivementIconEnd, ScoreAchivementGaugeEnd and GetExpEnd are resting states that
    /// wait for OnButton; the Window states wait on popup callbacks.
    /// </summary>
    private enum State
	{
		Init,
		Setup,
		ABDownLoad,
		SetupInstantiate,
		GoldEnemy,
		UnitedFrontPtsRank,
		MissionClear,
		ScoreList,
		ScoreListScaleAnim,
		ScoreAchivementIcon,
		ScoreAchivementIconEnd,
		ScrollAnimation,
		Reward,
		ScoreAchivementGauge,
		ScoreAchivementGaugeEnd,
		RewardRanking,
		Idle,
		MoveScene,
		NetworkFriend,
		NetworkCharacterSelect,
		WindowFriendAgree,
		WindowLoadoutSell,
		WindowLoadoutAdd,
		WindowEventPointGet,
		WindowResultRank,
		WindowGachaResultInit,
		WindowGachaResult,
		WindowArmourLimit,
		WindowBattleRelease,
		WindowCharaAdd,
		WindowFullTicket,
		Tutorial,
        BattleRelease,
		WindowBlueprintComp,
		GetExp,
		GetExpEnd,
	}
    /// <summary>
    /// Set only in InitializeSB and InitializeMB. A multiplayer result that is neither Win nor Lose
    /// leaves the initial Single value in place.
    /// </summary>
    private ResultType m_resultType = ResultType.Single;
	/// <summary>
	/// True when the multi param's odd_flag is 1. It chooses the ranked character staging, the
	/// result-rank window, and the ranking-reward phase.
	/// </summary>
	private bool m_isRanking = false;

	private enum ResultType
	{
		Single,
		MultiWin,
		MultiLose,
	}

	/// <summary>
	/// Returned by IsInitialized; becomes true only in EndSetupInstantiate, after every queued
	/// atlas load has called back.
	/// </summary>
	private bool m_sceneInitialized = false;
	
	/// <summary>
	/// Skip flags are set by OnButton through Skip() and never cleared, so once a phase is skipped,
	/// later Begin and Update methods of that phase also see it as skipped.
	/// </summary>
	private bool m_skipScoreList = false;
	private bool m_skipReward = false;
	private bool m_skipRewardRanking = false;
	private bool m_skipExpGet = false;

	/// <summary>
	/// Ensures the count-stop sound plays once, whether the score tween finishes on its own or the
	/// list is skipped.
	/// </summary>
	private bool m_isPlayTweenScoreSE = false;

	private bool IsIdle() { return m_state == State.Idle; }
	private bool IsTutorial(){ return m_state == State.Tutorial; }
	private bool IsWindowFriendAgree(){ return m_state == State.WindowFriendAgree; }
	private bool IsNetworkFriend(){ return m_state == State.NetworkFriend; }
	
	private bool IsSkipScoreList(){ return m_skipScoreList; }
	private bool IsSkipReward(){ return m_skipReward; }
	private bool IsSkipRewardRanking(){ return m_skipRewardRanking; }
	private bool IsSkipExpGet(){ return m_skipExpGet; }

	/// <summary>
	/// Returns false once the flag is set, so a second press during the same phase falls through to
	/// the next skip check or the state handling in OnButton.
	/// </summary>
	private bool CanSkipScoreList()
	{
		if ( IsSkipScoreList() ) { return false; }

		return
			m_state == State.ScoreList ||
			m_state == State.ScoreListScaleAnim ||
			m_state == State.ScoreAchivementIcon;
	}
	private bool CanSkipReward()
	{
		if ( IsSkipReward() ) { return false; }

		return
			m_state == State.ScrollAnimation ||
			m_state == State.ScoreAchivementGauge ||
			m_state == State.Reward;
	}
	private bool CanSkipRewardRanking()
	{
		if ( IsSkipRewardRanking() ){ return false; }

		return m_state == State.RewardRanking;
	}
	private bool CanSkipExpGet()
	{
		if ( IsSkipExpGet() ) { return false; }

		return
			m_state == State.GetExp;
	}

	/// <summary>
	/// Rebuilt by BeginScoreList; UpdateScoreList reads it to skip every row and to test that all
	/// rows are complete.
	/// </summary>
	Dictionary<BCR_UIScore.Type, BCR_UIScore.Data> m_scoreDict = new Dictionary<BCR_UIScore.Type, BCR_UIScore.Data>();
	/// <summary>
	/// Filled and fully drained inside BeginScoreList, so it is empty between calls.
	/// </summary>
	Queue<BCR_UIScore.Data> m_scoreTweenQue = new Queue<global::BCR_UIScore.Data>();

	/// <summary>
	/// Ordered list of rewards shown by m_reward. It also drives the atlas download queue and is
	/// passed to the gacha-result and blueprint windows. Only entries accepted by AddReward reach
	/// it.
	/// </summary>
	private List<BCR_UIResultReward.Data> m_rewards = new List<BCR_UIResultReward.Data>();

	//編成売却
	private List<BCR.Network.Task.LoadoutSell> m_loadoutsells = null;

	private BCR_UIWindowGachaResult m_windowGachaResult = null;

	/// <summary>
	/// Holds the side of the last balloon. Each new balloon takes the other side, so with the
	/// initial Left the first balloon appears on the Right.
	/// </summary>
	private BCR_UIBalloonGood.Location m_lastGoodLocation = BCR_UIBalloonGood.Location.Left;

	/// <summary>
	/// Built in InitializeMB from the websocket result users. It is sorted by rank when ranking is
	/// on, and each entry shares its index with m_characterDataList.
	/// </summary>
	private List<BCR_UIResultRank.Data> m_resultRankList = null;

	//AB
	private Queue<string> m_abDownLoadQueue = new Queue<string>();
	/// <summary>
	/// Asset currently loading; StartABDownLoad requests only one at a time.
	/// </summary>
	private string m_abDownLoadAssetId = string.Empty;

	private BCR_Character_Custom m_player = null;
	private BCR_OutGame_CharacterController m_characterController = null;
	
	/// <summary>
	/// When several characters unlock, this keeps the last one found in BeginWindowCharaAdd, and
	/// that id is sent in RequestCharaSelect.
	/// </summary>
	private int m_selectCharacterId = -1;

	/// <summary>
	/// Characters that were locked before the battle and are now unlocked. OpenWindowCharaAdd
	/// removes one per popup.
	/// </summary>
	private List<int> m_unlockCharacterList = null;

	/// <summary>
	/// Set when any character unlocks. It routes the armour-limit exits through a character-select
	/// request and makes BeginMoveScene load TOP2 instead of BATTLE.
	/// </summary>
	private bool m_tutorialCharadterGreeting = false;

	/// <summary>
	/// Users already given a balloon, matched by uid, so each good from the polled websocket data
	/// shows only once.
	/// </summary>
	private List<BCR.Network.WsTask.WsMbResultUser> m_goodUsers = new List<global::BCR.Network.WsTask.WsMbResultUser>();
	
	/// <summary>
	/// Continuation run after the character-select request finishes, whether it succeeds or fails.
	/// A later call to BeginNetworkCharacterSelect overwrites it before the in-flight check, so the
	/// newest action is the one invoked.
	/// </summary>
	private System.Action m_onEndCharacterSelect = null;

	//=================================================================
	// BCF_OutGame_Result2 公開メンバ.

	protected override void _DebugOnBoot()
	{
	}

	/// <summary>
	/// The score table is turned off until BeginScoreList repositions it explicitly.
	/// </summary>
	protected override void Awake()
	{
		m_state = State.Init;

		m_scoreTable.enabled = false;

		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Only the states listed here need per-frame work; window and network states advance through
	/// callbacks and coroutines instead.
	/// </summary>
	protected override void OnUpdate()
	{
		float deltaTime = Time.deltaTime;
		switch ( m_state )
		{
		case State.Idle:
			break;
		case State.ScoreList:
			UpdateScoreList(deltaTime);
			break;
		case State.ScoreListScaleAnim:
			UpdateScoreScaleAnim();
			break;
		case State.ScoreAchivementIcon:
			UpdateScoreAchivementIcon();
			break;
		case State.ScoreAchivementGauge:
			UpdateScoreAchivementGauge();
			break;
		case State.ScrollAnimation:
			UpdateScrollAnimation();
			break;
		case State.Reward:
			UpdateReward();
			break;
		case State.RewardRanking:
			UpdateRewardRanking();
			break;
		case State.WindowResultRank:
			UpdateWindowResultRank();
			break;
		case State.WindowGachaResult:
			UpdateWindowGachaResult();
			break;
		case State.UnitedFrontPtsRank:
			UpdateUnitedFrontPtsRank();
			break;
		case State.MissionClear:
			UpdateMissionClear();
			break;
		case State.BattleRelease:
			UpdateBattleRelease();
			break;
		case State.GetExp:
			UpdateGetExp();
			break;
		}
		
		// Mirrors the tweened total into the effect label every frame while the label is active,
		// including while the reward phase plays the tween in reverse.
		if ( m_scoreEffectLabel.gameObject.activeSelf )
		{
			m_scoreEffectLabel.text = m_tweenScore.value.ToString();
		}
	}

	/// <summary>
	/// Cleanup runs here as well as in End, so leaving the scene by any route still closes the
	/// socket, removes the result characters and lifts the audio ducking.
	/// </summary>
	protected override void OnDestroy()
	{
		DisconnecWebtSocket();
		
		EndResultCharacter();
		// 結果音楽終了
		EndAudio();

		base.OnDestroy();
	}

	//=================================================================
	// ステータスバー

	private void DrawStatusBar()
	{
		// Used when a full-screen result window opens: it shows the status bar with the result
		// mode title and hides the score background and the main button until HideStatusBar
		// restores them.
		BCF_OutGame_StatusBar.Enable();
		BCF_OutGame_StatusBar.InputDisable();

		m_scoreBGWidget.alpha = 0.0f;
		m_button.SetActive(false);

		string title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Result" );
		BCF_OutGame_StatusBar.Instance.SetModeTitle(title);
	}

	/// <summary>
	/// Reverses DrawStatusBar for the ranking-reward phase. Input on the status bar stays disabled
	/// in both states.
	/// </summary>
	private void HideStatusBar()
	{
		BCF_OutGame_StatusBar.Disable();
		BCF_OutGame_StatusBar.InputDisable();

		m_scoreBGWidget.alpha = 1.0f;
		m_button.SetActive(true);
	}

	//=================================================================
	// サウンド.

	void InitializeAudio()
	{
		// Ducks every audio category except the two result and menu music categories, which keep
		// playing. The common sound-effect category is instead marked independent of ducking, so
		// result sounds stay at full level.
		List<OBMEREX_AudioCategory> category = OBMEREX.Audio.OBMEREX_AudioManager.GetCategoryList();

		for ( int i = 0; i < category.Count; ++i )
		{
			string name = category[i].GetName();
			if ( name == "jg_og_result" || name == "jg_or_menu" )
			{
				// 滑り込んできた曲を流す場合は除外
			}
			else if ( name == "se_common" )
			{
				category[i].SetDuckingIndependency(true);
			}
			else
			{
				OBMEREX.Audio.OBMEREX_AudioManager.Ducking(name, 2, false);
			}
		}		
	}

	/// <summary>
	/// Ends all ducking and clears the independence flag on the common sound-effect categories set
	/// in InitializeAudio.
	/// </summary>
	void EndAudio()
	{
		OBMEREX.Audio.OBMEREX_AudioManager.DuckingEnd();

		List<OBMEREX_AudioCategory> category = OBMEREX.Audio.OBMEREX_AudioManager.GetCategory("se_common", false);
		if ( !category.IsNullOrEmpty() )
		{
			for ( int i = 0; i < category.Count; ++i )
			{
				category[i].SetDuckingIndependency(false);
			}
		}
	}

	//=================================================================
	// セットアップ.
	
	public override bool IsInitialized()
	{
		// The first poll does all setup in one frame and moves straight to ABDownLoad through
		// BeginABDownLoad. Later polls only forward per-state work until m_sceneInitialized turns
		// true.
		if ( m_state == State.Init )
		{
			m_state = State.Setup;
			
			// m_result is null when no single-battle result exists, and that case is set up as a
			// multiplayer result.
			m_result = BCR_TPS_Main.GetResult();
			m_tweenScore.value = 0;

			InitializeAudio();

			SetButtonText("UI_Common_Next");

			GameObject character = BCR_TPS_Main.GetResultCharacter(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId());
			if ( character != null )
			{
				m_player = character.GetComponent<BCR_Character_Custom>();
				m_player.SetBodyDynamicBoneEnable(false);
            }
            else
            {
                Debug.LogWarning("Player is not found.");
            }
			
			// Reward assembly must finish before BeginABDownLoad, because the download queue is
			// built from m_rewards.
			if ( m_result != null )
			{
				m_battle = BCF_OutGame_Database.Instance.GetBattle().GetBattle();
				bool isMulti = BCF_OutGame_Database.Instance.GetBattle().IsMulti();
				if ( !isMulti )
				{
					InitializeSB();	
				}
				else
				{
					InitializeMB();
				}
			}
			else
			{
				InitializeMB();	
			}
			
			BeginABDownLoad();
		}
		else if ( m_state == State.ABDownLoad )
		{
			UpdateABDownLoad();
		}
		else if ( m_state == State.SetupInstantiate )
		{
		}

		else if ( m_state == State.UnitedFrontPtsRank )
		{
			UpdateUnitedFrontPtsRank();
		}

		// SetupInstantiate has no per-frame work: the single path ends at once, and the multi path
		// ends from its coroutine.
		return m_sceneInitialized;
	}

	/// <summary>
	/// Builds the single-battle title, gauge and player, and then the reward list. The rewards come
	/// in this order: base cash, lottery rewards, star time rewards for the reached tier and every
	/// lower tier not yet earned before this battle, and event points when more than zero.
	/// </summary>
	void InitializeSB()
	{
		m_resultType = ResultType.Single;

		m_sbParam = BCF_OutGame_Database.Instance.GetBattle().GetSingleParam();
		if ( m_sbParam != null )
		{
			BCR_List_BattleStage stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(m_sbParam.stage_id);
			if ( stage != null )
			{
				InitializeStage(stage,m_sbParam.name_key);
				m_achivementGauge.Setup(m_sbParam, m_battle.star);
			}
		}

		m_button.GetButton().Disable();

		m_missionAlpha.alpha = 1.0f;

		m_titleIcon.spriteName = "UIIcon_Score";

		InitializePlayer();

		// Saved for BeginWindowLoadoutSell, which opens its window only when this list has
		// entries.
		m_loadoutsells = m_result.response.reward_result.loadout_sell;

		{
			int penalty = 0;
			ClearReward(m_result.response.cash_base, m_result.achievementRate, penalty);

			if ( m_result.response.lottery_result != null )
			{
				foreach ( BCR.Network.Task.Reward reward in m_result.response.lottery_result.rewards )
				{
					BCR_UIResultReward.Data data = BCR_UIResultReward.CreateData(
						reward,
						BCR_UIResultReward.Division.SelectClear,
						OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward1" ));

					AddReward(data);
				}
			}

			if ( m_result.response.reward_star != null )
			{
				int rewardIndex = 0;
				int achivedIndex = 0;
				// The index comes from the star total after this battle and is clamped into
				// reward_time, so an out-of-range index from the gauge still selects a valid tier.
				int arrayIndex = m_achivementGauge.GetIndex( m_battle.star + m_result.star,out rewardIndex,out achivedIndex);
				arrayIndex = Mathf.Clamp( arrayIndex, 0, m_sbParam.reward_time.Length - 1 );

				string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward3" );
				int sec = m_sbParam.reward_time[arrayIndex];

				BCR_UIResultReward.Data data1 = new BCR_UIResultReward.Data();
				{
					BCR_UIResultReward.Data o = data1;
					
					o.reward = m_result.response.reward_star;
					o.rewardDivision = BCR_UIResultReward.Division.Star;
					o.bottomValue = arrayIndex;
					o.rewardComment = message.Replace("[VALUE]",sec.ToString());
					
					data1 = o;
				}

				AddReward(data1);
				
				// Walks down from the tier below the reached one and adds each tier whose time is
				// above the star value held before the battle. For example, with reward_time
				// {10,20,30}, a pre-battle star of 15 and index 2, it adds index 1 (20 > 15) and
				// skips index 0.
				for ( int j = (arrayIndex-1); j >= 0; --j )
				{
					if ( m_sbParam.reward_time[j] > m_battle.star )
					{
						string message2 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward3" );
						int sec2 = m_sbParam.reward_time[j];

						BCR_UIResultReward.Data data2 = new BCR_UIResultReward.Data();
						{
							BCR_UIResultReward.Data o = data2;
		
							o.reward = m_result.response.reward_star;
							o.rewardDivision = BCR_UIResultReward.Division.Star;
							o.bottomValue = j;
							o.rewardComment = message2.Replace("[VALUE]",sec2.ToString());
							
							data2 = o;
						}

						AddReward(data2);
					}
				}
			}

			// Event points become a reward only when the point value is positive;
			// BeginWindowEventPoint shows the window whenever ep_result exists.
			if ( m_result.response.ep_result != null )
			{
				if ( m_result.response.ep_result.point > 0 )
				{
					BCR.Network.Task.Reward reward = new BCR.Network.Task.Reward();
					reward.type = (int)BCR_RewardType.EP;
					reward.value = m_result.response.ep_result.point;
					
					string eventPtsName = BCF_OutGame_Database.Instance.GetBattle().GetEventPtsName();
					BCR_UIResultReward.Data data = BCR_UIResultReward.CreateData(
						reward,
						BCR_UIResultReward.Division.MBPoint,
						eventPtsName);
					
					AddReward(data);
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the multiplayer result from the websocket database. It sets the result type, the rank
	/// list joined to the matching users by uid, the rank icon and the character staging. Only on a
	/// win does it also build rewards, in this order: base cash, clear rewards, first rewards
	/// naming the friend, ranking lottery rewards, ability cash, first-clear cash and event points.
	/// </summary>
	void InitializeMB()
	{
		m_mbParam = BCF_OutGame_Database.Instance.GetBattle().GetMultiParam();
		if ( m_mbParam != null )
		{
			BCR_List_BattleStage stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(m_mbParam.stage_id);
			if ( stage != null )
			{
				InitializeStage(stage, m_mbParam.title_key);
			}
			else
			{
				Debug.Log( "not found stage_parameter. stageId=" + m_mbParam.stage_id );
			}
		}
		else
		{
			Debug.LogError( "not found multi_battle_parameter" );
		}
		
		// Multiplayer results have no star gauge or achievement icon animation, so both are hidden
		// here.
		m_achivementGauge.gameObject.SetActive(false);
		m_scoreAchiveAnim.gameObject.SetActive(false);

		var websocket = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase();
		if ( websocket.GetMbResult() == BCR_MB_DEFINE.RESULT.Win )
		{
			m_button.GetButton().Disable();
			m_missionAlpha.alpha = 1.0f;

			m_resultType = ResultType.MultiWin;
		}
		else if ( websocket.GetMbResult() == BCR_MB_DEFINE.RESULT.Lose )
		{
			m_button.GetButton().Disable();
			m_missionAlpha.alpha = 0.0f;

			m_scoreObj.SetActive(false);

			m_resultType = ResultType.MultiLose;
		}

		// Each user in the result is paired with its matching-user entry by uid; the pair is null
		// where no matching user exists.
		m_resultRankList = new List<BCR_UIResultRank.Data>();
		foreach ( var resultUser in websocket.m_result_users )
		{
			BCR_UIResultRank.Data data = new BCR_UIResultRank.Data();
			{
				data.mbResultUser = resultUser;
				// Callers must treat mbMatchingUser as possibly null. The rank window and the
				// first-reward name lookup filter on it.
				data.mbMatchingUser = websocket.m_matching_users.FirstOrDefault(c=>c.uid==data.mbResultUser.uid);
			}
			m_resultRankList.Add(data);
		}
		
		var result = websocket.m_result;
		var users = websocket.m_result_users;
		// The local player must be among the result users, because m_mbResultUser.rank is read
		// without a null check below and in InitializeMBCharacter.
		m_mbResultUser = users.Find(c=>c.uid==OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId());
		m_titleIcon.spriteName = "UIIcon_Pts";
		m_scoreRankIcon.gameObject.SetActive(true);

		m_isRanking = ( BCF_OutGame_Database.Instance.GetBattle().GetMultiParam().odd_flag == 1 );
		if ( m_isRanking )
		{
			// ランキング報酬用のキャラ設定.
			InitializeMBCharacter(users);
		}
		else
		{
		    // The sprite name is built from the player's rank, so a rank of 2 selects
		    // "UIEffect_Player2".
		    m_scoreRankIcon.spriteName = "UIEffect_Player"+m_mbResultUser.rank.ToString();
		    m_scoreCrownIcon.gameObject.SetActive(false);

			for ( int i = 0; i < m_resultRankList.Count; i++ )
			{
				var data = m_resultRankList[i];
				// Characters are fetched and hidden without being placed on a locator, because
				// this mode does not stage them.
				var result_character = m_characterDataList[i];

				// ENEMY でもプレイヤーでもある場合のみ生成する想定です
				if ( data.mbMatchingUser != null )
				{
					// 友人に成り済ました自分はここで生成します
					result_character.character = BCR_TPS_Main.GetResultCharacter(data.mbMatchingUser.uid);
					if ( result_character.character != null )
					{
						// 勝利モーションでは生成する必要がないので OFF
						result_character.character.SetActive(false);
					}
				}
			}
		}

		if ( websocket.GetMbResult() == BCR_MB_DEFINE.RESULT.Win )
		{
			if ( websocket.m_result_res.reward_result != null )
			{
				m_loadoutsells = websocket.m_result_res.reward_result.loadout_sell;
			}

			//	クリア報酬 = 賞金(胴元引き)
			{
				// Both multiplayer and single calls pass a penalty of 0, so ClearReward leaves the
				// penalty comment empty.
				var cash = result.cash_base;
				int penalty = 0;
				ClearReward(cash,0,penalty);
			}

			//	選択報酬(クリア報酬).
			if ( result.clear_rewards != null )
			{
				string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward1" );
				foreach( var reward in result.clear_rewards )
				{
					BCR_UIResultReward.Data data = BCR_UIResultReward.CreateData(
						reward,
						BCR_UIResultReward.Division.SelectClear,
						message);

						AddReward(data);
				}
			}

			//	初回報酬.
			if ( !result.first_rewards.IsNullOrEmpty() )
			{
				string messageTemplate = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward2" );
				foreach( var MbFirstReward in result.first_rewards )
				{
					// Rank entries without a matching user are passed over by the lookup.
					var find = m_resultRankList.Find( c => c.mbMatchingUser != null && c.mbMatchingUser.uid == MbFirstReward.uid );
					var name = (find != null) ? find.mbMatchingUser.name : string.Empty;

					BCR_UIResultReward.Data data = BCR_UIResultReward.CreateData(
						MbFirstReward.reward,
						BCR_UIResultReward.Division.MBFirstReward,
						messageTemplate,
						0,
						OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Result_Friend" ).Replace("[VALUE]",name));

					AddReward(data);
				}
			}

			//	ランキング報酬.
			if ( result.lottery_result != null && !result.lottery_result.rewards.IsNullOrEmpty() )
			{
				string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward7" );
				foreach( var reward in result.lottery_result.rewards )
				{
					BCR_UIResultReward.Data data = BCR_UIResultReward.CreateData(
						reward,
						BCR_UIResultReward.Division.MBRanking,
						message.Replace("[VALUE]",m_mbResultUser.rank.ToString()));

						AddReward(data);
				}
			}

			//	アビリティ.
			if ( result.cash_ability > 0 )
			{
				BCR.Network.Task.Reward reward = new BCR.Network.Task.Reward();
				{
					reward.type = (int)BCR_RewardType.Gold;
					reward.value = result.cash_ability;
				}

				string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward14" );
				BCR_UIResultReward.Data data = BCR_UIResultReward.CreateData(
					reward,
					BCR_UIResultReward.Division.Ability,
					message);

				AddReward(data);
			}

			//	初回クリア.
			if ( result.cash_first > 0 )
			{
				BCR.Network.Task.Reward reward = new BCR.Network.Task.Reward();
				{
					reward.type = (int)BCR_RewardType.Gold;
					reward.value = result.cash_first;
				}

				string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward13" );
				BCR_UIResultReward.Data data = BCR_UIResultReward.CreateData(reward,
					BCR_UIResultReward.Division.MBFirstClear,
					message);

				AddReward(data);
			}

			// Only the first non-null result among ev0, ev1 and ev2 is used, and it is added only
			// when its point value is positive.
			BCR.Network.Task.Reward mbPointReward = null;
			m_evPtsName = BCF_OutGame_Database.Instance.GetBattle().GetEventPtsName();
			if ( websocket.m_result.ev0_result != null )
			{
				mbPointReward = new BCR.Network.Task.Reward();
				{
					mbPointReward.type = (int)BCR_RewardType.EP_MB_EV0;
					mbPointReward.value = websocket.m_result.ev0_result.point;
				}
			}
			else if ( websocket.m_result.ev1_result != null )
			{
				mbPointReward = new BCR.Network.Task.Reward();
				{
					mbPointReward.type = (int)BCR_RewardType.EP_MB_EV0;
					mbPointReward.value = websocket.m_result.ev1_result.point;
				}
			}
			else if ( websocket.m_result.ev2_result != null )
			{
				mbPointReward = new BCR.Network.Task.Reward();
				{
					mbPointReward.type = (int)BCR_RewardType.EP_MB_EV0;
					mbPointReward.value = websocket.m_result.ev2_result.point;
				}
			}
			if ( mbPointReward != null )
			{
				if ( mbPointReward.value > 0 )
				{
					BCR_UIResultReward.Data data = BCR_UIResultReward.CreateData(
						mbPointReward,
						BCR_UIResultReward.Division.MBPoint,
						m_evPtsName);
					
					AddReward(data);
				}
			}
		}
	}

	/// <summary>
	/// Sorts the rank list by ascending rank, so slot i in m_characterDataList holds the i-th best
	/// player. It then parents each available character to its slot locator and poses it by rank. A
	/// tie across all players poses everyone with hands on hips; otherwise the best rank shows joy,
	/// the worst shows sadness, and the others stand neutral.
	/// </summary>
	void InitializeMBCharacter(List<global::BCR.Network.WsTask.WsMbResultUser> _resultUsers)
	{
		m_resultRankList.Sort((x, y) => x.mbResultUser.rank - y.mbResultUser.rank);

		m_scoreRankIcon.spriteName = "UIEffect_Rank"+m_mbResultUser.rank.ToString();
	    
	    if ( m_mbResultUser.rank == 1 )
	    {
	        m_scoreCrownIcon.gameObject.SetActive(true);
	    }

		// Ranks are compared with these extremes: with ranks {1,2,3}, rank 1 gets Joy, rank 3 gets
		// Sad and rank 2 gets HandHips, while ranks {1,1} count as a draw.
		int maxRank = _resultUsers.Select(c=>c.rank).Max();
		int minRank = _resultUsers.Select(c=>c.rank).Min();

		for ( int i = 0; i < m_resultRankList.Count; i++ )
		{
			// キャラ設定

			BCR_UIResultRank.Data data = m_resultRankList[i];
			ResultCharacter characterData = m_characterDataList[i];
			
			// ENEMY でもプレイヤーでもある場合のみ生成する想定です
			if ( data.mbMatchingUser != null )
			{
				// 友人に成り済ました自分はここで生成します
				characterData.character = BCR_TPS_Main.GetResultCharacter(data.mbMatchingUser.uid);
				// The slot camera's render texture is handed to the rank UI data.
				// ReleaseResultCharacter clears it again so the UI stops showing that image.
				data.mTexture = characterData.camera.targetTexture;
				if ( characterData.character != null )
				{
					characterData.character.transform.parent = characterData.locator;
					characterData.character.transform.localPosition = Vector3.zero;
					characterData.character.transform.localRotation = Quaternion.identity;

					// 結果画面上でのモーション、表情設定
					BCR_Character_Custom character = characterData.character.GetComponentInChildren<BCR_Character_Custom>();
					// 引き分け
					if( minRank == maxRank )
					{
						character.PlayAnimation(BCR_Character_AnimationId.HandHips);
					}
					// 勝利
					else if( minRank == data.mbResultUser.rank )
					{
						character.facialAnimation.SetExpression(BCR_Character_FacialAnimation.Expression.Joy);
						character.SetLipSync(true);
						character.SetLipSync(false);
						character.PlayAnimation(BCR_Character_AnimationId.Joy);
					}
					// 敗北
					else if( maxRank == data.mbResultUser.rank )
					{
						character.facialAnimation.SetExpression(BCR_Character_FacialAnimation.Expression.Sad);
						character.SetLipSync(true);
						character.SetLipSync(false);
						character.PlayAnimation(BCR_Character_AnimationId.Sad);
					}
					// それ以外
					else
					{
						character.PlayAnimation(BCR_Character_AnimationId.HandHips);
					}
				}
			}
		}
	}
	
	//=================================================================
	// Rewards.

	void AddReward(BCR_UIResultReward.Data _data)
	{
		// Gold rewards pass through unchanged; only titles and items are filtered.
		if ( _data.reward.type == (int)BCR_RewardType.Gold )
		{
			//	ゴールドは無視.
		}
		
		// A title is dropped when it is missing from the param table, is hidden, was owned before
		// the battle, or is already in m_rewards. This keeps a title earned twice in one result
		// from showing twice.
		if ( _data.reward.type == (int)BCR_RewardType.Title )
		{
			BCR_List_Title title = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle(_data.reward.value);

			//	タイトルがなければ無視.
			if ( title == null ) { return; }
			//	隠しタイトルなら無視
			if ( title.hidden == 1 ) { return; }
			//	既に持っているタイトルなら無視.
			if ( BCF_OutGame_Database.Instance.GetBattle().HasBeforeTitle(_data.reward.value) ) { return; }
			//	コレクション内に既にあったら無視.
			if ( m_rewards.Any( c => c.reward.type == _data.reward.type && c.reward.value == _data.reward.value) ) { return; }
		}
		
		// An item is dropped when it is missing from the param table or is a blueprint rejected by
		// IsAddRewardLoadoutBlueprint; all other items are kept.
		if ( _data.reward.type == (int)BCR_RewardType.Item )
		{
			BCR_List_Item item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(_data.reward.value);

			//	それがなければ無視.
			if ( item == null ) { return; }

			//	編成設計図なら特別処理.
			if ( !IsAddRewardLoadoutBlueprint(item) ) { return; }
		}

		m_rewards.Add(_data);
	}

	/// <summary>
	/// Returns false only for a blueprint whose loadout rank the user already owns or whose
	/// blueprint was already completed. Every non-blueprint item returns true, so the same rule
	/// also filters the gold-enemy lottery.
	/// </summary>
	private bool IsAddRewardLoadoutBlueprint( BCR_List_Item _item )
	{
		//	編成設計図.
		if ( _item.type == (int)BCR_List_Item.Type.Blueprint )
		{
			//	既にランクの編成を持っているなら表示しない.
			if ( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().HasLoadout(_item.rank) )
			{
				return false;
			}

			//	既に完成させた編成設計図は表示しない.
			if ( BCF_OutGame_Database.Instance.GetBattle().IsCompleteBlueprint(_item.id) )
			{
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Builds the base cash reward. A penalty comment is filled in only when _penalty is above 0,
	/// with [VALUE1] replaced by the achievement rate and [VALUE2] by the penalty.
	/// </summary>
	void ClearReward(int _cash,int _achievementRate,int _penalty)
	{
		BCR.Network.Task.Reward reward = new BCR.Network.Task.Reward();
		{
			reward.type = (int)BCR_RewardType.Gold;
			reward.value = _cash;
		}
		
		BCR_UIResultReward.Data data0 = new BCR_UIResultReward.Data();
		{
			BCR_UIResultReward.Data o = data0;

			o.reward = reward;
			o.rewardComment = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Reward1" );
			
			string comment = string.Empty;
			if( _penalty > 0 )
			{
				comment = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Result_Penalty1" );
				comment = comment.Replace("[VALUE1]",_achievementRate.ToString()).Replace( "[VALUE2]", _penalty.ToStringBCR() );
			}
			
			o.bottomComment = comment;
			
			// The working copy is written back so the fields hold whether Data is a class or a
			// struct.
			data0 = o;
		}
		
		AddReward(data0);
	}
	
	/// <summary>
	/// Adds a gold reward with the amount negated, so a cost of 300 shows as -300, in the
	/// cost-penalty division.
	/// </summary>
	void CostOverPenalty(int _cashSub)
	{
		BCR_UIResultReward.Data data = new BCR_UIResultReward.Data();
		{
			BCR_UIResultReward.Data o = data;

			o.reward = new BCR.Network.Task.Reward(){ type = (int)BCR_RewardType.Gold, value = -_cashSub };
			o.rewardDivision = BCR_UIResultReward.Division.CostPenalty;
			o.rewardComment = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Cost" );
			data = o;
		}
		
		AddReward(data);
	}

	//=================================================================
	 
	void InitializeStage(BCR_List_BattleStage _stage,string _battleNameKey)
	{
		// The title reads as stage name, partition text, then stage number; the subtitle is the
		// battle's own name.
		string stageName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, _stage.name_key );
		string stageNo	 = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, _stage.no_key );
		string battleName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, _battleNameKey );

		string cutLine = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_SBStageName_Partition" );
		
		m_titleLabel.text = stageName + cutLine + stageNo;
		m_subTitleLabel.text = battleName;
	}
	
	/// <summary>
	/// Only the button text changes; whether the button accepts input is controlled separately
	/// through SetEnableButtonCollider.
	/// </summary>
	void SetButtonText(string _key)
	{
		string text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, _key );
		m_button.SetupNormal(text);
	}
	
	//=================================================================

	void InitializePlayer()
	{
		// Moves the player onto the outgame character root with a zero local pose and centres it.
		// Without a controller the player is not moved and only its idle animation starts.
		if ( m_player != null )
		{
			m_characterController = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterController();
			if ( m_characterController != null )
			{
				Transform playerParent = m_characterController.GetCharacterTransformRoot();
				
				m_player.transform.SetParent(playerParent);
				m_player.transform.localPosition = Vector3.zero;
				m_player.transform.localRotation = Quaternion.identity;
				if ( !m_player.gameObject.activeSelf )
				{
					m_player.gameObject.SetActive(true);
				}
				
				m_characterController.SetTransform(BCR_OutGame_CharacterController.TransformType.Center, true);
				
			}
			m_player.PlayAnimation(BCR_Character_AnimationId.Usual);
		}
	}
	
	//=================================================================
	// ABDownLoad.

	void BeginABDownLoad()
	{
		// The reward popup's item is used as a helper to resolve each reward's atlas name. Every
		// reward queues one name, so repeated atlases are requested more than once.
		m_state = State.ABDownLoad;

		foreach ( BCR_UIResultReward.Data _data in m_rewards )
		{
			m_goldEnemyReward.Setup(_data.reward);
			
			string assetId = m_goldEnemyReward.GetAtlasName();
			
			m_abDownLoadQueue.Enqueue( assetId );
		}
		
		StartABDownLoad();
	}

	/// <summary>
	/// Loads run one at a time. Each completion callback starts the next load, and an empty queue
	/// (including no rewards at all) ends the phase immediately.
	/// </summary>
	void StartABDownLoad()
	{
		if ( m_abDownLoadQueue.IsNullOrEmpty() )
		{
			EndABDownLoad();
			return;
		}

		m_abDownLoadAssetId = m_abDownLoadQueue.Dequeue();
		OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.LoadAsset( m_abDownLoadAssetId ,typeof(UIAtlas),OnABDonwLoadEnd);
	}

	/// <summary>
	/// The error flag is ignored, so a failed load still advances the queue and initialization
	/// cannot stall on it.
	/// </summary>
	void OnABDonwLoadEnd( Object _asset ,bool _error)
	{
		StartABDownLoad();
	}

	void UpdateABDownLoad()
	{
	}

	void EndABDownLoad()
	{
		BeginSetupInstantiate();
	}

    //=================================================================

	void BeginSetupInstantiate()
	{
		// Single results finish at once. Multiplayer results prewarm the experience animations and
		// wait one frame before setup is reported complete.
		if ( m_state == State.SetupInstantiate ) { return; }
		m_state = State.SetupInstantiate;

		if ( m_resultType == ResultType.Single )
		{
			EndSetupInstantiate();
		}
		else
        {
            StartCoroutine(CoroutineSetupInstantiate());
        }
	}

    IEnumerator CoroutineSetupInstantiate()
    {
        m_resultExpGet.PrewarmAnimations();
		// Yielding one frame lets the prewarm run before the loading indicator is cleared.
		yield return null;

		EndSetupInstantiate();
    }
    
	/// <summary>
	/// Clearing the indicator and setting this flag is what lets IsInitialized report completion to
	/// the base class.
	/// </summary>
	void EndSetupInstantiate()
	{
	    OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);
	    
		m_sceneInitialized = true;
	}

	//=================================================================
	// シーン.

	protected override void EndSceneMoveIn()
	{
		// The entry phase depends on the result type. A single result with data and a multiplayer
		// win start with the mission-clear animation, a single result without data leaves at once,
		// and a loss goes straight to the points-rank window.
		base.EndSceneMoveIn();

		if ( m_resultType == ResultType.Single )
		{
			if ( m_result != null )
			{
				BeginMissionClear();
			}
			else
			{
				BeginMoveScene();
			}
		}
		else if ( m_resultType == ResultType.MultiWin )
		{
			BeginMissionClear();
		}
		else if ( m_resultType == ResultType.MultiLose )
		{
			BeginUnitedFrontPtsRank();
		}
	}

	protected override void EndSceneMoveOut()
	{
		base.EndSceneMoveOut();
	}
	
	//=================================================================
	// ウィンドウ.

	void BeginWindowResultRank()
	{
		// Shows the rank window with only the entries that have a matching user. Balloon updates
		// run while it is open, and closing it leads to the points-rank window.
		if ( m_state == State.WindowResultRank ) { return; }
		m_state = State.WindowResultRank;

		DrawStatusBar();
		
		// The close callback only closes the popup; UpdateWindowResultRank detects the closed
		// popup and moves on.
		BCR_PopupManager.Instance.OpenWindow3022(m_resultRankPrefab,m_resultRankList.FindAll(c => c.mbMatchingUser != null),()=>
		{
			BCR_PopupManager.Instance.Close();
		});

		InitializeBalloonGood();
	}

	void UpdateWindowResultRank()
	{
		UpdateBalloonGood();
		
		if( !BCR_PopupManager.Instance.IsOpen() )
		{
			EndWindowResultRank();	
		}
	}

	void EndWindowResultRank()
	{
		BeginUnitedFrontPtsRank();
	}

	void InitializeBalloonGood()
	{
		// Lifts the balloon panel above the popups open at this moment.
		m_balloonPanel.depth = UIPanel.nextUnusedDepth;
	}

	/// <summary>
	/// Polls the websocket result users each frame and creates a balloon for every user with a
	/// nonzero good who has not had one yet. Sides alternate, and the height is random in [-400,
	/// 360). A user with no matching entry gets an empty name.
	/// </summary>
	void UpdateBalloonGood()
	{
		BCR_WebSocketDatabase databse = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase();
		
		if ( databse != null )
		{
			List<global::BCR.Network.WsTask.WsMbResultUser> goodedUsers = databse.m_result_users.FindAll(c => c.good != 0);
			if ( !goodedUsers.IsNullOrEmpty() )
			{
				foreach ( var user in goodedUsers )
				{
					if ( !m_goodUsers.Any( c => c.uid == user.uid ) )
					{
						global::BCR.Network.WsTask.WsMbMatchingUser name = databse.m_matching_users.Find(c => c.uid == user.uid);

						if ( m_lastGoodLocation == BCR_UIBalloonGood.Location.Right )
						{
							m_lastGoodLocation = BCR_UIBalloonGood.Location.Left;
						}
						else
						{
							m_lastGoodLocation = BCR_UIBalloonGood.Location.Right;
						}

						float y = UnityEngine.Random.Range(-400.0f, 360.0f);
						CreateBalloonGood(m_lastGoodLocation, (name != null) ? name.name : string.Empty, y);
					
						m_goodUsers.Add(user);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Instantiates the left or right balloon prefab under the matching anchor, resets its local
	/// transform, and passes the name and height to the balloon.
	/// </summary>
	BCR_UIBalloonGood CreateBalloonGood( BCR_UIBalloonGood.Location _location, string _name,float _posY )
	{
	    GameObject go = null;

		if ( _location == BCR_UIBalloonGood.Location.Left )
		{
			go = GameObject.Instantiate(m_balloonLPrefab) as GameObject;
			go.transform.parent = m_balloonAnchorLeft.transform;
		}
		else if ( _location == BCR_UIBalloonGood.Location.Right )
		{
			go = GameObject.Instantiate(m_balloonRPrefab) as GameObject;
			go.transform.parent = m_balloonAnchorRight.transform;
		}

	  	go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		BCR_UIBalloonGood result = go.GetComponent<BCR_UIBalloonGood>();
		result.Setup(_name, _posY);
		return result;
	}
	
	/// <summary>
	/// Only single battles with a gold enemy record the kill count and open the gold-enemy window;
	/// every other case goes on to battle release.
	/// </summary>
	void BeginGoldEnemy()
	{
		if ( m_state == State.GoldEnemy ) { return; }
		m_state = State.GoldEnemy;

		if ( m_resultType == ResultType.Single )
		{
			if ( m_result.goldEnemyExists )
			{
			    BCF_OutGame_Database.BattleData battle = BCF_OutGame_Database.Instance.GetBattle();
				battle.AddGoldEnemyKillCount(m_result.goldEnemyKillCount);
			    
    			OpenGoldEnemy();
			}
			else
			{
				BeginBattleRelease();
			}
		}
		else
		{
		    // 協力戦 or 対戦.
			BeginBattleRelease();
		}
	}

	void OpenGoldEnemy()
	{
		BCF_OutGame_Database.BattleData battle = BCF_OutGame_Database.Instance.GetBattle();
		
		// Remaining chain battles are the configured maximum minus battles already played; with a
		// maximum of 5 and 2 played, the window receives 3.
		int battleRestCount = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.SINGLE_BATTLE_CHAIN_MAX) - battle.GetBattleCount();

		BCR_Popup_GoldEnemy window = BCR_PopupManager.Instance.OpenWindow3002(m_goldEnemyPrefab,
			m_result.goldEnemyGoal.ToArray(),
			battle.GetGoldEnemykillCount(),
			battleRestCount,
			battle.GetBattleID(),
			EndGoldEnemy,
			OnYesGoldEnemy);
		
		// The level chosen by the window is stored so the gold-enemy result window can show it
		// later.
		BCF_OutGame_Database.Instance.GetBattle().SetGoldEnemyLevel(window.GetLevel());
	}

	/// <summary>
	/// Retry path. The price of shop entry id 1 is compared with the player's gold, and only a
	/// player who can afford it starts another single battle.
	/// </summary>
	void OnYesGoldEnemy()
	{
	    BCR_PopupManager.Instance.Close();
	    
		int price = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetShop().Find(_c => _c.id == 1).gold;
		if ( price > OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold() )
		{
			// When gold is short, OK reopens the gold-enemy window and Cancel opens the gold shop,
			// whose close calls OnEndShop to check the price again.
			BCR_PopupManager.Instance.OpenWindow5101(()=>
			{
				// はい ( OK ) を押した場合.
                BCR_PopupManager.Instance.Close();
				OpenGoldEnemy();
			},()=>
			{
				//	いいえ ( Cancel ) を押した場合.
                BCR_PopupManager.Instance.Close();
                BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero,OnEndShop,BCR_Popup_Shop.ShopTab.Gold);
			},OBMEREX_PopupStack.Push);
		}
		else
		{
			BeginNetworkSBStart();
		}
	}

	void OnEndShop()
	{
		int price = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetShop().Find(_c => _c.id == 1).gold;
		if ( price > OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold() )
		{
			OpenGoldEnemy();
		}
		else
		{
			BeginNetworkSBStart();
		}
	}

	/// <summary>
	/// When the kills reach the first goal the battle is finished on the server and its lottery is
	/// shown; otherwise the flow goes on to battle release.
	/// </summary>
	void EndGoldEnemy()
	{
		BCR_PopupManager.Instance.Close();

		var battle = BCF_OutGame_Database.Instance.GetBattle();
		int kill = battle.GetGoldEnemykillCount();
		if ( kill >= m_result.goldEnemyGoal[0] )
		{
			BeginGoldEnemyResult();
		}
		else
		{
			BeginBattleRelease();
		}
	}

	void BeginGoldEnemyResult()
	{
		BCR_NetworkInterface.RequestSBFinish(m_battle.id, NetworkTopGetTutorialEnd, NetworkTopGetTutorialError);
	}

	/// <summary>
	/// Reads the finish response's lottery. It collects the text of each reward, skipping
	/// blueprints that IsAddRewardLoadoutBlueprint rejects, and opens the result window only if at
	/// least one remains. Every path ends in EndGoldEnemyResult.
	/// </summary>
	void NetworkTopGetTutorialEnd(OBMEREX.Network.HttpConnection.ResponseParamBase res)
	{
		BCR.Network.Task.TaskSingleBattleFinish.HttpResponseParam responseParam = (BCR.Network.Task.TaskSingleBattleFinish.HttpResponseParam)(object)res;
		if ( responseParam.lottery_result != null )
		{
			List<string> assetIds = new List<string>();

			if ( !responseParam.lottery_result.rewards.IsNullOrEmpty() )
			{
				foreach ( BCR.Network.Task.Reward reward in responseParam.lottery_result.rewards )
				{
					if ( reward.type == (int)BCR_RewardType.Item )
					{
						BCR_List_Item item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem(reward.value);
						if ( item != null )
						{
							if ( !IsAddRewardLoadoutBlueprint( item ) )
							{
								continue;
							}
						}
					}
					
					m_goldEnemyReward.Setup(reward);
					string text = m_goldEnemyReward.GetText();
					assetIds.Add( text );
				}
			}

			if ( !assetIds.IsNullOrEmpty() )
			{
				int level = BCF_OutGame_Database.Instance.GetBattle().GetGoldEnemyLevel();
				
				BCR_PopupManager.Instance.OpenWindow3003(m_goldEnemyResultPrefab,
					level,
					assetIds.ToArray(),OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character(),EndGoldEnemyResult);
			}
			else
			{
				EndGoldEnemyResult();
			}
		}
		else
		{
			EndGoldEnemyResult();
		}
	}

	/// <summary>
	/// A failed finish request is treated as an empty lottery, so the flow still reaches battle
	/// release.
	/// </summary>
	void NetworkTopGetTutorialError(int _error)
	{
		EndGoldEnemyResult();
	}

	/// <summary>
	/// Closes whatever popup is open before moving on, since this also runs as the result window's
	/// close callback.
	/// </summary>
	void EndGoldEnemyResult()
	{
		BCR_PopupManager.Instance.Close();
		
		BeginBattleRelease();
	}

	/// <summary>
	/// Starts the same battle again with the current character and support user for the gold-enemy
	/// retry.
	/// </summary>
	void BeginNetworkSBStart()
	{
		int characterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
		int supportId = BCF_OutGame_Database.Instance.GetBattle().GetSupportUser().uid;

		BCR_NetworkInterface.RequestSBStart( characterId, m_battle.id, supportId, 1 , NetworkSBStartComplete, NetworkSBStartError);
	}

	void NetworkSBStartComplete(OBMEREX.Network.HttpConnection.ResponseParamBase res)
	{
	    var httpResponse = (BCR.Network.Task.TaskSingleBattleStart.HttpResponseParam)res;
	    
	    EndNetworkSBStart(httpResponse);
	}

	void NetworkSBStartError(int _error)
	{
		// ゴールドエネミー追加でオープンウィンドウが変わったため、
		// ゴールドエネミー開くのここに変更
		EndGoldEnemy();
	}

	void UpdateNetworkSBStart()
	{
	}

	/// <summary>
	/// Marks the battle as started, hands the start response to the in-game system and loads the
	/// in-game scene, destroying the outgame cache.
	/// </summary>
	void EndNetworkSBStart( BCR.Network.Task.TaskSingleBattleStart.HttpResponseParam _response )
	{
		BCF_OutGame_Database.Instance.GetBattle().StartBattle();

		int id = m_battle.id;
		BCR.Network.Task.SupportUser support = BCF_OutGame_Database.Instance.GetBattle().GetSupportUser();
		BCR_TPS_Main.SetSingleBattleStartParameter(id,_response,support,true,m_battle.state);
		
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.StopSceneLoad();
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel( BCR_SceneManager.SCENE_ID.INGAME_TPS, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
	}
	
	//=================================================================
	// ランキング

	void BeginUnitedFrontPtsRank()
	{
		// Single results skip the window and continue straight to gold-enemy handling. Multiplayer
		// results draw the status bar, open the points-rank window and wait in UnitedFrontPtsRank.
		if ( m_resultType == ResultType.Single )
		{
			EndUnitedFrontPtsRank();
		}
		else
		{
			DrawStatusBar();
			BCR_PopupManager.Instance.OpenWindow3007(m_unitedFrontPtsRankPrefab,null);

			m_state = State.UnitedFrontPtsRank;
		}
		
		InitializeBalloonGood();
	}

	/// <summary>
	/// Also reached from IsInitialized. The system camera is re-enabled once the popup has finished
	/// opening, and the phase ends when the popup reports closed.
	/// </summary>
	void UpdateUnitedFrontPtsRank()
	{
		if ( !BCR_PopupManager.Instance.IsOpenAnimation() )
		{
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.SetActiveSystemCamera(true);
		}

		UpdateBalloonGood();
		
		if ( BCR_PopupManager.Instance.IsClose() )
		{
			EndUnitedFrontPtsRank();
		}
	}

	/// <summary>
	/// The socket is closed only after the multiplayer point windows end, since balloon goods are
	/// read from it until then. A win continues to ranking rewards or battle release, and a loss
	/// ends the scene.
	/// </summary>
	void EndUnitedFrontPtsRank()
	{
		if ( m_resultType == ResultType.Single )
		{
			BeginGoldEnemy();
		}
		else if ( m_resultType == ResultType.MultiWin )
		{
			if ( m_isRanking )
			{
				BeginRewardRanking();
			}
			else
			{
				BeginBattleRelease();
			}

			DisconnecWebtSocket();
		}
		else if ( m_resultType == ResultType.MultiLose )
		{
			End();

			DisconnecWebtSocket();
		}
	}
	
	//=================================================================
	// ミッションクリア.

	void BeginMissionClear()
	{
		// Polled by UpdateMissionClear until the animation stops, which then enables the button
		// and starts the score list.
		if ( m_state == State.MissionClear ) { return; }
		m_state = State.MissionClear;

		m_missionClearAnim.Play();
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_missionclear");
	}

	void UpdateMissionClear()
	{
		if ( !m_missionClearAnim.isPlaying )
		{
			EndMissionClear();
		}
	}

	void EndMissionClear()
	{
		m_button.GetButton().Enable();
		m_missionClearObj.SetActive(false);

		BeginScoreList();
	}
	
	//=================================================================
	// スコア.

	void BeginScoreList()
	{
		// When both the score list and the rewards are already skipped, the phase does not start
		// at all.
		if ( IsSkipScoreList() && IsSkipReward() )
		{
			return;
		}

		if ( m_state == State.ScoreList ) { return; }
		m_state = State.ScoreList;
		Debug.Log( Time.realtimeSinceStartup + " , ScoreList" );

		SetButtonText("UI_Common_Skip");
		
		// A new dictionary per call keeps rows from a previous run out of the completion checks.
		m_scoreDict = new Dictionary<BCR_UIScore.Type, BCR_UIScore.Data>();

		// Scoreを生成.
		int count = 0;
		bool isMulti = ( m_resultType == ResultType.Single ) ? false : true;
		var websocket = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase();
		var websocketResult = ( websocket != null ) ? websocket.m_result : null;
		foreach ( BCR_UIScore.Type type in m_scores )
		{
			BCR_UIScore.Data data = BCR_UIScore.CreateScoreData(type,m_result,isMulti,websocketResult);
			if ( data.score >= m_scoreMinimum )
			{
				BCR_UIScore ui = CreateScore(data);
				
				data.ui = ui;
				// Names are zero-padded so that the table's alphabetic sort keeps creation order,
				// for example "Score09" before "Score10". The order holds up to 100 rows.
				ui.SetObjectName("Score"+count.ToString("00"));

				if ( !isMulti )
				{
					ui.SetupResultSB(data.type, data.score, data.num);
				}
				else
				{
					// Multiplayer rows also receive the multi param's type.
					int arg = BCF_OutGame_Database.Instance.GetBattle().GetMultiParam().type;
					ui.SetupResultMB(data.type, data.score, data.num, arg);
				}

				m_scoreDict.Add(type,data);
				m_scoreTweenQue.Enqueue(data);
				
				++count;
			}
		}

		// 整列.
		m_scoreTable.sorting = UITable.Sorting.Alphabetic;
		// Repositioning after every row exists lays the list out in m_scores order before the row
		// animations start.
		m_scoreTable.Reposition();
		
		// Rows start 0.1 s apart, so the whole list finishes after the last row's start plus one
		// row fade. For example, 5 rows with a 0.3 s fade give 0.1 × 4 + 0.3 = 0.7 s, which
		// becomes the length of the total-score count and of the scale tween.
		float alignDelay = 0.1f;
		BCR_UIScore prefabUI = m_scoreTechPrefab.GetComponent<BCR_UIScore>();
		float lastFadeTime  = 0.0f;

		if (prefabUI != null)
		{
			lastFadeTime = prefabUI.GetTweenDuration();
		}
		
		float tweenDuration = alignDelay*(count-1) + lastFadeTime;
		for ( int i = 0; i < count; ++i )
		{
			float delay = (alignDelay*i);
			m_scoreTweenQue.Dequeue().ui.PlayAnimation(delay,false);
		}
		
		// ヘッダ部分
		int totalScore = 0;
		if ( !isMulti )
		{
			totalScore = m_result.score;
		}
		else
		{
			totalScore = websocket.m_result.point;
		}
		
		m_tweenScore.from = 0;
		m_tweenScore.to = totalScore;
		m_tweenScore.duration = tweenDuration;
		m_tweenScore.PlayForward();
		
		
		m_tweenScale.duration = tweenDuration;
		m_tweenScale.PlayForward();
		
		// The scroll bar animates only when there are more than NoAnimScoreCount rows. With 10
		// rows and a 0.3 s fade, the total is 1.2 s, the bar waits 0.4 s and runs for 0.8 s, so it
		// ends with the count.
		if ( count > NoAnimScoreCount )
		{
			m_tweenScrollBar.delay = alignDelay*m_tweenScrollBarDelayItemNum;
			m_tweenScrollBar.duration = tweenDuration-m_tweenScrollBar.delay;
			m_tweenScrollBar.PlayForward();
		}
		
		
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_count00");
	}

	/// <summary>
	/// On skip, every tween jumps to its end value and every row is finished at once. Otherwise the
	/// phase waits until all rows, the total count, the scroll bar, the scale tween and the effect
	/// animation are done. Either way it moves to the scale animation.
	/// </summary>
	void UpdateScoreList(float _deltaTime)
	{
		if ( IsSkipScoreList() )
		{
			m_tweenScore.enabled = false;
			m_tweenScore.value = m_tweenScore.to;
			
			m_tweenScrollBar.enabled = false;
			// The scroll bar is moved to its end only when the list is tall enough to scroll
			// vertically.
			if ( m_scoreScrollView.shouldMoveVertically )
			{
				m_tweenScrollBar.value = m_tweenScrollBar.to;
			}
			
			m_tweenScale.enabled = false;
			m_tweenScale.value = m_tweenScale.to;
			
			foreach ( KeyValuePair<BCR_UIScore.Type , BCR_UIScore.Data> data in m_scoreDict )
			{
				data.Value.ui.Skip();
			}

			if ( !m_isPlayTweenScoreSE )
			{
				OBMEREX.Audio.OBMEREX_AudioManager.Stop("sys_count00");
				OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_count00_stop");
				m_isPlayTweenScoreSE = true;
			}
			
			BeginScoreScaleAnim();
		}
		else
		{
			// A disabled score tween means the count has finished, so the looping count sound is
			// replaced by its stop sound once.
			if ( !m_tweenScore.enabled && !m_isPlayTweenScoreSE )
			{
				OBMEREX.Audio.OBMEREX_AudioManager.Stop("sys_count00");
				OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_count00_stop");
				m_isPlayTweenScoreSE = true;
			}
			
			bool isComplete = m_scoreDict.All(c=>c.Value.ui.IsComplete());
			if ( isComplete && !m_tweenScore.enabled && !m_tweenScrollBar.enabled && !m_scoreEffectAnim.isPlaying && !m_tweenScale.enabled )
			{
				BeginScoreScaleAnim();
			}
		}
	}

	void BeginScoreScaleAnim()
	{
		if ( m_state == State.ScoreListScaleAnim ) { return; }
		m_state = State.ScoreListScaleAnim;

		m_scoreEffectAnim.Play(m_scoreEffectAnimName);
	}

	/// <summary>
	/// On skip, setting the normalized time to 1 jumps the effect clip to its last frame before the
	/// list ends.
	/// </summary>
	void UpdateScoreScaleAnim()
	{
		if ( IsSkipScoreList() )
		{
			m_scoreEffectAnim[m_scoreEffectAnimName].normalizedTime = 1.0f;
			EndScoreList();
		}
		else if ( !m_scoreEffectAnim.isPlaying )
		{
			EndScoreList();
		}
	}

	void EndScoreList()
	{
		BeginScoreAchivementIcon();
	}

	/// <summary>
	/// Normal score types use the normal prefab and all others the tech prefab. Each row is placed
	/// under the table at zero local position with unit scale.
	/// </summary>
	BCR_UIScore CreateScore( BCR_UIScore.Data _scoreData )
	{
		GameObject go = null;
	    if ( _scoreData.IsNormal() )
	    {
	    	go = GameObject.Instantiate(m_scoreNormalPrefab) as GameObject;
	    }
	    else
	    {
	    	go = GameObject.Instantiate(m_scoreTechPrefab) as GameObject;
	    }

	    Transform transform = go.transform;
	    transform.parent = m_scoreTable.transform;
	    transform.localPosition = Vector3.zero;
	    transform.localScale = Vector3.one;

	    BCR_UIScore result = go.GetComponent<BCR_UIScore>();
	    
		return result;
	}
	
	void SetScoreCollider( bool _enabled )
	{
	    m_scoreCollider.enabled = _enabled;
	}

	//-------------------------------------------------------------
	// 実績達成アイコン.

	void BeginScoreAchivementIcon()
	{
		// Only single results play the star icon animation, and a skipped list finishes it at
		// once. Multiplayer results go straight to the resting state.
		if ( m_state == State.ScoreAchivementIcon ) { return; }
		m_state = State.ScoreAchivementIcon;
		Debug.Log( Time.realtimeSinceStartup + " , ScoreAchivementIcon" );

		if ( m_resultType == ResultType.Single )
		{
			if ( IsSkipScoreList() )
			{
				m_scoreAchiveAnim.Skip(m_result.star,false);
				EndScoreAchivmentIcon();
			}
			else
			{
				m_scoreAchiveAnim.Play( m_result.star, m_scoreAchiveDuration );
			}
		}
		else
		{
			EndScoreAchivmentIcon();
		}
	}

	void UpdateScoreAchivementIcon()
	{
		if ( IsSkipScoreList() )
		{
			m_scoreAchiveAnim.Skip(m_result.star,false);
			EndScoreAchivmentIcon();
		}
		else if ( m_scoreAchiveAnim.IsComplete() )
		{
			EndScoreAchivmentIcon();
		}
	}
	
	void EndScoreAchivmentIcon()
	{
		SetButtonText("UI_Common_Ok");
		SetScoreCollider(true);
		SetEnableButtonCollider(true);
		
		// Resting state: OnButton starts the scroll animation from here. The button collider and
		// score collider were enabled just before so it can be pressed.
		m_state = State.ScoreAchivementIconEnd;
		
		Debug.Log( Time.realtimeSinceStartup + " , ScoreAchivementIconEnd" );
	}

	//-------------------------------------------------------------

	void BeginScrollAnimation()
	{
		// The tween's finish callback calls EndScrollAnimation. On skip, UpdateScrollAnimation
		// calls it directly after snapping the tween to its end.
		if ( m_state == State.ScrollAnimation ) { return; }
		
		Debug.Log( Time.realtimeSinceStartup + " , ScrollAnimation" );

		m_state = State.ScrollAnimation;
		
		m_scrollAnim.SetOnFinished(new EventDelegate(EndScrollAnimation));
		m_scrollAnim.PlayForward();
		
		SetButtonText("UI_Common_Skip");
	}

	void UpdateScrollAnimation()
	{
		if ( IsSkipReward() )
		{
			m_scrollAnim.enabled = false;
			m_scrollAnim.value = m_scrollAnim.to;
			
			EndScrollAnimation();
		}
	}

	void EndScrollAnimation()
	{
		BeginReward();
	}
	
	//-------------------------------------------------------------

	void BeginReward()
	{
		// Without a reward view the phase is passed through. Otherwise the reward view plays
		// m_rewards and calls back when its score animation starts and ends.
		if ( m_reward != null )
		{
			m_state = State.Reward;

			bool isMulti = ( m_resultType == ResultType.Single ) ? false : true;
			m_reward.Setup( m_rewards, isMulti ,OnBeginResultRewardAnimScore,OnEndResultRewardAnimScore);
		}
		else
		{
			EndReward();
		}
	}
	
	/// <summary>
	/// While rewards animate, the total score counts back down over their duration and its label
	/// fades out.
	/// </summary>
	void OnBeginResultRewardAnimScore(float _duration)
	{
		Debug.Log(Time.realtimeSinceStartup + " , OnBeginResultRewardAnimScore");

		m_tweenScore.duration = _duration;
		
		m_tweenScore.PlayReverse();

		m_tweenScoreAlpha.from = 1.0f;
		m_tweenScoreAlpha.to	= 0.0f;
		m_tweenScoreAlpha.duration = _duration;
		m_tweenScoreAlpha.PlayForward();
	}

	/// <summary>
	/// Snaps the total to its end value and fades the label back in over 0.2 s by reversing the
	/// same alpha tween.
	/// </summary>
	void OnEndResultRewardAnimScore()
	{
		m_tweenScore.enabled = false;
		m_tweenScore.value = m_tweenScore.to;

		m_tweenScoreAlpha.duration = 0.2f;
		m_tweenScoreAlpha.PlayReverse();

		Debug.Log(Time.realtimeSinceStartup + " , OnEndResultRewardAnimScore");
	}

	/// <summary>
	/// Skipping snaps the total and its alpha to their final values before the reward view skips,
	/// so the header is fully visible afterwards.
	/// </summary>
	void UpdateReward()
	{
		if ( IsSkipReward() )
		{
			m_tweenScore.enabled = false;
			m_tweenScore.value = m_tweenScore.to;

			m_tweenScoreAlpha.enabled = false;
			m_tweenScoreAlpha.value = 1.0f;

			m_reward.Skip();

			EndReward();
		}
		else if ( m_reward.IsComplete() )
		{
			EndReward();
		}
	}

	void EndReward()
	{
		BeginScoreAchivementGauge();
	}
	
	//-------------------------------------------------------------
	// 達成ゲージ.

	void BeginScoreAchivementGauge()
	{
		// The gauge plays only for single results whose pre-battle star is below the last reward
		// time. With a last time of 30 and a star of 30 it is hidden. Multiplayer results always
		// skip it.
		if ( m_state == State.ScoreAchivementGauge ) { return; }
		m_state = State.ScoreAchivementGauge;

		bool isAchivementGaugeEnable = false;
		if ( m_resultType == ResultType.Single )
		{
		    BCR_List_BattleSingle param = BCF_OutGame_Database.Instance.GetBattle().GetSingleParam();
		    if ( m_battle.star < param.reward_time[param.reward_time.Length-1])
		    {
				isAchivementGaugeEnable = true;
		    }
		}
 		
 		if ( isAchivementGaugeEnable )
 		{
			m_resultAchivement.Play(IsSkipReward(),m_result.star);
 		}
 		else
 		{
			m_resultAchivement.End();
			EndScoreAchivmentGauge();
 		}
	}

	void UpdateScoreAchivementGauge()
	{
		if ( IsSkipReward() )
		{
			m_resultAchivement.Skip(m_result.star);
			
			EndScoreAchivmentGauge();
		}
		else if ( m_resultAchivement.IsComplete() )
		{
			EndScoreAchivmentGauge();
		}
	}
	
	/// <summary>
	/// Multiplayer wins rest in ScoreAchivementGaugeEnd and wait for the button to open the rank
	/// windows; single results move on to idle or the tutorial.
	/// </summary>
	void EndScoreAchivmentGauge()
	{
		SetButtonText("UI_Common_Ok");
		SetEnableButtonCollider(true);

		m_resultAchivement.SetCollider(true);

		if ( m_resultType == ResultType.MultiWin )
		{
			m_state = State.ScoreAchivementGaugeEnd;
		}
		else
		{
			BeginResultIdle();
		}
	}

	//=================================================================
	// ランキング報酬表示、演出.

	void BeginRewardRanking()
	{
		// The button is reset before either branch. When no ranking reward exists,
		// EndRewardRanking sets idle and battle release then starts at once.
		if ( m_state == State.RewardRanking ) { return; }
		m_state = State.RewardRanking;

        m_button.GetButton().ResetToBegginningImmidiate();
        
        if ( m_reward.CanRankingReward() )
        {
		    HideStatusBar();
			SetButtonText("UI_Common_Skip");
			
			m_reward.PlayRankingReward();
        }
        else
        {
            EndRewardRanking();
            BeginBattleRelease();
        }
	}

	/// <summary>
	/// Skip only tells the reward view to skip; the phase ends on the frame the view reports its
	/// ranking reward complete.
	/// </summary>
	void UpdateRewardRanking()
	{
	    if ( IsSkipRewardRanking() )
	    {
	        m_reward.SkipRankingReward();
	    }
	    
		if ( m_reward.IsCompleteRankingReward() )
		{
			EndRewardRanking();
		}
	}

	/// <summary>
	/// The ranking reward was the last use of the staged characters, so their cameras and textures
	/// are released here.
	/// </summary>
	void EndRewardRanking()
	{
		ReleaseResultCharacter();
	    
		SetButtonText("UI_Common_Ok");
		SetEnableButtonCollider(true);

		m_resultAchivement.SetCollider(true);

		BeginResultIdle();
	}

	//=================================================================
	
	void BeginResultIdle()
	{
		// The result tutorial runs if either that tutorial step is unfinished or the user has not
		// registered a name.
		if ( !OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.Battle00_Result) ||
			!OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsRegistName() )
		{
			BeginTutorial();
		}
		else
		{
	        m_state = State.Idle;
		}
	}

	//=================================================================
	// 編成売却.

	void BeginWindowLoadoutSell()
	{
		// Opens the loadout-sell window only when the result listed sold loadouts. Single results
		// then offer the friend request, and multiplayer results go straight to experience.
		if ( m_state == State.WindowLoadoutSell ) { return; }
		m_state = State.WindowLoadoutSell;

		DrawStatusBar();

		if ( !m_loadoutsells.IsNullOrEmpty() )
		{
			BCR_PopupManager.Instance.OpenWindow3020(m_loadoutSellPrefab,m_loadoutsells, ()=>
			{
				BCR_PopupManager.Instance.Close();
				EndWindowLoadoutSell();
			});
		}
		else
		{
			EndWindowLoadoutSell();
		}
	}

	void EndWindowLoadoutSell()
	{
		if ( m_resultType == ResultType.Single )
		{
			BCR.Network.Task.SupportUser support = BCF_OutGame_Database.Instance.GetBattle().GetSupportUser();
			BeginWindowFriendAgree(support);
		}
		else
		{
			BeginGetExp();
		}
	}
	
	//=================================================================
	// 経験値獲得.
	
	void BeginGetExp()
	{
		// Multiplayer results place the player here, because InitializePlayer ran only in single
		// setup. The result view compares the character saved before the battle with the current
		// one.
		if( m_state == State.GetExp ) { return; }
		m_state = State.GetExp;

		BCR_UserData_Character oldCharacter = BCF_OutGame_Database.Instance.GetBattle().GetCharacter();
		BCR_UserData_Character newCharacter = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
		bool isMulti = ( m_resultType == ResultType.Single ) ? false : true;

		if ( isMulti )
		{
			InitializePlayer();
		}

		m_scoreObj.SetActive(false);
		
		if( !m_button.gameObject.activeSelf )
		{
			m_button.SetActive(true);
		}

		SetButtonText("UI_Common_Skip");

		// UpdateGetExp polls this view until it reports the end, which makes GetExpEnd the resting
		// state for the next button press.
		m_resultExpGet.Setup( m_player,m_characterController, oldCharacter, newCharacter );
	}
	
	void UpdateGetExp()
	{
		if( m_resultExpGet.IsEnd() )
		{
			EndGetExp();
		}
	}
	
	void EndGetExp()
	{
		m_state = State.GetExpEnd;

		SetButtonText("UI_Common_Ok");
		SetEnableButtonCollider(true);
	}

	//=================================================================
	// フルチケット.

	void BeginWindowFullTicket()
	{
		// The full-ticket window opens only after a level-up; both of its callbacks end the phase
		// the same way.
		if ( m_state == State.WindowFullTicket ) { return; }
		m_state = State.WindowFullTicket;
			    
		if (m_resultExpGet.IsLevelUp())
		{
			BCR_PopupManager.Instance.OpenWindow3015(m_fullTicketPrefab,4,OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character(),EndWindowFullTicket, EndWindowFullTicket);
		}
		else
		{
			EndWindowFullTicket();
		}
	}

	void EndWindowFullTicket()
	{
		BCR_PopupManager.Instance.Close();

		BeginWindowCharaAdd();
	}

	//=================================================================
	// ブループリント合成.

	void BeginWindowBlueprintComp()
	{
		// Passes every reward in m_rewards to the blueprint window; its close leads to the
		// armour-limit check.
		if ( m_state == State.WindowBlueprintComp ) { return; }
		m_state = State.WindowBlueprintComp;

		BCR_UIWindowBlueprintComp window = new BCR_UIWindowBlueprintComp();
		window.Open( m_rewards.Select( c => c.reward).ToList(),m_blueprintCompPrefab,true,EndWindowBlueprintComp);
	}

	void EndWindowBlueprintComp()
	{
		BeginWindowArmourLimit();
	}
	
	//=================================================================
	// ガチャ結果.

	void BeginWindowGachaResult()
	{
		// Guards both the waiting and the open state, so a second call while the coroutine waits
		// does not start another one.
		if ( m_state == State.WindowGachaResultInit || m_state == State.WindowGachaResult ) { return; }
		m_state = State.WindowGachaResultInit;

	    StartCoroutine(CoroutineBeginWindowGachaResult());
	}

	/// <summary>
	/// Waits until no popup is open before showing the gacha result, so it does not stack on the
	/// event-point window. Its Update is forwarded from OnUpdate once open.
	/// </summary>
	IEnumerator CoroutineBeginWindowGachaResult()
    {
        while ( BCR_PopupManager.Instance.IsOpen() )
        {
			yield return null;
        }

		m_state = State.WindowGachaResult;
        
		m_windowGachaResult = new BCR_UIWindowGachaResult();
		m_windowGachaResult.Open( m_rewards.Select( c => c.reward).ToList(), m_gachaResultPrefab, EndWindowGachaResult );
	}
	
	void UpdateWindowGachaResult()
	{
		m_windowGachaResult.Update();
	}

	void EndWindowGachaResult()
	{
		BCR_PopupManager.Instance.Close();

		BeginWindowBlueprintComp();
	}
	
	//=================================================================
	// 装備制限.

	void BeginWindowArmourLimit()
	{
		// Opens the capacity window only while the armour count is over capacity. Extending
		// returns here to check again, and build or sell hand off to the popup manager's handlers.
		if ( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().IsCapacityOver() )
		{
			BCR_UserData_ArmourList armourList = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour();
			int own = armourList.GetArmours().Count;
			int max = armourList.GetCapacity();
			BCR_PopupManager.Instance.OpenWindow1019(own,max,OnArmourExtend,OnArmourCheckBuild,OnArmourCheckSell,false);
		}
		else
		{
			EndWindowArmourLimit();
		}
	}

	/// <summary>
	/// When a character unlocked, the selection is sent to the server before the build handler
	/// runs.
	/// </summary>
	void OnArmourCheckBuild()
	{
		BCR_PopupManager.Instance.Close();

		if ( !m_tutorialCharadterGreeting )
		{
			BCR_PopupManager.Instance._onWindow1019Buildup();
		}
		else
		{
			BeginNetworkCharacterSelect(BCR_PopupManager.Instance._onWindow1019Buildup);
		}
	}

	void OnArmourCheckSell()
	{
		BCR_PopupManager.Instance.Close();

		if ( !m_tutorialCharadterGreeting )
		{
			BCR_PopupManager.Instance._onWindow1019Sell();
		}
		else
		{
			BeginNetworkCharacterSelect(BCR_PopupManager.Instance._onWindow1019Sell);
		}
	}

	void OnArmourExtend()
	{
		BCR_PopupManager.Instance.Close();
		
		// After the item shop closes the capacity check runs again, so the window reappears until
		// the armour count fits.
		BCR_PopupManager.Instance.OpenWindow0002(Vector3.zero, ()=>
		{
	    	BCR_PopupManager.Instance.Close();
			BeginWindowArmourLimit();
		},BCR_Popup_Shop.ShopTab.Item);
	}

	void EndArmourCheck()
	{
		BCR_PopupManager.Instance.Close();

		EndWindowArmourLimit();
	}

	/// <summary>
	/// The last window in the chain: the scene ends directly, or after the character-select request
	/// when a character unlocked.
	/// </summary>
	void EndWindowArmourLimit()
	{
		if ( !m_tutorialCharadterGreeting )
		{
			End();
		}
		else
		{
			BeginNetworkCharacterSelect(End);
		}
	}

	//=================================================================
	// イベントポイント表示
	void BeginWindowEventPoint()
	{
		// The sentinel -1 means no event result. The window opens only when a result supplied a
		// point value of 0 or more.
		if ( m_state == State.WindowEventPointGet ) { return; }
		m_state = State.WindowEventPointGet;
		
		int point = -1;
		int special = -1;
		int total = -1;
		if ( m_resultType == ResultType.Single )
		{
			if ( m_result.response.ep_result != null )
			{
				point = m_result.response.ep_result.point;
				special = m_result.response.ep_result.special;
				total = m_result.response.ep_result.total;
			}
		}
		else
		{
			var websocket = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase();
			// Multiplayer uses the first non-null result among ev0, ev1 and ev2, and its final
			// field supplies the total.
			if ( websocket.m_result.ev0_result != null )
			{
				point = websocket.m_result.ev0_result.point;
				special = websocket.m_result.ev0_result.special;
				total = websocket.m_result.ev0_result.final;
			}
			else if ( websocket.m_result.ev1_result != null )
			{
				point = websocket.m_result.ev1_result.point;
				special = websocket.m_result.ev1_result.special;
				total = websocket.m_result.ev1_result.final;
			}
			else if ( websocket.m_result.ev2_result != null )
			{
				point = websocket.m_result.ev2_result.point;
				special = websocket.m_result.ev2_result.special;
				total = websocket.m_result.ev2_result.final;
			}
		}
		
		if( point >= 0 )
		{
			BCR_PopupManager.Instance.OpenWindow3023(m_evPointsPrefab, m_evPtsName, point, special, total, 
				()=>
				{
					BCR_PopupManager.Instance.Close();
					EndWindowEventPoint();
				});
		}
		else
		{
			EndWindowEventPoint();
		}
	}

	/// <summary>
	/// Single results show the gacha result next; multiplayer results skip it and go to the
	/// blueprint window.
	/// </summary>
	void EndWindowEventPoint()
	{
		if ( m_resultType == ResultType.Single )
		{
			BeginWindowGachaResult();
		}
		else
		{
			BeginWindowBlueprintComp();
		}
	}
	
	//=================================================================
	// バトル開放

	void BeginBattleRelease()
	{
		// The unlock sequence runs only for a single standard-event battle whose result sets
		// unlock_star_flag and whose star total reaches the last reward time. Every other case
		// goes straight to the loadout-sell window.
		if ( m_state == State.BattleRelease ) { return; }
		m_state = State.BattleRelease;
		if ( m_resultType == ResultType.MultiWin || m_resultType == ResultType.MultiLose )
		{
			EndWindowBattleRelease();
		}
		else if ( !BCF_OutGame_Database.Instance.GetBattle().IsSBStandardEvent() )
		{
			EndWindowBattleRelease();
		}
		else if ( m_result.response.unlock_star_flag == 0 )
		{
			EndWindowBattleRelease();
		}
		else
		{
			// For example, a pre-battle star of 20 and a result star of 12 give 32, which meets a
			// last reward time of 30.
			int star = m_battle.star + m_result.star;
			
			BCR.Network.Task.Battle battle = BCF_OutGame_Database.Instance.GetBattle().GetBattle();
			
			BCR_List_BattleSingle current = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattle(battle.id);
			int last = current.reward_time.Length-1;
			int star3ClearSeconds = current.reward_time[last];
			if ( star < star3ClearSeconds )
			{
				EndWindowBattleRelease();
			}
			else
			{
				List<BCR_List_BattleSingle> list = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattleList();
				if ( list.IsNullOrEmpty() )
				{
					Debug.LogWarning(  "sblist is null or empty." );
					EndWindowBattleRelease();
					return;
				}
				
				// The unlocked battle is the one whose unlock_star_flag equals this battle's id.
				BCR_List_BattleSingle unlockBattle = list.Find(c=>c.unlock_star_flag == battle.id); 
				if ( unlockBattle == null )
				{
					Debug.LogWarning( "not found unlockBattle = " + battle.id );
					EndWindowBattleRelease();
					return;
				}
				
				// UpdateBattleRelease polls the chapter animation started here and opens the
				// release window when it stops.
				m_openChapter.Setup(unlockBattle);
			}
		}
	}

	void UpdateBattleRelease()
	{
		if ( !m_openChapter.IsPlayingAnimation() )
		{
			EndBattleRelease();
		}
	}

	void EndBattleRelease()
	{
		BeginWindowBattleRelease();
	}

	//---------------------------------------------------------------
	// バトル解放ウィンドウ

	void BeginWindowBattleRelease()
	{
		// Shows the mission name of the current battle; closing the window continues to the
		// loadout-sell step.
		if( m_state == State.WindowBattleRelease ){ return; }
		m_state = State.WindowBattleRelease;
		
		BCR.Network.Task.Battle battle = BCF_OutGame_Database.Instance.GetBattle().GetBattle();
		BCR_List_BattleSingle param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattle(battle.id);
		string missionName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, param.name_key );
		BCR_PopupManager.Instance.OpenWindow3024(
			missionName,
			()=>
			{
				BCR_PopupManager.Instance.Close();
				EndWindowBattleRelease();
			}
		);
	}
	
	void EndWindowBattleRelease()
	{
		BeginWindowLoadoutSell();
	}

	//=================================================================
	// キャラクター追加

	void BeginWindowCharaAdd()
	{
		if ( m_state == State.WindowCharaAdd ) { return; }
		m_state = State.WindowCharaAdd;
		
		// Compares the characters locked before the battle with the current unlock state, so only
		// characters unlocked by this battle are announced.
		List<int> lockList = BCF_OutGame_Database.Instance.GetBattle().GetLockCharacterList();
		if ( !lockList.IsNullOrEmpty() )
		{
			m_unlockCharacterList = new List<int>();
			
			for ( int i = 0; i < lockList.Count; ++i )
			{
				int characterId = lockList[i];
				
				if ( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(characterId) )
				{
					m_unlockCharacterList.Add(characterId);
					
					m_tutorialCharadterGreeting = true;
					m_selectCharacterId = characterId;
				}
			}
			
			OpenWindowCharaAdd();
        }
		else
		{
			EndWindowCharaAdd();
		}
	}

	/// <summary>
	/// Shows one popup per unlocked character and removes it from the list. Each close callback
	/// re-enters here until the list is empty, which also covers a lock list where nothing
	/// unlocked.
	/// </summary>
	void OpenWindowCharaAdd()
	{
		if ( !m_unlockCharacterList.IsNullOrEmpty() )
		{
		    int characterId = m_unlockCharacterList.First();
		    
			m_unlockCharacterList.RemoveAt(0);
			BCR_PopupManager.Instance.OpenWindow3027(m_characterAddPrefab,characterId,()=>
			{
				BCR_PopupManager.Instance.Close();
				OpenWindowCharaAdd();
			});
		}
		else
		{
			EndWindowCharaAdd();
		}
	}

	void EndWindowCharaAdd()
	{
		BeginWindowEventPoint();
	}
	
	//=================================================================
	// シーン遷移.

	void BeginMoveScene()
	{
		// The socket is closed on every exit. Outside the tutorial, an unlocked character sends
		// the player to TOP2; otherwise the battle data is reset and the battle scene loads.
		DisconnecWebtSocket();
		
		if ( !IsTutorial() )
		{
			bool isMulti = ( m_resultType == ResultType.Single ) ? false : true;

			bool displayABWindow = false;
			if ( !isMulti )
			{
				BCR.Network.Task.Battle battle = BCF_OutGame_Database.Instance.GetBattle().GetBattle();
				int displayABDownLoadBattleId = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.ABDOWNLOAD_DISPLAY_BATTLE_ID);
				if ( battle.id == displayABDownLoadBattleId )
				{
					// The asset download window is flagged only for the configured battle id while
					// its state is 0 or 1.
					if( battle.state == 0 || battle.state == 1 )
					{
						displayABWindow = true;
					}
				}
			}
			
			if ( m_tutorialCharadterGreeting )
			{
				OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel( BCR_SceneManager.SCENE_ID.TOP2 , BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE ,BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
			}
			else
			{
				BCF_OutGame_Database.BattleData battle = BCF_OutGame_Database.Instance.InitializeBattle(isMulti);
				battle.SetDisplayABWindow(displayABWindow);
                OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
			}
		}
		else
		{
			// ゴールドエネミー中にチュートリアルへ行こうとすると、
			// 経験値獲得アニメーションが始まってしまうので、m_resultExpGetを殺す。
			m_resultExpGet.gameObject.SetActive(false);

			OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel( BCR_SceneManager.SCENE_ID.TOP2 , BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE ,BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
		}

		// The state becomes MoveScene after the load request, so OnButton no longer matches any
		// resting state.
		m_bottomBackWidget.alpha = 0.0f;

		m_state = State.MoveScene;
	}
	
	//=================================================================
	// 友達申請.
	
	void BeginWindowFriendAgree( BCR.Network.Task.SupportUser _supprotUser )
	{
		// The friend window opens only when a support user exists with relation 0. Every outcome
		// continues to experience.
		m_state = State.WindowFriendAgree;

		if ( _supprotUser != null && _supprotUser.relation == 0 )
		{
			BCR_PopupManager.Instance.OpenWindow1010(m_button.transform.position, _supprotUser,OnFriendAgreeNo,OnFriendAgreeYes,true);
		}
		else
		{
			EndWindowFriendAgree();
		}
	}

	void EndWindowFriendAgree()
	{
		BeginGetExp();
	}

	/// <summary>
	/// The state change blocks a second Yes or a No from ending the window while the request is in
	/// flight; both network callbacks close the popup and continue.
	/// </summary>
	void OnFriendAgreeYes()
	{
		// 通信処理中は終了させない
		if ( IsNetworkFriend() ) { return; }
		m_state = State.NetworkFriend;
	    
		BCR.Network.Task.SupportUser supportUser = BCF_OutGame_Database.Instance.GetBattle().GetSupportUser();
	    BCR_NetworkInterface.RequestFriendRequest(supportUser.uid
	        , NetworkFriendComplete
	        , NetworkFriendError
	        );
	}

	void OnFriendAgreeNo()
	{
		// 通信処理中は終了させない
		if ( IsNetworkFriend() ) { return; }
		
		BCR_PopupManager.Instance.Close();
		
		EndWindowFriendAgree();
	}

    void NetworkFriendComplete(  OBMEREX.Network.HttpConnection.ResponseParamBase res )
    {
    	BCR_PopupManager.Instance.Close();
	    
		EndWindowFriendAgree();
    }

    void NetworkFriendError( int _error )
    {
    	BCR_PopupManager.Instance.Close();
    	EndWindowFriendAgree();
	}

	//=================================================================
	// キャラ選択.
	
	void BeginNetworkCharacterSelect(System.Action _action)
	{
		// The action is stored before the state check so the pending request runs the latest one.
		// Without an unlocked character it runs at once with no request.
		m_onEndCharacterSelect = _action;

		// キャラ追加ウィンドウで選択されたキャラを st_character に反映.
		if( m_tutorialCharadterGreeting )
		{
			if ( m_state == State.NetworkCharacterSelect ) { return; }
			m_state = State.NetworkCharacterSelect;
			
			BCR_NetworkInterface.RequestCharaSelect( m_selectCharacterId
				, OnEndNetworkCharacterSelectComplete
				, OnEndNetworkCharacterSelectError
				);
		}
		else
		{
			if ( m_onEndCharacterSelect != null )
			{
				m_onEndCharacterSelect();
			}
		}
	}

    /// <summary>
    /// On success, the chosen character from the user's character list is stored back into user
    /// data before the continuation runs.
    /// </summary>
    void OnEndNetworkCharacterSelectComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
    {
    	// キャラクター復旧.
		var characterList = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList();
		if( characterList != null )
		{
			BCR.Network.Task.UserCharacter character = characterList.FirstOrDefault( c => c.id == m_selectCharacterId );
			OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Receive(character, true);
		}

		if ( m_onEndCharacterSelect != null )
		{
			m_onEndCharacterSelect();
		}
    }
    
    /// <summary>
    /// A failed request still runs the continuation, so the result flow never stops at this step.
    /// </summary>
    void OnEndNetworkCharacterSelectError( int _error )
    {
		if ( m_onEndCharacterSelect != null )
		{
			m_onEndCharacterSelect();
		}
	}
	
	//=================================================================
	// チュートリアル.

	void BeginTutorial()
	{
		// Opens the result tutorial window and reports the step to the server. OnButton then ends
		// the scene from this state on the next press.
		m_state = State.Tutorial;
		
		// チュートリアルを表示
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStart(BCR_TutorialWindowData.TutorialWindowID.INGAME_RESULT, true);

		// チュートリアルフラグ終了チェック.
		BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.Battle00_Result, false);

		// 終了 
		EndTutorial();
	}

	void EndTutorial()
	{
	}

	//=================================================================
	// 結果画面ボタン.

	public void OnButton()
	{
		// A button press first tries to skip the running animation. Only when nothing can be
		// skipped does it act on a resting state, and which states respond differs between single
		// and multiplayer results.
		Debug.Log( Time.realtimeSinceStartup +" : OnButton state="+m_state+", CanSkipScoreList=" +CanSkipScoreList()+" , CanSkipReward=" + CanSkipReward() );
		
		if ( IsTutorial() )
		{
			End();
		}
		
		if ( Skip() ) { return; }

		if ( m_resultType == ResultType.Single )
		{
			if ( m_state == State.Idle )
			{
				BeginGoldEnemy();
			}
			else if ( m_state == State.ScoreAchivementIconEnd )
			{
				BeginScrollAnimation();
			}
			else if ( m_state == State.GetExpEnd )
			{
				m_resultExpGet.OnButtonOK();
				BeginWindowFullTicket();
			}
		}
		else if ( m_resultType == ResultType.MultiWin || m_resultType == ResultType.MultiLose )
		{
			// Multiplayer results go from idle to battle release, and from the gauge's resting
			// state to the rank windows.
			if ( m_state == State.Idle )
			{
				BeginBattleRelease();
			}
			else if ( m_state == State.ScoreAchivementIconEnd )
			{
				BeginScrollAnimation();
			}
			else if ( m_state == State.ScoreAchivementGaugeEnd )
			{
				if ( m_isRanking )
				{
					BeginWindowResultRank();
				}
				else
				{
					BeginUnitedFrontPtsRank();
				}
			}
			else if ( m_state == State.GetExpEnd )
			{
				m_resultExpGet.OnButtonOK();
				BeginWindowFullTicket();
			}
		}
	}

	//=================================================================
	//スキップ系処理

	bool Skip()
	{
		// Checks run in phase order and stop at the first skippable phase, so one press skips one
		// phase. Each skip disables the button collider until that phase's End method enables it
		// again.
		if ( CanSkipScoreList() )
		{
			SkipScoreList();
			return true;
		}

		if ( CanSkipReward() )
		{
			SkipReward();
			return true;
		}

		if ( CanSkipRewardRanking() )
		{
			SkipRewardRanking();
			return true;
		}

		if ( CanSkipExpGet() )
		{
			SkipExpGet();
			return true;
		}

		return false;
	}
	
	void SkipScoreList()
	{
		Debug.Log( Time.realtimeSinceStartup + " , SkipScoreList" );
		SetEnableButtonCollider( false );
		m_skipScoreList = true;
	}

	void SkipReward()
	{
		Debug.Log( Time.realtimeSinceStartup + " , SkipReward" );
		SetEnableButtonCollider( false );
		m_skipReward = true;
	}

	void SkipRewardRanking()
	{
		Debug.Log(Time.realtimeSinceStartup + " , SkipRewardRanking");
		SetEnableButtonCollider(false);
		m_skipRewardRanking = true;
	}
	
	void SkipExpGet()
	{
		Debug.Log( Time.realtimeSinceStartup + " , SkipExpGet" );
		m_resultExpGet.Skip();
		SetEnableButtonCollider( false );
		m_skipExpGet = true;
	}

	/// <summary>
	/// Turning the collider off blocks presses while a skipped phase winds down.
	/// </summary>
	void SetEnableButtonCollider( bool _enabled )
	{
		m_button.GetButton().collider.enabled = _enabled;
	}
	
	void DisconnecWebtSocket()
	{
		// Disconnects only when the manager instance exists and reports a connection, so repeated
		// calls from End, OnDestroy and the rank phase do nothing after the first.
		if ( OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance != null
			&& OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.IsConnect() )
		{
			OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.Disconnect();
		}
	}

	//=================================================================

	void EndResultCharacter()
	{
		// After the list is cleared, ReleaseResultCharacter and any later call here find no slots
		// to work on.
		BCR_TPS_Main.RemoveResultCharacter();
		m_characterDataList.Clear();
	}

	/// <summary>
	/// 結果画面で使用したキャラクター、カメラを解除します
	/// UI 上で足えってしまうのを防ぎます
	/// </summary>
	void ReleaseResultCharacter()
	{
		// 表示解除
		for ( int i = 0; i < m_resultRankList.Count; i++ )
		{
			// Dropping the render textures stops the rank UI from drawing the slot cameras before
			// those cameras are turned off.
			var data = m_resultRankList[i];
			data.mTexture = null;
		}
		// カメラ、キャラクター、座標を非表示、無効化
		for ( int i = 0; i < m_characterDataList.Count; i++ )
		{
			// Every slot's camera and locator are deactivated, and its character too when one was
			// fetched, so nothing staged stays visible behind later windows.
			var _characterData = m_characterDataList[ i ];
			_characterData.camera.targetTexture = null;
			_characterData.camera.enabled = false;
			_characterData.camera.gameObject.SetActive( false );
			if ( _characterData.character != null )
			{
				_characterData.character.gameObject.SetActive( false );
			}
			_characterData.locator.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// 終了.
	/// </summary>
	void End()
	{
		//	キャラクター削除.
		EndResultCharacter();

		//	BGM停止.
		EndAudio();

		//	シーン移動.
		BeginMoveScene();
	}

}
