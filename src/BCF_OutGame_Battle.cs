/*
 * Drives the out-game battle menu as a state machine that is polled through IsInitialized. It
 * first fetches battle and event info from the server and builds the single-battle, multi-battle
 * and event lists. It then requests ranking borders one event at a time, and only after that
 * activates one of five child screens: mode, chapter, marshaling, mission check or event entrance.
 * Navigation methods pick the next screen with SetCurrentMode, set State.MoveScene and start a
 * scene move-out; the next poll in MoveScene reruns BeginBattleSetup. Child screens read the
 * shared lists and selections through public getters and report readiness through
 * SetWaitAnimationStart. A sortie runs CheckMarshaling and then server character selection, fills
 * the battle database, and either loads the single-battle scene or moves to matching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BCR;
using BCR.Network.Task;
using LitJson;
using OBMEREX;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;
using OBMEREX.Network.Task;
using UnityEngine;

public class BCF_OutGame_Battle : BCR_OutGame_Base
{
    /// <summary>
    /// Phase of the controller; IsInitialized, the button handlers and the network callbacks all
    /// branch on it. SetState keeps the old value in m_prevState, but several popup and error paths
    /// write m_state directly and leave m_prevState untouched.
    /// </summary>
    private enum State
    {
        Ready,
        BattleNetwork,
        RankingNetwork,
        Setup,
        SupportUser,
        Ranking,
        Mode,
        Chapter,
        Marshaling2,
        MissionCheck,
        EvEntrance,
        MoveScene,
        CheckMarshaling,
        NetworkSBStart,
        NetworkMBStart,
        InitializeWait
    }

    /// <summary>
    /// Identifies each child screen; BeginBattleSetup, EndSceneMoveIn and OnButtonBack compare
    /// GetSceneType() results against it. The explicit value gives Mode 0, Chapter 1, Marshaling2
    /// 3, Check 4 and EvEntrance 5.
    /// </summary>
    public enum BattleSceneType
    {
        Mode,
        Chapter,
        Marshaling2 = 3,
        Check,
        EvEntrance
    }

    /// <summary>
    /// Values 1, 2 and 3 match the raw param.campain codes that InitializeSB filters on for the
    /// campaign, daily and sudden lists; those filters compare the integers directly.
    /// </summary>
    private enum CampainType
    {
        Test = -1,
        None,
        Campain,
        Daily,
        Sudden
    }

    /// <summary>
    /// Seconds in one day (24 × 60 × 60), used to roll an expired daily-mission time forward in
    /// whole days.
    /// </summary>
    public const int SecondsOfDay = 86400;

    /// <summary>
    /// Banner asset name prefixes; GetNormalBannerName appends a four-digit, zero-padded id to one
    /// of them.
    /// </summary>
    public const string Prefix_SBev	 = "Bn_SBev_";
    public const string Prefix_MB	 = "Bn_MB_";
    public const string Prefix_MBev	 = "Bn_MBev_";
    public const string Prefix_MBev_B= "Bn_MBev_B_";


    [Header("Battle")]

    [SerializeField]	private Button							m_button;

    [SerializeField]	private BCR_UIIcon						m_marshalingTicketIcon;

    /// <summary>
    /// Child screens; on its first Ready poll, IsInitialized registers these five in m_scenes in
    /// this order.
    /// </summary>
    [SerializeField]	private BCF_OutGame_BattleMode			m_mode;
    [SerializeField]	private BCF_OutGame_BattleChapter		m_chapter;
	[SerializeField]	private BCF_OutGame_BattleMarshaling2	m_marshaling2;
    [SerializeField]	private BCF_OutGame_BattleMissionCheck	m_missionCheck;
    [SerializeField]	private BCF_OutGame_BattleEvEntrance	m_evEntrance;

    [Header("Prefab")]

	[SerializeField]	private GameObject						    m_friendChoiceWindowPrefab;
	[SerializeField]	private GameObject						    m_window3010Prefab;

	[SerializeField]	private GameObject						    m_clearRewardsWindowPrefab;

	[SerializeField]	private GameObject						    m_shortageTicketItemPrefab;
	[SerializeField]	private GameObject						    m_shortageTicketPrefab;
	[SerializeField]	private GameObject						    m_sortieErrorPrefab;

    [SerializeField]    private GameObject						    m_rankingWindowPrefanb;
    [SerializeField]    private GameObject                          m_charaRankWindowPrefab;
    [SerializeField]    private GameObject                          m_evInvestmentPrefab;


	public static int		PlayerGaugeMax = 5;

	/// <summary>
	/// Tutorial progress step that IsTutorial checks: once OutgameStart is cleared and this step is
	/// reached, the menu no longer counts as being in the tutorial.
	/// </summary>
	public static int		TutorialBattleProgress = 11;

    /// <summary>
    /// m_prevState holds the value that SetState last overwrote; EndUserSupportWindow and
    /// OnCloseRankingWindow return to it.
    /// </summary>
    private State   m_state;
    private State   m_prevState;

    /// <summary>
    /// Readiness flag for child screens. It is cleared before a wait and set again by
    /// SetWaitAnimationStart or WaitStart. It starts true, so nothing blocks before the first
    /// reset.
    /// </summary>
    private bool    m_waitAnimation = true;
    /// <summary>
    /// Value that IsInitialized returns to its poller; it becomes true when setup loading or an
    /// initialize wait finishes.
    /// </summary>
    private bool    m_initialize;

    /// <summary>
    /// True for multi-battle flows; it makes the ticket check, the battle database and the start
    /// request take the MB path instead of the SB path.
    /// </summary>
    private bool    m_multi;

    /// <summary>
    /// One-shot guard for AddMBInfoEvEntrance. Nothing in this class clears it, so only the first
    /// call adds entries.
    /// </summary>
    private bool	m_isInitializeEntrance;

    /// <summary>
    /// Support user picked in the friend window. Null or a uid of 0 means none was chosen, and
    /// EndUserSupportWindow then returns to the previous state instead of opening marshaling.
    /// </summary>
    private SupportUser m_supportUser;

	/// <summary>
	/// Distinct stages of campaign single battles, sorted by descending id.
	/// </summary>
	private List<BCR_List_BattleStage>	m_sbStageList;

	/// <summary>
	/// Every single battle that InitializeSB keeps. The campaign, daily and sudden lists are
	/// filtered views of it with param.campain 1, 2 and 3.
	/// </summary>
	private List<BattleInfoSB>	m_sbBattleList;
	private List<BattleInfoSB>	m_sbCampainBattleList;
	private List<BattleInfoSB>	m_sbDailyBattleList;
	private List<BattleInfoSB>	m_sbSuddenlyBattleList;

	/// <summary>
	/// Multi battles from the battle-info response whose param and stage both resolved.
	/// </summary>
	private List<BattleInfoMB>	m_mbBattleList;

	/// <summary>
	/// Multi battles offered for the current pick; OnButtonBannerMulti rebuilds it and
	/// AddMBInfoEvEntrance appends to it.
	/// </summary>
	private List<BattleInfoMB>	m_mbSelectList;

	/// <summary>
	/// Events from the response, sorted by armour_table size, largest first; m_rankingNetworkIndex
	/// walks this list during the ranking chain.
	/// </summary>
	private List<EventInfo>		m_eventList;

	/// <summary>
	/// Battle whose star rewards are being requested, kept so that the reward callback can read its
	/// reward_time.
	/// </summary>
	private BattleInfoSB		m_clearReardBattle;

    /// <summary>
    /// m_prevBattle is whatever SetCurrentMode replaced; EndSceneMoveOut ends it and OnButtonBack
    /// checks its type. m_prevChapter remembers the last chapter screen, so backing out of mission
    /// check can return there.
    /// </summary>
    private BCF_OutGame_BattleBase      m_currentBattle;
    private BCF_OutGame_BattleBase      m_prevBattle;
    private BCF_OutGame_BattleBase      m_prevChapter;

    private BCR_UserData_Character      m_character;
    /// <summary>
    /// Selection state that is handed to the battle database on sortie.
    /// </summary>
    private Battle                      m_selectBattle;
    private EventInfo                   m_selectEventInfo;
    private int                         m_selectTicketNum;

    /// <summary>
    /// Weapon battle id taken from the event-entrance screen and passed to the multi-battle data.
    /// BeginBattleSetup resets it to 0 on the mode screen.
    /// </summary>
    private int                         m_weapon_battlel_id;

    /// <summary>
    /// Value-type sortie requirements; SetConditionMarshaling changes this field in place and
    /// CheckMarshalingError reads it.
    /// </summary>
    private ConditionMarshaling         m_conditionMarshaling;

    private DailyMission                            m_dailyMission;
	private TaskTopBattleInfo.HttpResponseParam     m_battleInfoResponse;

    private TaskSingleBattleSupport.HttpResponseParam    m_battleSupportResponse;

	/// <summary>
	/// Built once, on the first Ready poll. BeginBattleSetup walks it to activate the current
	/// screen and deactivate the rest.
	/// </summary>
	private List<BCF_OutGame_BattleBase> m_scenes = null;

    /// <summary>
    /// Keeps IsInitialized from starting InitializeMarshaling again while it is polled in
    /// Marshaling2; EndSceneMoveIn clears it.
    /// </summary>
    private bool	isMarshaling;

    #region [general]

    protected override void _DebugOnBoot()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Advances the daily-mission countdown, then forwards to the active child screen's Update.
    /// </summary>
    protected override void OnUpdate()
    {
        UpdateDailyMission();

        if (m_currentBattle != null)
        {
            m_currentBattle.Update();
        }
    }

    /// <summary>
    /// Clears the status bar's ticket character when this menu is disabled; the null check covers a
    /// status bar that is already gone.
    /// </summary>
    private void OnDisable()
    {
        if (BCF_OutGame_StatusBar.Instance != null)
        {
            BCF_OutGame_StatusBar.Instance.SetTicketCharater(null);
        }

    }

    /// <summary>
    /// Does the same status-bar cleanup as OnDisable, but only touches user data when that
    /// singleton still exists.
    /// </summary>
    protected override void OnDestroy()
    {
        if (BCF_OutGame_StatusBar.Instance != null)
        {
            BCF_OutGame_StatusBar.Instance.SetTicketCharater(null);
        }

        // カラーをもとに戻す
        if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance != null)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().ApplyCharacterColor();
        }
    }

    /// <summary>
    /// Works out the seconds left until the daily mission time and rolls an expired time forward by
    /// whole days.
    /// </summary>
    private void UpdateDailyMission()
    {
        if (m_dailyMission == null)
        {
            return;
        }

        int realtime = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetRealTime();

        int leftSecond = m_dailyMission.time - realtime;

        // Example: with time 1000 and realtime 173850, leftSecond is -172850, so w = 172850 /
        // 86400 = 2 and leftSecond = 1000 + 86400 × 3 − 173850 = 86350.
        if (0 > leftSecond)
        {
            int w = (Mathf.Abs(leftSecond)/SecondsOfDay);
            leftSecond = m_dailyMission.time + SecondsOfDay * (w+1) - realtime;
        }
    }

    /// <summary>
    /// Polled until it returns m_initialize as true. Each call advances the state machine by one
    /// step in states that need work; the network states only wait for their callbacks.
    /// </summary>
    public override bool IsInitialized()
    {
        switch (m_state)
        {
            case State.Ready:
                {
                    // The scene list is built only once, and later visits to Ready reuse it.
                    if (m_scenes == null)
                    {
                        // 画面を登録
                        m_scenes = new List<BCF_OutGame_BattleBase>()
                        {
                            m_mode,
                            m_chapter,
                            m_marshaling2,
                            m_missionCheck,
                            m_evEntrance
                        };
                    }

                    // Input stays off and the loading indicator stays on until EndBattleSetup or
                    // InitializeCnt finishes the setup.
                    OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
                    OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(true);

                    m_character = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();

                    m_dailyMission = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.DailyMission();

                    // Ready always starts on the mode screen, and the chapter is pre-initialized
                    // before the network fetch begins.
                    SetCurrentMode(m_mode);

                    m_chapter.PreInitialize();

                    BeginBattleNetwork();
                }
                break;

            // Waiting for the battle-info callbacks, which both move on to RankingNetwork.
            case State.BattleNetwork:
				// none
				break;

            // Waiting for the ranking chain, which ends in BeginBattleSetup.
            case State.RankingNetwork:
				// none
				break;

            // Mode and chapter screens stay in this state until the child reports its load as
            // complete.
            case State.Setup:
                UpdateBattleSetup();
                break;

			// Navigation methods and OnButtonBack enter this state; the next poll rebuilds the
			// screen for the new m_currentBattle.
			case State.MoveScene:
				BeginBattleSetup();
				break;

            case State.Marshaling2:
                // マッチングから戻った場合は出撃前画面の初期化を行わない
                if( OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetPreSceneId() != BCR_SceneManager.SCENE_ID.MATCHING)
                {
                    // isMarshaling keeps later polls from starting a second coroutine while the
                    // first one is still waiting.
                    if(isMarshaling == false){
                        StartCoroutine(InitializeMarshaling() );
                    }
                }
            break;

        }


        return m_initialize;
    }

    /// <summary>
    /// Re-initializes the marshaling screen: it clears readiness, begins the screen, and waits
    /// frame by frame until the child calls SetWaitAnimationStart. Only then does it lock the menu
    /// slide and report initialized.
    /// </summary>
    IEnumerator InitializeMarshaling()
    {
        isMarshaling = true;
        m_waitAnimation = m_initialize = false;
        m_marshaling2.Begin( this);

        while (!m_waitAnimation)
        {
            yield return new WaitForEndOfFrame();
        }
        BCF_OutGame_StatusBar.Instance.MenuSlideLock();
        m_initialize = true;
    }

    #endregion

    #region [battle]

    /// <summary>
    /// Called when the move-in animation ends. From Setup, it maps the active screen's type to its
    /// state, restores input, sets status-bar input by tutorial mode and passes the tutorial flag
    /// to the child. Outside Setup, only the marshaling screen is handled.
    /// </summary>
    protected override void EndSceneMoveIn()
    {
        base.EndSceneMoveIn();
        isMarshaling = false;

        if (m_state == State.Setup)
        {
            BCF_OutGame_StatusBar.Instance.MenuSlideUnLock();

            BattleSceneType battleSceneType = m_currentBattle.GetSceneType();
            // Mode sets full alpha but, unlike the other branches, does not re-enable input here.
            if (battleSceneType == BattleSceneType.Mode)
            {
                SetState(State.Mode);
                m_mode.SetAlpha(1.0f);
            }
            else if (battleSceneType == BattleSceneType.Chapter)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
                SetState(State.Chapter);
            }
            else if(battleSceneType == BattleSceneType.Marshaling2 )
            {
                BCF_OutGame_StatusBar.Instance.MenuSlideLock();
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
                SetState(State.Marshaling2);
            }
            else if (battleSceneType == BattleSceneType.Check)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
                SetState(State.MissionCheck);
            }
            else if (battleSceneType == BattleSceneType.EvEntrance)
            {
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
                SetState(State.EvEntrance);
            }

            // During the tutorial the status bar stays disabled; afterwards it is enabled.
            bool isTutorial = IsTutorial();
            if (isTutorial)
            {
                BCF_OutGame_StatusBar.InputDisable();
            }
            else
            {
                BCF_OutGame_StatusBar.InputEnable();
            }

            m_currentBattle.Tutorial(isTutorial);
        }
        else
        {
            // Outside Setup, such as after returning from matching when EndSceneMoveOut has
            // already set Marshaling2, only the marshaling screen re-locks the menu slide and
            // restores input and its title.
            var type = m_currentBattle.GetSceneType();
            if (type == BattleSceneType.Marshaling2)
            {
                BCF_OutGame_StatusBar.Instance.MenuSlideLock();
                OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

                BCF_OutGame_StatusBar.Instance.SetModeTitle(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Marshaling"));

                SetState(State.Marshaling2);
            }
        }
    }

    /// <summary>
    /// Called when the move-out animation ends. In MoveScene the replaced screen is ended. In
    /// NetworkMBStart, the move to matching, the marshaling screen's consumption is reset and the
    /// state drops back to Marshaling2, so the cached scene resumes in that state.
    /// </summary>
    protected override void EndSceneMoveOut()
    {
        base.EndSceneMoveOut();

        if (m_state == State.MoveScene)
        {
            if (m_prevBattle != null)
            {
                m_prevBattle.End();
            }
        }
        else if (m_state == State.NetworkMBStart)
        {
            // The cast relies on the current screen being the marshaling screen, which
            // MoveToMatching also assumes when it sets NetworkMBStart.
            BCF_OutGame_BattleMarshaling2 marshalin2 = m_currentBattle as BCF_OutGame_BattleMarshaling2;

            marshalin2.ConsumeFalse();

            SetState(State.Marshaling2);

            BCF_OutGame_StatusBar.Instance.SetTicketCharater(null);
            BCF_OutGame_StatusBar.Instance.EnableUpdate();
        }
    }

    /// <summary>
    /// The only path that records m_prevState; writing m_state directly elsewhere skips this.
    /// </summary>
    private void SetState(State _state)
    {
        m_prevState = m_state;
        m_state = _state;
    }

    /// <summary>
    /// Records the outgoing screen for EndSceneMoveOut and OnButtonBack.
    /// </summary>
    private void SetCurrentMode(BCF_OutGame_BattleBase _battleBase)
    {
        m_prevBattle = m_currentBattle;
        m_currentBattle = _battleBase;
    }

    private void SetMulti(bool _flag)
    {
        m_multi = _flag;
    }

    #endregion



    #region [battle setup]

	public TaskTopBattleInfo.HttpResponseParam GetBattleInfoResponse()
	{
		return m_battleInfoResponse;
	}

    public BCR_UserData_Character GetCharacter()
    {
        return m_character;
    }

    public ConditionMarshaling GetConditionMarshaling()
    {
        return m_conditionMarshaling;
    }

    public bool IsMulti()
    {
        return m_multi;
    }

    /// <summary>
    /// True until the outgame tutorial ends, or until OutgameStart is cleared and progress
    /// TutorialBattleProgress (11) is reached. Most navigation handlers return early while this is
    /// true.
    /// </summary>
    public bool IsTutorial()
    {
        var status = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status();
        if (status.IsClearTutorial(BCR_UserData_Status.TutorialState.OutgameEnd))
        {
            return false;
        }

        if (status.IsClearTutorial(BCR_UserData_Status.TutorialState.OutgameStart) && status.IsProgress(TutorialBattleProgress))
        {
            return false;
        }

        return true;
    }

	public List<BCR_List_BattleStage> GetSBStageList()
	{
		return m_sbStageList;
	}

	/// <summary>
	/// Returns false with an empty BattleInfoSB when no list is loaded. Otherwise it returns true
	/// and sets the out value to the first battle whose battle.id matches, or to null if none does.
	/// </summary>
	public bool GetSB(int _battleId, out BattleInfoSB _battleInfo)
	{
		_battleInfo = new BattleInfoSB();

		if (GetSBList().IsNullOrEmpty())
		{
			return false;
		}

		_battleInfo = GetSBList().FirstOrDefault(c => c.battle.id == _battleId);

		return true;
	}

	public List<BattleInfoSB> GetSBList()
	{
		return m_sbBattleList;
	}

	public List<BattleInfoSB> GetSBCampainList()
	{
		return m_sbCampainBattleList;
	}

	public List<BattleInfoSB> GetSBDailyList()
	{
		return m_sbDailyBattleList;
	}

	public List<BattleInfoSB> GetSBSuddenlyList()
	{
		return m_sbSuddenlyBattleList;
	}

	/// <summary>
	/// Same contract as GetSB, but it searches the MB list and matches on param.id instead of
	/// battle.id.
	/// </summary>
	public bool GetMB(int _battleId, out BattleInfoMB _battleInfo)
	{
		_battleInfo = new BattleInfoMB();

		if (GetMBList().IsNullOrEmpty())
		{
			return false;
		}

		_battleInfo = GetMBList().FirstOrDefault(c => c.param.id == _battleId);

		return true;
	}

	public List<BattleInfoMB> GetMBList()
	{
		return m_mbBattleList;
	}

	/// <summary>
	/// First() throws InvalidOperationException when the list is empty.
	/// </summary>
	public BattleInfoMB GetMBFirst()
	{
		return GetMBList().First();
	}

	public List<EventInfo> GetEventList()
	{
		return m_eventList;
	}

	public List<BattleInfoMB> GetMBSelectList()
	{
		return m_mbSelectList;
	}

	/// <summary>
	/// Same contract as GetMB, applied to the current select list.
	/// </summary>
	public bool GetMBSelect(int _battleId, out BattleInfoMB _battleInfo)
	{
		_battleInfo = new BattleInfoMB();

		if (GetMBSelectList().IsNullOrEmpty())
		{
			return false;
		}

		_battleInfo = GetMBSelectList().FirstOrDefault(c => c.param.id == _battleId);

		return true;
	}

    /// <summary>
    /// This getter and the percent getter both return 0 when no daily mission was loaded.
    /// </summary>
    public int GetDailyMissionTime()
    {
        return (m_dailyMission != null) ? m_dailyMission.time : 0;
    }

    public int GetDailyMissionPercent()
    {
        return (m_dailyMission != null) ? m_dailyMission.per : 0;
    }

    /// <summary>
    /// Formats the mission time with the user-data time helper; returns an empty string when there
    /// is no mission.
    /// </summary>
    public string GetDailyMissionTimeString()
    {
        return (m_dailyMission != null) ? OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime(m_dailyMission.time) : string.Empty;
    }

    public Battle GetSelectBattle()
	{
		return m_selectBattle;
	}

    public EventInfo GetSelectEventInfo()
	{
		return m_selectEventInfo;
	}

    public void SetBattle(Battle _battle)
	{
		m_selectBattle = _battle;
	}

    public int GetSelectBattleTicket()
    {
        return m_selectTicketNum;
    }

    public void SetBattleTicket(int _tikcket)
	{
		m_selectTicketNum = _tikcket;
	}


    /// <summary>
    /// Writes into the struct field in place; CheckMarshalingError compares the character against
    /// these four values.
    /// </summary>
    public void SetConditionMarshaling(int _loadoutCategory, int _loadoutNum, int _needPowerMin, int _needPowerMax)
    {
        m_conditionMarshaling.loadoutCategory   = _loadoutCategory;
        m_conditionMarshaling.loadoutNum        = _loadoutNum;
        m_conditionMarshaling.needPowerMin      = _needPowerMin;
        m_conditionMarshaling.needPowerMax      = _needPowerMax;
    }


    public void SetCharacter(BCR_UserData_Character _character)
    {
        m_character = _character;
    }

    public BCR_UIButton GetMarshalingButton()
    {
        return m_button.marshaling;
    }

    public BCR_UIButton GetOkButton()
    {
        return m_button.ok;
    }

    public GameObject GetWindow3010Prefab()
    {
        return m_window3010Prefab;
    }

    /// <summary>
    /// Event types 3, 4 and 5 are multi-battle events; types 0 to 2 are single-battle events.
    /// </summary>
    public bool IsMulti(int _type)
	{
		return _type == 3 || _type == 4 || _type == 5;
	}
    /// <summary>
    /// True when the response carried any events. After either network path the list is empty
    /// rather than null.
    /// </summary>
    public bool IsEvent()
    {
		return !GetEventList().IsNullOrEmpty();
    }

    /// <summary>
    /// Only types 4 and 5 count here; type 3 is a multi-battle event but is not included.
    /// </summary>
    public bool IsMBBigEvent()
    {
        if (!IsEvent())
        {
            return false;
        }

        return GetEventList().Any(c => c.data.type == 4 || c.data.type == 5);    // 4:chara5:ギルドバトル
    }

    /// <summary>
    /// Unlike GetSBEventInfo, this check ignores whether detail is set.
    /// </summary>
    public bool IsSBEvent()
    {
        if (!IsEvent())
        {
            return false;
        }

        return GetEventList().Any(c => c.data.type == 0 || c.data.type == 1 || c.data.type == 2);	// 0:Speed　1Star　2Kill
    }

	/// <summary>
	/// FirstOrDefault on a struct returns a default EventInfo with a null detail when nothing
	/// matches, and callers detect that case through detail.
	/// </summary>
	public EventInfo GetSBEventInfo()
	{
		return GetEventList().FirstOrDefault(c => c.detail != null && (c.data.type == 0 || c.data.type == 1 || c.data.type == 2));
	}

	public EventInfo GetMBEventInfo()
	{
		return GetEventList().FirstOrDefault(c => c.detail != null && (c.data.type == 3 || c.data.type == 4 || c.data.type == 5));
	}

	/// <summary>
	/// Returns false when there is no SB event, because the default EventInfo has a null detail.
	/// </summary>
	public bool IsSBEventStage(int _stageId)
	{
		var info = GetSBEventInfo();
		return info.detail != null && info.data.stage_id.Exists(c => c == _stageId);
	}

    /// <summary>
    /// A multi battle costs no ticket when no event is selected and the selected battle's state is
    /// 2; a single battle is never free.
    /// </summary>
    public bool IsTicketFree()
    {
        if (m_multi)
        {
            return (m_selectEventInfo.detail == null && m_selectBattle.state == 2);
        }
        return false;
    }

    /// <summary>
    /// Child screens call this when setup may finish; InitializeCnt and InitializeMarshaling wait
    /// on it.
    /// </summary>
    public void SetWaitAnimationStart()
    {
        m_waitAnimation = true;
    }

    /// <summary>
    /// Same as SetWaitAnimationStart but one frame later; yield return null resumes on the next
    /// frame.
    /// </summary>
    public void SetWaitAnimationStartNextFrame()
    {
        StartCoroutine(WaitStart());
    }

    IEnumerator WaitStart()
    {
        yield return null;
        m_waitAnimation = true;
    }

    #endregion

    #region [network]

    /// <summary>
    /// Starts the load chain: battle info first, then ranking borders for each event, then
    /// BeginBattleSetup.
    /// </summary>
    private void BeginBattleNetwork()
    {
        SetState(State.BattleNetwork);
        BCR_NetworkInterface.RequestBattleInfo(NetworkBattleInfoComplete, NetworkBattleInfoError);
    }

    private void NetworkBattleInfoComplete(ResponseParamBase res)
    {
        m_battleInfoResponse = (TaskTopBattleInfo.HttpResponseParam)res;
        EndBattleNetwork();
    }

    /// <summary>
    /// On failure, every list is replaced by an empty one so later getters and the ranking chain
    /// see empty data instead of null. The chain still continues.
    /// </summary>
    private void NetworkBattleInfoError(int _error)
    {
        Debug.Log(_error);
        m_eventList = new List<EventInfo>();
        m_sbStageList = new List<BCR_List_BattleStage>();
        m_sbBattleList = new List<BattleInfoSB>();
        m_sbCampainBattleList = new List<BattleInfoSB>();
        m_sbDailyBattleList = new List<BattleInfoSB>();
        m_sbSuddenlyBattleList = new List<BattleInfoSB>();
        m_mbBattleList = new List<BattleInfoMB>();
        BeginRankingNetwork();
    }

    /// <summary>
    /// Events are built first because InitializeSB attaches event info to single battles.
    /// </summary>
    private void EndBattleNetwork()
    {
        InitializeEvent();
        InitializeSB();
        InitializeMB();

        BeginRankingNetwork();
    }

	/// <summary>
	/// For each non-null event, parses its data_detail JSON with LitJson into EventJson and
	/// resolves its points name. A missing armour_table is replaced by an empty list so the sort
	/// can count it.
	/// </summary>
	public void InitializeEvent()
	{
		m_eventList = new List<EventInfo>();

		if ( !m_battleInfoResponse.events.IsNullOrEmpty() )
		{
			foreach (var e in m_battleInfoResponse.events)
			{
				if (e != null)
				{
					EventInfo _event = new EventInfo()
					{
						data = JsonMapper.ToObject<EventJson>(e.data_detail),
						detail = e
					};

					_event.ptsName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, _event.data.pts_name_key);
					if(_event.detail.armour_table == null)
					{
						_event.detail.armour_table = new List<EventSpecialEffect>();
					}

					Debug.Log("Event : type=" + _event.data.type + " , not_after=" + OBMEREX_Utility_DateTime.GetLocalTime(_event.data.not_after) + " , ptsName=" + _event.ptsName);

					m_eventList.Add(_event);
				}
			}

			// Orders events by armour_table size, largest first: sizes 0, 3, 1 become 3, 1, 0.
			// List.Sort is not stable, so events of equal size may change order.
			m_eventList.Sort((x,y) => y.detail.armour_table.Count() - x.detail.armour_table.Count() );
		}
	}

	/// <summary>
	/// Rebuilds the single-battle lists from the response. Entries whose param or stage cannot be
	/// resolved are logged and dropped, and the tutorial state drops some more.
	/// </summary>
	private void InitializeSB()
	{
		m_sbBattleList = new List<BattleInfoSB>();

		m_sbStageList = new List<BCR_List_BattleStage>();

		foreach (var b in m_battleInfoResponse.single_battles)
		{
			BattleInfoSB sbBattleInfo = new BattleInfoSB();

			sbBattleInfo.battle = b;
			sbBattleInfo.param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattle(b.id);
			if (sbBattleInfo.param == null)
			{
				//DEBUG
				Debug.LogError("バトルパラメータがありません。battle_id = " + b.id.ToString());
			}
			else
			{
				sbBattleInfo.stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(sbBattleInfo.param.stage_id);
				if (sbBattleInfo.stage == null)
				{
					//DEBUG
					Debug.LogError("ステージパラメータがありません。state_id = " + sbBattleInfo.param.stage_id.ToString());
				}
				else
				{
					// Once the outgame tutorial is over, battle id 10 and any battle on stage 0
					// are left out of every list.
					if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.OutgameEnd))
					{
					    if ( b.id == 10){
						    continue;
					    }
					    if ( sbBattleInfo.param.stage_id == 0 )
					    {
						    continue;
					    }

					}
					else if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.OutgameStart) &&
						OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsProgress(10))
					{
						// バトルの一つ前まで進んでいる場合はバトル一覧からバトルを除く
						if ( sbBattleInfo.param.stage_id == 0 )
						{
							continue;
						}

					}

					// A battle gets the first event whose first stage_id equals its stage id;
					// every event's stage_id must be non-empty for this lookup.
					if ( !m_eventList.IsNullOrEmpty() )
					{
						var info	= m_eventList.FindIndex(c => c.data.stage_id[0] == sbBattleInfo.stage.id);
						if (info >= 0)
						{
							sbBattleInfo.eventInfo	= m_eventList[info];
						}
					}
					else
					{
						// With no events, eventInfo still gets an empty EventJson and a null
						// detail; a null detail marks a battle as not belonging to an event.
						sbBattleInfo.eventInfo.data		= new EventJson();
						sbBattleInfo.eventInfo.detail	= null;
					}

					m_sbBattleList.Add(sbBattleInfo);

					// Each campaign stage is listed once, even when several battles use it.
					if (sbBattleInfo.param.campain == 1							//キャンペーンバトル
						&& !m_sbStageList.Any(c => c.id == sbBattleInfo.param.stage_id) )
					{
						m_sbStageList.Add(sbBattleInfo.stage);
					}
				}
			}
		}

		// Stages are sorted by descending id and campaign battles by ascending battle id; the
		// daily and sudden lists keep the response order.
		m_sbStageList.Sort((x,y) => y.id - x.id);

		m_sbCampainBattleList = m_sbBattleList.FindAll(c => c.param != null && c.param.campain == 1);
		m_sbCampainBattleList.Sort((x, y) => x.battle.id - y.battle.id);
		m_sbDailyBattleList = m_sbBattleList.FindAll(c => c.param != null && c.param.campain == 2);
		m_sbSuddenlyBattleList = m_sbBattleList.FindAll( c => c.param != null && c.param.campain == 3);
	}

	/// <summary>
	/// A multi battle is listed only when both its param and its stage resolve; no tutorial
	/// filtering applies here.
	/// </summary>
	public void InitializeMB()
	{
		m_mbBattleList = new List<BattleInfoMB>();

		foreach (var b in m_battleInfoResponse.multi_battles)
		{
			BattleInfoMB _battleInfo = new BattleInfoMB();

			_battleInfo.battle	= b;
			_battleInfo.param	= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetMultiBattle(b.id);
			if (_battleInfo.param == null)
			{
				//DEBUG
				Debug.LogError("MBバトルパラメータがありません。battle_id = " + b.id.ToString());
			}
			else
			{
				_battleInfo.stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(_battleInfo.param.stage_id);
				if (_battleInfo.stage == null)
				{
					//DEBUG
					Debug.LogError("MBステージパラメータがありません。state_id = " + _battleInfo.param.stage_id.ToString());
				}
				else
				{
					m_mbBattleList.Add(_battleInfo);
				}
			}
		}
	}


	/// <summary>
	/// Adds the red-side battles of every weapon, then the blue-side ones, to m_mbSelectList. It
	/// skips ids already in m_mbBattleList and entries whose param or stage is missing. Example:
	/// two weapons with red ids 7 and 8 and blue ids 9 and 10, none already known, give 7, 8, 9,
	/// 10.
	/// </summary>
	public void AddMBInfoEvEntrance(List<EventWarWeaponInfo> weapon_infos)
	{
		if(m_isInitializeEntrance)
		{
			return;
		}
		m_isInitializeEntrance = true;

		for(int i = 0; i < weapon_infos.Count; i++)
		{
			int battleId = weapon_infos[i].battle_id_red;
			if(m_mbBattleList != null && m_mbBattleList.Exists(c => c.battle.id == battleId))
			{
				continue;
			}

			BattleInfoMB _battleInfo	= new BattleInfoMB();
			_battleInfo.battle			= new Battle()
			{
				id	= battleId
			};
			_battleInfo.param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetMultiBattle(_battleInfo.battle.id);
			if (_battleInfo.param == null)
			{
				Debug.LogError("MBバトルパラメータがありません。battle_id = " + _battleInfo.battle.id.ToString());
			}
			else
			{
				_battleInfo.stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(_battleInfo.param.stage_id);
				if (_battleInfo.stage == null)
				{
					Debug.LogError("MBステージパラメータがありません。state_id = " + _battleInfo.param.stage_id.ToString());
				}
				else
				{
					m_mbSelectList.Add(_battleInfo);
				}
			}
		}

		for(int i = 0; i < weapon_infos.Count; i++)
		{
			int battleId = weapon_infos[i].battle_id_blue;
			if(m_mbBattleList != null && m_mbBattleList.Exists(c => c.battle.id == battleId))
			{
				continue;
			}

			BattleInfoMB _battleInfo	= new BattleInfoMB();
			_battleInfo.battle			= new Battle()
			{
				id	= battleId
			};
			_battleInfo.param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetMultiBattle(_battleInfo.battle.id);
			if (_battleInfo.param == null)
			{
				Debug.LogError("MBバトルパラメータがありません。battle_id = " + _battleInfo.battle.id.ToString());
			}
			else
			{
				_battleInfo.stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(_battleInfo.param.stage_id);
				if (_battleInfo.stage == null)
				{
					Debug.LogError("MBステージパラメータがありません。state_id = " + _battleInfo.param.stage_id.ToString());
				}
				else
				{
					m_mbSelectList.Add(_battleInfo);
				}
			}
		}
	}

    /// <summary>
    /// Ignores a second start while the chain is running.
    /// </summary>
    private void BeginRankingNetwork()
    {
        if (m_state == State.RankingNetwork)
        {
            return;
        }

        SetState(State.RankingNetwork);
        NetworkRankingAPI();
    }


    /// <summary>
    /// Requests the ranking border for the event at m_rankingNetworkIndex, chosen by its type.
    /// Character rankings (type 4) pick a board by the player's character id, 1 to 7. Each callback
    /// advances the index through CheckRankingNetwork.
    /// </summary>
    private void NetworkRankingAPI()
    {
        // With no events, the chain goes straight to setup.
        if (!m_eventList.IsNullOrEmpty())
        {
            var checkRwd = m_eventList[m_rankingNetworkIndex];
            switch (checkRwd.data.type)
            {
                case 1: //SBスター
                    BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.SB_Star, NetworkRankingRewardComplete, NetworkRankingRewardError);
                    break;
                case 2: //SBキル
                    BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.SB_Kill, NetworkRankingRewardComplete, NetworkRankingRewardError);
                    break;
                case 3: //MB個人
                    BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_Point, NetworkRankingRewardComplete, NetworkRankingRewardError);
                    break;
                case 5: //MBギルド
                    BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_WarTeam, NetworkRankingRewardComplete, NetworkRankingRewardError);
                    break;
                case 4: //MBキャラ別

                    int charaId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
                    switch (charaId)
                    {
                        case 1:
                            BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara1, NetworkRankingRewardComplete, NetworkRankingRewardError);
                            break;
                        case 2:
                            BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara2, NetworkRankingRewardComplete, NetworkRankingRewardError);
                            break;
                        case 3:
                            BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara3, NetworkRankingRewardComplete, NetworkRankingRewardError);
                            break;
                        case 4:
                            BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara4, NetworkRankingRewardComplete, NetworkRankingRewardError);
                            break;
                        case 5:
                            BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara5, NetworkRankingRewardComplete, NetworkRankingRewardError);
                            break;
                        case 6:
                            BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara6, NetworkRankingRewardComplete, NetworkRankingRewardError);
                            break;
                        case 7:
                            BCR_NetworkInterface.RequestRankingBorder(TaskMultiWeekRankingBorder.RANKING_ID.MB_Chara7, NetworkRankingRewardComplete, NetworkRankingRewardError);
                            break;
                    }
                    break;
                // Type 0 has no ranking board, so the chain moves on to the next event without a request.
                case 0:
                    CheckRankingNetwork();
                    break;
            }
        }
        else
        {
            EndRankingNetwork();
        }
    }

    /// <summary>
    /// Stores the border info on the current event's detail, then moves on to the next event.
    /// </summary>
    private void NetworkRankingRewardComplete(ResponseParamBase res)
    {
        // A response that arrives after the index has passed the end is ignored.
        if (m_rankingNetworkIndex >= m_eventList.Count)
        {
            return;
        }
        var rank = (TaskMultiWeekRankingBorder.HttpResponseParam)res;
        if (m_eventList[m_rankingNetworkIndex].detail != null)
        {
            m_eventList[m_rankingNetworkIndex].detail.ranking_info = rank.info;
        }

        CheckRankingNetwork();
    }

    /// <summary>
    /// A failed request is skipped, and the chain continues with the next event.
    /// </summary>
    private void NetworkRankingRewardError(int _error)
    {
        CheckRankingNetwork();
    }

    private void CheckRankingNetwork()
    {
        // Example: with three events the index goes 0, 1, 2, and the increment to 3 ends the
        // chain.
        m_rankingNetworkIndex += 1;

        // The chain ends once the index reaches Count. Otherwise the next event's ranking is
        // requested.
        if (m_rankingNetworkIndex >= m_eventList.Count)
        {
            EndRankingNetwork();
        }
        else
        {
            NetworkRankingAPI();
        }
    }

    /// <summary>
    /// Index in m_eventList of the ranking request in flight; it starts at the field default of 0.
    /// </summary>
    private int m_rankingNetworkIndex;

    private void EndRankingNetwork()
    {
        BeginBattleSetup();
    }

    /// <summary>
    /// Sets Setup, activates the child whose scene type matches the current one, sets the title and
    /// buttons for that type, then begins the child. Marshaling, mission-check and event-entrance
    /// screens switch to InitializeWait and finish through InitializeCnt; mode and chapter screens
    /// finish through UpdateBattleSetup.
    /// </summary>
    private void BeginBattleSetup()
	{
        SetState(State.Setup);

		for (int i = 0; i < m_scenes.Count; i++)
		{
			if (m_scenes[i].GetSceneType() == m_currentBattle.GetSceneType())
			{
				m_scenes[i].Active();
			}
			else
			{
				m_scenes[i].Deactive();
			}
		}

		if (m_currentBattle.GetSceneType() == BattleSceneType.Mode)
		{
            BCF_OutGame_StatusBar.Instance.SetModeTitle(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Battle"));

			// Back on the mode screen, every selection is cleared and the flow returns to
			// single-battle mode.
			m_selectEventInfo			= new EventInfo();
			m_selectBattle				= null;
			m_weapon_battlel_id			= 0;

			SetMulti(false);
            m_button.marshaling.gameObject.SetActive(false);
            m_button.ok.gameObject.SetActive(false);
            m_button.home.gameObject.SetActive(false);
            m_button.daily.gameObject.SetActive(true);
			m_button.rank.gameObject.SetActive(false);
			m_button.investment.gameObject.SetActive(false);
			m_button.marshaling_ev.gameObject.SetActive(false);
            SetActiveSpecialButtonBG(false);
		}
		else if (m_currentBattle.GetSceneType() == BattleSceneType.Chapter)
		{
            BCF_OutGame_StatusBar.Instance.SetModeTitle(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_BattleChapter"));

			m_button.marshaling.gameObject.SetActive(false);
            m_button.ok.gameObject.SetActive(false);
            m_button.home.gameObject.SetActive(true);
            m_button.daily.gameObject.SetActive(false);
			m_button.rank.gameObject.SetActive(false);
			m_button.investment.gameObject.SetActive(false);
			m_button.marshaling_ev.gameObject.SetActive(false);
            SetActiveSpecialButtonBG(false);

            // Remembered so that backing out of mission check returns to this chapter.
            m_prevChapter = m_currentBattle;
		}
		else if( m_currentBattle.GetSceneType() == BattleSceneType.Marshaling2)
		{
            BCF_OutGame_StatusBar.Instance.SetModeTitle(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Marshaling"));

            m_button.marshaling.gameObject.SetActive(true);
            m_button.ok.gameObject.SetActive(false);
			m_button.home.gameObject.SetActive(true);
            m_button.daily.gameObject.SetActive(false);
			m_button.rank.gameObject.SetActive(false);
			m_button.investment.gameObject.SetActive(false);
			m_button.marshaling_ev.gameObject.SetActive(false);
            SetActiveSpecialButtonBG(false);
			// Clearing both flags makes IsInitialized report false until the child signals
			// readiness.
			m_waitAnimation = m_initialize = false;

			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

			SetState(State.InitializeWait);
		}
		else if (m_currentBattle.GetSceneType() == BattleSceneType.Check)
		{
            BCF_OutGame_StatusBar.Instance.SetModeTitle( OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_BattleMissionInfo" ) );

            m_button.marshaling.gameObject.SetActive(false);
            m_button.ok.gameObject.SetActive(true);
            m_button.home.gameObject.SetActive(true);
            m_button.daily.gameObject.SetActive(false);
			m_button.rank.gameObject.SetActive(false);
			m_button.investment.gameObject.SetActive(false);
			m_button.marshaling_ev.gameObject.SetActive(false);
            SetActiveSpecialButtonBG(false);
			m_waitAnimation = m_initialize = false;

			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

			SetState(State.InitializeWait);
		}
		else if (m_currentBattle.GetSceneType() == BattleSceneType.EvEntrance)
		{
            // The title template's [EVName] is replaced with the MB event's name message, so an MB
            // event must exist at this point.
            var msg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_Title")
                .Replace("[EVName]", OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, GetMBEventInfo().data.massive_ev_name));
            BCF_OutGame_StatusBar.Instance.SetModeTitle(msg);

            m_button.marshaling.gameObject.SetActive(false);
            m_button.ok.gameObject.SetActive(false);
            m_button.home.gameObject.SetActive(false);
            m_button.daily.gameObject.SetActive(false);
			m_button.rank.gameObject.SetActive(true);
			m_button.investment.gameObject.SetActive(true);
			m_button.marshaling_ev.gameObject.SetActive(true);
            SetActiveSpecialButtonBG(true);
			m_waitAnimation = m_initialize = false;

			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

			SetState(State.InitializeWait);
		}

		// The marshaling screen's Begin waits until no popup is open; the other screens begin at
		// once.
		if (m_currentBattle.GetSceneType() != BattleSceneType.Marshaling2)
		{
			m_currentBattle.Begin(this);
		}
        else
        {
			StartCoroutine(WaitClosePopup());
        }

        // Only the three screens that set InitializeWait start the waiting coroutine.
        if (m_state == State.InitializeWait)
        {
            StartCoroutine(InitializeCnt());
        }
	}

    /// <summary>
    /// Checks at the end of each frame until the popup manager reports that nothing is open.
    /// </summary>
    IEnumerator WaitClosePopup() {
        
        while (BCR_PopupManager.Instance.IsOpen()){
            yield return new WaitForEndOfFrame();
        }
        
        m_currentBattle.Begin(this);
     
    }

    /// <summary>
    /// Waits for m_waitAnimation, then reports initialized, returns to Setup and re-enables input.
    /// </summary>
    IEnumerator InitializeCnt()
    {
        while (!m_waitAnimation)
        {
            yield return new WaitForEndOfFrame();
        }

        m_initialize = true;
        SetState(State.Setup);

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
    }

    /// <summary>
    /// Polled from IsInitialized in Setup; finishes once the child reports that loading is
    /// complete.
    /// </summary>
    private void UpdateBattleSetup()
	{
		if (m_currentBattle.IsLoadComplete())
		{
			EndBattleSetup();
		}
	}

    private void EndBattleSetup()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetLoading(false);
		m_initialize = true;
	}


	#endregion

	#region [move scene]

    /// <summary>
    /// Each MoveScene method disables input, makes a screen current, initializes it and sets
    /// MoveScene before moving out of the BATTLE scene with caching. EndSceneMoveOut then ends the
    /// old screen, and the next poll runs BeginBattleSetup.
    /// </summary>
    public void MoveSceneBattleChapter(BCF_OutGame_BattleChapter.Type _chapterType, List<BCR_List_BattleStage> _stages)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		SetCurrentMode(m_chapter);

		m_chapter.Initialize(_chapterType, _stages);

		SetState(State.MoveScene);
		BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
	}

    /// <summary>
    /// Passes the current character and support user to the marshaling screen before moving.
    /// </summary>
    private void MoveSceneBattleMarshaling2()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		SetCurrentMode(m_marshaling2);

		m_marshaling2.Initialize(m_character, m_supportUser);

        SetState(State.MoveScene);
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
	}

    /// <summary>
    /// Single-battle entry to mission check, which turns multi off; the parameterless overload
    /// below is the multi-battle entry.
    /// </summary>
    public void MoveSceneBattleMissionCheck(BCR_UIPanelMissionButton _button)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndUnLock();

        SetCurrentMode(m_missionCheck);

        m_missionCheck.Initialize(_button);
        SetMulti(false);

		SetState(State.MoveScene);
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
	}

    public void MoveSceneBattleMissionCheck()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		SetCurrentMode(m_missionCheck);

        m_missionCheck.Initialize();
		SetMulti(true);

		SetState(State.MoveScene);
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
	}

	/// <summary>
	/// Entry to the guild-battle screen; OnButtonBannerMulti reaches it for event type 5.
	/// </summary>
	private void MoveSceneBattleEvEntrance()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);

		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndUnLock();

		SetCurrentMode(m_evEntrance);

		m_evEntrance.Initialize();
		SetMulti(true);

		SetState(State.MoveScene);
		BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
	}

	#endregion

    #region [window]

	/// <summary>
	/// Remembers the battle and requests its star rewards; the window opens in the callback.
	/// </summary>
	public void OpenClearSBRewardWindow(BattleInfoSB _battle)
	{
		m_clearReardBattle	= _battle;
		BCR_NetworkInterface.RequestSBStarRewardInfo(m_clearReardBattle.battle.id, NetworkSingleRewardComplete, NetworkSingleRewardError);
	}

	/// <summary>
	/// Opens the rewards window with the server's rewards and stars, plus the battle's reward_time
	/// thresholds.
	/// </summary>
	private void NetworkSingleRewardComplete(ResponseParamBase _res)
	{
        int[] param						= m_clearReardBattle.param.reward_time;//ご褒美がでる時間
		TaskSingleBattleStarRewardInfo.HttpResponseParam rewards    = (TaskSingleBattleStarRewardInfo.HttpResponseParam)_res;
        BCR_PopupManager.Instance.OpenWindow3012(m_clearRewardsWindowPrefab, rewards.rewards, rewards.star, param, OnButtonCloseClearReward);
    }

    private void NetworkSingleRewardError(int _error)
	{
        OnButtonCloseClearReward();
        Debug.LogError("シングルエラー");
    }

    private void OnButtonCloseClearReward()
	{
        BCR_PopupManager.Instance.Close();
    }

    /// <summary>
    /// Allowed only in the mode, chapter and mission-check states. It disables input, locks every
    /// BCR_UIButton in the scene and requests the support-user list.
    /// </summary>
    public void OpenUserSupportWindow()
    {
        if (m_state != State.Mode && m_state != State.Chapter && m_state != State.MissionCheck)
        {
            return;
        }

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
        BCF_OutGame_StatusBar.InputDisable();

        var lockButtons = (BCR_UIButton[])FindObjectsOfType(typeof(BCR_UIButton));
        foreach (var lockButton in lockButtons)
        {
            lockButton.Lock(true);
        }

       // SetState records the calling state, so EndUserSupportWindow can return to it.
       SetState(State.SupportUser);

        m_supportUser   = null;
        BCR_NetworkInterface.RequestSBSupport(NetworkSBUserSupportComplete, NetworkSBUserSupportError);
    }

    private void NetworkSBUserSupportComplete(ResponseParamBase res)
    {
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();

        var unlockButtons = (BCR_UIButton[])FindObjectsOfType(typeof(BCR_UIButton));
        foreach (var unlockButton in unlockButtons)
        {
            unlockButton.UnLock();
        }

        m_battleSupportResponse = (TaskSingleBattleSupport.HttpResponseParam)res;
        EndNetworkUserSupport();
    }

    /// <summary>
    /// Error 100120 only adds a log line. Every error restores input, unlocks the buttons and ends
    /// as if no user had been chosen.
    /// </summary>
    private void NetworkSBUserSupportError(int _error)
    {
        if (_error == 100120)
        {
            //フレンドが取得できない状態。
            Debug.Log(string.Empty);
        }

        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();

        var unlockButtons = (BCR_UIButton[])FindObjectsOfType(typeof(BCR_UIButton));
        foreach (var unlockButton in unlockButtons)
        {
            unlockButton.UnLock();
        }

        EndUserSupportWindow(null);
    }

    private void EndNetworkUserSupport()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndUnLock();

        // 親密ウィンドウよりポップアップを先に表示させる
        m_friendChoiceWindowPrefab.layer = LayerMask.NameToLayer("OG_Popup");

		// Closing the window ends with the current m_supportUser, which was cleared before the
		// request; picking a user calls the overload that stores it.
		var window = BCR_PopupManager.Instance.OpenWindow3001(m_friendChoiceWindowPrefab, Vector3.zero, ()=>
            {
                EndUserSupportWindow();
                return;
            });

        window.Setup(m_battleSupportResponse.users, EndUserSupportWindow);
    }

    private void EndUserSupportWindow(SupportUser _supportUser)
	{
        m_supportUser = _supportUser;
        EndUserSupportWindow();
    }

    /// <summary>
    /// Ignored while a request is running. With a user whose uid is above 0 it moves to marshaling;
    /// otherwise it returns to the state held before the window opened.
    /// </summary>
    private void EndUserSupportWindow()
    {
        if (BCR_NetworkInterface.IsBusy())
        {
            return;
        }

        BCR_PopupManager.Instance.Close();

        if (m_supportUser != null && m_supportUser.uid > 0)
        {
            MoveSceneBattleMarshaling2();
        }
        else
        {
            SetState(m_prevState);
        }
    }

    /// <summary>
    /// Type 4 opens the character ranking; types 1 to 3 open the border and reward ranking for
    /// their board; type 5 opens the guild window with a reward link; any other type opens the
    /// window built from _rankingInfo.
    /// </summary>
    public void OpenRankingWindow(int _type, MbWeekRankingInfo _rankingInfo)
    {
        SetState(State.Ranking);

        if (_type == 4) { //キャラ別ランキング
            //タイトル表示
            BCR_PopupManager.Instance.OpenWindow3018 (m_charaRankWindowPrefab, Vector3.zero, GetMBEventInfo().ptsName, OnCloseRankingWindow);
        } else if (_type == 1) { //SBスター
            BCR_PopupManager.Instance.OpenWindow3017 (m_rankingWindowPrefanb, TaskMultiWeekRankingBorder.RANKING_ID.SB_Star, TaskMultiWeekRankingReward.RANKING_ID.SB_Star, GetSBEventInfo().ptsName, Vector3.zero, OnCloseRankingWindow);
        } else if (_type == 2) { //SBキル
            BCR_PopupManager.Instance.OpenWindow3017 (m_rankingWindowPrefanb, TaskMultiWeekRankingBorder.RANKING_ID.SB_Kill, TaskMultiWeekRankingReward.RANKING_ID.SB_Kill, GetSBEventInfo().ptsName, Vector3.zero, OnCloseRankingWindow);
        } else if (_type == 3) { //MB個人
            BCR_PopupManager.Instance.OpenWindow3017 (m_rankingWindowPrefanb, TaskMultiWeekRankingBorder.RANKING_ID.MB_Point, TaskMultiWeekRankingReward.RANKING_ID.MB_Point, GetMBEventInfo().ptsName, Vector3.zero, OnCloseRankingWindow);
        } else if (_type == 5) { //MBギルド
            BCR_PopupManager.Instance.OpenWindow3032 (m_rankingWindowPrefanb, GetMBEventInfo().data.pts_name_key, OnButtonRewardCheck, OnCloseRankingWindow);
        } else { //その他
            BCR_PopupManager.Instance.OpenWindow3017 (m_rankingWindowPrefanb, _rankingInfo, Vector3.zero, OnCloseRankingWindow);
        }
    }

    /// <summary>
    /// Ignored while a request is running, so the window stays open until the request ends.
    /// </summary>
    private void OnCloseRankingWindow()
    {
        if (BCR_NetworkInterface.IsBusy())
        {
            return;
        }
        BCR_PopupManager.Instance.Close();
        SetState(m_prevState);
    }

    /// <summary>
    /// The reward URL is read from the UI message sheet and shown in a web-view window.
    /// </summary>
    private void OnButtonRewardCheck()
    {
        var url = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3032_Reward_URL");
        BCR_PopupManager.Instance.OpenWindow5007(url, null);
    }

	#endregion

	#region [check marshaling]

    /// <summary>
    /// Runs the sortie checks in order: loadout and power conditions, then tickets, then server
    /// character selection. A failed check opens a popup whose close returns to Marshaling2. It
    /// sets m_state directly, so m_prevState is left as it was.
    /// </summary>
    private void CheckMarshaling()
    {
        m_state = State.CheckMarshaling;

        if (CheckMarshalingError(m_character))
        {
            return;
        }

        if (CheckIndividualTicket(m_character))
        {
            return;
        }

        NetworkCharaSelect();
    }

    /// <summary>
    /// Collects every failing condition as combined flags, so one popup shows all of them. Example:
    /// a wrong loadout category together with too little power gives LimitedLoadout | NeedPower.
    /// </summary>
    private bool CheckMarshalingError(BCR_UserData_Character _character)
    {
        var error = BCR_Popup_SortieError.SortieError.None;

        if (!_character.HasEquipLoadoutCategory(m_conditionMarshaling.loadoutCategory))
        {
            error |= BCR_Popup_SortieError.SortieError.LimitedLoadout;
        }

        if (!_character.IsEquipLoadoutNum(m_conditionMarshaling.loadoutNum))
        {
            error |= BCR_Popup_SortieError.SortieError.LimitedLoadoutNumber;
        }

        if (!_character.IsNeedPower(m_conditionMarshaling.needPowerMin, m_conditionMarshaling.needPowerMax))
        {
            error |= BCR_Popup_SortieError.SortieError.NeedPower;
        }

        if (error != BCR_Popup_SortieError.SortieError.None)
        {
            BCR_PopupManager.Instance.OpenWindow3016(m_sortieErrorPrefab, OnCloseMarshaling, error, m_conditionMarshaling.loadoutCategory);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares the held MB or SB ticket count with the selected battle's requirement. Example:
    /// needing 3 and holding 2 opens the shortage window, unless it is a free multi battle.
    /// </summary>
    private bool CheckIndividualTicket(BCR_UserData_Character _character)
    {
        var  hasTicket = 0;
        var  needTicket = GetSelectBattleTicket();

        if (IsMulti())
        {
			hasTicket = _character.GetMBTicketNow();
			if (hasTicket < needTicket)
			{
				if (IsTicketFree())
				{
					return false;
				}

				BCR_PopupManager.Instance.OpenWindow3013(m_shortageTicketItemPrefab, BCR_OutGameManager.TICKET.MULTI, _character, OnCloseShortageTicketItemEnd, OnCloseMarshaling);
				return true;
			}
        }
        else
        {
			hasTicket = _character.GetSBTicketNow();
			if (hasTicket < needTicket)
			{
				BCR_PopupManager.Instance.OpenWindow3013(m_shortageTicketItemPrefab, BCR_OutGameManager.TICKET.SINGLE, _character, OnCloseShortageTicketItemEnd, OnCloseMarshaling);
				return true;
			}
		}

        return false;
    }

    /// <summary>
    /// Closes every popup and gives input back; the daily-mission window uses it.
    /// </summary>
    private void OnClose()
    {
        BCR_PopupManager.Instance.CloseAll();
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();
    }

    /// <summary>
    /// Shared close path for the sortie popups; it puts the state back to Marshaling2 so the sortie
    /// button responds again.
    /// </summary>
    private void OnCloseMarshaling()
    {
        BCR_PopupManager.Instance.CloseAll();
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();

        m_state = State.Marshaling2;
    }

    private void OnCloseShortageTicketItemEnd()
    {
        BCR_PopupManager.Instance.Close();
        OnCloseMarshaling();
    }

    /// <summary>
    /// Lowers the tutorial window depth under popups before asking the server to select the
    /// character.
    /// </summary>
    private void NetworkCharaSelect()
	{
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.SetPopUnderDepth();
        BCR_NetworkInterface.RequestCharaSelect(m_character.GetID(), OnNetwork_CharaSelectComplete, OnNetwork_CharaSelectError);
	}

	//キャラクタを選択したのでデータの更新を行う
	private void OnNetwork_CharaSelectComplete(ResponseParamBase _res){

        //タイミングは異なるけれども便宜上ここで更新すると良さそうです。
        int charaIndex =  m_character.GetID()-1;
        // Character ids are 1-based, so id 3 reads list index 2. The selected character's entry is
        // received into user data before the battle data is built.
        OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Receive( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList()[charaIndex ], true);

        // Fills the battle database from the current selection, including a clone of the character
        // and the selected event info.
        BCF_OutGame_Database.Instance.InitializeBattle(m_multi);

        var data = BCF_OutGame_Database.Instance.GetBattle();
        data.SetBattle(m_selectBattle);
        data.SetSupportUser(m_supportUser);
        data.SetCharacter(m_character.Clone());
        data.SetEventInfo(m_selectEventInfo);
        data.CalcCompleteBlueprint();

        // 出撃前の称号を設定
        var titleIdList = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetTitles().Select(c => c).ToList();	// コピー
        // The titles go into a new list, so titles gained later do not change this pre-sortie
        // snapshot.
        data.SetBeforeTitles(titleIdList);

        // 出撃前のアンロック済みキャラクターIDを設定.
        var charaList = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetCharacterList();
        // Records every character that is still locked before the sortie.
        if(null != charaList) for( int idx = 0; idx < charaList.Count; ++ idx ) {
            int id = charaList[idx].id;
            if(!OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(id)) {
                data.AddLockCharacter(id);
            }
        }

        // Single battles request a server start; multi battles go to matching.
        if (!m_multi)
        {
            BeginNetworkSBStart();
        }
        else
        {
            BeginNetworkMBStart();
        }
	}

	/// <summary>
	/// Restores input, the Marshaling2 state and the tutorial window depth so the player can try
	/// again.
	/// </summary>
	private void OnNetwork_CharaSelectError(int code){
        Debug.LogError("error : "+code);
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();
        m_state = State.Marshaling2;
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.SetDefaultDepthTutorial();
	}

	#endregion

	#region [general battle entry]

    /// <summary>
    /// Plays the start effect and requests the single-battle start with the character, battle and
    /// support-user ids. m_supportUser is dereferenced here, so a support user must already be
    /// chosen on this path.
    /// </summary>
    private void BeginNetworkSBStart()
    {
        SetState(State.NetworkSBStart);

        BCF_OutGame_BattleMarshaling2 m = m_currentBattle as BCF_OutGame_BattleMarshaling2;
        m.StartEffect();
        BCR_NetworkInterface.RequestSBStart(m_character.GetID(), m_selectBattle.id, m_supportUser.uid, 0, NetworkSBStartComplete, NetworkSBStartError);
    }

    private void NetworkSBStartComplete(ResponseParamBase res)
	{
		TaskSingleBattleStart.HttpResponseParam response	= (TaskSingleBattleStart.HttpResponseParam)res;

        BCF_OutGame_StatusBar.Instance.SetTicketCharater(null);

		EndNetworkSBStart(response);
    }

    /// <summary>
    /// Returns to Marshaling2 and restores input, tutorial depth and status-bar updates.
    /// </summary>
    private void NetworkSBStartError(int _error)
	{
        m_state = State.Marshaling2;
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
        BCF_OutGame_StatusBar.InputEnable();

        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.SetDefaultDepthTutorial();
        BCF_OutGame_StatusBar.Instance.EnableUpdate();
    }

    private void UpdateNetworkSBStart()
	{
		//nothing
	}

	/// <summary>
	/// Commits the start. It sets MoveScene so the handlers are blocked, unlocks tutorial windows,
	/// enables the 3D menu, reports the OutgameStart tutorial step and starts the battle in the
	/// database. It then hands the response to the TPS in-game and loads it with a fade, destroying
	/// this scene's cache.
	/// </summary>
	private void EndNetworkSBStart(TaskSingleBattleStart.HttpResponseParam _response)
	{
        SetState(State.MoveScene);

		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndUnLockForcibly();

        OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.EnableThreeDMenu();

        BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.OutgameStart, false);

        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.SetDefaultDepthTutorial();
        BCF_OutGame_Database.Instance.GetBattle().StartBattle();

        BCR_TPS_Main.SetSingleBattleStartParameter(m_selectBattle.id, _response, m_supportUser, false, m_selectBattle.state);
        OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.INGAME_TPS, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
	}

    /// <summary>
    /// Multi battles make no start request here; MoveToMatching hands off to the matching scene
    /// instead.
    /// </summary>
    private void BeginNetworkMBStart()
    {
        OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.SetDefaultDepthTutorial();
        StartCoroutine(MoveToMatching());
    }

    /// <summary>
    /// Plays the start effect and waits the marshaling screen's consume time. It then records the
    /// battle id, weapon battle id, free-ticket flag and guild flag in the MB data and moves out to
    /// MATCHING with this scene cached.
    /// </summary>
    IEnumerator MoveToMatching()
    {
        BCF_OutGame_BattleMarshaling2 m = m_currentBattle as BCF_OutGame_BattleMarshaling2;
        m.StartEffect();

        yield return new WaitForSeconds(m.GetConsumeTime());

        SetState(State.NetworkMBStart);

        BCF_OutGame_Database.Instance.InitializeMBData();
        BCF_OutGame_Database.Instance.GetMBData().SetMBData(m_selectBattle.id, m_weapon_battlel_id, IsTicketFree());
        BCF_OutGame_Database.Instance.GetMBData().SetGvG(IsSelectGvG());

        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.MATCHING, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
    }

    /// <summary>
    /// True only for a selected event that has a detail and is of type 5.
    /// </summary>
    bool IsSelectGvG()
    {
        if (m_selectEventInfo.detail == null)
        {
            return false;
        }
        if (m_selectEventInfo.data.type != 5)	//5:ギルドバトル
        {
            return false;
        }

        return true;
    }

    private void EndNetworkMBError()
    {
        BCF_OutGame_StatusBar.Instance.EnableUpdate();
        BCF_OutGame_StatusBar.Instance.SetTicketCharater(null);
    }

    #endregion

	#region [event handler]


    /// <summary>
    /// Blocked during a scene move, a request, a popup opening animation or the tutorial. When the
    /// child accepts Back, the parent screen is chosen from the current state and MoveScene is set,
    /// so the next poll rebuilds it.
    /// </summary>
    public void OnButtonBack()
    {
        if (m_state == State.MoveScene)
        {
            return;
        }

        if (BCR_NetworkInterface.IsBusy())
        {
            return;
        }

        if (BCR_PopupManager.Instance.IsOpenAnimation())
        {
            return;
        }

        if (IsTutorial())
        {
            return;
        }

        var ret = m_currentBattle.Back();
        if (ret)
        {
            // Mode has no parent screen; MoveScene is still set, and setup reruns on the mode
            // screen.
            if (m_state == State.Mode)
            {

            }
            else if (m_state == State.Chapter)
            {
                SetCurrentMode(m_mode);
                m_prevChapter = null;
            }
            else if (m_state == State.Marshaling2)
            {
				// Marshaling returns to event entrance if it came from there, and otherwise to
				// mission check.
				if (m_prevBattle.GetSceneType() == BattleSceneType.EvEntrance)
				{
					SetCurrentMode(m_evEntrance);
				}
				else
				{
					SetCurrentMode(m_missionCheck);
				}
            }
			else if (m_state == State.EvEntrance)
			{
				SetCurrentMode(m_mode);
			}
            else if (m_state == State.MissionCheck)
            {
                // Mission check prefers the remembered chapter. If it came from marshaling it goes
                // to mode; otherwise it goes to the previous screen.
                BCF_OutGame_BattleBase prev = m_prevBattle;
                if (m_prevChapter != null)
                {
                    prev = m_prevChapter;
                    m_prevChapter = null;
                }
                else if (m_prevBattle.GetSceneType() == BattleSceneType.Marshaling2)
                {
                    prev = m_mode;
                }
                SetCurrentMode(prev);
            }
            SetState(State.MoveScene);
        }
    }

    /// <summary>
    /// Leaves for TOP2 with a back animation and without caching this scene.
    /// </summary>
    public void OnBackHome()
    {
        if (m_state == State.MoveScene)
        {
            return;
        }

        if (IsTutorial())
        {
            return;
        }

        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    /// <summary>
    /// Single battles pass the OK to the mission-check screen; multi battles go straight to
    /// marshaling without the support-user window.
    /// </summary>
    public void OnButtonMissionCheckOk()
	{
		if (m_state != State.MissionCheck)
		{
			return;
		}

		if (!IsMulti())
		{
            m_missionCheck.OnButtonMission();
		}
		else
		{
			MoveSceneBattleMarshaling2();
		}
	}

    /// <summary>
    /// Ignored outside Marshaling2 or while a popup is open. Input stays off until a check fails or
    /// the sortie finishes.
    /// </summary>
    public void OnButtonMarshaling()
	{
		if (m_state != State.Marshaling2)
		{
			return;
		}

		if( BCR_PopupManager.Instance.IsOpen()  )
		{
			return;
		}

		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
		BCF_OutGame_StatusBar.InputDisable();
        CheckMarshaling();
    }

	/// <summary>
	/// Blocked while moving or while a sortie is in progress.
	/// </summary>
	public  void OnButtonDailyMission()
	{
        if (m_state == State.MoveScene ||
            m_state == State.NetworkMBStart ||
            m_state == State.NetworkSBStart ||
            m_state == State.CheckMarshaling)
        {
            return;
        }
        BCR_PopupManager.Instance.OpenWindow5006(Vector3.zero, OnClose);
	}

    /// <summary>
    /// The current screen is ended before the chapter move, which gets a null stage list.
    /// </summary>
    public  void OnButtonPastStage()
    {
		if (m_state == State.MoveScene)
		{
			return;
		}

		if (IsTutorial())
		{
			return;
		}

        m_currentBattle.End();
		MoveSceneBattleChapter(BCF_OutGame_BattleChapter.Type.Chapter, null);
	}



	/// <summary>
	/// Ignored when there are no daily battles.
	/// </summary>
	public void OnButtonDaily()
	{
        if (m_state == State.MoveScene)
		{
			return;
		}

		if (GetSBDailyList().IsNullOrEmpty())
		{
			return;
		}

		if (IsTutorial())
		{
			return;
		}

		m_currentBattle.End();
		MoveSceneBattleChapter(BCF_OutGame_BattleChapter.Type.Daily, null);
	}

	/// <summary>
	/// Opens the chapter screen with only the first sudden battle's stage.
	/// </summary>
	public void OnButtonSuddenly()
	{
        if (m_state == State.MoveScene)
		{
			return;
		}

		if (GetSBSuddenlyList().IsNullOrEmpty())
		{
			return;
		}

		if (IsTutorial())
		{
			return;
		}

		m_currentBattle.End();

		BattleInfoSB info = GetSBSuddenlyList().First();

		BCF_OutGame_BattleChapter.Type initType = BCF_OutGame_BattleChapter.Type.Suddenly;

		var list = new List<BCR_List_BattleStage>();
		list.Add(info.stage);

		MoveSceneBattleChapter(initType, list);
	}

    public  void OnButtonEvRank()
    {
        m_evEntrance.OpenWindowRankCheck(m_rankingWindowPrefanb);
    }

    public  void OnButtonEvInvestment()
	{
        if (m_state == State.MoveScene)
        {
            return;
        }

        if (IsTutorial())
        {
            return;
        }

        m_evEntrance.OpenWindowInvestment(m_evInvestmentPrefab);
    }

    /// <summary>
    /// Asks the event entrance to fix its battle id, keeps its weapon battle id for MoveToMatching,
    /// and moves to marshaling.
    /// </summary>
    public  void OnButtonEvMarshaling()
	{
        if (m_state == State.MoveScene)
        {
            return;
        }

		m_evEntrance.SetBattleID();
		m_weapon_battlel_id = m_evEntrance.GetWeaponBattleID();
        MoveSceneBattleMarshaling2();
    }

    /// <summary>
    /// A banner with no event detail is a plain multi banner for _stageId; otherwise the event type
    /// decides between the multi and single paths.
    /// </summary>
    public void OnButtonBanner(EventInfo _eventInfo, int _stageId)
	{
		if (m_state == State.MoveScene)
		{
			return;
		}

		if (IsTutorial())
		{
			return;
		}

		if (_eventInfo.detail == null)
		{
			OnButtonBannerMulti(false, _stageId);
		}
		else
		{
			SetMulti(IsMulti(_eventInfo.data.type));
			if (m_multi)
			{
				OnButtonBannerMulti(true, _stageId);
			}
			else
			{
	            // Single-battle events open a chapter of the SB event's stages; nothing happens if
	            // that stage list is null or empty.
	            var list = new List<BCR_List_BattleStage>();

	            EventInfo info  = GetSBEventInfo();
	            list            = _GetStageList(info.data.stage_id);

	            if (!list.IsNullOrEmpty())
	            {
	                MoveSceneBattleChapter(BCF_OutGame_BattleChapter.Type.EventOther, list);
	            }

			}
		}

		// Stored whichever branch ran; IsTicketFree, IsSelectGvG and the battle database read it
		// later.
		m_selectEventInfo = _eventInfo;
	}

	/// <summary>
	/// Rebuilds m_mbSelectList and then moves on. Without an event, it keeps the multi battles on
	/// _stageId; with one, each stage_id entry of the MB event is used as a multi-battle id.
	/// </summary>
	public void OnButtonBannerMulti(bool _isEvent, int _stageId)
	{
		if( !_isEvent ){
			var mbList = GetMBList();

			m_mbSelectList = new List<BattleInfoMB>();

			if ( !mbList.IsNullOrEmpty() )
			{
				var list = new List<BCR_List_BattleStage>();
				for (var i = 0; i < mbList.Count; i++)
				{
					BattleInfoMB battle = mbList[i];

					if ( battle.stage.id != _stageId )
					{
						continue;
					}

					// Each stage goes into the chapter list only once.
					if (!list.Exists(c => c == battle.stage))
					{
						list.Add(battle.stage);
					}

					BattleInfoMB _battleInfo = new BattleInfoMB();

					_battleInfo.battle  = battle.battle;
					_battleInfo.param   = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetMultiBattle(battle.battle.id);
					if (_battleInfo.param == null)
					{
						//DEBUG
						Debug.LogError("MBバトルパラメータがありません。battle_id = " + battle.battle.id.ToString());
					}
					else
					{
						_battleInfo.stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(_battleInfo.param.stage_id);
						if (_battleInfo.stage == null)
						{
							//DEBUG
							Debug.LogError("MBステージパラメータがありません。state_id = " + _battleInfo.param.stage_id.ToString());
						}
						else
						{
							m_mbSelectList.Add(_battleInfo);
						}
					}
				}

				MoveSceneBattleChapter(BCF_OutGame_BattleChapter.Type.ChapterMulti, list);
			}

		}
		else{

			EventInfo info = GetMBEventInfo();

			m_mbSelectList = new List<BattleInfoMB>();

			foreach(int id in info.data.stage_id)
			{
				BattleInfoMB _battleInfo = new BattleInfoMB();

				_battleInfo.battle	= new Battle()
				{
					id = id
				};
				_battleInfo.param	= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetMultiBattle(_battleInfo.battle.id);
				if (_battleInfo.param == null)
				{
					//DEBUG
					Debug.LogError("MBバトルパラメータがありません。battle_id = " + _battleInfo.battle.id.ToString());
				}
				else
				{
					_battleInfo.stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(_battleInfo.param.stage_id);
					if (_battleInfo.stage == null)
					{
						//DEBUG
						Debug.LogError("MBステージパラメータがありません。state_id = " + _battleInfo.param.stage_id.ToString());
					}
					else
					{
						m_mbSelectList.Add(_battleInfo);
					}
				}
			}

			var list = new List<BCR_List_BattleStage>();

			EventInfo info2 = GetMBEventInfo();

			// A guild battle (type 5) opens event entrance; other MB events open the multi
			// chapter.
			if(info2.data.type == 5)
			{
				//ギルドバトル用
				MoveSceneBattleEvEntrance();

			}
			//それ以外
			else
			{
				EventInfo info3 = GetMBEventInfo();
				list            = _GetStageList(info3.data.stage_id);

				if (!list.IsNullOrEmpty())
				{
					MoveSceneBattleChapter(BCF_OutGame_BattleChapter.Type.ChapterMulti, list);
				}

			}

		}



	}

	/// <summary>
	/// Resolves stage ids to stage params. Returns null for a null or empty list, or at the first
	/// id of 0 or below; unknown ids are skipped. Example: [5, 0] returns null, and [5, 99] with 99
	/// unknown returns only stage 5.
	/// </summary>
	private List<BCR_List_BattleStage> _GetStageList(List<int> _stageIDs)
	{
		if (_stageIDs.IsNullOrEmpty())
		{
			Debug.LogError("Event Error: StageIds is Empty!!");
			return null;
		}

		List<BCR_List_BattleStage> list = new List<BCR_List_BattleStage>();

		for (var i = 0; i < _stageIDs.Count; i++)
		{
			var id = _stageIDs[i];
			if (id > 0)
			{
				var stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(id);
				if (stage != null)
				{
					list.Add(stage);
				}

				// Only logs when no single battle uses the stage; the stage still stays in the
				// list.
				if (!GetSBList().IsNullOrEmpty() && !GetSBList().Any(c => c.stage.id == id))
				{
					Debug.LogError("Not found SingleBattle. stageId=" + id);
				}
			}
			else
			{
				Debug.LogError("Event Error: stageId=0");
				return null;
			}
		}
		return list;
	}

    /// <summary>
    /// Sets up the customize database to open the loadout in build-up mode, then moves to CUSTOMIZE
    /// while caching this scene.
    /// </summary>
    public  void OnButtonLoadout()
	{
        BCF_OutGame_Database.Instance.InitializeCustomize();
        BCF_OutGame_Database.Instance.GetCustomize()
            .SetSelect(  BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT, BCF_OutGame_Database.Customize.Active.BUILD_UP);
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);
    }

    public  void OuButtonArmour()
	{
	}

	public  void OnButtonMissionCheckReward()
	{
		m_missionCheck.OnButtonDetail();
	}

	//
	// MassiveEV 用
	//

	public void OpenEventWebView()
	{
		// Uses the first selected multi battle's stage, or 0 when none is selected, as the lookup
		// key in case the event has no URL.
		var stageId = 0;

		if ( !m_mbSelectList.IsNullOrEmpty() )
		{
			stageId = m_mbSelectList.First().stage.id;
		}
		OpenWebViewForEvent(this, stageId,  GetSelectEventInfo().data.url);
	}

	/// <summary>
	/// With an empty _url, the URL message key comes from the webview param of the multi battle on
	/// _stageId; otherwise _url is itself a message key. If no battle matches, the window opens
	/// with the empty value.
	/// </summary>
	public static void OpenWebViewForEvent( BCF_OutGame_Battle _main, int _stageId, string _url )
	{
		string url = _url;

		if( string.IsNullOrEmpty(url))
		{
			var mbList = _main.GetMBList();

			if( !mbList.IsNullOrEmpty() )
			{
				var mb = mbList.FirstOrDefault( c => c.stage.id == _stageId);
				if( mb != null && mb.param != null)
				{
					url	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, mb.param.webview);
				}
			}
		}
		else
		{
			url	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, url);
		}

		BCR_PopupManager.Instance.OpenWindow5007(url, null);
	}

	/// <summary>
	/// Shows the power requirement. When both limits are set the label is blank and white;
	/// otherwise it shows the min or the max message with [VALUE] filled in, in the warning colour
	/// if the character misses it. With both limits at 0, the text is empty but the colour check
	/// still runs.
	/// </summary>
	public static void SetSubMissionLabel(OBMEREX_UILabel _label, BCR_UserData_Character _character, int _needPowerMin, int _needPowerMax)
	{
		if (_needPowerMin > 0 && _needPowerMax > 0)
		{
			_label.text = string.Empty;
			_label.color = Color.white;
			return;
		}

		var str	= string.Empty;

		if (_needPowerMin > 0)
		{
			var message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_NeedPower1");
			str	= message.Replace( "[VALUE]", _needPowerMin.ToString() );
		}
		else if (_needPowerMax > 0)
		{
			var message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_NeedPower2");
			str	= message.Replace( "[VALUE]", _needPowerMax.ToString() );
		}

		Color color	= Color.white;

		if (!_character.IsNeedPower(_needPowerMin, _needPowerMax))
		{
			color	= BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
		}

		_label.text		= str;
		_label.color	= color;
	}

	/// <summary>
	/// Example: non-event banner 7 gives Bn_MB_0007, and an SB event with banner 12 gives
	/// Bn_SBev_0012. Unknown event types return an empty string.
	/// </summary>
	public static string	GetNormalBannerName(int _bannerId, EventInfo _eventInfo )
	{
		string		name	= string.Empty;

		if ( _eventInfo.detail == null )
		{
			name = Prefix_MB + _bannerId.ToString("0000");
		}
		else
		{
			switch( _eventInfo.data.type )
			{
                case 0:
				case 1:
				case 2:
					name = Prefix_SBev + _eventInfo.data.banner.ToString("0000");
					break;
                case 3:
					name = Prefix_MBev + _eventInfo.data.banner.ToString("0000");
					break;
                case 4:
				case 5:
					name = Prefix_MBev + _eventInfo.data.banner.ToString("0000");
					break;
			}
		}

		return name;
	}

	#endregion

	#region [json]

	/// <summary>
	/// Pairs a server battle with its stage and event; the subclasses add the SB or MB param.
	/// </summary>
	public class BattleInfoBase
	{
		public Battle		battle;
		public BCR_List_BattleStage stage;
        public EventInfo    eventInfo;
	}

	public class BattleInfoSB : BattleInfoBase
	{
		public BCR_List_BattleSingle param;
	}

	public class BattleInfoMB : BattleInfoBase
	{
		public BCR_List_BattleMulti	param;

		public int					playerGauge;
	}

	/// <summary>
	/// Value type, so copies taken from lists are separate, apart from the references they hold. A
	/// default value has a null detail, which marks "no event" throughout this class.
	/// </summary>
	public struct EventInfo
	{
		public EventJson        data;
        public EventDetail      detail;

		public string			ptsName;
	}

    /// <summary>
    /// Parsed by LitJson from an event's data_detail. type is 0 to 2 for single-battle events and 3
    /// to 5 for multi-battle events; stage_id holds the ids the event covers.
    /// </summary>
    public struct EventJson
	{
		public int			not_after;
		public string		url;
		public int 			ranking;
		public List<int>	stage_id;
		public int			banner;
		public int			type;
		public int			id;
		public string		pts_name_key;
		public string		team_name_a;
		public string		team_name_b;
		public string		team_img_a;
		public string		team_img_b;
		public string		team_color_a;
		public string		team_color_b;
		public string		massive_ev_name;
		public string		map;
	}

	#endregion


    /// <summary>
    /// Serializable so the inspector can assign the buttons; BeginBattleSetup toggles every button
    /// except back for each screen.
    /// </summary>
    [Serializable]
    private struct Button
    {
        public BCR_UIButton back;
        public BCR_UIButton marshaling;
        public BCR_UIButton ok;
        public BCR_UIButton home;
        public BCR_UIButton daily;
        public BCR_UIButton rank;
        public BCR_UIButton investment;
        public BCR_UIButton marshaling_ev;
    }


    /// <summary>
    /// GetConditionMarshaling returns this struct by value, so callers get a copy.
    /// </summary>
    public struct ConditionMarshaling
    {
        public int      loadoutCategory;
        public int      loadoutNum;
        public int      needPowerMin;
        public int      needPowerMax;
    }




    /// <summary>
    /// Chains comparisons, and the first one that returns non-zero decides. Example: comparing by
    /// type and then id orders two items of equal type by id. The implicit conversion lets it be
    /// passed wherever a Comparison&lt;T&gt; is expected, such as List.Sort.
    /// </summary>
    public class MultiKeyComp<T>
    {
        private Comparison<T>[] comps;
        public MultiKeyComp(params Comparison<T>[] c)
        {
            comps = c;
        }

        int compare(T x, T y)
        {
            int ret = 0;
            foreach (var c in comps)
            {
                if ((ret = c(x, y)) != 0)
                {
                    break;
                }
            }
            return ret;
        }

        public static implicit operator Comparison<T>(MultiKeyComp<T> arg)
        {
            return new Comparison<T>(arg.compare);
        }
    }

}
