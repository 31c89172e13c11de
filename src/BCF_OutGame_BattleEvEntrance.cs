using System;
using System.Collections.Generic;
using BCR;
using BCR.Network;
using BCR.Network.Task;
using OBMEREX;
using OBMEREX.Network;
using UnityEngine;

/// <summary>
/// 搭乗口的な.
/// </summary>
[System.Serializable]
public class BCF_OutGame_BattleEvEntrance : BCF_OutGame_BattleBase
{
	/// <summary>
	/// Seconds spent idle in the END state before the lobby asks the server for fresh war info
	/// again.
	/// </summary>
	private const float UpdateApiCnt = 60.0f;
	
	[UnityEngine.SerializeField]private BCR_UITeamData m_myTeam;
	[UnityEngine.SerializeField]private BCR_UITeamData m_enemyTeam;
	[UnityEngine.SerializeField]private BCR_UIMapLine m_myLine;
	[UnityEngine.SerializeField]private BCR_UIMapLine m_enemyLine;
	[UnityEngine.SerializeField]private BCR_UIEvEntranceLog m_evLog;
	[UnityEngine.SerializeField]private BCR_UIEvFieldMap m_field;
	
	[UnityEngine.SerializeField]private BCR_UIRequestImage m_imageBattleFieldMap;	// マップ表示
	
	private int m_myTeamColor = 0;
	
	private int m_nextWeaponTime = 0;
	
	private State	m_state		= State.READY;
	
	private ulong m_teamCash = 0;
	
	private GameObject	m_evRankingPrefab = null;
	
	
	private float m_timeStart = 0.0f;	// 開始時間
	private float m_timeNow = 0.0f;		// 現在の時間

	private List<EventWarWeaponInfo> m_weaponInfo = new List<EventWarWeaponInfo>();
	
	private bool m_requestRetry = false;	// 通信中で送れなかった情報取得を再送する
	
	
	public enum State
	{
		READY,
		BEGIN,
		INVESTMENT,
		RANKING,
		AUTO,
		END,
	}
	
	public enum Team
	{
		RED,
		BLUE,
	}

	
	/// <summary>
	/// シーンタイプの取得
	/// </summary>
	public override BCF_OutGame_Battle.BattleSceneType GetSceneType()
	{
		return BCF_OutGame_Battle.BattleSceneType.EvEntrance;
	}

	/// <summary>
	/// シーン開始時の処理
	/// </summary>
	/// <param name="_battle">Battle.</param>
	public override void Begin( BCF_OutGame_Battle _battle )
	{
		m_battle = _battle;
		m_imageBattleFieldMap.RequestTexture( m_battle.GetMBEventInfo().data.map );
		
		this.SetState(State.BEGIN);
		
		this.RunApiEventWarInfo();	// 情報取得
	}
	
	/// <summary>
	/// 定期的に情報を更新する
	/// </summary>
	public override void Update()
	{
		if ( m_requestRetry && !BCR_NetworkInterface.IsBusy() )
		{
			this.RunApiEventWarInfo();	// 情報取得
		}
		
		// The refresh timer only runs in END. StateCheck enters END after each successful response
		// and resets m_timeStart, so the next request comes 60 seconds after the last reply
		// arrived, not after it was sent.
		if ( m_state == State.END )
		{
			m_timeNow = Time.time - m_timeStart;
			
			// 来た時間と今の時間で差を取る
			// 60秒立ったら
			if ( m_timeNow >= UpdateApiCnt ) 
			{
				// Input stays blocked until AutoUpdateComplete runs on a response or an error. If
				// the request is skipped because the network is busy, it is sent again once the
				// network is free.
				OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
				m_evLog.TweenPlay();
				
				this.SetState(State.AUTO);
				this.RunApiEventWarInfo();	// 情報取得
			}
		}
	}
	
	/// <summary>
	/// シーン終了時の処理
	/// </summary>
	public override void End()
	{
	}
	
	public override bool IsLoadComplete()
	{
		return true;
	}
	
