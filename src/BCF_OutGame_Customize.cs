/*
 * Runs the customize screen, which lets the player swap, build up, EX-build-up and sell armour or
 * loadouts, and hands each mode's work to the change, build-up, EX build-up, sell and top panel
 * components. Start reads the active mode and armour-or-loadout selection from the out-game
 * database and sets the first state. Most buttons do not switch panels in place: they set
 * m_customizeState, clear m_initialize and leave the scene back into CUSTOMIZE with caching. On
 * re-entry, EndSceneMoveOut, WaitInitialize (started by IsInitialized) and EndSceneMoveIn each
 * branch on that state. m_customizeState, m_noTop and CustomizeReturn are shared by every handler,
 * so they control what each button does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BCF_OutGame_Customize : BCR_OutGame_Base {

	/* public define.
	---------------------------------------------*/
	public enum CustomizeState {// カスタムステート.
		/// <summary>
		/// CUSTOMIZE_TOP has value 0, the enum default, so it is also the state Start leaves in
		/// place when the database's active mode matches none of its cases.
		/// </summary>
		CUSTOMIZE_TOP,				// トップ.
		CHANGE,						// 換装.
		CHANGE_ITEM,				// 換装アイテム.
		CHANGE_EQUIP,				// 外部換装アイテム
		STRENGTH,					// 強化.
		STRENGTH_OUTSIDE,			// 外部強化.
		EX_BUILD,					// EX強化
		SELL,						// 売却.
		SELL_OUTSIDE,				// 外部売却.
		SELECT_TO_TOP,				// 選択 トップ.


		SELECT_LIST,				// リスト(使用してないかも)

		SELECT_CHANGE,				// 換装リスト選択中.
		SELECT_STRENGTH,			// 強化リスト選択中.
		SELECT_EX_BUILD,			// EXビルドアップ.
		SELECT_SELL,				// 売却リスト選択中.

		/// <summary>
		/// The explicit 15 is the value this member would have anyway, so the members keep
		/// consecutive values from 0 to 20.
		/// </summary>
		CONFIRM_CHANGE = 15,		// 換装.
		CONFIRM_STRENGTH,			// 強化.


		SET_LIST_STRENGTH,			// 強化リストにセット.
		SET_LIST_SELL,				// 売却リストにセット.
		SET_LIST_EX_BUILD,			// EXビルドにセット.
		HOME,						// ホーム.
	};


	/// <summary>
	/// IsSelectCountMax compares the selection count to this with equality, and OnResetAll passes
	/// it to the build-up tween reset.
	/// </summary>
	public const int SELECT_MAX = 12;			// 選択最大.
	public const float WIDTH_ARMOUR = 104.0f;	// アーマーサイズ.
	public const float WIDTH_LOADOUT = 205.0f;	// ロードアウトサイズ.
	public const float HEIGHT_LOADOUT = 110.0f;	// ロードアウトサイズ.

	/// <summary>
	/// Given to both the armour and loadout scroll views as their maximum item count before
	/// Initialize.
	/// </summary>
	public const short InitializeCnt = 7;
	/// <summary>
	/// Seconds WaitInitialize waits after showing the top buttons before moving the character to
	/// the centre position.
	/// </summary>
	public const float WAIT_CREATE_TIME = 0.2f;
	/* inspector.
	---------------------------------------------*/
	[System.Serializable]
	private class EquipmentInfo {
		/// <summary>
		/// The four panels are hidden together by MoveInTop when the screen returns to the top
		/// state.
		/// </summary>
		public BCR_UIEquipmentInfo	m_changeNow;		// 現在情報.	
		public BCR_UIEquipmentInfo	m_changeNext;       // 次の情報.

		public BCR_UIEquipmentInfo	m_strengthNow;		// 現在情報.
		public BCR_UIEquipmentInfo	m_strengthNext;     // 次の情報.
	}

	[SerializeField]
	private EquipmentInfo 			m_eInfo;			// 装備情報.

	[System.Serializable]
	private class ReturnObject {
		/// <summary>
		/// Each object has its own Return*Active toggle, and SelectToTop hides all five before
		/// returning to the top.
		/// </summary>
		public GameObject change;
		public GameObject strength_armour;		// ビルドアップアーマー
		public GameObject strength_loadout;     // ビルドアップロードアウト
		public GameObject ex_build;				// ビルドアップEX
		public GameObject sell;
	}
	[SerializeField]
	ReturnObject					m_return;
	/// <summary>
	/// Gate for OnButtonBack: while false, back presses are ignored. Start and MoveInSelectToTop
	/// set it true, while ReturnBuildUpSetList and ReturnSell set it false.
	/// </summary>
	public bool CustomizeReturn = false;

	[System.Serializable]
	private struct Button {
		/// <summary>
		/// ActiveTop shows exactly one of these two buttons: battle start on the top screen, home
		/// otherwise.
		/// </summary>
		public BCR_UIButton			battleStart;	// ローディング後トップ
		public BCR_UIButton			home;			// ホームへ行く？
	}

	[SerializeField]
	private Button					m_button;		// ボタン.

	[SerializeField]
	private GameObject 				m_panelBuildUpParent;   // ビルドアップカプセルを出しておく親

	/// <summary>
	/// Delays in seconds before WaitMoveFirstChange, WaitMoveLeft and WaitMoveCenter reposition the
	/// character.
	/// </summary>
	[SerializeField]
	private float					m_firstChangeSeconds;
	[SerializeField]
	private float					m_leftSeconds;
	[SerializeField]
	private float					m_centerSeconds;

	[SerializeField]
	private BCR_UIActiveCustomize 	m_activeCustomize;	// カスタム関係.
	[SerializeField]
	private BCR_UICustomizeTween 	m_tween;			// コンポーネント.
	[SerializeField]
	private BCR_UICustomizeExBuildUp m_buildUpEx;
	[SerializeField]
	private BCR_UICustomizeSell		m_sell;				// コンポーネント.
	[SerializeField]
	private BCR_UICustomizeBuildUp 	m_buildUp;			// コンポーネント.
	[SerializeField]
	private BCR_UICustomizeChange 	m_change;			// コンポーネント.
	[SerializeField]
	private BCR_UICustomizeTop 		m_top;				// コンポーネント.


	[SerializeField]
	private GameObject				m_sortPrefab;
	[SerializeField]
	private OBMEREX_UILabel				m_sortTypeLabel;   // ソートタイプ表示
	[SerializeField]
	private OBMEREX_UILabel 			m_haveCount;
	[SerializeField]
	private UISprite 				m_sortIcon;   // ソートアイコン


	[SerializeField]
	private GameObject 				m_charaRotObject;   // 回転キャラクター


	/// <summary>
	/// Public so the mode panels can share the armour selection; InitializeChengeItem reads entry
	/// 0, and OnResetAll and ReturnSell reset the selected entries.
	/// </summary>
	public SelectDataArmour			m_selectDataArmour = new SelectDataArmour();
	private List<GameObject>		m_armourList = new List<GameObject>();
	[SerializeField]
	private BCR_UIScrollViewWrap 	m_scrollviewArmour;		// スクロールビュー.
	[SerializeField]
	private BCR_UIScrollViewWrap 	m_scrollviewLoadout;		// スクロールビュー.

	// カスタムボタンステート.
	[SerializeField]
	private List<BCR_UIButton>	m_menuButton;	// メニューボタン.

	/// <summary>
	/// Value returned by IsInitialized. WaitInitialize sets it once the character is built, and
	/// each button that re-enters the scene clears it.
	/// </summary>
	private bool 					m_initialize;		// 初期化フラグ.
	/// <summary>
	/// Cleared in Start, so only the first FirstCash after Start uses the first-change delay; later
	/// calls use the left-move delay.
	/// </summary>
	private bool					m_firstCache;
	/// <summary>
	/// True when Start opened the screen directly in a mode instead of at the top. Back from a list
	/// then leaves to the database's stored scene instead of returning to the top.
	/// </summary>
	private bool					m_noTop;

	private BCR_UIEquipmentInfo		m_nextEquipmentInfo;	// コンポーネント.


	/// <summary>
	/// Only used by OnUpdate to detect and log state changes. Start copies the initial state here
	/// so that state is not logged.
	/// </summary>
	private CustomizeState 			m_prevState;		// 前のステート.

	private CustomizeState 			m_customizeState;	// カスタムステート.
	private BCR_UIPanelLoadoutButton	m_selectLoadout;

	private BCR_UICustomizeRotation m_charaRot;

	/// <summary>
	/// Makes IsInitialized start WaitInitialize only once per entry; EndSceneMoveIn clears it so
	/// the next entry starts a new wait.
	/// </summary>
	private bool					initialize_flg;


	/* behaviour.
	---------------------------------------------*/
	// プロパティ.

	/// <summary>
	/// 売却合計に足す.
	/// </summary>
	public void SellAdd( int _cash ) {
		m_sell.SellAdd( _cash );
	}

	/// <summary>
	/// 売却合計から引く.
	/// </summary>
	public void SellSub( int _cash ) {
		m_sell.SellSub( _cash );
	}

	public void ReturnChangeActive(bool _active) {
		m_return.change.SetActive( _active );
	}
	public void ReturnSellActive( bool _active ) {
		m_return.sell.SetActive( _active );
	}
	public void ReturnBuildUpActive( bool _active ) {
		m_return.strength_armour.SetActive( _active );
	}
	public void ReturnBuildUpExActive( bool _active ) {
		m_return.ex_build.SetActive( _active );
	}
	public void ReturnBuildUpLoadoutActive( bool _active ) {
		m_return.strength_loadout.SetActive( _active );
	}

	public bool IsCustomizeState( CustomizeState _state ) {
		return m_customizeState == _state;
	}

	/// <summary>
	/// Uses equality, so it reports true only at exactly SELECT_MAX selected entries.
	/// </summary>
	public bool IsSelectCountMax() {
		return m_selectDataArmour.Count() == SELECT_MAX;
	}

	// コンポーネント取得.
	public BCR_UICustomizeTween GetTween() {
		return m_tween;
	}
	public BCR_UIPanelLoadoutButton GetSelectLoadout() {
		return m_selectLoadout;
	}
	public BCR_UICustomizeRotation GetCustomizeRotation() {
		return m_charaRot;
	}
	public BCR_UIScrollViewWrap GetScrollArmour() {
		return m_scrollviewArmour;
	}
	public BCR_UIScrollViewWrap GetScrollLoadout() {
		return m_scrollviewLoadout;
	}

	// ステート設定.
	public void SetSelectLoadout( BCR_UIPanelLoadoutButton _selectButton ) {
		m_selectLoadout = _selectButton;
	}

	public void SetCustomizeState( CustomizeState _state ) {
		m_customizeState = _state;
	}

	/// <summary>
	/// Per-frame callback that OnUpdate invokes for the active mode.
	/// </summary>
	private System.Action OnUpdateCustomize;
	public void SetUpdate( System.Action update ) {
		// A new callback is stored only when none is set or when clearing with null, so a second
		// non-null registration is ignored until SelectToTop clears the slot.
		if( OnUpdateCustomize == null || update == null ) {
			OnUpdateCustomize = update;
		}
	}

	public void SetHaveArmour() {
		BCR_ParamMessageManager ins = BCR_ParamMessageManager.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		int nowCnt = BCR_UserData.Instance.Armour().GetArmours().Count;
		int max = BCR_UserData.Instance.Armour().GetCapacity();

		// Fills the two placeholders of the UI message with the owned armour count and the
		// capacity, e.g. 37 of 200.
		m_haveCount.text = ins.GetMessage( sheet, "UI_Customize_Have_Armour" ).Replace( "[VALUE1]", nowCnt.ToString() ).Replace( "[VALUE2]", max.ToString() );
	}
	private void SetHaveLoadout() {
		BCR_ParamMessageManager ins = BCR_ParamMessageManager.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;
		int nowCnt = BCR_UserData.Instance.Loadout().GetLoadouts().Count;

		// Loadouts have no capacity in this text, so the message has a single [VALUE] placeholder
		// for the owned count.
		m_haveCount.text = ins.GetMessage( sheet, "UI_Customize_Have_Loadout" ).Replace( "[VALUE]", nowCnt.ToString() );
	}


	/// <summary>
	/// Rows for the armour scroll view at four per row, rounded up, with at least 3 rows; 9 armours
	/// give 9/4 = 2 plus 1 for the remainder = 3, 13 give 4, and 0 give 3.
	/// </summary>
	public int SetScrollCountArmour() {
		int s = 0;
		if( BCR_UserData.Instance.Armour().GetArmours().Count % 4 > 0 ) {
			s = 1;
		}
		s = BCR_UserData.Instance.Armour().GetArmours().Count / 4 + s;
		if( s < 3 ) {
			s = 3;
		}
		return s;
	}



	/// <summary>
	/// ブート.
	/// </summary>
	protected override void _DebugOnBoot() {
		// Keeps the screen object alive across scene loads when booted directly for debugging.
		DontDestroyOnLoad( gameObject );
		base._DebugOnBoot();
	}

	/// <summary>
	/// 起床時に呼ばれます.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		// Turns on status bar input as soon as the screen object wakes.
		BCF_OutGame_StatusBar.InputEnable();

	}

	/// <summary>
	/// 使用される前に初期化しなければならないすべての変数またはプロパティについてのすべての参照を設定します.
	/// </summary>
	protected override void Start() {
		base.Start();

		// ステート設定.
		switch( BCF_OutGame_Database.Instance.GetCustomize().GetActive() ) {
		// Each direct entry (change, equip change, build-up, sell) hides the top buttons and sets
		// m_noTop. Only the TOP entry keeps the top screen reachable by back.
		case BCF_OutGame_Database.Customize.Active.TOP:
			m_customizeState = CustomizeState.CUSTOMIZE_TOP;
			m_activeCustomize.ActiveStart( true );
			m_noTop = false;
			break;

		case BCF_OutGame_Database.Customize.Active.CHANGE:
			m_customizeState = CustomizeState.CHANGE;
			m_activeCustomize.ActiveChange( true );
			ActiveTop( false );
			m_noTop = true;
			break;
		case BCF_OutGame_Database.Customize.Active.CHANGE_EQUIP:
			m_customizeState = CustomizeState.CHANGE_EQUIP;
			m_activeCustomize.ActiveChange( true );
			ActiveTop( false );
			m_noTop = true;
			break;

		case BCF_OutGame_Database.Customize.Active.BUILD_UP:
			// The database's BUILD_UP mode maps to STRENGTH_OUTSIDE, and WaitInitialize has no
			// case for it, so MoveInBuildUpOut does this mode's initialization on scene entry.
			m_customizeState = CustomizeState.STRENGTH_OUTSIDE;
			m_activeCustomize.ActiveStrength( true );
			ActiveTop( false );
			m_noTop = true;
			break;

		case BCF_OutGame_Database.Customize.Active.SELL:
			// SELL_OUTSIDE is also absent from WaitInitialize; MoveInSellOut initializes it, and
			// the mode title is set here up front.
			m_customizeState = CustomizeState.SELL_OUTSIDE;
			m_activeCustomize.ActiveSell( true );
			ActiveTop( false );
			m_noTop = true;
			{
				string title = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_ArmourSell" );
				BCF_OutGame_StatusBar.Instance.SetModeTitle( title );
			}
			break;


		}

		// アーマー数表示.
		BCR_ParamMessageManager ins = BCR_ParamMessageManager.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;

		BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
		// The selection decides whether the armour or loadout list is re-sorted by its stored sort
		// type and which owned count is shown; any other selection leaves both untouched.
		if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) {
			BCR_UserData.Instance.Armour().Sort( BCR_UserData.Instance.Armour().GetSortType() );
			// The label key is built from the sort type's integer value, so each sort type needs a
			// matching UI message.
			m_sortTypeLabel.text = ins.GetMessage( sheet, "UI_Common_Sort_Order" + (int)BCR_UserData.Instance.Armour().GetSortType() );

			// 所持アーマー数.
			SetHaveArmour();
		} else if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) {
			BCR_UserData.Instance.Loadout().Sort( BCR_UserData.Instance.Loadout().GetSortType() );
			m_sortTypeLabel.text = ins.GetMessage( sheet, "UI_Common_Sort_Order" + (int)BCR_UserData.Instance.Loadout().GetSortType() );

			SetHaveLoadout();
		}
		

		// キャラクター回転生成.
		m_charaRot = new BCR_UICustomizeRotation();
		// A fresh rotation object is created on every Start; the Move* methods copy its rotation
		// to the rotating character object and MoveInTop copies it back.
		m_charaRot.RotStart();

		CustomizeReturn = true;

		m_firstCache = false;
	

		// 代入.
		m_prevState = m_customizeState;
	}


	/// <summary>
	/// オンアップデート.
	/// ※使用注意.
	/// </summary>
	protected override void OnUpdate() {
		// デバッグ用.
		if( m_prevState != m_customizeState ) {
			// Logs each state change once, then stores it so the same state is not logged again.
			m_prevState = m_customizeState;
			Debug.Log( "m_customizeState : " + m_customizeState );
		}


		if(OnUpdateCustomize != null ) {
			OnUpdateCustomize();
		}

		base.OnUpdate();
	}


	/// <summary>
	/// 破棄時に呼ばれます
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy();

		// リスナー削除.
		if( m_charaRot != null ) {
			// m_charaRot exists only after Start, so the check covers objects destroyed before
			// Start ran.
			m_charaRot.SetDragFunction();
		}
	}

	public void InitializeScrollArmour( BCR_UIScrollViewWrap.OnInitializeItem item, System.Action end ) {
		// Row count comes from SetScrollCountArmour, so the armour list never has fewer than 3
		// rows.
		int length = SetScrollCountArmour();
		m_scrollviewArmour.Clear( false );

		// Both the wrapper and its inner scroll view are turned on again, since MoveInSelectToTop
		// also turns them on after a list is torn down.
		m_scrollviewArmour.enabled = true;
		m_scrollviewArmour.GetScrollView().enabled = true;

		m_scrollviewArmour.onInitilizeEnd = end;
		m_scrollviewArmour.SetMaxItemCount( InitializeCnt );
		// The end callback is stored before Initialize so it is already in place when
		// initialization finishes.
		m_scrollviewArmour.Initialize( length, item, null, null, 0 );

	}

	public void InitializeScrollLoadout( BCR_UIScrollViewWrap.OnInitializeItem item, System.Action end ) {
		// Two loadouts per row, rounded up with no minimum: 5 loadouts give 5/2 + 5%2 = 3 rows,
		// and 0 give 0.
		int length = BCR_UserData.Instance.Loadout().GetLoadouts().Count / 2 + BCR_UserData.Instance.Loadout().GetLoadouts().Count % 2;
		m_scrollviewLoadout.Clear( false );
		m_scrollviewLoadout.onInitilizeEnd = end;
		m_scrollviewLoadout.SetMaxItemCount( InitializeCnt );
		m_scrollviewLoadout.Initialize( length, item, null, null, 0 );
	}

	/// <summary>
	/// シーン移動終了(in).
	/// ※インランゲート再生終了時.
	/// </summary>
	protected override void EndSceneMoveIn() {
		// Input is turned back on at the end of the move in; EndSceneMoveOut turns it off, so
		// input stays off through the transition.
		BCR_MainSystem.Instance.InputEnable(true);
		base.EndSceneMoveIn();

		// ステート別.
		switch( m_customizeState ) {
		// Entry step per state: edit states move to their SELECT_* list state, and SELECT_TO_TOP
		// goes back to CUSTOMIZE_TOP. CHANGE_EQUIP has no case, because InitializeChengeEquip has
		// already moved it to SELECT_CHANGE.
		case CustomizeState.CUSTOMIZE_TOP:	Top();					break;
		case CustomizeState.CHANGE:
		case CustomizeState.CHANGE_ITEM:	MoveInChange();			break;
		case CustomizeState.STRENGTH:		MoveInBuildUp();	    break;
		case CustomizeState.STRENGTH_OUTSIDE:MoveInBuildUpOut();	break;
		case CustomizeState.EX_BUILD:		MoveInBuildUpEx();			break;
		case CustomizeState.SELL:			MoveInSell();			break;
		case CustomizeState.SELL_OUTSIDE:	MoveInSellOut();		break;

		case CustomizeState.SELECT_TO_TOP:	MoveInTop();			break;
		}

		// Lets the next IsInitialized call start a new WaitInitialize on the next entry.
		initialize_flg = false;
	}

	/// <summary>
	/// トップ処理.
	/// </summary>
	private void Top() {
		m_top.TutorialChaeck();

		// Restarts the top-screen rotation and hides the rotating character object, which the edit
		// modes show.
		m_charaRot.RotStart();
		m_charaRotObject.SetActive( false );
	}

	/// <summary>
	/// 換装移動.
	/// </summary>
	private void MoveInChange() {
		m_change.TutorialCheck();

		// 処理.
		m_customizeState = CustomizeState.SELECT_CHANGE;

		// Dragging is turned off and the character object takes the current top rotation, so the
		// model keeps its facing when the list opens.
		m_charaRot.SetDragOff();
		m_charaRotObject.SetActive( true );
		BCR_UICustomizeRotationChara tmpComponent = m_charaRotObject.GetComponent<BCR_UICustomizeRotationChara>();
		tmpComponent.SetRot( m_charaRot.GetRot() );
	}

	/// <summary>
	/// 強化移動.
	/// </summary>
	private void MoveInBuildUp() {
		m_buildUp.TutorialCheck();

		// 処理.
		m_customizeState = CustomizeState.SELECT_STRENGTH;

		m_charaRot.SetDragOff();
		m_charaRotObject.SetActive( true );
		BCR_UICustomizeRotationChara tmpComponent = m_charaRotObject.GetComponent<BCR_UICustomizeRotationChara>();
		tmpComponent.SetRot( m_charaRot.GetRot() );
	}

	/// <summary>
	/// 強化画面.
	/// </summary>
	private void MoveInBuildUpOut() {
		// Does this mode's initialization here, because WaitInitialize has no STRENGTH_OUTSIDE
		// case.
		InitializeStrength();
		m_buildUp.MoveInCall();

		// With neither an armour nor a loadout passed in through the database, the list selection
		// state is entered; otherwise this method leaves the state unchanged.
		if( BCF_OutGame_Database.Instance.GetCustomize().GetArmour() == null && BCF_OutGame_Database.Instance.GetCustomize().GetLoadout() == null) {
			m_customizeState = CustomizeState.SELECT_STRENGTH;
		}

		m_charaRot.SetDragOff();
		m_charaRotObject.SetActive( true );
		BCR_UICustomizeRotationChara tmpComponent = m_charaRotObject.GetComponent<BCR_UICustomizeRotationChara>();
		tmpComponent.SetRot( m_charaRot.GetRot() );
	}

	/// <summary>
	/// スペシャル強化移動.
	/// </summary>
	private void MoveInBuildUpEx() {
		// 処理.
		m_customizeState = CustomizeState.SELECT_EX_BUILD;

		m_charaRot.SetDragOff();
		m_charaRotObject.SetActive( true );
		BCR_UICustomizeRotationChara tmpComponent = m_charaRotObject.GetComponent<BCR_UICustomizeRotationChara>();
		tmpComponent.SetRot( m_charaRot.GetRot() );
	}

	/// <summary>
	/// 売却移動.
	/// </summary>
	private void MoveInSell() {
		// 処理.
		m_customizeState = CustomizeState.SELECT_SELL;

		m_charaRot.SetDragOff();
		m_charaRotObject.SetActive( true );
		BCR_UICustomizeRotationChara tmpComponent = m_charaRotObject.GetComponent<BCR_UICustomizeRotationChara>();
		tmpComponent.SetRot( m_charaRot.GetRot() );
	}

	private void MoveInSellOut() {
		// MoveInSell runs first to set SELECT_SELL and hand over the rotation; then the sell
		// panel's move in and the sell initialization follow.
		MoveInSell();
		m_sell.MoveInCall();
		InitializeSell();
	}

	/// <summary>
	/// 選択トップ移動.
	/// </summary>
	private void MoveInTop() {
		// 装備情報非表示.
		m_eInfo.m_strengthNow.ActiveFalseAll();
		m_eInfo.m_strengthNext.ActiveFalseAll();

		m_eInfo.m_changeNow.ActiveFalseAll();
		m_eInfo.m_changeNext.ActiveFalseAll();

		// 処理.
		m_customizeState = CustomizeState.CUSTOMIZE_TOP;
		// Reverses the hand-over done by the Move* methods: the top rotation resumes from the
		// rotating character object's angle before the object is hidden.
		BCR_UICustomizeRotationChara tmpComponent = m_charaRotObject.GetComponent<BCR_UICustomizeRotationChara>();
		m_charaRot.RotStart( tmpComponent.GetRot() );
		m_charaRotObject.SetActive( false );
	}



	/// <summary>
	/// シーン移動終了(out).
	/// ※シーン移行直前に呼ばれるので、ここで読み出し直せばセンターに戻っている.
	/// </summary>
	protected override void EndSceneMoveOut() {
		base.EndSceneMoveOut();


		// ステート別.
		switch( m_customizeState ) {
		// For the edit states, the top buttons and the start panel are hidden before the scene
		// comes back in.
		case CustomizeState.CHANGE:
		case CustomizeState.CHANGE_ITEM:
		case CustomizeState.CHANGE_EQUIP:
		case CustomizeState.STRENGTH:
		case CustomizeState.EX_BUILD:
		case CustomizeState.SELL:
			ActiveTop( false );
			m_activeCustomize.ActiveStart( false );
			break;

		// SELECT_TO_TOP is set by SelectToTop; here the panels of the mode being left are closed
		// and the list is torn down.
		case CustomizeState.SELECT_TO_TOP:
			MoveInSelectToTop();
			break;
		}

		// Input stays off until EndSceneMoveIn turns it back on.
		BCR_MainSystem.Instance.InputEnable(false);
	}

	/// <summary>
	/// 選択トップ移動.
	/// </summary>
	private void MoveInSelectToTop() {
		// 選択肢肢を閉じるアニメーション再生.
		m_activeCustomize.ActiveChange( false );
		// All four mode panels are closed and all four tweens reversed, whichever mode was open.
		m_activeCustomize.ActiveStrength( false );
		m_activeCustomize.ActiveExBuildUp( false );
		m_activeCustomize.ActiveSell( false );

		m_tween.TweenChangeReverse();
		m_tween.TweenStrengthReverse();
		m_tween.TweenExBuildUpReverse();
		m_tween.TweenSellReverse();


		// リスト削除.
		for( int i = 0; i < m_armourList.Count; i++ ) {
			// Destroys the GameObjects held in m_armourList, then clears that list and each mode
			// panel's armour list, so the next mode starts with empty lists.
			Destroy( m_armourList[i] );
		}
		m_armourList.Clear();
		m_buildUp.ClearArmourList();
		m_buildUpEx.ClearArmourList();
		m_sell.ClearArmourList();
		m_change.ClearArmourList();


		GetScrollArmour().enabled = true;
		GetScrollArmour().GetScrollView().enabled = true;

		// Resets every menu button at once so none keeps a state from before.
		for( int i = 0; i < m_menuButton.Count; i++ ) {
			m_menuButton[i].ResetToBegginningImmidiate();
		}

		// Puts the top panel back and allows back presses again.
		m_top.ReturnToTop();
		CustomizeReturn = true;
	}

	/// <summary>
	/// 初期化完了か調べる.
	/// </summary>
	/// <returns><c>true</c>, if initialized was ised, <c>false</c> otherwise.</returns>
	public override bool IsInitialized() {
		// The first call per entry starts WaitInitialize. Later calls only report m_initialize
		// until that coroutine sets it.
		if ( !initialize_flg ) {
			initialize_flg = true;
			StartCoroutine( WaitInitialize() );
		}

		return m_initialize;
	}

	private IEnumerator WaitInitialize() {

		int charaID = BCR_UserData.Instance.Character().GetID();

		// Character setup starts only when the character is neither being built nor already built,
		// so re-entries reuse it.
		if( !BCR_OutGameManager.Instance.IsBuild( charaID ) && !BCR_OutGameManager.Instance.IsBuilded( charaID ) ) {
			BCR_OutGameManager.Instance.SetupCharacter(BCR_OutGame_CharacterController.TransformType.CustomizeLeft, true, false, true);
		}

		// Polls every frame until the character for the current ID is built.
		while( !BCR_OutGameManager.Instance.IsBuilded(charaID) ) {
			yield return null;
		}
		BCR_OutGameManager.Instance.PlayTweenAlphaCharaTex();

		// Set before the state-specific setup below, so IsInitialized can report true while the
		// top branch is still waiting WAIT_CREATE_TIME.
		m_initialize = true;

		// ステート別.
		switch( m_customizeState ) {
		case CustomizeState.CUSTOMIZE_TOP:
			BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
			// The status bar title matches the armour or loadout selection; any other selection
			// leaves the title as it was.
			if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) {
				string title = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Armour" );
				BCF_OutGame_StatusBar.Instance.SetModeTitle( title );
			} else if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) {
				string title = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Loadout" );
				BCF_OutGame_StatusBar.Instance.SetModeTitle( title );
			}
			ActiveTop( true );
			yield return new WaitForSeconds( WAIT_CREATE_TIME );
			BCR_OutGameManager.Instance.SetCharacterTransform( BCR_OutGame_CharacterController.TransformType.CustomizeCenter );
			break;

		// Each edit state runs its Initialize* method. STRENGTH_OUTSIDE and SELL_OUTSIDE are
		// initialized later in EndSceneMoveIn.
		case CustomizeState.CHANGE:				InitializeChenge();			break;
		case CustomizeState.CHANGE_ITEM:		InitializeChengeItem();		break;
		case CustomizeState.CHANGE_EQUIP:		InitializeChengeEquip();	break;
		case CustomizeState.STRENGTH:			InitializeStrength();	    break;
		case CustomizeState.EX_BUILD:		    InitializeExBuildUp();	    break;
		case CustomizeState.SELL:				InitializeSell();		    break;
		case CustomizeState.SELECT_TO_TOP:		InitializeSelectToTop();	break;
		}
	}

	private void FirstCash() {
		// キャラクター.
		BCR_OutGameManager.Instance.PlayTweenAlphaCharaTex();
		m_eInfo.m_changeNow.SetLabelDetails();
		// The first call after Start waits m_firstChangeSeconds and later calls wait
		// m_leftSeconds; both end with the character at the left position.
		if ( !m_firstCache ) {
			StartCoroutine( WaitMoveFirstChange() );
			m_firstCache = true;
		}else {

			StartCoroutine( WaitMoveLeft() );
		}

	}




	/// <summary>
	/// カスタムTOPオブジェクトアクティブ.
	/// </summary>
	/// <param name="_active">If set to <c>true</c> _active.</param>
	private void ActiveTop( bool _active ) {
		// Battle start and home are never shown together: a true argument shows battle start,
		// false shows home.
		m_button.battleStart.gameObject.SetActive( _active );
		m_button.home.gameObject.SetActive( !_active );

		SetActiveSpecialButtonBG( _active );
	}

	/// <summary>
	/// 換装初期化.
	/// </summary>
	private void InitializeChenge() {
		m_activeCustomize.ActiveChange( true );
		FirstCash();
		m_change.CreateList();
	}

	private void InitializeChengeItem() {
		m_activeCustomize.ActiveChange( true );
		FirstCash();

		BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
		if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) {
			// In armour mode the change list is built for the ID of the first entry of the shared
			// armour selection; in loadout mode, for the slot of the selected loadout button.
			m_change.CreateList( m_selectDataArmour.GetButtonData( 0 ).GetID() );
		} else if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) {
			m_change.CreateList( GetSelectLoadout().GetSlotID() );
		}


	}

	private void InitializeChengeEquip() {
		m_activeCustomize.ActiveChange( true );
		// The state is set to SELECT_CHANGE here, so EndSceneMoveIn has no entry step for this
		// mode. This method therefore does the tutorial check, the move in and the rotation
		// hand-over itself.
		m_customizeState = CustomizeState.SELECT_CHANGE;
		FirstCash();

		// リスト作成.
		m_change.CreateList( BCF_OutGame_Database.Instance.GetCustomize().GetTab() );
		m_change.TutorialCheck();
		m_change.MoveInCall();
		m_charaRot.SetDragOff();
		m_charaRotObject.SetActive( true );
		BCR_UICustomizeRotationChara tmpComponent = m_charaRotObject.GetComponent<BCR_UICustomizeRotationChara>();
		tmpComponent.SetRot( m_charaRot.GetRot() );
	}

	/// <summary>
	/// 強化初期化.
	/// </summary>
	private void InitializeStrength() {
		m_activeCustomize.ActiveStrength( true );
		FirstCash();

		// From the top, the full build-up list is always built. From a direct entry, it is built
		// only if the database passed in neither an armour nor a loadout.
		if (! m_noTop) {
			m_buildUp.CreateList();
		}else {
			if (BCF_OutGame_Database.Instance.GetCustomize().GetArmour() == null && BCF_OutGame_Database.Instance.GetCustomize().GetLoadout() == null) {
				m_buildUp.CreateList();
				return;
			}


			BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
			if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) {
				string title = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_ArmourBuildUp" );
				BCF_OutGame_StatusBar.Instance.SetModeTitle( title );

				// The armour or loadout passed in through the database is tapped as the build-up
				// base at once, skipping list selection.
				m_buildUp.ListTapBase( BCF_OutGame_Database.Instance.GetCustomize().GetArmour() );
			} else if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) {
				string title = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_LoadoutBuildUp" );
				BCF_OutGame_StatusBar.Instance.SetModeTitle( title );

				m_buildUp.ListTapBaseLoadout( BCF_OutGame_Database.Instance.GetCustomize().GetLoadout() );
			}
		}
	}

	/// <summary>
	/// EX初期化.
	/// </summary>
	private void InitializeExBuildUp() {
		m_activeCustomize.ActiveExBuildUp( true );
		FirstCash();
		string title = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_ArmourEXBuildUp" );
		BCF_OutGame_StatusBar.Instance.SetModeTitle( title );

		m_buildUpEx.CreateList();
	}

	/// <summary>
	/// 売却初期化.
	/// </summary>
	private void InitializeSell() {
		m_activeCustomize.ActiveSell( true );
		// The sell tween plays forward before the list is created.
		m_tween.TweenSellForword();
		FirstCash();
		string title = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_ArmourSell" );
		BCF_OutGame_StatusBar.Instance.SetModeTitle( title );

		m_sell.CreateList();
	}

	/// <summary>
	/// 選択トップ初期化.
	/// </summary>
	private void InitializeSelectToTop() {
		ActiveTop( true );
		m_activeCustomize.ActiveStart(true);
		// The character moves to the centre after m_centerSeconds, while the top buttons and start
		// panel appear at once.
		StartCoroutine( WaitMoveCenter() );
	}




	/// <summary>
	/// ボタンクリック(戻る).
	/// </summary>
	public void OnButtonBack() {
		// Like the other button handlers, does nothing while a network request is busy.
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		if(!CustomizeReturn) {
			return;
		}

		// SELECT_* list states return to the top or to the outside scene; confirm and set-list
		// states step back one level; any other state leaves for TOP2 and destroys the cached
		// scene.
		switch( m_customizeState ) {
		case CustomizeState.SELECT_LIST:
		case CustomizeState.SELECT_CHANGE:
		case CustomizeState.SELECT_STRENGTH:
		case CustomizeState.SELECT_EX_BUILD:
		case CustomizeState.SELECT_SELL:
			SelectToTop();
			break;
		
		case CustomizeState.CONFIRM_CHANGE:
		case CustomizeState.CONFIRM_STRENGTH:
		case CustomizeState.SET_LIST_STRENGTH:
		case CustomizeState.SET_LIST_SELL:
		case CustomizeState.SET_LIST_EX_BUILD:
			ListReturn();
			break;
		default:
			BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
			break;
		}
	}


	/// <summary>
	/// ボタンクリック(換装ボタン).
	/// </summary>
	public void OnButtonChange() {
		if(BCR_NetworkInterface.IsBusy()) {
			return;
		}

		// The button handlers for change, build-up, EX and sell all work the same way: set the
		// target state, clear m_initialize, and re-enter this scene with the cache kept.
		m_customizeState = CustomizeState.CHANGE;
		m_initialize = false;

		BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE );
	}

	/// <summary>
	/// ボタンクリック(強化ボタン).
	/// </summary>
	public void OnButtonStrength() {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		m_customizeState = CustomizeState.STRENGTH;
		m_initialize = false;
		BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE );
	}

	/// <summary>
	/// ボタンクリック(EXビルドアップ).
	/// </summary>
	public void OnExBuildUp() {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		m_customizeState = CustomizeState.EX_BUILD;
		m_initialize = false;
		BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE );
	}

	/// <summary>
	/// ボタンクリック(売却) ※Tab.
	/// </summary>
	public void OnButtonSell() {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		m_customizeState = CustomizeState.SELL;
		m_initialize = false;
		BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE );
	}

	/// <summary>
	/// ボタンクリック(その他) ※ソート.
	/// </summary>
	public void OnButtonSort() {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		System.Action updata = null;
		// The callback that rebuilds the current list after sorting depends on the state; it stays
		// null for any other state. Only the change list passes its current tab; otherwise -1 is
		// passed.
		int changeTabNum = -1;
		switch( m_customizeState ) {
		case CustomizeState.SELECT_CHANGE:
			updata = m_change.CreateListSort;
			changeTabNum = m_change.GetTabState();
			break;
		case CustomizeState.SELECT_STRENGTH:
			updata = m_buildUp.CreateListSort;
			break;
		case CustomizeState.SELECT_EX_BUILD:
			updata = m_buildUpEx.CreateList;
			break;
		case CustomizeState.SELECT_SELL:
			updata = m_sell.CreateListSort;
			break;
		case CustomizeState.CONFIRM_STRENGTH:
			updata = m_buildUp.CreateListSortConfilm;
			break;

		}
		// SetSortType receives the chosen sort name from the popup and updates the label and icon.
		BCR_PopupManager.Instance.OpenWindow2014( m_sortPrefab, Vector3.zero, OnPopupClose, updata, SetSortType, changeTabNum );
	}

	private void OnPopupClose() {
		BCR_PopupManager.Instance.Close();
	}

	private void SetSortType( string _typeName ) {
		m_sortTypeLabel.text = _typeName;

		string spriteName = string.Empty;
		BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
		// The up icon shows for min-to-max order and the down icon for the other order; if the
		// selection is neither armour nor loadout, the sprite name stays empty.
		if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) {
			if( BCR_UserData.Instance.Armour().GetArmourOrder() == BCR_Armour.ORDER.MIN_MAX ) {
				spriteName = "UIBtn_PanelIcon_SortUp";
			} else {
				spriteName = "UIBtn_PanelIcon_SortDown";
			}
		} else if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) {
			if( BCR_UserData.Instance.Loadout().GetLoadoutOrder() == BCR_Loadout.ORDER.MIN_MAX ) {
				spriteName = "UIBtn_PanelIcon_SortUp";
			} else {
				spriteName = "UIBtn_PanelIcon_SortDown";
			}
		}

		m_sortIcon.spriteName = spriteName;
	}

	/// <summary>
	/// ボタンクリック(全解除).
	/// </summary>
	public void OnResetAll() {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		// 選択カウント.
		for( int i = 0; i < m_selectDataArmour.GetDataSetList().Count; i++ ) {
			// Only entries flagged as selected get their selection number reset, before the whole
			// selection, the sell total, the build-up points and the selection tween are cleared.
			if( m_selectDataArmour.GetDataSetList( i ).GetSelect() ) {
				m_selectDataArmour.GetDataSetList( i ).SelectNumReset();
			}
		}
		m_selectDataArmour.ResetSelect();
		m_sell.SellReset();
		m_buildUp.SetBuildUpPoint( null );
		m_tween.TweenStrengthSelectConfilmReset( BCF_OutGame_Customize.SELECT_MAX );
	}

	/// <summary>
	/// ボタンクリック(ホーム).
	/// </summary>
	public void OnButtonHome() {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		// Repeated presses are ignored once HOME is set, so the level load is requested only once.
		if( m_customizeState == CustomizeState.HOME ) {
			return;
		}
		
		m_customizeState = CustomizeState.HOME;
		// Loads TOP2 through the scene manager directly instead of BeginSceneMoveOut, destroying
		// the cached scene.
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel( BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
	}

	/// <summary>
	/// ボタンクリック(右下のボタン).
	/// </summary>
	public void OnChangeButtonBottom() {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		// The bottom-right button's action depends on the state; states not listed ignore it.
		switch( m_customizeState ) {
		case CustomizeState.CUSTOMIZE_TOP:			BattleRun();			break;
		case CustomizeState.CONFIRM_CHANGE:			ChangeRun();			break;
		case CustomizeState.CONFIRM_STRENGTH:		BuildSelect();			break;
		case CustomizeState.SELECT_SELL:			SellSelect();			break;
		case CustomizeState.SET_LIST_STRENGTH:		BuildupRun();			break;
		case CustomizeState.SET_LIST_SELL:			m_sell.SellRun();		break;
		case CustomizeState.SET_LIST_EX_BUILD:		m_buildUpEx.BuildUpRun();			break;
		}
	}



	/// <summary>
	/// バトルRUN.
	/// </summary>
	private void BattleRun() {
		// The character texture fades out and the tutorial window lock is released before leaving
		// for battle without caching this scene.
		BCR_OutGameManager.Instance.PlayTweenAlphaReverseCharaTex();
		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndUnLock();
		BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.BATTLE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
	}

	/// <summary>
	/// チェンジ確定RUN.
	/// </summary>
	private void ChangeRun() {
		m_change.ChangeRun();
	}

	/// <summary>
	/// ビルドアップ選択.
	/// </summary>
	private void BuildSelect() {
		BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
		// Confirming build-up runs the armour build-up selection in armour mode and ability
		// learning in loadout mode.
		if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) {
			m_buildUp.BuildUpSelect();
		} else if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) {
			m_buildUp.AbilityLearning();
		}
	}

	/// <summary>
	/// 売却選択.
	/// </summary>
	private void SellSelect() {
		// 売却確認表示.
		m_tween.TweenSellSetList( m_sell.GetSellSum() );
		// The sell-total tween is played with the current sum before the sell panel's selection
		// step.
		m_sell.SellSelect();
	}

	/// <summary>
	/// ビルドアップRUN.
	/// </summary>
	private void BuildupRun() {
		m_buildUp.BuildUpRun();
	}




	/// <summary>
	/// エクスリストタップ.
	/// </summary>
	public void ArmourListTap() {
		SelectSwitch();
	}




	/// <summary>
	/// 選択ボタンステート別.
	/// </summary>
	private void SelectSwitch() {
		switch( m_customizeState ) {
		case CustomizeState.CUSTOMIZE_TOP:			SwitchTop();				break;
		case CustomizeState.SELECT_CHANGE:			SwitchChange();				break;
		case CustomizeState.SELECT_STRENGTH:		SwitchStrength();			break;
		case CustomizeState.SELECT_EX_BUILD:	    SwitchExBuildUp();			break;
		case CustomizeState.SELECT_SELL:			SwitchSell();				break;
		case CustomizeState.CONFIRM_STRENGTH:		SwitchStrengthConfirm();	break;
		}
	}

	/// <summary>
	/// Switchトップ.
	/// </summary>
	private void SwitchTop() {
		// Tapping a list item on the top screen opens the change mode for that item by re-entering
		// the scene as CHANGE_ITEM.
		m_customizeState = CustomizeState.CHANGE_ITEM;
		m_initialize = false;

		BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE );
	}

	/// <summary>
	/// Switch換装.
	/// </summary>
	private void SwitchChange() {
		BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
		if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) {
			m_change.ListTapArmour();
		} else if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) {
			m_change.ListTapLoadout();
		}
	}

	/// <summary>
	/// Switch強化.
	/// </summary>
	private void SwitchStrength() {
		BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
		if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR ) {
			m_buildUp.ListTapBase();
		} else if( selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT ) {
			m_buildUp.ListTapBaseLoadout();
		}
	}

	/// <summary>
	/// Switch強化確認.
	/// </summary>
	private void SwitchStrengthConfirm() {
		BCF_OutGame_Database.Customize.SelectCustomize selectCustomize = BCF_OutGame_Database.Instance.GetCustomize().GetSelect();
		// Only armour taps are handled on the build-up confirmation; loadout taps do nothing here.
		if(selectCustomize == BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR) {
			m_buildUp.ListTapConfilm();
		}
	}

	/// <summary>
	/// SwitchEX.
	/// </summary>
	private void SwitchExBuildUp() {
		m_buildUpEx.ListTap();
	}

	/// <summary>
	/// Switch売却.
	/// </summary>
	private void SwitchSell() {
		m_sell.ListTap();
	}




	/// <summary>
	/// リストタップグレイアウト.
	/// </summary>
	/// <param name="_index">Index.</param>
	public void ListTapGlayOut( int _index ) {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		m_change.TabChange( _index );
	}


	/// <summary>
	/// 選択肢からトップに行く.
	/// </summary>
	private void SelectToTop() {
		// トップ略スキップ用.
		if( m_noTop ) {
			// After a direct entry there is no top to go back to, so the character fades out and
			// the scene leaves for the database's stored scene ID without caching.
			BCR_OutGameManager.Instance.PlayTweenAlphaReverseCharaTex();
			BeginSceneMoveOut( BCF_OutGame_Database.Instance.GetCustomize().GetSceneID(), BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
			return;
		}

		// 戻るボタン非表示.
		m_return.change.SetActive( false );
		// All five return buttons are hidden, whichever mode was open.
		m_return.strength_armour.SetActive( false );
		m_return.strength_loadout.SetActive( false );
		m_return.sell.SetActive( false );
		m_return.ex_build.SetActive( false );

		m_sell.PlayReverse();

		// 処理.
		m_customizeState = CustomizeState.SELECT_TO_TOP;
		// Clears the mode's per-frame callback so it stops running once the mode is left, and
		// frees the slot for the next SetUpdate.
		SetUpdate( null );

		// The BACK_MOVE re-entry with SELECT_TO_TOP then runs MoveInSelectToTop,
		// InitializeSelectToTop and MoveInTop in turn.
		BeginSceneMoveOut( BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.CACHE );
	}


	/// <summary>
	/// リスト戻る.
	/// リスト ⇒ 確認ではなくリスト ⇒ 選択肢肢になるので、どんな方法で戻っているか確認する.
	/// </summary>
	public void ListReturn() {
		if( BCR_NetworkInterface.IsBusy() ) {
			return;
		}

		// SELECT_CHANGE and CONFIRM_CHANGE both go to the change panel's list return; states not
		// listed do nothing.
		switch( m_customizeState ) {
		case CustomizeState.SELECT_CHANGE:
		case CustomizeState.CONFIRM_CHANGE:	  ReturnChange();          break;

		case CustomizeState.CONFIRM_STRENGTH: ReturnBuildUpConfilm();	break;
		case CustomizeState.SET_LIST_STRENGTH:ReturnBuildUpSetList();	break;
	
		case CustomizeState.SET_LIST_SELL:	  ReturnSell();				break;
		case CustomizeState.SET_LIST_EX_BUILD:
			m_buildUpEx.ListReturn();
			break;
		}
	}

	/// <summary>
	/// 戻る換装.
	/// </summary>
	private void ReturnChange() {
		m_change.ListReturn();
	}

	/// <summary>
	/// 戻る強化確認画面から.
	/// </summary>
	private void ReturnBuildUpConfilm() {
		m_buildUp.ListReturnConfilm();
	}

	/// <summary>
	/// 戻る強化選択(セットリスト)から.
	/// </summary>
	private void ReturnBuildUpSetList() {
		// Back presses stay blocked until CustomizeReturn is set true again, so the set-list
		// return cannot be interrupted by another back.
		CustomizeReturn = false;
		m_buildUp.ReturnSetList();
	}

	/// <summary>
	/// 戻る売却.
	/// </summary>
	private void ReturnSell() {
		// Blocks further back presses, then resets the selection number of each selected armour
		// entry before the sell panel returns to its list.
		CustomizeReturn = false;
		// 選択カウント.
		for( int i = 0; i < m_selectDataArmour.GetDataSetList().Count; i++ ) {
			if( m_selectDataArmour.GetDataSetList( i ).GetSelect() ) {
				m_selectDataArmour.GetDataSetList( i ).SelectNumReset();
			}
		}

		m_sell.ListReturn();
	}




	/// <summary>
	/// 初回はキャラ切り替え.
	/// </summary>
	private IEnumerator WaitMoveFirstChange() {
		// Both this and WaitMoveLeft end at the left position and differ only in the configured
		// delay.
		yield return new WaitForSeconds( m_firstChangeSeconds );
		BCR_OutGameManager.Instance.SetCharacterTransform( BCR_OutGame_CharacterController.TransformType.CustomizeLeft );
	}

	/// <summary>
	/// 左へ移動.
	/// </summary>
	/// <returns>The move left.</returns>
	private IEnumerator WaitMoveLeft() {
		yield return new WaitForSeconds( m_leftSeconds );
		BCR_OutGameManager.Instance.SetCharacterTransform( BCR_OutGame_CharacterController.TransformType.CustomizeLeft );
	}

	/// <summary>
	/// センターへ移動.
	/// </summary>
	/// <returns>The move center.</returns>
	private IEnumerator WaitMoveCenter() {
		// Moves the character back to the centre once m_centerSeconds have passed.
		yield return new WaitForSeconds( m_centerSeconds );
		BCR_OutGameManager.Instance.SetCharacterTransform( BCR_OutGame_CharacterController.TransformType.CustomizeCenter );
	}
}
