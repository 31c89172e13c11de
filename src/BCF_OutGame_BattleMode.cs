/*
 * Drives the battle-mode selection screen. Begin refills the single-battle panel on every call:
 * ticket labels, the latest mission, and the daily and surprise buttons. It builds the
 * multi-battle banners and the event banner only on the first call, guarded by m_setup.
 * IsLoadComplete reports ready once the mission button and every queued image have loaded, and it
 * may queue the chapter-unlock sequence. CheckTutorial then walks a fixed chain of one-shot
 * windows, each re-entering it through its close callback, while Update refreshes tickets when
 * idle and polls fades and the unlock animation otherwise.
 */
using UnityEngine;
using System;
using OBMEREX.DebugLog;
using OBMEREX;
using BCE;
using LitJson;
using System.Collections.Generic;
using System.Linq;
//-----------------------------------------
using BCR;
using OBMEREX.Audio;
using BCR.Network.Task;

/// <summary>
/// [OutGame] バトル選択シーン
/// </summary>
[Serializable]
public class BCF_OutGame_BattleMode : BCF_OutGame_BattleBase
{
	// マルチバトル赤チーム
	const int RED = 0;
	// マルチバトル青チーム
	const int BLUE = 1;

	/// <summary>
	/// ソロバトル
	/// </summary>
	[SerializeField]
	private SingleBattle m_sb = new SingleBattle();

	/// <summary>
	/// メッセージウィンドウ
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabWindow3028	= null;

	// 最新バトル
	BCF_OutGame_Battle.BattleInfoSB m_latestBattle = default(BCF_OutGame_Battle.BattleInfoSB);

	/// <summary>
	/// Its panel alpha is zeroed before the first setup and later set through SetAlpha; its enabled
	/// flag stops scrolling during load and unlock, and CheckTutorial turns it back on when the
	/// chain ends.
	/// </summary>
	[SerializeField]
	private UIScrollView m_scrollview = null;

	/// <summary>
	/// Holds the UITable that lays out the panels; it is disabled for the unlock animation and
	/// repositioned after it so the hidden unlock row closes up.
	/// </summary>
	[SerializeField]
	private Transform m_scrollParent = null;

	/// <summary>
	/// ユーザーステータス
	/// </summary>
	BCR.Network.Task.UserStatus m_userStatus = new BCR.Network.Task.UserStatus();

	/// <summary>
	/// 必要チケットテキスト
	/// </summary>
	string m_ticketFullText = null;

	/// <summary>
	/// 必要チケットテキスト
	/// </summary>
	string m_ticketTimeText = null;

	/// <summary>
	/// ボタン画像
	/// </summary>
	List<BCR_UIRequestImage> m_imageLoadList = new List<BCR_UIRequestImage>();

	/// <summary>
	/// Set up again on every Begin with the current battle controller.
	/// </summary>
	[SerializeField]
	private BCR_UIBattleModeSingle m_modeSingle;

	/// <summary>
	/// Receives one banner per distinct multi-battle stage, in the order Begin first meets each
	/// stage id.
	/// </summary>
	[SerializeField]
	private BCR_UIBattleModeMultiButton m_modeMulti;

	// マルチバトルオープンしているか
	bool m_multiUnlock = false;

	// セットアップ完了したか
	bool m_setup = false;

	/// <summary>
	/// Chooses what Update polls; None is the idle state in which ticket text refreshes.
	/// </summary>
	State m_state = State.None;

	public void SetAlpha(float alpha)
	{
		m_scrollview.panel.alpha = alpha;
	}

	/// <summary>
	/// TutorialMB, TutorialDaily, MassiveEVWelcome and TotorialABDownLoad have no Update case; they
	/// only mark that a window is open, and that window's callback moves the flow on.
	/// </summary>
	private enum State
	{
		None,
		TutorialMB,
		TutorialDaily,
		TutorialUnlockStageInit,
		TutorialUnlockStage,
		MassiveEVWelcome,
		TotorialABDownLoad,
		MoveABDownLoad,
		ABDownLoad,
		FadeInABDownLoad,
	}