	/// <summary>
	/// バック時の処理
	/// </summary>
	/// <returns>バックを処理できるか（終了中でない）</returns>
	public override bool Back()
	{
		m_battle.BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE );
		return true;
	}

	/// <summary>
	/// チュートリアル
	/// </summary>
	public override void Tutorial(bool _isTutorial)
	{
		if(_isTutorial)
		{
		}
	}
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
	}
	
	
	/// <summary>
	/// ステートの設定
	/// </summary>
	private void SetState(State _state)
	{
		m_state = _state;
	}
	
	
	/// <summary>
	/// API情報イベント戦艦情報を叩く
	/// </summary>
	private void RunApiEventWarInfo()
	{
		// A busy network defers the request. The state set by the caller is left as it was, and
		// Update sends the request once the network is free.
		m_requestRetry = false;
		if ( BCR_NetworkInterface.IsBusy() )
		{
			m_requestRetry = true;
			return;
		}
		BCR_NetworkInterface.RequestEventWarInfo( this.OnNetwork_EventWarInfo, this.OnNetwork_EventWarInfoError );
	}
	
	/// <summary>
	/// 情報取得成功.
	/// </summary>
	private void OnNetwork_EventWarInfo( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		// The list is replaced by the response's own list just below. Clearing it first also
		// empties the previous response's list, which may be the same object already handed to the
		// MB info or the investment window.
		m_weaponInfo.Clear();
		
		TaskEventWarInfo.HttpResponseParam res = (TaskEventWarInfo.HttpResponseParam)_res;
		
		m_myTeamColor = res.my_team;					// マイチームカラー(赤横：０　青横：１)
		m_weaponInfo = res.weapon_infos;
		m_teamCash = res.team_cash;					// 所持マルチポイント（投資分）
		m_nextWeaponTime = res.next_weapon_time;	// 兵器取得可能時間(UnixTime)
		
		// The team, log and field views all read m_state during setup. They therefore see the
		// state that triggered the request (BEGIN, INVESTMENT or AUTO), because StateCheck
		// switches to END only afterwards.
		this.SetupTeamData( res.battles );				// チームの情報をセット
		this.SetupLog( res.logs );						// ログをセット
		this.SetupField( res.my_team, res.battles, res.weapon_infos);	// フィールドの情報をセット
		
		this.StateCheck();
	}
	
	/// <summary>
	/// ステートチェック.
	/// </summary>
	private void StateCheck()
	{
		switch( m_state )
		{
		case State.BEGIN:
			this.BeginUpdateComplete();
			break;
		case State.INVESTMENT:
			// The investment window is closed only after fresh data arrives, so it stays open
			// while the refresh is in flight.
			BCR_PopupManager.Instance.Close();
			break;
		case State.AUTO:
			this.AutoUpdateComplete();
			break;
		}
		
		// Every completed response restarts the 60 second timer and puts the screen back into END,
		// whatever state it came from.
		m_timeStart = Time.time;		// スタート時間の取得
		this.SetState( State.END );		// ENDステートに
	}
	
	/// <summary>
	/// 開始時API取得完了
	/// </summary>
	private void BeginUpdateComplete()
	{
		m_battle.AddMBInfoEvEntrance( m_weaponInfo );	// MBのインフォを追加
			
		m_battle.SetWaitAnimationStartNextFrame();	// １フレ待ってくれ
	}
	
	/// <summary>
	/// オート時API取得完了
	/// </summary>
	private void AutoUpdateComplete()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		m_evLog.TweenPlayReverse();
	}
	
	/// <summary>
	/// 情報取得失敗.
	/// </summary>
	private void OnNetwork_EventWarInfoError(int code)
	{
		Debug.LogError( "error : " + code );
		
		if ( m_state == State.AUTO )
		{
			this.AutoUpdateComplete();
			m_timeStart = Time.time;		// スタート時間の取得
			this.SetState( State.END );		// ENDステートに
		}
	}
	
	/// <summary>
	/// チーム情報入力
	/// </summary>
	private void SetupTeamData( List<BCR.Network.Task.EventWarBattle> battles )	// チームの情報をセット
	{
		// Shares are whole percentages of the combined points across all zones. For example, red
		// 30 and blue 70 give 30 and 70. If every zone has zero points, both shares are 0.
		string teamName = string.Empty;			// チームの名前レッドかブルー
		string teamIcon = string.Empty;			// チームのアイコンレッドかブルー
		
		float myPoint = 0.0f;				// 自分チーム
		float enemyPoint = 0.0f;			// 敵チーム
		
		float redAllPoint = 0.0f;			// 赤ポイント全部
		float blueAllPoint = 0.0f;			// 青ポイント全部
		float allPoint = 0.0f;				// ポイント計
		
		Color redColor = new Color( 1.0f, 0.0f, 0.0f, 1.0f );				// 赤最高
		Color blueColor = new Color( 36.0f/255.0f, 149.0f/255.0f, 1.0f, 1.0f );		// 青
		
		// レッドポイント計、ブルーポイント計、マップポイント計
		for ( int i = 0; i < battles.Count; i++ )
		{
			redAllPoint += battles[i].point_red;
			blueAllPoint += battles[i].point_blue;
			allPoint += ( (float)battles[i].point_red + (float)battles[i].point_blue );
		}
		allPoint = Mathf.Max( 1.0f, allPoint );
		
		// Only my_team values 0 (RED) and 1 (BLUE) are handled. Any other value leaves both team
		// panels untouched.
		if ( m_myTeamColor == (int)Team.RED )
		{
			myPoint = Mathf.Round( redAllPoint / allPoint * 100.0f );
			enemyPoint = Mathf.Round( blueAllPoint / allPoint * 100.0f );
			
			teamName = m_battle.GetMBEventInfo().data.team_name_a;
			teamIcon = m_battle.GetMBEventInfo().data.team_img_a;
			
			m_myTeam.Setup( teamName, teamIcon, redColor, myPoint, m_state );
			
			teamName = m_battle.GetMBEventInfo().data.team_name_b;
			teamIcon = m_battle.GetMBEventInfo().data.team_img_b;
			
			m_enemyTeam.Setup( teamName, teamIcon, blueColor, enemyPoint, m_state );
		}
		else if ( m_myTeamColor == (int)Team.BLUE )
		{
			myPoint = Mathf.Round( blueAllPoint / allPoint * 100.0f );
			enemyPoint = Mathf.Round( redAllPoint / allPoint * 100.0f );
			
			teamName = m_battle.GetMBEventInfo().data.team_name_b;
			teamIcon = m_battle.GetMBEventInfo().data.team_img_b;
			m_myTeam.Setup( teamName, teamIcon, blueColor, myPoint, m_state );
			
			teamName = m_battle.GetMBEventInfo().data.team_name_a;
			teamIcon = m_battle.GetMBEventInfo().data.team_img_a;
			m_enemyTeam.Setup( teamName, teamIcon, redColor, enemyPoint, m_state );
		}
	}
	
	/// <summary>
	/// ログ情報入力
	/// </summary>
	private void SetupLog( List<BCR.Network.Task.EventWarLog> logs )	// ログをセット
	{
		m_evLog.Setup( logs, m_battle.GetMBEventInfo().data.massive_ev_name, m_battle.GetMBEventInfo().data.id );
	}
	
	/// <summary>
	/// フィールド情報入力
	/// </summary>
	private void SetupField( int _teamID, List<BCR.Network.Task.EventWarBattle> battles, List<BCR.Network.Task.EventWarWeaponInfo> weapon_infos )	// フィールドの情報をセット
	{
		Color redColor = new Color( 1.0f, 0.0f, 0.0f, 1.0f );				// 赤最高
		Color blueColor = new Color( 36.0f/255.0f, 149.0f/255.0f, 1.0f, 1.0f );		// 青
		
		// This assumes the server always sends at least three battles, indexed as zones A, B and
		// C. Fewer throws an index error, and any extra battles are ignored for the lines.
		List<float> tricolorAll = new List<float>();
		
		// ポイント計を求める
		for ( int i = 0; i < 3; i++ )
		{
			tricolorAll.Add( Mathf.Max( 1, battles[i].point_blue + battles[i].point_red ) );
		}
		
		// ３色のライン計算
		float tricolorLineRedA = (float)battles[0].point_red / tricolorAll[0];
		float tricolorLineRedB = (float)battles[1].point_red / tricolorAll[1];
		float tricolorLineRedC = (float)battles[2].point_red / tricolorAll[2];
		
		float tricolorLineBlueA = (float)battles[0].point_blue / tricolorAll[0];
		float tricolorLineBlueB = (float)battles[1].point_blue / tricolorAll[1];
		float tricolorLineBlueC = (float)battles[2].point_blue / tricolorAll[2];
		
		BCR_UIEvFieldMap.SelectState state = BCR_UIEvFieldMap.SelectState.A;
		float winPoint = 0.0f;		// 勝っている方の色
		
		if ( m_myTeamColor == (int)Team.RED ) 
		{
			m_myLine.Setup( redColor, tricolorLineRedA, tricolorLineRedB, tricolorLineRedC, m_state );
			m_enemyLine.Setup( blueColor, tricolorLineBlueA, tricolorLineBlueB, tricolorLineBlueC, m_state );
			
			// ボタンの初期位置
			winPoint = tricolorLineRedA;
			if ( winPoint > tricolorLineRedB ) 
			{
				winPoint = tricolorLineRedB;
				state = BCR_UIEvFieldMap.SelectState.B;
			}
			if ( winPoint > tricolorLineRedC ) 
			{
				winPoint = tricolorLineRedC;
				state = BCR_UIEvFieldMap.SelectState.C;
			}
		}
		else if ( m_myTeamColor == (int)Team.BLUE ) 
		{
			m_enemyLine.Setup( redColor, tricolorLineRedA, tricolorLineRedB, tricolorLineRedC, m_state );
			m_myLine.Setup( blueColor, tricolorLineBlueA, tricolorLineBlueB, tricolorLineBlueC, m_state );
			
			// ボタンの初期位置
			winPoint = tricolorLineBlueA;
			if ( winPoint > tricolorLineBlueB ) 
			{
				winPoint = tricolorLineBlueB;
				state = BCR_UIEvFieldMap.SelectState.B;
			}
			if ( winPoint > tricolorLineBlueC ) 
			{
				winPoint = tricolorLineBlueC;
				state = BCR_UIEvFieldMap.SelectState.C;
			}
		}
		
		m_field.Setup( state, _teamID, battles, weapon_infos, m_state );
	}
	
	
	/// <summary>
	/// サーバーに送るBattleIDをセット
	/// </summary>
	public void SetBattleID()
	{
		Battle battle = new Battle();
		battle.id = m_field.GetMultiBattleID();			// 選択したバトルＩＤ
		
		m_battle.SetBattle( battle );
	}
	
	public int GetWeaponBattleID()
	{
		return m_field.GetWeaponBattleID();			// 兵器投資から来た時用の選択バトルＩＤ
	}
	
	
	/// <summary>
	/// 投資開始
	/// （3030）
	/// </summary>
	public void OpenWindowInvestment(GameObject prefab)
	{
		// Nothing opens until at least one weapon entry has arrived, since GetWeaponInfo returns
		// null for an empty list.
		if ( this.GetWeaponInfo() == null ) 
		{
			return;
		}
		this.SetState(State.INVESTMENT);
		BCR_PopupManager.Instance.OpenWindow3030( prefab, m_weaponInfo, m_teamCash, m_nextWeaponTime, OnCloseInvestment );
	}
	
	
	/// <summary>
	/// 投資完了
	/// </summary>
	private void OnCloseInvestment()
	{
		// This check duplicates the one in RunApiEventWarInfo. In either case a busy network
		// defers the request, and Update sends it once the network is free.
		if ( BCR_NetworkInterface.IsBusy() )
		{
			m_requestRetry = true;
			return;
		}
		
		this.RunApiEventWarInfo();	// 情報取得
	}
	
	/// <summary>
	/// 今ある兵器を持ってくる
	/// </summary>
	public List<EventWarWeaponInfo> GetWeaponInfo()
	{
		// An empty list is reported as null rather than as an empty list.
		if ( m_weaponInfo.Count > 0 ) 
		{
			return m_weaponInfo;
		}
		
		return null;
	}
	
	
	
	/// <summary>
	/// 褒賞確認
	/// （3032）
	/// </summary>
	public void OpenWindowRankCheck(GameObject prefab)
	{
		this.SetState(State.RANKING);
		BCR_PopupManager.Instance.OpenWindow3032( prefab, m_battle.GetMBEventInfo().data.pts_name_key, OnButtonRewardCheck, OnButtonRewardClose );
	}
	
	/// <summary>
	/// Web褒賞確認
	/// </summary>
	private void OnButtonRewardCheck()
	{
		var url = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_3032_Reward_URL" );
		BCR_PopupManager.Instance.OpenWindow5007(url, null);
	}
	
	/// <summary>
   /// 褒賞確認のとじるボタンを押した時
   /// </summary>
	private void OnButtonRewardClose()
	{
		BCR_PopupManager.Instance.Close();
		// Returning to END resumes the refresh timer, but m_timeStart is not reset. A refresh may
		// therefore fire right away if the window was open for over 60 seconds.
		this.SetState(State.END);
	}
}
