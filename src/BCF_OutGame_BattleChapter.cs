/*
 * Drives a battle-selection panel that fills a wrapping scroll view with either stage rows or
 * battle rows, depending on the chapter Type and on whether a stage is selected. Begin resets
 * per-visit state and calls SetupData, which sets the labels and calls InitializeScrollView; the
 * view then calls OnInitializeItem for each row, and every row reports clicks to OnClickListItem.
 * For Chapter and Daily, clicking a stage row selects it and plays a fade-out; Update's state
 * machine then rebuilds the list through SetupData, plays the fade-in and returns to Idle. Back
 * reverses a stage selection the same way or leaves to the battle scene, and scroll positions are
 * saved per stage in m_prevValueList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class BCF_OutGame_BattleChapter : BCF_OutGame_BattleBase
{
	/// <summary>
	/// Chooses which lists SetupData, OnInitializeItem and UpdateBattleTime read; only Chapter and
	/// Daily have a stage-list step and fade animations.
	/// </summary>
	public enum Type
	{
		Chapter,		// チャプター.
		Daily,			// 日替わりチャプター.
		EventSuddenly,
		/// <summary>
		/// Alias with the same value as EventSuddenly, so the two names compare equal.
		/// </summary>
		Suddenly = EventSuddenly,
		EventOther,		// （その他のイベント）.
		ChapterMulti,	// マルチ.
	}

	/// <summary>
	/// Clicks are accepted only in Idle; in the shown code Idle is entered only through Tutorial or
	/// after a fade-in.
	/// </summary>
	private enum State
	{
		Ready	,
		Idle	,
		FadeIn	,
		FadeOut	,
	}

	/// <summary>
	/// Saved scroll bar position of the battle list for one stage, matched by stageID.
	/// </summary>
	private class ScrollBarValue
	{
		public int		  stageID;
		public float stageValue;
	}

	[System.Serializable]
	private struct StageTime
	{
		public Transform	root;
		public OBMEREX_UILabel	nameLabel;
		public OBMEREX_UILabel	timeLabel;
	}

	[System.Serializable]
	private struct StageInfo
	{
		public OBMEREX_UILabel			titleLabel;
		public OBMEREX_UILabel			beforeLabel;
		public OBMEREX_UILabel			stageNameLabel;
		public OBMEREX_UILabel			stageSubNameLabel;
		public BCR_UIRequestImage	image;
		public TweenAlpha			beforeLabelTween;
		public TweenAlpha			afterTween;
	}

	[System.Serializable]
	private struct StageDetail
	{
		public GameObject			root;
		public BCR_UIButton			button;
		public BCR_UIRequestImage	eventImage;
	}

	[SerializeField]
	private StageTime				m_stageTime;
	[SerializeField]
	private StageInfo				m_stageInfo;
	[SerializeField]
	private StageDetail				m_stageDetail;
	[SerializeField]
	private BCR_UIScrollViewWrap	m_scrollView;
	[SerializeField]
	private TweenAlpha				m_wrapTweenAlpha;
	[SerializeField]
	private TweenPosition			m_wrapTweenPosition;

	private Type							m_type						= Type.Chapter;
	/// <summary>
	/// Below zero means the end time has not been resolved yet; UpdateBattleTime resolves it once
	/// and then only refreshes the label.
	/// </summary>
	private int								m_battleEndTime				= -1;
	private	BCR_List_BattleStage			m_selectStage				= null;
	private List<BCF_OutGame_Battle.BattleInfoSB>	m_selectBattles				= null;
	private List<BCF_OutGame_Battle.BattleInfoMB>	m_selectMultiBattles		= null;
	private List<BCR_List_BattleStage>		m_stages					= null;
	/// <summary>
	/// Holds one entry per stage visited as Chapter; Back clears it when leaving the screen.
	/// </summary>
	private List<ScrollBarValue>			m_prevValueList				= new List<ScrollBarValue>();
	/// <summary>
	/// Scroll position of the stage list, restored when the stage list is rebuilt after Back.
	/// </summary>
	private float							m_stageScorllBarValue		= 0f;
	/// <summary>
	/// Battle-list scroll position for types whose stage has no entry in m_prevValueList; the event
	/// lists are built with it.
	/// </summary>
	private float							m_battleScrollBarValue		= 0f;
	/// <summary>
	/// Tweens started by the latest fade; Update only checks whether this list is empty.
	/// </summary>
	private List<UITweener>					m_tweens					= null;
	private State							m_state						= State.Ready;
	/// <summary>
	/// Set once by ModifyScrollView and never cleared in this class, so the manual row placement
	/// runs at most once per instance.
	/// </summary>
	private bool							m_initializeReposition		= false;
	/// <summary>
	/// Snapshot taken after each InitializeScrollView, restored by OnInitializeEnd when the bar
	/// comes back with size 0.
	/// </summary>
	private float							m_prevScrollBarValue		= 0f;
	private float							m_prevScrollBarSize			= 0f;

	private bool IsSelectStage()
	{
		return m_selectStage != null;
	}

	private void SetState(State _state)
	{
		m_state						= _state;
	}

	public override BCF_OutGame_Battle.BattleSceneType GetSceneType()
	{
		return BCF_OutGame_Battle.BattleSceneType.Chapter;
	}

	/// <summary>
	/// Sets up the wrap view with 3 rows and no callbacks, so the rows exist before Begin fills
	/// them.
	/// </summary>
	public void PreInitialize()
	{
		m_scrollView.Initialize<BCR_UIPanelMissionButton>(
			3, null, null, null, 0 );
	}

	/// <summary>
	/// Only the first stage is kept. Null means the stage list for Chapter and Daily, but
	/// SetupEventChapter reads m_selectStage's fields, so event and multi types need at least one
	/// stage here.
	/// </summary>
	public void Initialize( Type _type, List<BCR_List_BattleStage> _stages )
	{
		m_type						= _type;

		if ( !_stages.IsNullOrEmpty<BCR_List_BattleStage>() )
		{
			m_selectStage			= _stages[0];
		}
		else
		{
			m_selectStage			= null;
		}
	}

	/// <summary>
	/// m_battle must be set before SetupData, which reads every list from it.
	/// </summary>
	public override void Begin( BCF_OutGame_Battle _battle )
	{
		m_battle					= _battle;
		m_battleEndTime				= -1;
		m_scrollView.Clear(true);
		m_tweens					= new List<UITweener>();
		m_state						= State.Ready;

		SetupData();
	}

	public override void Update()
	{
		switch ( m_state )
		{
		// While waiting for Idle, a list with exactly one row is snapped back to its start
		// position each frame.
		case State.Ready:
			{
				List<BCR_UIScrollViewWrap.Item> items = m_scrollView.GetItems();
				if ( !items.IsNullOrEmpty<BCR_UIScrollViewWrap.Item>() && items.Count == 1 )
				{
					m_scrollView.GetScrollView().ResetPosition();
				}
			}
			break;
		
		case State.Idle:
			if (IsSelectStage())
			{
				UpdateBattleTime();
			}
			break;
		
		// Proceeds on the first frame that finds tweens recorded: clears the rows, rebuilds them
		// for the new selection, then starts the fade-in, which records new tweens.
		case State.FadeOut:
			if (!m_tweens.IsNullOrEmpty<UITweener>())
			{
				m_tweens.Clear();
				m_scrollView.Clear(true);
				SetupData();
				PlayFadeInAnimation();
			}
			break;
		
		// PlayFadeInAnimation has just added its tweens, so this branch returns to Idle on the
		// next frame.
		case State.FadeIn:
			if (!m_tweens.IsNullOrEmpty<UITweener>())
			{
				SetState(State.Idle);
			}
			break;
		}
	}

	/// <summary>
	/// Resolves the deadline for the current type once, then each call rewrites the remaining-time
	/// label from it.
	/// </summary>
	private void UpdateBattleTime()
	{
		if ( m_battleEndTime < 0 )
		{

			// Each resolved branch also sets the caption: event-limit text for event and multi
			// types, mission-limit text for Daily.
			if (m_type == Type.EventOther)
			{
				BCF_OutGame_Battle.EventInfo info = m_battle.GetSelectEventInfo();

				m_battleEndTime							= info.data.not_after;
				m_stageTime.nameLabel.text				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage
					(
						BCR_ParamMessageManager.Sheet.UI, "UI_Battle_EventLimitTime"
					);
			}
			else if (m_type == Type.EventSuddenly)
			{
				// First throws on an empty sequence, so the suddenly list must hold at least one
				// battle here.
				m_battleEndTime							= m_battle.GetSBSuddenlyList().First().battle.limit;
				m_stageTime.nameLabel.text				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage
					(
						BCR_ParamMessageManager.Sheet.UI, "UI_Battle_EventLimitTime"
					);
			}
			else if (m_type == Type.ChapterMulti)
			{

				BCF_OutGame_Battle.EventInfo info = m_battle.GetSelectEventInfo();
				// With event detail the deadline comes from the event data; otherwise it is the
				// limit of the multi battle on the selected stage.
				if (info.detail != null)
				{
					m_battleEndTime							= info.data.not_after;
					m_stageTime.nameLabel.text				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage
						(
							BCR_ParamMessageManager.Sheet.UI, "UI_Battle_EventLimitTime"
						);
				}
				else
				{
					// If the selected stage has no multi battle, the index is -1, m_battleEndTime
					// stays -1 and the lookup is retried on the next call.
					int index = m_battle.GetMBSelectList().FindIndex((BCF_OutGame_Battle.BattleInfoMB c) => { return c.stage.id == m_selectStage.id; });
					if (index >= 0)
					{
						m_battleEndTime							= m_battle.GetMBSelectList()[index].battle.limit;
						m_stageTime.nameLabel.text				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage
							(
								BCR_ParamMessageManager.Sheet.UI, "UI_Battle_EventLimitTime"
							);
					}
				}
			}
			else if (m_type == Type.Daily)
			{
				m_battleEndTime							= m_battle.GetSBDailyList().First().battle.limit;
				m_stageTime.nameLabel.text				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage
					(
						BCR_ParamMessageManager.Sheet.UI, "UI_Battle_MissionLimitTime"
					);
			}
			else
			{
				// Chapter has no deadline, so it stays at -1 and this branch runs again on every
				// call.
				m_battleEndTime							= -1;
				m_stageTime.nameLabel.text				= string.Empty;
			}
		}

		// Zero counts as no deadline, so the label is blank for both 0 and -1.
		if ( m_battleEndTime > 0 )
		{
			m_stageTime.timeLabel.text					= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime( m_battleEndTime );
		}
		else
		{
			m_stageTime.timeLabel.text					= string.Empty;
		}
	}

	public override void End()
	{
	}

	public override bool IsLoadComplete()
	{
		return true;
	}

	/// <summary>
	/// Returns false when the screen handles the back press itself and true when it starts leaving
	/// to the battle scene.
	/// </summary>
	public override bool Back()
	{
		// For Chapter and Daily with a stage selected, back only returns to the stage list;
		// passing true plays the slide for leaving a selected stage.
		if (m_type == Type.Chapter || m_type == Type.Daily)
		{
			if (IsSelectStage())
			{
				m_battleEndTime						= -1;
				m_selectStage						= null;

				PlayFadeOutAnimation(true);

				return false;
			}
		}

		// Leaving the screen drops every saved scroll position, so the next visit starts the lists
		// at their tops.
		m_battleEndTime								= -1;
		m_stages									= null;
		m_prevValueList.Clear();
		m_stageScorllBarValue						= 0;
		m_battleScrollBarValue						= 0;

		m_battle.BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.BATTLE
			, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE);

		return true;
	}

	/// <summary>
	/// The flag is ignored; any call puts the screen in Idle so clicks are accepted.
	/// </summary>
	public override void Tutorial(bool _isTutorial)
	{
		SetState(State.Idle);
	}

	/// <summary>
	/// Sets the title, captions and image for the current type and selection, then fills the scroll
	/// view. Each list is initialized only when it has rows, so an empty list leaves the view as
	/// cleared by Begin or Update.
	/// </summary>
	private void SetupData()
	{
		BCR_ParamMessageManager messageManager = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		if (m_type == Type.Chapter)
		{
			m_stageTime.root.gameObject.SetActive(false);
			m_stageDetail.root.SetActive(false);

			if (!IsSelectStage())
			{
				BCF_OutGame_StatusBar.Instance.SetModeTitle(messageManager.GetMessage(BCR_ParamMessageManager.Sheet.UI
															, "UI_Common_Mode_BattleChapter"));

				m_stageInfo.titleLabel.text					= messageManager.GetMessage(BCR_ParamMessageManager.Sheet.UI									
																						, "UI_Battle_Chapter");
				m_stageInfo.beforeLabel.text				= messageManager.GetMessage(BCR_ParamMessageManager.Sheet.UI													
																						, "UI_Battle_ChapterSelect");
				m_stageInfo.stageNameLabel.text				= string.Empty;
				m_stageInfo.stageSubNameLabel.text			= string.Empty;
				m_stageInfo.image.Clear();
	
				// Kept in m_stages, but OnInitializeItem reads GetSBStageList again for Chapter
				// rows.
				m_stages									= m_battle.GetSBStageList();
				InitializeScrollView( m_stages.Count, false, m_stageScorllBarValue );
			}
			else
			{
				BCF_OutGame_StatusBar.Instance.SetModeTitle(messageManager.GetMessage(BCR_ParamMessageManager.Sheet.UI
																, "UI_Common_Mode_BattleMission"));

				m_stageInfo.titleLabel.text					= messageManager.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Battle_Chapter");

				m_stageInfo.beforeLabel.text				= string.Empty;
				m_stageInfo.stageNameLabel.text				= messageManager.GetMessage(BCR_ParamMessageManager.Sheet.Battle, m_selectStage.name_key);
				m_stageInfo.stageSubNameLabel.text			= messageManager.GetMessage(BCR_ParamMessageManager.Sheet.Battle, m_selectStage.no_key);
				// Battles whose stage id matches the selected stage; the same filter is used in
				// SetupEventChapter.
				m_selectBattles								= m_battle.GetSBList().FindAll( ( BCF_OutGame_Battle.BattleInfoSB c ) => { return c.stage.id == m_selectStage.id; } );	 
	
				if ( !m_selectBattles.IsNullOrEmpty<BCF_OutGame_Battle.BattleInfoSB>() )
				{
					// The first visit to a stage adds a saved position of 0; later visits restore
					// what OnClickListItem stored.
					if (!m_prevValueList.Exists((ScrollBarValue c) => c.stageID == m_selectStage.id))
					{
						ScrollBarValue val = new ScrollBarValue();
						val.stageID = m_selectStage.id;
						val.stageValue = 0;
						m_prevValueList.Add(val);

						m_battleScrollBarValue = 0;
					}
					else
					{
						ScrollBarValue val = m_prevValueList.Find((ScrollBarValue c) => c.stageID == m_selectStage.id);
						m_battleScrollBarValue = val.stageValue;
					}

					// Descending priority: with priorities 5 and 2, y - x is negative when x is 5,
					// so the 5 row comes first.
					m_selectBattles.Sort( ( BCF_OutGame_Battle.BattleInfoSB x, BCF_OutGame_Battle.BattleInfoSB y ) =>
					{
						return y.param.priority - x.param.priority;
					} );

					InitializeScrollView ( m_selectBattles.Count, false, m_battleScrollBarValue );
				}
				m_stageInfo.image.Request( m_selectStage.atlas, m_selectStage.icon );
			}
		}
		else if (m_type == Type.ChapterMulti)
		{
			UpdateBattleTime();
			SetupEventChapter( true, true, "UI_Battle_Event" );
		}
		else if (m_type == Type.Daily)
		{
			if (!IsSelectStage())
			{
				BCF_OutGame_StatusBar.Instance.SetModeTitle
					(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI
						, "UI_Common_Mode_BattleChapter_Daily"));

				m_stageDetail.root.SetActive(false);
				m_stageTime.root.gameObject.SetActive(false);
				m_stageInfo.titleLabel.text					= messageManager.GetMessage(BCR_ParamMessageManager.Sheet.UI
																	, "UI_Battle_Daily");

				m_stageInfo.beforeLabel.text				= messageManager.GetMessage(BCR_ParamMessageManager.Sheet.UI
																	, "UI_Battle_ChapterSelect_Daily");
				m_stageInfo.stageNameLabel.text				= string.Empty;
				m_stageInfo.stageSubNameLabel.text			= string.Empty;
				m_stageInfo.image.Clear();
				
				// One row per distinct stage among the daily battles, using Distinct's default
				// equality for BCR_List_BattleStage.
				m_stages									= (from c in m_battle.GetSBDailyList()
																select c.stage).Distinct().ToList();

				// Descending stage id, so stage 12 is listed before stage 7.
				m_stages.Sort	(
									( BCR_List_BattleStage x, BCR_List_BattleStage y ) =>
									{
										return y.id - x.id;
									}
								);
				InitializeScrollView( m_stages.Count, false, m_stageScorllBarValue );
			}
			else
			{
				UpdateBattleTime();
				SetupEventChapter( false, false, "UI_Battle_Daily" );
			}
		}
		else if (m_type == Type.EventSuddenly)
		{
			UpdateBattleTime();
			SetupEventChapter( false, false, "UI_Battle_Event" );
		}
		else if (m_type == Type.EventOther)
		{
			UpdateBattleTime();
			SetupEventChapter( false, true, "UI_Battle_Event" );
		}
	}

	/// <summary>
	/// _multi selects the multi-battle list instead of the single-battle list, and _stageDetail
	/// shows the banner block. From SetupData only ChapterMulti passes _multi as true, and
	/// EventOther and ChapterMulti pass _stageDetail as true.
	/// </summary>
	private void SetupEventChapter( bool _multi, bool _stageDetail, string _titleNameKey )
	{
		BCF_OutGame_StatusBar.Instance.SetModeTitle
			(OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI
				, "UI_Common_Mode_BattleMission"));

		m_stageTime.root.gameObject.SetActive( true );
		// Sets the after-selection tween to full value directly, since these types play no fade.
		m_stageInfo.afterTween.value				= 1;
		m_stageInfo.titleLabel.text					= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage
			(
																BCR_ParamMessageManager.Sheet.UI, _titleNameKey
			);
	
		m_stageInfo.beforeLabel.text				= string.Empty;
		m_stageInfo.stageNameLabel.text				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage
			(
																BCR_ParamMessageManager.Sheet.Battle, m_selectStage.name_key
		);

		m_stageInfo.stageSubNameLabel.text			= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage
			(
																BCR_ParamMessageManager.Sheet.Battle, m_selectStage.no_key
		);
		m_stageDetail.root.SetActive(_stageDetail);

		if ( _stageDetail)
		{
			string fileName								= BCF_OutGame_Battle.GetNormalBannerName( m_selectStage.banner, m_battle.GetSelectEventInfo() );
			m_stageDetail.eventImage.RequestTexture(fileName);
		}

		// Single-battle lists are restored from m_battleScrollBarValue, not from m_prevValueList.
		if ( !_multi )
		{
			m_selectBattles								= m_battle.GetSBList().FindAll( ( BCF_OutGame_Battle.BattleInfoSB c )
																	=>
																	{ return c.stage.id == m_selectStage.id; } );

			if ( !m_selectBattles.IsNullOrEmpty<BCF_OutGame_Battle.BattleInfoSB>() )
			{
				m_selectBattles.Sort	(
											( BCF_OutGame_Battle.BattleInfoSB x, BCF_OutGame_Battle.BattleInfoSB y )
											=> { return y.param.priority - x.param.priority; }
										);
				InitializeScrollView ( m_selectBattles.Count, false, m_battleScrollBarValue );
			}
		}
		else
		{
			// ChapterMulti shows the whole multi list; any other caller filters it to the selected
			// stage.
			if (m_type == Type.ChapterMulti)
			{
				m_selectMultiBattles						= m_battle.GetMBSelectList();
			}
			else
			{
				m_selectMultiBattles						= m_battle.GetMBSelectList().FindAll( ( BCF_OutGame_Battle.BattleInfoMB c )
																	=>
																	{ return c.stage.id == m_selectStage.id; } );
			}
			// Runs before the empty check; an empty list simply gets no gauges. The priority sort
			// that follows only reorders rows, and the gauges already assigned stay with them.
			SetupPlayerGauge(m_selectMultiBattles);
	
			if ( !m_selectMultiBattles.IsNullOrEmpty<BCF_OutGame_Battle.BattleInfoMB>() )
			{
				m_selectMultiBattles.Sort(
											( BCF_OutGame_Battle.BattleInfoMB x, BCF_OutGame_Battle.BattleInfoMB y )
											=> { return y.param.priority - x.param.priority; }
										);
				InitializeScrollView ( m_selectMultiBattles.Count, false, m_battleScrollBarValue );
			}
		}
		m_stageInfo.image.Request( m_selectStage.atlas, m_selectStage.icon );
	}

	/// <summary>
	/// Ranks the battles by user count, then priority, both descending, and gives higher-ranked
	/// battles larger gauges. The list is sorted in place.
	/// </summary>
	private void SetupPlayerGauge(List<BCF_OutGame_Battle.BattleInfoMB> _mbList)
	{
		BCF_OutGame_Battle.MultiKeyComp<BCF_OutGame_Battle.BattleInfoMB> comp = new BCF_OutGame_Battle.MultiKeyComp<BCF_OutGame_Battle.BattleInfoMB>
		(
			( BCF_OutGame_Battle.BattleInfoMB x, BCF_OutGame_Battle.BattleInfoMB y ) =>
				{ return y.battle.user - x.battle.user; },
			( BCF_OutGame_Battle.BattleInfoMB x, BCF_OutGame_Battle.BattleInfoMB y ) =>
				{ return y.param.priority - x.param.priority; }
	   );

		_mbList.Sort(comp);

		// Each step down the ranking subtracts one from limit and halves it, with 1 as the floor.
		// With a PlayerGaugeMax of 3, limit starts at 7 and the gauges run 3, 3, 2, 2, 1, 1, and 1
		// from then on.
		int limit = BCF_OutGame_Battle.PlayerGaugeMax * 2 + 1;
		foreach (var data in _mbList)
		{
			data.playerGauge = Mathf.Max(limit / 2, 1);
			--limit;
		}
	}

	/// <summary>
	/// Only Chapter and Daily animate; for other types the state does not change. _isSelectStage
	/// true (from Back) fades the after-selection label and slides the list right to 309, and false
	/// (a stage click) fades the before label and slides it left to -305.
	/// </summary>
	private void PlayFadeOutAnimation(bool _isSelectStage)
	{
		if (m_type == Type.Chapter || m_type == Type.Daily)
		{
			SetState( State.FadeOut );
			m_tweens.Clear();

			if (!_isSelectStage)
			{
				m_stageInfo.beforeLabelTween.ResetToBeginning();
				m_stageInfo.beforeLabelTween.from				= 1.0f;
				m_stageInfo.beforeLabelTween.to					= 0;
				m_stageInfo.beforeLabelTween.PlayForward();
				m_tweens.Add( m_stageInfo.beforeLabelTween );

				m_wrapTweenPosition.ResetToBeginning();
				// y and z are kept from the tween's current start, so only x moves.
				m_wrapTweenPosition.from						= new Vector3( 0, m_wrapTweenPosition.from.y, m_wrapTweenPosition.from.z );
				m_wrapTweenPosition.to							= new Vector3( -305, m_wrapTweenPosition.from.y, m_wrapTweenPosition.from.z );
				m_wrapTweenPosition.PlayForward();
				m_tweens.Add( m_wrapTweenPosition );
			}
			else
			{
				m_stageInfo.afterTween.ResetToBeginning();
				m_stageInfo.afterTween.from						= 1.0f;
				m_stageInfo.afterTween.to						= 0;
				m_stageInfo.afterTween.PlayForward();
				m_tweens.Add( m_stageInfo.afterTween );

				m_wrapTweenPosition.ResetToBeginning();
				m_wrapTweenPosition.from						= new Vector3( 0, m_wrapTweenPosition.from.y, m_wrapTweenPosition.from.z );
				m_wrapTweenPosition.to							= new Vector3( 309, m_wrapTweenPosition.from.y, m_wrapTweenPosition.from.z );
				m_wrapTweenPosition.PlayForward();
				m_tweens.Add( m_wrapTweenPosition );
			}

			// The list alpha fades out in both directions, and its tween is recorded for Update as
			// well.
			m_wrapTweenAlpha.ResetToBeginning();
			m_wrapTweenAlpha.from							= 1.0f;
			m_wrapTweenAlpha.to								= 0;
			m_wrapTweenAlpha.PlayForward();
			m_tweens.Add( m_wrapTweenAlpha );
		}
	}

	/// <summary>
	/// Mirrors the fade-out: a newly selected stage's battle list enters from +309, and a stage
	/// list shown after Back enters from -305. m_tweens is not cleared here because Update has just
	/// cleared it.
	/// </summary>
	private void PlayFadeInAnimation()
	{
		if (m_type == Type.Chapter || m_type == Type.Daily)
		{
			SetState( State.FadeIn );
			if ( IsSelectStage() )
			{
				m_stageInfo.afterTween.ResetToBeginning();
				m_stageInfo.afterTween.from					= 0;
				m_stageInfo.afterTween.to					= 1.0f;
				m_stageInfo.afterTween.PlayForward();
				m_tweens.Add( m_stageInfo.afterTween );

				m_wrapTweenPosition.ResetToBeginning();
				m_wrapTweenPosition.from					= new Vector3( 309, m_wrapTweenPosition.from.y, m_wrapTweenPosition.from.z );
				m_wrapTweenPosition.to						= new Vector3( 0, m_wrapTweenPosition.from.y, m_wrapTweenPosition.from.z );
				m_wrapTweenPosition.PlayForward();
				m_tweens.Add( m_wrapTweenPosition );
			}
			else
			{
				m_stageInfo.beforeLabelTween.ResetToBeginning();
				m_stageInfo.beforeLabelTween.from			= 0;
				m_stageInfo.beforeLabelTween.to				= 1.0f;
				m_stageInfo.beforeLabelTween.PlayForward();
				m_tweens.Add( m_stageInfo.beforeLabelTween );

				m_wrapTweenPosition.ResetToBeginning();
				m_wrapTweenPosition.from					= new Vector3( -305, m_wrapTweenPosition.from.y, m_wrapTweenPosition.from.z );
				m_wrapTweenPosition.to						= new Vector3( 0, m_wrapTweenPosition.from.y, m_wrapTweenPosition.from.z );
				m_wrapTweenPosition.PlayForward();
				m_tweens.Add( m_wrapTweenPosition );
			}

			m_wrapTweenAlpha.ResetToBeginning();
			m_wrapTweenAlpha.from							= 0;
			m_wrapTweenAlpha.to								= 1.0f;
			m_wrapTweenAlpha.PlayForward();
			m_tweens.Add( m_wrapTweenAlpha );
		}
	}

	/// <summary>
	/// Rebuilds the wrap view with _count rows and restores the bar to _scrollValue. In the shown
	/// calls _isModify is always false.
	/// </summary>
	private void InitializeScrollView( int _count, bool _isModify, float _scrollValue )
	{
		// Registered before Initialize, so the handler is in place whenever the view reports it
		// has finished.
		m_scrollView.onInitilizeEnd						= OnInitializeEnd;

		m_scrollView.Initialize<BCR_UIPanelMissionButton>(
			_count, OnInitializeItem, null, null, 0 );

		m_scrollView.GetScrollBar().value				= _scrollValue;
		// Read back from the bar rather than from _scrollValue, so the snapshot holds whatever
		// value the bar accepted.
		m_prevScrollBarValue							= m_scrollView.GetScrollBar().value;
		m_prevScrollBarSize								= m_scrollView.GetScrollBar().barSize;

		if ( _isModify )
		{
			ModifyScrollView();
		}
	}

	/// <summary>
	/// Places every row at x unchanged and y = -itemSize * index; with an itemSize of 100, row 2
	/// lands at y = -200.
	/// </summary>
	private void ModifyScrollView()
	{
		if ( !m_initializeReposition )
		{
			List<BCR_UIScrollViewWrap.Item> items = m_scrollView.GetItems();

			foreach ( BCR_UIScrollViewWrap.Item item in items )
			{
				item.transform.localPosition			= new Vector3( item.transform.localPosition.x
																 , -m_scrollView.GetWrapContent().itemSize * item.index
																 , item.transform.localPosition.z );
			}

			m_initializeReposition						= true;
		}
	}

	private void OnInitializeEnd()
	{
		// Snaps to the start only when neither list has a saved position above zero, so a stored
		// position is not overwritten.
		if (!m_initializeReposition && m_stageScorllBarValue <= 0 && m_battleScrollBarValue <= 0 )
		{
			m_scrollView.ResetPosition();
		}

		// A bar size of 0 is replaced by the values captured in InitializeScrollView.
		if(m_scrollView.GetScrollBar().barSize == 0)
		{
			m_scrollView.GetScrollBar().value = m_prevScrollBarValue;
			m_scrollView.GetScrollBar().barSize = m_prevScrollBarSize;
		}
	}

	/// <summary>
	/// Fills one row for _index from the list that matches the type and selection; rows without a
	/// BCR_UIPanelMissionButton are skipped.
	/// </summary>
	private void OnInitializeItem( BCR_UIButton _btn, int _index )
	{
		BCR_UIPanelMissionButton missionButton			= _btn.GetComponent<BCR_UIPanelMissionButton>();

		if ( missionButton == null )
		{
			return;
		}

		// Removes the row's callback before setup assigns one, so the row keeps no handler set
		// before this call.
		missionButton.SetCallBack(null);

		if (m_type == Type.Chapter)
		{
			if ( !IsSelectStage() )
			{
				OninitializeItemSBStage(m_battle.GetSBStageList(), missionButton, _index);
			}
			else
			{
				OnInitializeItemSBChpater( missionButton, _index );
			}
		}
		else if (m_type == Type.ChapterMulti)
		{
			BCF_OutGame_Battle.BattleInfoMB battleInfo	= m_selectMultiBattles.ElementAt( _index );
			bool isNext = false;
			// isNext is true only when the battle's unlock_id points to a battle in the same list
			// whose state is 0 or 1.
			if (battleInfo.param.unlock_id > 0)
			{
				BCF_OutGame_Battle.BattleInfoMB preInfo = m_selectMultiBattles.Find((BCF_OutGame_Battle.BattleInfoMB c) => { return c.battle.id == battleInfo.param.unlock_id; });
				if (preInfo != null)
				{
					int state = preInfo.battle.state;
					if (state == 0 || state == 1)
					{
						isNext = true;
					}
				}
			}
			missionButton.SetupMulti(battleInfo.battle,isNext, OnClickListItem, battleInfo.playerGauge);
			missionButton.GetButton().ResetToBegginningImmidiate();
		}
		else if (m_type == Type.Daily)
		{
			if ( !IsSelectStage() )
			{
				OninitializeItemSBStage(m_stages, missionButton, _index);
			}
			else
			{
				OnInitializeItemSBChpater( missionButton, _index );
			}
		}
		else if (m_type == Type.EventSuddenly || m_type == Type.EventOther)
		{
			OnInitializeItemSBChpater( missionButton, _index );
		}
	}

	/// <summary>
	/// Negative indexes are ignored; ElementAt throws for an index past the end of _stages.
	/// </summary>
	private void OninitializeItemSBStage(List<BCR_List_BattleStage> _stages, BCR_UIPanelMissionButton _btn, int _index)
	{
		if (_index < 0)
		{
			return;
		}

		BCR_List_BattleStage stage						= _stages.ElementAt( _index );
		// This filter matches on param.stage_id, unlike the stage.id match used for the
		// selected-stage lists.
		List<BCF_OutGame_Battle.BattleInfoSB> battleInfos	= m_battle.GetSBList().Where( ( BCF_OutGame_Battle.BattleInfoSB c ) => { return c.param.stage_id == stage.id; } ).ToList();

		_btn.Setup(stage, battleInfos, OnClickListItem);
		_btn.GetButton().ResetToBegginningImmidiate();
	}

	private void OnInitializeItemSBChpater( BCR_UIPanelMissionButton _btn, int _index )
	{
		if ( _index < 0 )
		{
			return;
		}

		BCF_OutGame_Battle.BattleInfoSB battleInfo			= m_selectBattles.ElementAt( _index );
		// True only when event detail exists and its data type is 0; the button receives the
		// opposite value.
		bool isQuestDetail = battleInfo.eventInfo.detail != null ? battleInfo.eventInfo.data.type == 0 : false;
		_btn.Setup( battleInfo.battle, OnClickListItem, !isQuestDetail);
		_btn.GetButton().ResetToBegginningImmidiate();
	}

	/// <summary>
	/// Receives clicks from all three row kinds and branches on type and selection, not on the row.
	/// </summary>
	private void OnClickListItem( BCR_UIPanelMissionButton _button, BCR_UIPanelMissionButton.ButtonEvent _event )
	{
		if ( m_state != State.Idle )
		{
			return;
		}

		// Clicks are dropped while a network request is in progress, so a scene move or popup
		// cannot start during it.
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}

		BCR.Network.Task.Battle battle					= _button.GetBattle();
		if (m_type == Type.ChapterMulti)
		{
			// Saves the current scroll position before leaving, either in the stage's entry or in
			// m_battleScrollBarValue when the stage has none.
			int index = m_prevValueList.FindIndex((ScrollBarValue c) => c.stageID == m_selectStage.id);
			if (index >= 0)
			{
				m_prevValueList[index].stageValue		= m_scrollView.GetScrollBar().value;
			}
			else
			{
				m_battleScrollBarValue					= m_scrollView.GetScrollBar().value;
			}

			if ( _event == BCR_UIPanelMissionButton.ButtonEvent.Decide )
			{
                m_battle.SetBattle(battle);
				m_battle.MoveSceneBattleMissionCheck();                
			}
			else if( _event == BCR_UIPanelMissionButton.ButtonEvent.Detail )
			{
				// The battle's webview key is looked up in the UI message sheet to get the address
				// the popup opens.
				BCF_OutGame_Battle.BattleInfoMB battleInfo;
				m_battle.GetMB(battle.id, out battleInfo);
				string url = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, battleInfo.param.webview);
				BCR_PopupManager.Instance.OpenWindow5007(url, null);
			}
		}
		else if ( IsSelectStage() )
		{
			int index = m_prevValueList.FindIndex((ScrollBarValue c) => c.stageID == m_selectStage.id);
			if (index >= 0)
			{
				m_prevValueList[index].stageValue		= m_scrollView.GetScrollBar().value;
			}
			else
			{
				m_battleScrollBarValue					= m_scrollView.GetScrollBar().value;
			}

			if ( _event == BCR_UIPanelMissionButton.ButtonEvent.Decide )
			{
				m_battle.MoveSceneBattleMissionCheck( _button );
			}
			else if( _event == BCR_UIPanelMissionButton.ButtonEvent.Detail )
			{
				// FirstOrDefault yields null when no single battle has this id, and that null is
				// passed on as it is.
				BCF_OutGame_Battle.BattleInfoSB battleInfo		= m_battle.GetSBList().FirstOrDefault((BCF_OutGame_Battle.BattleInfoSB c) => { return c.battle.id == battle.id; });
				m_battle.OpenClearSBRewardWindow( battleInfo );
			}
		}
		else
		{
			// A stage-row click: saves the stage list's position, selects the stage and resolves
			// its deadline, then fades out so Update can rebuild the list as that stage's battles.
			m_stageScorllBarValue						= m_scrollView.GetScrollBar().value;
			m_selectStage								= _button.GetBattleStage();
			UpdateBattleTime();
			PlayFadeOutAnimation(false);
		}
	}
}