	public override BCF_OutGame_Battle.BattleSceneType GetSceneType()
	{
		return BCF_OutGame_Battle.BattleSceneType.Mode;
	}

	/// <summary>
	/// Can run more than once: everything above the m_setup check runs each call, and the
	/// multi-battle and banner setup below it runs only the first time.
	/// </summary>
	public override void Begin( BCF_OutGame_Battle _battle )
	{
		if ( !m_setup )
		{
			// Hidden until the first setup completes.
			m_scrollview.panel.alpha = 0.0f;
		}

		// A fresh list each call, so IsLoadComplete waits only on images requested by this call
		// and by the first-time setup.
		m_imageLoadList = new List<BCR_UIRequestImage>();
		m_battle = _battle;

		m_ticketFullText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_TicketTimeFull" );
		m_ticketTimeText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Battle_TicketTime" );
		m_sb.ticketText  = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_SingleTicket" );
		// Must follow the assignments above, since it substitutes into m_sb.ticketText and
		// m_ticketTimeText and reads tickets through m_battle.
		UpdateSingleBattle();
		m_sb.pastStageButton.ResetToBegginningImmidiate();
		// Cleared campaign entries sorted by ascending battle id, so the last one has the highest
		// cleared id.
		List<BCF_OutGame_Battle.BattleInfoSB> clearedSbCampainList = _battle.GetSBCampainList().FindAll(c => c.battle.state == (int)BCR.Network.Task.Battle.State.Cleared);
		clearedSbCampainList.Sort((x,y) => x.battle.id - y.battle.id);
		if ( clearedSbCampainList.IsNullOrEmpty() )
		{
			// With nothing cleared, falls back to the last entry of the unsorted campaign list;
			// Last throws if that list is empty.
			m_latestBattle = _battle.GetSBCampainList().Last();
		}
		else
		{
			m_latestBattle = clearedSbCampainList.Last();
		}
		// The button shows the latest battle, sends taps to OnButtonMission and hands its mission
		// check to the battle controller.
		m_sb.missoinButton.Setup( m_latestBattle.battle, OnButtonMission, _drawBattleMissionClear:true);
		m_sb.missoinButton.SetCallBack( m_battle.MoveSceneBattleMissionCheck );
		if ( _battle.GetSBDailyList().IsNullOrEmpty() )
		{
			// No daily battles: the button is hidden and no image is queued.
			m_sb.dailyButton.gameObject.SetActive( false );
		}
		else
		{
			m_sb.dailyImage.Request();
			m_imageLoadList.Add( m_sb.dailyImage );
		}

		if ( _battle.GetSBSuddenlyList().IsNullOrEmpty() )
		{
			m_sb.suddenlyButton.gameObject.SetActive( false );
		}
		else
		{
			m_sb.suddenlyImage.Request();
			m_imageLoadList.Add( m_sb.suddenlyImage );
		}

		m_modeSingle.Setup( _battle );

		// On later calls the banners built on the first call are kept as they are.
		if ( m_setup )
		{
			return;
		}
		
		// マルチバトルグランドオープン条件
		int multiBattleUnlock = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.MULTI_BATTLE_UNLOCK );

		m_multiUnlock = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsProgress( multiBattleUnlock );
		
		if( !m_multiUnlock)
		{	//マルチバトルオープンしていない場合
			// Multi battle still locked: only the single-battle banner is hidden, and the multi
			// panel is left untouched.
			m_sb.banner.gameObject.SetActive( false );
			m_setup = true;
			return;
		}

		if(_battle.IsEvent() == false && _battle.GetMBList().IsNullOrEmpty())
		{	//マルチバトルグランドオープンしていてもイベント・マルチ共にない場合
			// Multi is open but has neither an event nor a battle, so the banner stays hidden and
			// the scroll view is reset before returning.
			SetupBannerNoEvent();
			Debug.LogError("イベント・マルチバトルが開催されていません");
			m_scrollview.ResetPosition();
			m_setup = true;
			return;
		}

