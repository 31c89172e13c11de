/*
 * Lists support users in a scroll view so the player can pick one. Setup locks global input and
 * enters the Setup state. Update waits until the rows are ready and the popup's open animation has
 * finished. It then unlocks input at once or, while the outgame-start tutorial is unfinished,
 * points a tutorial window at the first row and unlocks after 0.5 seconds. A click counts only in
 * Idle with input allowed, and only once: it stores the user in the battle record, closes any
 * tutorial window and calls back.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent( typeof( BCR_Popup_WindowL ) )]
[AddComponentMenu( "BCR/UI/Button/BCR_UIPanelUserStatus" )]
public class BCR_Popup_FriendChoice : MonoBehaviour {
	/// <summary>
	/// Passed to the scroll view as its item limit in Setup.
	/// </summary>
	public const int MaxItemCount = 6;

	//コールバック関数の型
	public delegate void OnClick(
		BCR.Network.Task.SupportUser supportUser
	);

	[SerializeField]
	private BCR_Popup_WindowL m_windowL = null;	//ウィンドウ

	[SerializeField]
	private BCR_UIScrollViewWrap m_scrollView = null;	//スクロール

	[SerializeField]
	private GameObject m_wrapContent = null;
	
	//ユーザーステータスボタンのリスト
	private List<BCR.Network.Task.SupportUser> m_supportUsers;

	//コールバック
	private OnClick m_onClick = null;

	//入力
	private bool	m_input = false;

	//状態
	public enum State{
		Ready,				//中身が準備できていない
		Setup,				//準備中
		TutorialWait,		//チュートリアルダイアログ演出待ち
		Idle,				//何もしていない
	}
	/// <summary>
	/// Stays Ready until Setup runs; Update acts only in the Setup and TutorialWait states.
	/// </summary>
	private State m_state = State.Ready;

	//どの一覧表示にするか（バースト表示かコメント表示か）
	private BCR_UIPanelUserStatusButton.View m_list_view = BCR_UIPanelUserStatusButton.View.Burst;

	private BCR_UIPanelUserStatusButton m_topUserStatusButton = null;	//上位から優先的に選択されるユーザーステータスボタン

	float m_tutorialWaitStartTime = 0f;

	public void SetEnableInput( bool _enabled ) {
		m_input = _enabled;
	}

	void Update() {
		if ( m_state == State.Setup ) {
			//チュートリアル用追加表示
			if( m_scrollView.IsReadyComplete() && BCR_PopupManager.Instance.IsOpenAnimation() == false ) {
				// Runs once, when the rows are built and the open animation has ended, before
				// input is handed back.
				m_scrollView.ResetPosition();

				//チュートリアルがまだ終了していない、チュートリアル中である
				if( BCR_UserData.Instance.Status().IsClearTutorial( BCR_UserData_Status.TutorialState.OutgameStart ) == false ) {
					//マスク対応が他のチュートリアルにも準ずるので、仕方なく、スクロールビュー表示を止める
					m_scrollView.GetScrollView().enabled = false;

					//１体目にチュートリアル演出を表示する
					BCR_UIButton topSupportUser = null;
					if( m_topUserStatusButton != null ) topSupportUser = m_topUserStatusButton.GetButton();
					BCR_TutorialWindowManager.Instance.WindowStart(
						BCR_TutorialWindowData.TutorialWindowID.SINGLE_BATTLE_HELPER, topSupportUser );
					// Uses unscaled real time, so the 0.5 second wait still ends when the game's
					// time scale is zero.
					m_tutorialWaitStartTime = Time.realtimeSinceStartup;

					m_state = State.TutorialWait;
				}
				else {
					BCR_MainSystem.Instance.InputEnable( true );	//入力を受け付ける
					m_state = State.Idle;
				}
			}
		}
		else if (m_state == State.TutorialWait) {
			if( ( Time.realtimeSinceStartup - m_tutorialWaitStartTime ) >= 0.5f ) {
				BCR_MainSystem.Instance.InputEnable( true );	//入力を受け付ける
				m_state = State.Idle;
			}
		}
	}

	public void Setup(
		List<BCR.Network.Task.SupportUser> _supportUsers,
		OnClick _onClick)
	{
		//ウィンドウのタイトル関連
		string title = BCR_ParamMessageManager.Instance.GetMessage(
			BCR_ParamMessageManager.Sheet.UI,
			"UI_Window_3001_Title");		//助っ人を選んで下さい。
		m_windowL.SetupTitle( title );

		//情報のコピー
		m_supportUsers = _supportUsers;

		//スクロールビュー初期号処理
		m_scrollView.Initialize(
			m_supportUsers.Count,
			OnInitializeItem,
			null, null,
			MaxItemCount);

		//コールバック
		m_onClick = _onClick;

		//各フレームでの状態処理
		m_input = true;
		m_state = State.Setup;

		//入力を受け付けない
		BCR_MainSystem.Instance.InputEnable( false );
	}

	//ユーザーステータスボタンの初期化
	private void OnInitializeItem(BCR_UIButton btn,int index)
	{
		//ユーザーステータスボタンにインスタンスを生成
		BCR_UIPanelUserStatusButton	status 
			= btn.GetComponent<BCR_UIPanelUserStatusButton>();

		//NULLチェック
		if ( status != null ) status.SetupChoice( m_supportUsers[index], OnClickItem, m_list_view );
		
		if ( index == 0 ) m_topUserStatusButton = status;	//1番目のユーザーステータスボタンを保存しておく。
	}

	//ユーザーステータスボタンがクリックされた
	private void OnClickItem(BCR_UIPanelUserStatusButton	btn)
	{
		// These guards reject clicks before the rows are ready or before the tutorial delay has
		// passed. Clearing m_input turns later clicks into no-ops until SetEnableInput(true) is
		// called.
		if (m_scrollView.IsReadyComplete()==false) return;
		if ( m_input == false || m_state != State.Idle ) return;
		m_input=false;	//入力受付終了

		// ボタンに設定された情報を取得
		BCR.Network.Task.SupportUser	item = btn.GetSupportUser();

		//バトルデータベースに情報をセット
		if ( BCF_OutGame_Database.Instance.GetBattle() != null ) BCF_OutGame_Database.Instance.GetBattle().SetSupportUser(item);

		//チュートリアル演出が表示中なら閉じる
		BCR_TutorialWindowManager.Instance.WindowEndUnLock();

		//コールバック
		if ( m_onClick != null ) m_onClick(item);
	}

	//どの一覧表示にするか（バースト表示かコメント表示か）
	public void OnButtonSwitchView() {
		// Walks the items the scroll view has built, so each of them gets the new view; rows built
		// later take m_list_view in OnInitializeItem.
		List<BCR_UIScrollViewWrap.Item> list = m_scrollView.GetItems();
		//表示のモードを変更する
		if( m_list_view == BCR_UIPanelUserStatusButton.View.Comment ) {
			m_list_view = BCR_UIPanelUserStatusButton.View.Burst;
		} else if( m_list_view == BCR_UIPanelUserStatusButton.View.Burst ) {
			m_list_view = BCR_UIPanelUserStatusButton.View.Comment;
		}
		
		for( int i = 0; i < list.Count; i++ ) {
			list[ i ].transform.gameObject.GetComponent<BCR_UIPanelUserStatusButton>().SwitchView( m_list_view );
		}
	}
}
