/*
 * Shows ranking data in a popup with tab buttons and a scrolling list, filled from server
 * responses. There are three entry points: Setup with a given info object, Setup with border and
 * reward ranking IDs, and EvSetup for the three-tab event ranking. Each one builds the tab buttons
 * and then starts a chain of network requests. Each completion callback stores its table and
 * starts the next request, and the last one calls SetTab or EvSetTab. Those methods clear the
 * list, fill the header plate m_pr, and hide the panel until the list has scrolled to the player's
 * own row. The list then calls OnInitializeItem or EvOnInitializeItem for each row index, which
 * reads the stored tables.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using BCR;
using BCR.Network.Task;

using OBMEREX;

/// <summary>
/// Two flows share m_ScrollView, m_pr, m_tabController, m_BodyLabel and m_pointName. The weekly
/// flow uses m_Info, m_Border, m_Reward and m_CurrentTab. The event flow uses the m_ev fields and
/// m_evCurrentTab.
/// </summary>
public class BCR_Popup_MultiRanking : BCR_PopupController {
	
	// ランキング表示に使うプレートの参照用の変数
	[SerializeField] private BCR_UIMBRankingPlayer2 m_pr;

	[SerializeField] private GameObject m_ScrollObj;				//スクロールリストボックス
	[SerializeField] private BCR_UIScrollViewWrap m_ScrollView;		//スクロールリストボックス
	[SerializeField] private BCR_PopupTabController m_tabController;

	/// <summary>
	/// Set from a message template by replacing "[VALUE]" with the time left until week_agg_time.
	/// Whichever info object arrives first is used.
	/// </summary>
	[SerializeField] private OBMEREX_UILabel m_BodyLabel;				//集計に要する時間テキスト

	// 報酬がないランキングID
	[Serializable]
	private class NoRewardID {
		/// <summary>
		/// Compared only with the border ID passed to the ID-based Setup, never with the reward ID.
		/// </summary>
		public TaskMultiWeekRankingBorder.RANKING_ID m_noRewardID;
	}
	/// <summary>
	/// If the border ID matches any entry, the popup shows only the ranking tab and never requests
	/// the reward list.
	/// </summary>
	[SerializeField] private List<NoRewardID> m_noRewardList;

	/// <summary>
	/// Alpha is set to 0 before the list is built and back to 1 in onInitilizeEnd, so rows never
	/// show at the wrong scroll position.
	/// </summary>
	[SerializeField] private UIPanel m_panelScrollview;

	// ランキング表示の種類
	private enum MBRankTab
	{
		/// <summary>
		/// The numeric values double as tab indices (REWARD 0, POINT 1) when cast to int for the
		/// tab controller.
		/// </summary>
		REWARD,			// 報酬
		POINT,			// ランキング
	}
	// 現在のタブの内容
	private MBRankTab m_CurrentTab;
	
	/// <summary>
	/// Null until a response or the info-based Setup supplies it. SetTab clears the list and stops
	/// early while it is null.
	/// </summary>
	private MbWeekRankingInfo m_Info;						// 種類情報
	private List<MbWeekRankingBorder> m_Border;				// ボーダーテーブル
	private List<MbWeekRankingReward> m_Reward;				// ランキング報酬
	/// <summary>
	/// Kept so NetworkBorderComplete, which runs later, can ask for the matching reward list.
	/// </summary>
	private TaskMultiWeekRankingReward.RANKING_ID m_rewardID;
	private string m_pointName;
	/// <summary>
	/// Defaults to LEFT, the first enum value, so pressing the left tab before any data has loaded
	/// returns at once.
	/// </summary>
	private EvSelectState m_evCurrentTab;
	/// <summary>
	/// Read by the RIGHT tab through .rank, so that tab depends on the event ranking response
	/// having arrived.
	/// </summary>
	private EventWarRanking m_evMyData;							// 自身のランキングデータ
	/// <summary>
	/// These lists start empty so their counts read 0 before a response. They are replaced by
	/// response tables, which may be null; hence the null checks in EvSetTab.
	/// </summary>
	private List<EventWarRanking> m_evRankingTable = new List<EventWarRanking>();		// 一般戦ランキングテーブル
	private List<MbWeekRankingBorder> m_evMyTeamAceList = new List<MbWeekRankingBorder>();		// エース掛け捨て参加者ランキングデータ
	private List<MbWeekRankingBorder> m_evCashList = new List<MbWeekRankingBorder>();		// 現金投入ランキングデータ
	private MbWeekRankingInfo m_evMyBorderTeamPoint;
	private MbWeekRankingInfo m_evMyBorderCash;

	void Start() {
	}

	// 更新
	void Update() {
		
	}
	
	/// <summary>
    /// セットアップ. in_info は MultiWeeklyRanking 用
    /// </summary>
	public void Setup(MbWeekRankingInfo in_info) {
		
		// The info arrives with the call, so the time label can be filled before any request
		// completes.
		m_Info = in_info;

		BCR_ParamMessageManager _paramMessageMng = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		// 初期状態
		m_CurrentTab = MBRankTab.REWARD;

		// パラメータ設定
		BCR_PopupTabParam _param = new BCR_PopupTabParam();
		_param.m_bcrPopupButtonParamTabList = new List<BCR_PopupButtonParam>(){
			// 報酬一覧
			new BCR_PopupButtonParam {
				text	= _paramMessageMng.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Tab1"),
				onClick= delegate() { OnTabReward(); }
			},
			// ランキング
			new BCR_PopupButtonParam {
				text	= _paramMessageMng.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Tab2"),
				onClick= delegate() { OnTabPoint(); }
			}
		};
		
		// REWARD casts to 0, the first of the two buttons built above.
		m_tabController.m_InitTabIndex = (int)m_CurrentTab;
		m_tabController.Setup(_param);

		string time = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime( m_Info.week_agg_time );

		// Next comes the border request. Its callback requests rewards, and that callback calls
		// SetTab; both failures go to NetworkMBInfoError.
		m_BodyLabel.text = _paramMessageMng.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Body" ).Replace("[VALUE]", time );


		//ボーダーリストを取りに行く
		BCR_NetworkInterface.RequestMBWeekRankingBorder(NetworkMBBorderComplete, NetworkMBInfoError);
	}
	// 通信完了時
    private void NetworkMBBorderComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res) {
        // The cast assumes the response belongs to the border task. A different type would throw
        // here.
        TaskMultiWeekRankingBorder.HttpResponseParam param = (TaskMultiWeekRankingBorder.HttpResponseParam)_res;

		//情報を保持しておく
		m_Border = param.table;

		//報酬リストを取りに行く
		BCR_NetworkInterface.RequestMBWeekRankingReward(NetworkMBRewardComplete, 
										NetworkMBInfoError);
	}
	// 通信完了時
    private void NetworkMBRewardComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res) {
        // This is the last step of the info-based chain. m_CurrentTab is still REWARD unless the
        // user switched tabs meanwhile.
        TaskMultiWeekRankingReward.HttpResponseParam param = (TaskMultiWeekRankingReward.HttpResponseParam)_res;

		//情報を保持しておく
		m_Reward = param.table;

		//セットアップ終了
		SetTab(m_CurrentTab);
	}

	/// <summary>
    /// セットアップ. WeeklyRanking 用
    /// </summary>
	public void Setup(TaskMultiWeekRankingBorder.RANKING_ID in_borderID, TaskMultiWeekRankingReward.RANKING_ID in_rewardID, string in_ptsName) {

		// Unlike the other Setup, m_Info is not set here. It comes from the border response in
		// NetworkBorderComplete.
		BCR_ParamMessageManager _paramMessageMng = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		// 初期状態は報酬一覧
		m_CurrentTab = MBRankTab.REWARD;

		List<BCR_PopupButtonParam>	_tabList;
		string _rewardBtnStr = _paramMessageMng.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Tab1"); // 報酬一覧
		string _pointBtnStr = _paramMessageMng.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Tab2"); // ランキング
		
		// Find returns null when no entry matches, so a non-null result means this ranking pays no
		// rewards.
		if( m_noRewardList.Find( c => c.m_noRewardID == in_borderID ) != null ) {
			// ランキング一覧のみのタブ
			m_CurrentTab = MBRankTab.POINT;
			
			// パラメータ設定
			_tabList = new List<BCR_PopupButtonParam>(){
			                                             new BCR_PopupButtonParam {
                                                                                    // This single button sits at index 0 while
                                                                                    // m_CurrentTab is POINT (1). SetTab handles this by
                                                                                    // selecting index 0 when only one button exists.
                                                                                    text	= _pointBtnStr,
			                                                                        onClick= delegate() { OnTabPoint(); }
			                                                                      },
			                                                  };

			// お手伝い貢献ランキング用のタイトル
			SetupTitle(_paramMessageMng.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3018_ContributeRank"));
			
		}
		else {
			// 報酬一覧、ランキング一覧のタブ構え
			_tabList = new List<BCR_PopupButtonParam>(){
			                                              new BCR_PopupButtonParam {
                                                                                     text	= _rewardBtnStr,
			                                                                         onClick= delegate() { OnTabReward(); }
	                                                                             },
			                                              new BCR_PopupButtonParam {
			                                                                         text	= _pointBtnStr,
			                                                                         onClick= delegate() { OnTabPoint(); }
			                                                                         }
			                                              };


			// 通常のタイトル
			SetupTitle(_paramMessageMng.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Title"));
		}


		// パラメータ設定
		BCR_PopupTabParam _param = new BCR_PopupTabParam();
		_param.m_bcrPopupButtonParamTabList = _tabList;

		// Index 0 matches m_CurrentTab in both layouts: the point tab when it is alone, the reward
		// tab when there are two.
		m_tabController.m_InitTabIndex = 0;
		m_tabController.Setup(_param);
		
		//保持しておく
		m_rewardID = in_rewardID;
		// Stored for the row plates, because the requests finish asynchronously after this method
		// returns.
		m_pointName = in_ptsName;
		

		//情報を取りに行く
		BCR_NetworkInterface.RequestRankingBorder(in_borderID, NetworkBorderComplete, 
										NetworkMBInfoError);
	}

	// 通信完了時
    private void NetworkBorderComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res) {
        
		BCR_ParamMessageManager _paramMessageMng = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		// The border response carries both the info, with the own rank and aggregation time, and
		// the border table.
		TaskMultiWeekRankingBorder.HttpResponseParam param = (TaskMultiWeekRankingBorder.HttpResponseParam)_res;

		//情報を取得しておく
		m_Info = param.info;
        m_Border = param.table;
		string time = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime( m_Info.week_agg_time );
        m_BodyLabel.text = _paramMessageMng.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Body").Replace("[VALUE]", time );
				
		// In point-only mode the reward list is never fetched. Only the point tab exists then, so
		// OnInitializeItem never reads m_Reward.
		if( m_CurrentTab == MBRankTab.REWARD ) {
			//報酬リストを取りに行く
			BCR_NetworkInterface.RequestRankingReward(m_rewardID, NetworkRewardComplete, 
											NetworkMBInfoError);
		}
		else {
			//通信完了
			SetTab(m_CurrentTab);
		}
	}

	// 通信完了時
    private void NetworkRewardComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res) {
        // This is the last step of the ID-based chain when rewards are shown.
        TaskMultiWeekRankingReward.HttpResponseParam param = (TaskMultiWeekRankingReward.HttpResponseParam)_res;

		//情報を保持しておく
		m_Reward = param.table;

		//セットアップ終了
		SetTab(m_CurrentTab);
	}

	/// <summary>
	/// MB情報取得通信(エラー)
	/// </summary>
	void NetworkMBInfoError(int _error) {
	}


	// スクロールビューの各アイテムの初期化
	private void OnInitializeItem(BCR_UIButton btn, int index) {

		// リストアイテム
		BCR_UIMBRankingList2 plate = btn.GetComponent<BCR_UIMBRankingList2>();
		
		// The index is always below the count SetTab passed to Initialize for the current tab, so
		// it reads m_Border or m_Reward in range.
		switch (m_CurrentTab) {
			// ランキング
			case MBRankTab.POINT:
				// The row index, the table size and the header plate's percentile let each row
				// place itself within the whole ranking.
				plate.Setup( m_Border[index], m_pointName, m_pr.GetPercentine(), index, m_Border.Count );

				break;
			// 報酬
			case MBRankTab.REWARD:
				plate.Setup(m_Reward[index]);

				break;
		}
	}
	

	/// <summary>
	/// タブによるリスト要素の切り替え.
	/// </summary>
	private void SetTab(MBRankTab in_tab) {
		
		// Stays 0 when the table is null, so Initialize builds an empty list.
		int listCount = 0;

		// タブを切り替える.
		if( m_tabController.m_tabButtonList.Length > 1 ) {
			// Only a two-button layout can use the enum value as the index. A one-button layout,
			// the point-only mode, always uses index 0.
			m_tabController.SetTab((int)in_tab,false);
		}
		else {
			// タブが一つしかないときは先頭のみ
			m_tabController.SetTab( 0,false);
		}

		// 現在のタブをセット
		m_CurrentTab = in_tab;

		// 作っていたリストを削除
		m_ScrollView.Clear(false);

		// Reached when a tab is pressed before the first response. The list stays cleared and the
		// panel alpha is unchanged.
		if ( m_Info == null ) {
			// 情報がない
			return;
		}
		
		// リストの数を取得
		switch (in_tab) {
			// ランキング
			case MBRankTab.POINT:

				if (m_Border != null ) listCount = m_Border.Count;
				
				// The header plate shows the player's own row for this ranking, using the unit
				// text.
				m_pr.SetupPoint( m_Info, m_pointName );

				m_panelScrollview.alpha = 0f;
				// 並べ終えた後に行う処理
				m_ScrollView.onInitilizeEnd = delegate() {
					
					// 自身が見えるようにスクロールさせる
					float value = listCount - 99;
					if( m_Info.my_rank != null ) {
						// Scrolls so the own rank is near the top. For example, rank 51 in a
						// 200-row table gives 50/200 = 0.25 of the scroll range, and rank 1 gives
						// 0.
						value = (float)( m_Info.my_rank.rank - 1 ) / (float)listCount;
					} else {
						value = 0f;
					}
					m_ScrollView.GetScrollBar().value = value;
					// UpdatePosition applies the scrollbar value to the scroll view before the
					// panel is made visible again.
					m_ScrollView.GetScrollView().UpdatePosition();
					
					m_panelScrollview.alpha = 1f;

				};
				// The count fixes how many times OnInitializeItem is called. The other arguments
				// are left null and 0.
				m_ScrollView.Initialize(listCount,OnInitializeItem,null,null,0);
				
				break;
			// 報酬
			case MBRankTab.REWARD:
				
				if (m_Reward != null ) listCount = m_Reward.Count;

				m_pr.SetupReward( m_Info );

				m_panelScrollview.alpha = 0f;
				// 並べ終えた後に行う処理
				m_ScrollView.onInitilizeEnd = delegate() {
				
					// 最高ランクから見えるようにスクロールさせる
					m_panelScrollview.alpha = 1f;
					// The reward list always opens at the top, where the highest rank is, then the
					// position is reset.
					m_ScrollView.GetScrollBar().value = 0f;
					m_ScrollView.ResetPosition();
					

				};
				// スクロールリストを初期化
				m_ScrollView.Initialize(listCount,OnInitializeItem,null,null,0);
				
				
				break;
		}
	}

	#region タブイベント
	/// <summary>
	/// This and OnTabPoint compare with m_CurrentTab, which is set in Setup before data arrives.
	/// Pressing the other tab early therefore reaches SetTab, which only clears the list.
	/// </summary>
	public void OnTabReward() {
		// 報酬ランキングボタンを押したとき
		
		// 既に同じウィンドウが開かれていれば何もしない
		if(m_CurrentTab == MBRankTab.REWARD) return;
		
		SetTab(MBRankTab.REWARD);
	}
	
	public void OnTabPoint() {
		// ポイントランキングボタンを押したとき
		
		// 既に同じウィンドウが開かれていれば何もしない
		if(m_CurrentTab == MBRankTab.POINT) return;
		
		SetTab(MBRankTab.POINT);
	}
	
	#endregion
	
	#region MB記念ランキングで使う便利メソッド
	
	/// <summary>
	/// セットアップ. イベントランキング用
	/// </summary>
	public void EvSetup(string _pointName ) {
		// This is the event ranking setup. It uses the three-state EvSelectState instead of
		// MBRankTab.
		BCR_ParamMessageManager _paramMessageMng = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet _useSheet = BCR_ParamMessageManager.Sheet.UI;
		string title = _paramMessageMng.GetMessage( _useSheet, "UI_MassiveEV_RankBtn" );
		SetupTitle( title );

		string indivRank = _paramMessageMng.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_WindowTab1" );
		string teamAceRank = _paramMessageMng.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_WindowTab2" );
		string cashRank = _paramMessageMng.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_WindowTab3" );

		BCR_PopupTabParam _param = new BCR_PopupTabParam();
		// The buttons map by index to LEFT, CENTER and RIGHT. EvSetTab, unlike SetTab, never tells
		// the tab controller which button to highlight.
		_param.m_bcrPopupButtonParamTabList = new List<BCR_PopupButtonParam>() {
			// 戦績
			new BCR_PopupButtonParam {
				text = indivRank,
				onClick = delegate() { EvTabLeft(); }
			},
			// 部隊戦績
			new BCR_PopupButtonParam {
				text = teamAceRank,
				onClick = delegate() { EvTabCenter(); }
			},
			// 個人戦績
			new BCR_PopupButtonParam {
				text = cashRank,
				onClick = delegate() { EvTabRight(); }
			}
		};

		m_tabController.m_InitTabIndex = 0;
		// The chain is: team border (MB_WarTeam), then invest border (MB_WarInvest), then the
		// event war ranking, and finally EvSetTab(LEFT). Failures go to EvNetworkMBInfoError.
		m_tabController.Setup( _param );

		// 単位の文字を持っておく (PTS, CASH とか)
		m_pointName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, _pointName );

		// 情報を取りに行くから RANKING_ID それぞれ指定する必要あり
		// RANKING_ID それぞれ取る
		// ボーダーだけ通信を分けて取るので、ボーダー取りに行かないといけないやつ全部ここから取る
		// ボーダー取らない奴は別途他から取ってくる
		BCR_NetworkInterface.RequestRankingBorder( TaskMultiWeekRankingBorder.RANKING_ID.MB_WarTeam , EvNetworkBorderCompleteMyTeamAce, EvNetworkMBInfoError);
	}

	// 通信完了時
	private void EvNetworkBorderCompleteMyTeamAce(OBMEREX.Network.HttpConnection.ResponseParamBase _res) {

		BCR_ParamMessageManager _paramMessageMng = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		TaskMultiWeekRankingBorder.HttpResponseParam param = (TaskMultiWeekRankingBorder.HttpResponseParam)_res;

		// With no info the chain stops here. No further requests are made and the list is never
		// built.
		if ( param.info == null ) {
			// エラー
			return;
		}

		// 情報を取得しておく
		m_evMyBorderTeamPoint = param.info;
		m_evMyTeamAceList = param.table;
		// The body label uses only the team ranking's aggregation time.
		string time = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime( m_evMyBorderTeamPoint.week_agg_time );
		m_BodyLabel.text = _paramMessageMng.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3017_Body").Replace("[VALUE]", time );

		// 投資ランキングを取りに行く
		BCR_NetworkInterface.RequestRankingBorder( TaskMultiWeekRankingBorder.RANKING_ID.MB_WarInvest, EvNetworkBorderCompleteCash, EvNetworkMBInfoError);
	}

	// 通信完了時
	private void EvNetworkBorderCompleteCash( OBMEREX.Network.HttpConnection.ResponseParamBase _res ) {
		TaskMultiWeekRankingBorder.HttpResponseParam param = (TaskMultiWeekRankingBorder.HttpResponseParam)_res;
		// No null check here, unlike the team step. The CENTER tab later reads
		// m_evMyBorderCash.my_rank.
		m_evMyBorderCash = param.info;
		m_evCashList = param.table;

		// ランキング取りに行く
		BCR_NetworkInterface.RequestEventWarRanking( OnNetworkSuccessEvRanking, EvNetworkMBInfoError );
	}

	// 通信完了時
	private void OnNetworkSuccessEvRanking(OBMEREX.Network.HttpConnection.ResponseParamBase _res) {
		TaskEventWarRanking.HttpResponseParam param = (TaskEventWarRanking.HttpResponseParam)_res;

		// The own entry is kept apart from the table so the RIGHT tab can scroll to it and mark it
		// in each row.
		m_evMyData = param.my_rank;
		m_evRankingTable = param.table;

		// 通信完了
		EvSetTab( EvSelectState.LEFT );
	}

	// 通信エラー時
	private void EvNetworkMBInfoError(int _error) {
	}

	// タブボタンを押したとき
	private void EvTabLeft() {

		// 既に同じウィンドウが開かれていれば何もしない
		if( m_evCurrentTab == EvSelectState.LEFT ) {
			return;
		}

		EvSetTab( EvSelectState.LEFT );
	}	
	
	// タブボタンを押したとき
	private void EvTabCenter() {

		// 既に同じウィンドウが開かれていれば何もしない
		if( m_evCurrentTab == EvSelectState.CENTER ) {
			return;
		}

		EvSetTab( EvSelectState.CENTER );
	}
	
	// タブボタンを押したとき
	private void EvTabRight() {

		// 既に同じウィンドウが開かれていれば何もしない
		if( m_evCurrentTab == EvSelectState.RIGHT ) {
			return;
		}

		EvSetTab( EvSelectState.RIGHT );
	}

	/// <summary>
	/// タブ変更時の処理
	/// </summary>
	/// <param name="_tab"></param>
	private void EvSetTab( EvSelectState _tab ) {
		
		// Stays 0 when a table is null, so that tab shows no rows.
		int listCount = 0;

		// 現在のタブをセット
		this.m_evCurrentTab = _tab;

		// 作っていたリストを削除
		this.m_ScrollView.Clear( false );
		
		// リストの数を取得
		switch ( _tab ) {

			case EvSelectState.LEFT:

				// 部隊戦績(ACE掛捨)

				if (this.m_evMyTeamAceList != null ) listCount = this.m_evMyTeamAceList.Count;
				
				// The LEFT tab shows the team ACE border table, with the own entry from the team
				// info in the header.
				this.m_pr.SetupPoint( m_evMyBorderTeamPoint, m_pointName );
				
				m_panelScrollview.alpha = 0f;
				// 並べ終えた後に行う処理
				this.m_ScrollView.onInitilizeEnd = delegate() {
					// 自身が見えるようにスクロールさせる
					float percentage = 0f;
					if( m_evMyBorderTeamPoint.my_rank != null ) {
						// For example, rank 30 in a 20-row table gives 29/20 = 1.45, which is
						// clamped to 1. Rank 1 gives 0.
						percentage = (float)( m_evMyBorderTeamPoint.my_rank.rank - 1 ) / (float)listCount;

						// 1以上にならないように
						if ( percentage > 1f ) {
							percentage = 1f;
						}
					}
					this.m_ScrollView.GetScrollBar().value = percentage;
					this.m_ScrollView.GetScrollView().UpdatePosition();
					
					m_panelScrollview.alpha = 1f;

				};
				// スクロールリストを初期化
				this.m_ScrollView.Initialize( listCount, EvOnInitializeItem, null, null, 0 );

				break;

			case EvSelectState.CENTER:

				// 部隊戦績(現金)

				if (this.m_evCashList != null ) listCount = this.m_evCashList.Count;
				
				// SetupCash is used because this tab shows the cash (invest) border ranking.
				this.m_pr.SetupCash( m_evMyBorderCash, m_pointName );

				m_panelScrollview.alpha = 0f;
				// 並べ終えた後に行う処理
				this.m_ScrollView.onInitilizeEnd = delegate() {
					// 自身が見えるようにスクロールさせる
					float percentage = 0f;
					if( m_evMyBorderCash.my_rank != null ) {
						// Same scroll rule as the LEFT tab, but using the cash info's own rank and
						// the cash table's size.
						percentage = (float)( m_evMyBorderCash.my_rank.rank - 1 ) / (float)listCount;

						// 1以上にならないように
						if ( percentage > 1f ) {
							percentage = 1f;
						}
					}
					this.m_ScrollView.GetScrollBar().value = percentage;
					this.m_ScrollView.GetScrollView().UpdatePosition();

					m_panelScrollview.alpha = 1f;
				};
				// スクロールリストを初期化
				this.m_ScrollView.Initialize( listCount, EvOnInitializeItem, null, null, 0 );

				break;
				
			case EvSelectState.RIGHT:

				// 全体戦績

				if (this.m_evRankingTable != null ) listCount = this.m_evRankingTable.Count;

				// The header shows the player's own entry from the event war ranking response.
				this.m_pr.EvSetupAceAll( m_evMyData );

				m_panelScrollview.alpha = 0f;
				// 並べ終えた後に行う処理
				this.m_ScrollView.onInitilizeEnd = delegate() {
					// 自身が見えるようにスクロールさせる
					float percentage = 0f;
					// A rank of 0 or less leaves the list at the top.
					if( m_evMyData.rank > 0 ) {
						percentage = (float)( m_evMyData.rank - 1 ) / (float)listCount;

						// 1以上にならないように
						if ( percentage > 1f ) {
							percentage = 1f;
						}
					}
					this.m_ScrollView.GetScrollBar().value = percentage;
					this.m_ScrollView.GetScrollView().UpdatePosition();

					m_panelScrollview.alpha = 1f;
				};
				// スクロールリストを初期化
				this.m_ScrollView.Initialize( listCount, EvOnInitializeItem, null, null, 0 );

				break;
		}
	}

	// スクロールビューの各アイテムの初期化
	private void EvOnInitializeItem(BCR_UIButton btn, int index) {

		// リストアイテム
		BCR_UIMBRankingList2 plate = btn.GetComponent<BCR_UIMBRankingList2>();
		
		// m_evCurrentTab is set in EvSetTab before Initialize, so each row reads the table
		// belonging to the tab being built.
		switch ( this.m_evCurrentTab ) {

			case EvSelectState.LEFT:

				// 部隊戦績(ACE掛捨)
				plate.Setup( m_evMyTeamAceList[ index ], this.m_pointName, this.m_pr.GetPercentine(), index, m_evMyTeamAceList.Count );

				break;
				
			case EvSelectState.CENTER:

				// 部隊戦績(現金)
				plate.EvSetupCash( this.m_evCashList[ index ], this.m_pointName, this.m_pr.GetPercentine(), index, m_evCashList.Count );

				break;

			case EvSelectState.RIGHT:

				// 全体戦績
				plate.EvSetupAceAll( this.m_evRankingTable[ index ], this.m_evMyData.rank );

				break;
		}
	}

	/// <summary>
	/// 選択用の種別
	/// </summary>
	private enum EvSelectState {
		/// <summary>
		/// The order of values matches the button order built in EvSetup (indices 0, 1, 2).
		/// </summary>
		LEFT,				// 部隊戦績(ACE掛捨)
		CENTER,				// 部隊戦績(現金)
		RIGHT,				// 全体戦績
	}
	
	#endregion
}