		// mb list
		bool mode_active	= m_multiUnlock;
		bool mbEvent	= _battle.IsMBBigEvent();
		bool sbEvent		= _battle.IsSBEvent();

		// Reaching this point means m_multiUnlock is true, so the multi panel is always shown
		// here.
		m_modeMulti.SetActive(mode_active);

		// マルチバトルL
		if(mbEvent)
		{	//マルチチームバトルする場合
			// The first MB_SCORE or MB_COIN_ADD event feeds the large multi banner; FirstOrDefault
			// yields a default EventInfo when none matches.
			BCF_OutGame_Battle.EventInfo info = _battle.GetEventList().FirstOrDefault( c=>c.data.type==(int)BCR.Network.Task.EventInfo.Type.MB_SCORE || c.data.type==(int)BCR.Network.Task.EventInfo.Type.MB_COIN_ADD );
			m_modeMulti.SetupL(_battle, info);
		}

		BCF_OutGame_Battle.EventInfo multi_info = new BCF_OutGame_Battle.EventInfo();
		
		// Replaces the value created above; with no MB_POINT event it is the default, whose null
		// detail is tested in the stage loop.
		multi_info = _battle.GetEventList().FirstOrDefault( c=>c.data.type==(int)BCR.Network.Task.EventInfo.Type.MB_POINT );

		// バナーチェック(スコアイベント or コインイベント)
		if(!mbEvent && sbEvent)
		{	//Massiveイベントでない場合、バナー設定
			// The single-event banner is set up only when no big multi event is running.
			BCF_OutGame_Battle.EventInfo banner_info = _battle.GetEventList().FirstOrDefault( c=>
                                                                                             c.data.type==(int)BCR.Network.Task.EventInfo.Type.SB_SCORE ||
                                                                                             c.data.type==(int)BCR.Network.Task.EventInfo.Type.SB_COIN_ADD ||
                                                                                             c.data.type==(int)BCR.Network.Task.EventInfo.Type.SB_SCORE_MULTI );

			SetupBannerMBPointAndSBEvent(banner_info, multi_info);
		}

		// マルチ毎の設定
		List<int> stage_list = new List<int>();

		List<BCF_OutGame_Battle.BattleInfoMB> mb_list = _battle.GetMBList();
		
		// Ascending priority, then ascending stage id: priorities 2, 1, 1 with ids 5, 9, 3 give
		// the order 3, 9, 5.
		mb_list.Sort((a, b) => a.stage.priority == b.stage.priority ? (a.stage.id - b.stage.id) : (a.stage.priority - b.stage.priority));
	
		if ( mb_list != null)
		{
			if ( mb_list.Count > 0 )
			{
				// The large banner is requested once when at least one multi battle exists.
				m_modeMulti.CheckCreateBannerL();
			}

			for( int i = 0; i < mb_list.Count; ++i)
			{	// ステージ設定
				// Several battles can share a stage; only the first battle of each stage id gets a
				// banner.
				if(!stage_list.Exists(c => c == mb_list[i].stage.id))
				{
					// The MB_POINT event goes only to the banner whose stage matches the event's
					// first stage id; the others get an empty EventInfo.
					if(multi_info.detail != null && multi_info.data.stage_id[0] == mb_list[i].stage.id)
					{	//マルチイベントでのポイント獲得時
						m_modeMulti.SetupMB( _battle, multi_info, mb_list[i].stage.id );
					}
					else
					{
						m_modeMulti.SetupMB( _battle, new BCF_OutGame_Battle.EventInfo(), mb_list[i].stage.id );
					}
					stage_list.Add( mb_list[i].stage.id );

					// The index is the count of distinct stages so far minus one, matching the
					// order of the SetupMB calls, so the banner's image joins the load wait.
					m_imageLoadList.Add(m_modeMulti.GetBanner(stage_list.Count-1).GetBannerImage());
				}
			}
		}

		m_scrollview.ResetPosition();

		m_setup = true;
	}
	
	public override void Update()
	{
		switch( m_state )
		{
		case State.None:
			// チケット更新
			if ( Time.frameCount % 10 == 0 )
			{
				UpdateSingleBattle();
				UpdateMultiBattle();
			}
			break;
		case State.MoveABDownLoad:
			{
				UpdateABDownLoadTutorial();
			}
			break;
		case State.ABDownLoad:
			break;
		case State.FadeInABDownLoad:
			UpdateFadeInABDownLoad();
			break;

		// Waits here until Tutorial(false) calls CheckTutorial, which sees this state and starts
		// UnlockStage.
		case State.TutorialUnlockStageInit:
			// UpdateがあるのでTutorialBeginの無駄を省く為１つ上のステートを通る
			break;
		case State.TutorialUnlockStage:
			// Once the animation stops, the unlock row is hidden and the table is re-laid out.
			// m_state is set to None before CheckTutorial, so the chain continues with the
			// multi-battle step instead of replaying the unlock.
			if ( !m_sb.unlockStageAnim.isPlaying )
			{
				m_sb.unlockStageAnim.enabled = false;
				m_sb.unlockStagePanel.enabled = false;
				m_sb.unlockStageButton.gameObject.SetActive( false );
				m_sb.nextStageObj.SetActive( false );
				m_scrollParent.GetComponent<UITable>().Reposition();
				m_state = State.None;
				m_scrollview.enabled = false;
				CheckTutorial();
			}
			break;
		}
	}
	
	public override void End()
	{
	}
	
	public override bool Back()
	{
		// Returns true after starting the load of the top scene, which is destroyed rather than
		// cached.
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel( BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
		
		return true;
	}

	public override void Tutorial( bool _isTutorial )
	{
		// In tutorial mode only the single-battle select window is shown, anchored to the mission
		// button; otherwise the chain of one-shot windows starts.
		if ( _isTutorial )
		{
			OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStart( BCR_TutorialWindowData.TutorialWindowID.SINGLE_BATTLE_SELECT, m_sb.missoinButton.GetButton() );
		}
		else
		{
			CheckTutorial();
		}
	}

	/// <summary>
	/// Runs at scene start and as the close callback of each window it opens, so each call shows
	/// the next pending step in this order: stage unlock, multi-battle open, asset download, daily
	/// battle, event welcome. When none applies, scrolling and input are enabled.
	/// </summary>
	private void CheckTutorial()
	{
		// bcf_contents_open
		if ( m_state == State.TutorialUnlockStage || m_state == State.TutorialUnlockStageInit )
		{
			UnlockStage();
		}
		else if ( BeginMultiOverlay() )
		{
			m_state = State.TutorialMB;	
		}
		else if ( BeginABDownLoadTutorial() )
		{
			m_state = State.TotorialABDownLoad;
		}
		else if ( BeginTutorialDaily() )
		{
			m_state = State.TutorialDaily;	
		}
		else if( BeginMassiveEVWelcome() )
		{
			m_state = State.MassiveEVWelcome;
		}
		else
		{
			m_state = State.None;
			m_scrollview.enabled = true; // シーン開始時に表示飛んでくるのでこのへんで有効にする
			
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		}
	}

	private bool BeginMultiOverlay()
	{
		int multiBattleUnlock = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.MULTI_BATTLE_UNLOCK );
		bool unlock = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsProgress( multiBattleUnlock );

		// Shown once: the tutorial id is saved right after the window opens, so the callback's
		// CheckTutorial skips this step.
		if ( unlock && !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial( (int)BCR_TutorialWindowData.TutorialSpecialID.CONTENTS_OPEN_MULTI ) )
		{
			OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(
				BCR_TutorialWindowData.TutorialWindowID.MULTIBATTLE_OPEN,
				CheckTutorial
				);

			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID( (int)BCR_TutorialWindowData.TutorialSpecialID.CONTENTS_OPEN_MULTI );
			return true;
		}

		return false;
	}

	// DLウィンドウ表示フラグが立っていればDL案内ウィンドウを開く
	// 始めるのならDLシーンへ
	private bool BeginABDownLoadTutorial()
    {
        BCF_OutGame_Database.BattleData battleData = BCF_OutGame_Database.Instance.GetBattle();

        // No battle data means no download prompt.
        if ( battleData == null )
        {
            return false;
        }

        // Both answers of the window clear the flag, so one raised flag leads to one prompt.
        if ( BCF_OutGame_Database.Instance.GetBattle().IsDisplayABWindow() )
        {
            // ダウンロードウィンドウ表示
            BCR_PopupManager.Instance.OpenWindow0019( OnNoABDownLoadTutorial, BeginMoveABDownLoad );
            return true;
        }

        return false;
    }
    //--------------------------------------------------------------

    //--------------------------------------------------------------
    // DL今度にします
    private void OnNoABDownLoadTutorial()
    {
        // Clearing the flag first keeps the later CheckTutorial from reopening the prompt. A
        // follow-up notice explains how to download later, and closing it resumes the chain.
        BCF_OutGame_Database.Instance.GetBattle().SetDisplayABWindow( false );
        BCR_PopupManager.Instance.Close();
        //--------------------------------------------------------------
        // ダウンロードを開くには
        // ウィンドウを閉じて、HOMEボタンからダウンロード出来ます
        BCR_PopupManager.Instance.OpenWindow0019_2(
            () =>
            {
                BCR_PopupManager.Instance.Close();
                CheckTutorial();
            }
        );
    }
    //--------------------------------------------------------------

    //--------------------------------------------------------------
    // DLシーンへ
    private void BeginMoveABDownLoad()
    {
        //--------------------------------------------------------------
        BCF_OutGame_Database.Instance.GetBattle().SetDisplayABWindow( false );
        BCR_PopupManager.Instance.Close();
        //--------------------------------------------------------------
        m_state = State.MoveABDownLoad;
        // Update polls in MoveABDownLoad until this fade ends, then loads the download scene.
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut();
        // 待機
        // フェードアウト完了検知
    }
	//--------------------------------------------------------------

	//--------------------------------------------------------------
	// シーン遷移待ち
	private void UpdateABDownLoadTutorial()
	{
		//--------------------------------------------------------------
		// フェードアウト完了検知
		if ( OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade() == false )
		{
			return;
		}

		//--------------------------------------------------------------
		LoadABDownLoadScene();
        //--------------------------------------------------------------
    }
    //--------------------------------------------------------------

    //--------------------------------------------------------------
    // DLシーンのロード
    private void LoadABDownLoadScene()
    {
        //--------------------------------------------------------------
        m_state = State.ABDownLoad;
        // The battle and status-bar panels are hidden while the download scene loads additively;
        // BeginFadeInABDownLoad runs when loading ends and restores them.
        m_battle.DeactivatePanel();
        BCF_OutGame_StatusBar.Instance.DeactivatePanel();
        BCF_OutGame_ABDownload.LoadLevelAdditive( new string[] { "START", "ALL" }, BeginFadeInABDownLoad );
        // 待機
    }
    //--------------------------------------------------------------

    //--------------------------------------------------------------
    // フェードイン
    private void BeginFadeInABDownLoad()
    {
        // Update waits in this state for the fade-in to end, then resumes CheckTutorial.
        m_state = State.FadeInABDownLoad;
        OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeIn();
        m_battle.ActivatePanel();
        BCF_OutGame_StatusBar.Instance.ActivatePanel();

        // 待機
        // フェードイン完了検知
    }
    //--------------------------------------------------------------

    //--------------------------------------------------------------
    private void UpdateFadeInABDownLoad()
    {
        //--------------------------------------------------------------
        if ( OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade() == false )
        {
            return;
        }

        //--------------------------------------------------------------
        CheckTutorial();
        //--------------------------------------------------------------
    }
    //--------------------------------------------------------------

    private bool BeginTutorialDaily()
	{
		// バトルディリー開始条件
		int dailyBattleID = 11;

		// Shown once, when user progress has reached the fixed daily-battle id and the daily
		// tutorial is not yet recorded.
		if ( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsProgress( dailyBattleID ) 
		    && !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial( (int)BCR_TutorialWindowData.TutorialSpecialID.BATTLE_DAILY ) )
		{
			OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(
				BCR_TutorialWindowData.TutorialWindowID.BATTLE_DAILY,
				CheckTutorial
				);

			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID( (int)BCR_TutorialWindowData.TutorialSpecialID.BATTLE_DAILY );
			return true;
		}

		return false;
	}

	/// <summary>
	/// True only when the stage id is above 1, the latest battle is the lowest-id single battle of
	/// its stage, and the stage is not saved as unlocked. For example, if stage 3 holds battles
	/// 205, 206 and 207 and the latest is 205, it stays true until AddUnlockStage(3) is saved.
	/// </summary>
	private bool BeginUnlockStage()
	{
		int stage_id = m_latestBattle.param.stage_id;

		if ( stage_id <= 1 )
		{
			return false;
		}

		List<BCR_List_BattleSingle> stageinfo = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattleList().FindAll( c => c.stage_id == stage_id );

		if ( stageinfo.IsNullOrEmpty() )
		{
			return false;
		}

		stageinfo.Sort( ( x, y ) => ( x.id - y.id ) );

		if ( m_latestBattle.battle.id != stageinfo[ 0 ].id )
		{
			return false;
		}

		if ( OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsUnlockStage( stage_id ) )
		{
			return false;
		}

		return true;
	}

	private bool BeginMassiveEVWelcome()
	{
		int multiBattleUnlock = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.MULTI_BATTLE_UNLOCK );
		
		if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsProgress( multiBattleUnlock ) )
		{	//マルチバトルグランドオープンしている場合
			// Applies only to an MB_COIN_ADD event the user has not joined; the id is saved first
			// so the window opens once, and its callback requests the user's team.
			if( m_battle.GetMBEventInfo().data.type == (int)BCR.Network.Task.EventInfo.Type.MB_COIN_ADD
			   && OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsJoinEventId(m_battle.GetMBEventInfo().data.id) == false )	//未参加の場合
			{	//参加していない場合
				OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddJoinEventId(m_battle.GetMBEventInfo().data.id);
				string prefabName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.MassiveTeamWindow, m_battle.GetMBEventInfo().data.url );
				BCR_PopupManager.Instance.OpenWindow5007(prefabName,OpenMassiveEVTeamWindow);
			}
		}

		return false;
	}

	/// <summary>
	/// Polled until true: waits for the first setup, the mission button and every queued image.
	/// </summary>
	public override bool IsLoadComplete()
	{
		if ( m_sb.missoinButton.IsLoadComplete() == false )
		{
			return false;
		}
		if ( !m_imageLoadList.IsNullOrEmpty() )
		{
			if ( m_imageLoadList.Any(c => c.IsEnd() == false) )
			{
				return false;
			}
		}
		if ( m_setup == false )
		{
			return false;
		}

        // When an unlock is due, input is blocked and the state set so that the next CheckTutorial
        // plays the unlock sequence.
        if (BeginUnlockStage())
        {
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
            OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.SkipInputProcess();
            m_state = State.TutorialUnlockStageInit;
        }
        
		// UnlockStage turns scrolling back on, and CheckTutorial does so when the chain ends.
		m_scrollview.enabled = false;	// 解放演出中は動かせないようにする

		return true;
	}
	
	private void UnlockStage()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );

		m_scrollview.enabled = true;
		m_scrollParent.GetComponent<UITable>().enabled = false;


		BCF_OutGame_Battle.BattleInfoSB frontBattle;
		// The battle named by unlock_id is shown on a locked button with no tap handler.
		m_battle.GetSB( m_latestBattle.param.unlock_id, out frontBattle );
		m_sb.unlockStageButton.GetButton().Lock( true );
		m_sb.unlockStageButton.Setup( frontBattle.battle, null, _drawBattleMissionClear:true);
		
		string unText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Battle_ChapterClear" );
		string frontBattleName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, m_latestBattle.stage.name_key );
		// The [VALUE] placeholder in the chapter-clear text becomes the cleared stage's name.
		m_sb.unlockStageTitleLabel.text = unText.Replace("[VALUE]",frontBattleName);
		
		m_sb.unlockStageSubTitleLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, m_latestBattle.stage.no_key );

		if ( m_sb.unlockStageImage != null )
		{
			m_sb.unlockStageImage.Request( m_latestBattle.stage.atlas, m_latestBattle.stage.icon );
		}

		// Saved before the animation plays, so BeginUnlockStage returns false on later visits.
		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddUnlockStage( m_latestBattle.param.stage_id );
		m_sb.unlockStageAnim.Play();
		OBMEREX_AudioManager.Play( "sys_chapter" );

		// Update waits in this state until the animation stops.
		m_state = State.TutorialUnlockStage;
	}

	/// <summary>
	/// シングル更新
	/// </summary>
	private void UpdateSingleBattle()
	{
		// チケット更新
		int ticket_now = m_battle.GetCharacter().GetSBTicketNow();
		int ticket_max = m_battle.GetCharacter().GetSBTicketMax();
		int cmp_time = m_battle.GetCharacter().GetSBTicketCmpTime();

		// With 3 of 5 tickets, [VALUE1] becomes 3 and [VALUE2] becomes 5.
		string ticket_text  = m_sb.ticketText.Replace( "[VALUE1]", ticket_now.ToString() ).Replace( "[VALUE2]", ticket_max.ToString());
		m_sb.ticketNumLabel.text  = ticket_text;

		// At the maximum, the full text takes the place of the countdown; otherwise GetLimitTime
		// formats the time left until cmp_time.
		if ( ticket_now == ticket_max )
		{
			m_sb.ticketTimeLabel.text = m_ticketTimeText.Replace( "[VALUE]", m_ticketFullText );
		}
		else
		{
			string time = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime( cmp_time );
			m_sb.ticketTimeLabel.text = m_ticketTimeText.Replace( "[VALUE]", time );
		}
	}

	/// <summary>
	/// マルチ更新
	/// </summary>
	private void UpdateMultiBattle()
	{
	}

	/* バナーが無い */
	private void SetupBannerNoEvent()
	{
		m_sb.banner.gameObject.SetActive( false );
	}

	/* シングルイベントのバナー表示 */
	private void SetupBannerMBPointAndSBEvent( BCF_OutGame_Battle.EventInfo _sbInfo, BCF_OutGame_Battle.EventInfo _mbInfo )
	{
		// Read before the height is changed: a background 300 high gives an offset of 124, which
		// moves the multi panel down by the growth.
		float offsetY = 424 - m_sb.backGround.height;

		m_sb.backGround.height = 424;
		m_sb.banner.gameObject.SetActive( true );
		m_sb.banner.Setup(m_battle, _sbInfo, -1);
		m_imageLoadList.Add( m_sb.banner.GetBannerImage() );

		m_modeMulti.SetPositionY(offsetY);
	}

	private void OpenMassiveEVTeamWindow()
	{
		// On success the team window opens; an error is only logged.
		BCR_NetworkInterface.RequestEventWarInfo(OnNetwork_EventWarInfo,OnNetwork_EventWarInfoError);
	}

	private void OnNetwork_EventWarInfo(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		var param = (BCR.Network.Task.TaskEventWarInfo.HttpResponseParam)_res;

		string name = string.Empty;
		string img = string.Empty;
		string color = string.Empty;

		// A team of 0 takes the a fields and 1 takes the b fields; any other value leaves name,
		// image and colour empty.
		if( param.my_team == RED)
		{
			name = m_battle.GetMBEventInfo().data.team_name_a;
			img = m_battle.GetMBEventInfo().data.team_img_a;
			color = m_battle.GetMBEventInfo().data.team_color_a;
		}
		else if( param.my_team == BLUE)
		{
			name = m_battle.GetMBEventInfo().data.team_name_b;
			img = m_battle.GetMBEventInfo().data.team_img_b;
			color = m_battle.GetMBEventInfo().data.team_color_b;
		}

		// チーム参加お知らせ
		BCR_PopupManager.Instance.OpenWindow3028( m_prefabWindow3028, name, img, color );
	}

	private void OnNetwork_EventWarInfoError(int code)
	{
		Debug.LogError( "error : " + code );
	}

	private void OnButtonMission( BCR_UIPanelMissionButton _button, BCR_UIPanelMissionButton.ButtonEvent _event )
	{
		// Taps are ignored while a network request is in progress.
		if ( BCR_NetworkInterface.IsBusy() )
		{
		    return;
		}
		BCR.Network.Task.Battle battle = _button.GetBattle();

		// Battle selects the tapped battle and opens the support window; Detail branches on the
		// battle's button_mission value in the master data.
		if ( _event == BCR_UIPanelMissionButton.ButtonEvent.Battle )
		{
			m_battle.SetBattle( battle );
			m_battle.OpenUserSupportWindow();
		}
		else if ( _event == BCR_UIPanelMissionButton.ButtonEvent.Detail )
		{
			BCR_List_BattleSingle sb = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSingleBattle( battle.id );

			if ( sb.button_mission == (int)BCR.Network.Task.UserOption.ButtonMissionStatusType.OPEN )
			{
				m_battle.OpenClearSBRewardWindow(m_latestBattle);
			}
			else if ( sb.button_mission == (int)BCR.Network.Task.UserOption.ButtonMissionStatusType.SELECT )
			{
				// One close button with empty text; the two remaining slots stay default.
				List<BCR_PopupButtonParam> list = new List<BCR_PopupButtonParam>()
				{
					new BCR_PopupButtonParam()
					{
						onClick = BCR_PopupManager.Instance.Close,
						text = string.Empty,
					},
					default(BCR_PopupButtonParam),
					default(BCR_PopupButtonParam),
				};
				
				BCR_PopupManager.Instance.OpenWindow0510( "イベントエントランスウィンドウ", "イベントエントランスウィンドウ", OBMEREX_PopupStack.None, Vector3.zero, list );
			}
		}
	}

    #region 構造体
    [Serializable]
	struct MultiBattle
	{
		public Transform			root;
		public UILabel				ticketTimeLabel;
		public UILabel				ticketNumLabel;
		public UISprite				backGround;
		public BCR_UIPanelBattleBannerButton banner;
		public BCR_UIPanelBattleBannerButton bannerL;

		[NonSerialized]
		public string				ticketText;
	}

    /// <summary>
    /// Inspector-wired parts of the single-battle panel; ticketText is not serialized and is set
    /// from the message sheet on each Begin.
    /// </summary>
    [Serializable]
    struct SingleBattle
    {
        public Transform root;
        public UILabel ticketTimeLabel;
        public UILabel ticketNumLabel;

        public BCR_UIButton cinarioButton;
        public BCR_UIButton dailyButton;
        public BCR_UIRequestImage dailyImage;
        public BCR_UIButton suddenlyButton;
        public BCR_UIRequestImage suddenlyImage;
        public BCR_UIPanelBattleBannerButton banner;
        public BCR_UIButton pastStageButton;
        public Animation unlockStageAnim;
        public Animation unlockStageAnim2;
        public BCR_UIPanelMissionButton unlockStageButton;
        public OBMEREX_UILabel unlockStageTitleLabel;
        public OBMEREX_UILabel unlockStageSubTitleLabel;
        public BCR_UIRequestImage unlockStageImage;
        public UIPanel unlockStagePanel;
        public GameObject nextStageObj;
        public BCR_UIPanelMissionButton missoinButton;
        public UISprite backGround;
        [NonSerialized]
        public string ticketText;
    }
	#endregion
}
