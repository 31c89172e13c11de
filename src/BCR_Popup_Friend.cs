/*
 * Drives a three-tab friend popup: a friend list, a list of incoming friend offers, and a search
 * form that looks a user up by ID. Start builds the popup buttons, the tabs and the numeric input,
 * then opens the tab chosen by Setup, so Setup has to be called before Start runs. Switching tabs
 * fades the current rows, waits, then requests that tab's list. The reply handlers store users in
 * m_friends or m_friend_offers and rebuild the scroll view only if the popup is still open and
 * that tab is still current. Row buttons and the search submit share m_target_uid to carry the
 * chosen user from a confirmation popup to its request and on to the reply handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BCR_Popup_Friend : BCR_PopupController {
	[SerializeField]
	private BCR_PopupTabController m_tabController = null;

	[SerializeField]
	private BCR_UIScrollViewWrap m_scrollView = null;

	//一覧表示時の背景
	[SerializeField]
	private TweenAlpha m_scrollViewBackTween = null;

	[SerializeField]
	float m_TabAlphaWaitTime = 0.3f;
	[SerializeField]
	private GameObject m_input_prefab = null;

	[SerializeField]
	private Transform m_input_transform = null;

	[SerializeField]
	private GameObject m_search_tab_view = null;

	[SerializeField]
	private GameObject m_offer_obj = null;

	[SerializeField]
	private UILabel m_offer_label = null;

	[SerializeField]
	private UILabel m_my_id_label = null;

	[SerializeField]
	private UILabel m_body_label = null;

	[SerializeField]
	private GameObject m_ButtonObjR = null;

	/// <summary>
	/// Callbacks added by Setup; all of them run once, when OnButtonBack closes the popup.
	/// </summary>
	private List<EventDelegate> m_end_delegate = new List<EventDelegate>();

	/// <summary>
	/// Tab opened by Start; Setup overwrites it, so it takes effect only if Setup runs first.
	/// </summary>
	private Tab m_first_tab = Tab.Friend;
	private Tab m_current_tab = Tab.Friend;

	private List<BCR.Network.Task.OtherUser> m_friends = new List<BCR.Network.Task.OtherUser>();	// フレンド
	private List<BCR.Network.Task.OtherUser> m_friend_offers = new List<BCR.Network.Task.OtherUser>();	// お手紙

	/// <summary>
	/// Offer total reported by the server, which can exceed the offers loaded into m_friend_offers;
	/// it feeds the badge and the top-screen record.
	/// </summary>
	private int m_friend_offer_num = 0;

	/// <summary>
	/// Page size for offer requests; _SetTab always asks from offset zero.
	/// </summary>
	private readonly int LIST_GET_NUM = 5;
	/// <summary>
	/// Exact digit count an ID must have, and also the input's character limit.
	/// </summary>
	private readonly int INPUT_MAX = 9;

	/// <summary>
	/// Set by OnButtonBack so that list replies arriving after the popup closed do not rebuild
	/// rows.
	/// </summary>
	private bool m_close = false;

	private float m_friend_net_interval = 0.0f;
	private float m_offer_net_interval = 0.0f;

	// 検索用
	private UIInput m_input = null;
	private UILabel m_label_input_error = null;
	private List<BCR_UIPanelUserStatusButton> m_list_items = new List<BCR_UIPanelUserStatusButton>();
	/// <summary>
	/// Rows currently shown, converted from OtherUser by CreateListUser and read by row index in
	/// OnInitializeItem.
	/// </summary>
	private List<BCR.Network.Task.SupportUser> m_list_user = new List<BCR.Network.Task.SupportUser>();
	private BCR_UIPanelUserStatusButton.View m_list_view = BCR_UIPanelUserStatusButton.View.Comment;
	private bool m_id_search_ok = false;
	/// <summary>
	/// User picked by the last search, row button or confirmation; the reply handlers read it again
	/// to find the user to move or remove.
	/// </summary>
	private int m_target_uid = 0;
	private List<float> m_button2_alphas = new List<float>();

	//-----------------------------------.

	private void Start() {
		BCR_ParamMessageManager msg_mgr = BCR_ParamMessageManager.Instance;
		string title = msg_mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Friend" );
		SetupTitle( title );

		string label2 = msg_mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_1004_Button3" );
		List<BCR_PopupButtonParam> l = new List<BCR_PopupButtonParam>();
		// Three button slots: index 0 is Back, index 1 is left empty, and index 2 is the search
		// submit, which is visible only on the Search tab.
		l.Add( new BCR_PopupButtonParam(){ onClick = OnButtonBack, text = string.Empty } );
		l.Add( null );
		l.Add( new BCR_PopupButtonParam(){ onClick = OnInputSubmit, text = label2 } );
		SetupButton( l );
		m_buttons[ 2 ].buttonInstance.gameObject.SetActive( m_current_tab == Tab.Search );

		//-----------------------------------.
		string tab1 = GetFriendTabLabelText();
		string tab2 = msg_mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_1004_Tab2" );
		string tab3 = msg_mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_1004_Tab3" );

		List<BCR_PopupButtonParam> tab_btn_list = new List<BCR_PopupButtonParam>();
		tab_btn_list.Add( new BCR_PopupButtonParam(){ onClick = OnTabFriend, text = tab1 } );
		tab_btn_list.Add( new BCR_PopupButtonParam(){ onClick = OnTabOffer, text = tab2 } );
		tab_btn_list.Add( new BCR_PopupButtonParam(){ onClick = OnTabSearch, text = tab3 } );

		BCR_PopupTabParam tab_param = new BCR_PopupTabParam();
		tab_param.m_bcrPopupButtonParamTabList = tab_btn_list;

		//-----------------------------------.
		m_tabController.m_InitTabIndex = ( int )m_first_tab;
		m_tabController.Setup( tab_param );

		// The input is created under m_input_transform and given that transform's layer on every
		// child, at unit scale and zero offset.
		GameObject input_obj = Instantiate( m_input_prefab ) as GameObject;
		OBMEREX_Utility_Function.SetLayerInChildren( input_obj, m_input_transform.gameObject.layer );
		input_obj.transform.parent = m_input_transform;
		input_obj.transform.localScale = Vector3.one;
		input_obj.transform.localPosition = Vector3.zero;

		m_input = input_obj.GetComponent<UIInput>();
		if( m_input == null ) Debug.LogError( "   ** Error ** UIInput = null." );
		m_input.keyboardType = UIInput.KeyboardType.NumberPad;

		// Both submit and every text change rerun the ID check through OnInputChange.
		EventDelegate ed1 = new EventDelegate( this, "OnInputChange" );
		EventDelegate ed2 = new EventDelegate( this, "OnInputChange" );

		m_input.onSubmit.Add( ed1 );
		m_input.onChange.Add( ed2 );
		m_input.characterLimit = INPUT_MAX;

		m_input.defaultText = msg_mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0004_Input" );

		// Passing true also searches inactive children when looking for the error label by name.
		UILabel[] labels = input_obj.GetComponentsInChildren<UILabel>( true );
		for( int i=0; i<labels.Length; i++ ) {
			if( labels[ i ].gameObject.name == "BCR_Label_error" ) {
				m_label_input_error = labels[ i ];
			}
		}
		if( m_label_input_error == null ) Debug.LogError( "BCR_Label_error is null" );
		m_label_input_error.text = msg_mgr.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_TextBoxError1" );
		m_label_input_error.gameObject.SetActive( false );

		UIWidget[] widgets = m_buttons[ 2 ].buttonInstance.gameObject.GetComponentsInChildren<UIWidget>( true );
		for( int i = 0; i < widgets.Length; i++ ) { m_button2_alphas.Add( widgets[ i ].alpha ); }

		SetTab( m_first_tab );

		m_offer_obj.SetActive( false );
		// Shows the player's own ID, which CheckSearchID also refuses as a search target.
		m_my_id_label.text = BCR_UserData.Instance.GetUserId().ToString();
	}

	//---------------------.
	private void SetTab( Tab tab ) {
		// m_current_tab is set at once, so the same-tab guards in the tab handlers and any late
		// replies already see the new tab during the fade delay.
		m_current_tab = tab;
		StopCoroutine( Coroutine_SetTab( tab ) );
		StartCoroutine( Coroutine_SetTab( tab ) );
	}

	IEnumerator Coroutine_SetTab( Tab tab ) {
		m_list_items.ForEach(c => {
			if(c != null) {
				c.SetAlphaAnimation( false );
			}
		});
		// Gives the rows time to fade out before _SetTab clears them.
		yield return new WaitForSeconds( m_TabAlphaWaitTime );

		_SetTab( tab );
	}

	private void _SetTab( Tab tab ) {
		BCR_NetworkInterface.CancelAllDelete();

		m_tabController.SetTab( ( int )tab, false );
		m_current_tab = tab;
		// Rows are emptied right away; the Friend and Offer tabs refill only when their reply
		// arrives.
		m_scrollView.Clear( false );
		m_list_items.Clear();

		bool create_list = true;

		switch( m_current_tab ) {
		case Tab.Friend:
			BCR_NetworkInterface.RequestFriendList( OnNetworkFriendListComplete, OnNetworkError );
			break;
		case Tab.Offer:
			m_friend_offers.Clear();
			// Clearing first makes the offset argument zero, so the first LIST_GET_NUM (5) offers
			// are requested.
			BCR_NetworkInterface.RequestFriendOfferList( LIST_GET_NUM, m_friend_offers.Count, OnNetworkFriendOfferListComplete, OnNetworkError );
			break;
		case Tab.Search:
			create_list = false;
			break;
		}

		// Only Search builds its empty list here; the other tabs wait for
		// OnNetworkFriendListComplete or OnNetworkFriendOfferListComplete.
		if( create_list == false ) {
			CreateList();
		}

		m_scrollViewBackTween.Play( m_current_tab == Tab.Search );
		m_ButtonObjR.SetActive( m_current_tab != Tab.Search );
		m_search_tab_view.SetActive( m_current_tab == Tab.Search );
		m_buttons[ 2 ].buttonInstance.gameObject.SetActive( m_current_tab == Tab.Search );
		// Reapplies the enabled state of the submit button from the last ID check.
		UpdateSearchButton();
	}

	private void CreateList() {
		m_scrollView.Clear( false );
		m_list_items.Clear();
		string body = null;

		switch( m_current_tab ) {
		case Tab.Friend:
			CreateListUser( m_friends, true );
			m_scrollView.Initialize( m_friends.Count, OnInitializeItem, null, null );
			// A count of zero shows the matching "none" message in m_body_label, and any other
			// count hides it; Search never shows it.
			if( m_friends.Count <= 0 ) body = "UI_Window_1004_None1";
			break;
		case Tab.Offer:
			CreateListUser( m_friend_offers, false );
			m_scrollView.Initialize( m_friend_offers.Count, OnInitializeItem, null, null );
			if( m_friend_offers.Count <= 0 ) body = "UI_Window_1004_None2";
			break;
		case Tab.Search:
			m_scrollView.Initialize( 0, OnInitializeItem, null, null );
			break;
		}

		m_body_label.gameObject.SetActive( body != null );
		if( body != null ) m_body_label.text = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, body );
	}

	/// <summary>
	/// Rebuilds m_list_user from an OtherUser list, wrapping the single body armour in a one-item
	/// list and setting relation to 1 for friends and 0 for offers.
	/// </summary>
	private void CreateListUser( List<BCR.Network.Task.OtherUser> _src_list, bool _friend ) {
		m_list_user.Clear();
		foreach( var u in _src_list ) {
			var user = new BCR.Network.Task.SupportUser() {
				uid = u.uid,
				name = u.name,
				title = u.title,
				chara = u.chara,
				lv = u.lv,
				login = u.login,
				eq_armours = new List<BCR.Network.Task.UserArmour> {
					u.eq_armour_body
				},
				bonus = u.uid,
				relation = ( _friend ) ? 1 : 0,
				message = u.message
			};
			m_list_user.Add( user );
		}
	}
	
	/// <summary>
	/// The badge is hidden at zero and its text is capped: 150 offers shows "99", and 7 shows "7".
	/// The count is also pushed to the top-screen record when that record exists.
	/// </summary>
	private void UpdateOfferIcon() {
		m_offer_obj.SetActive( m_friend_offer_num > 0 );
		m_offer_label.text = ( m_friend_offer_num > 99 ) ? "99" : m_friend_offer_num.ToString();

		BCF_OutGame_Database.Top top = BCF_OutGame_Database.Instance.GetTop();
		if( top != null ) {
			top.SetFriendOfferNum( m_friend_offer_num );
		}
	}

	/// <summary>
	/// Row callback for the scroll view. It registers the row in m_list_items so tab changes can
	/// fade it and view switches can reach it, then fills it from m_list_user[index]. Friend rows
	/// get a cancel action, and Offer rows get reject and accept actions.
	/// </summary>
	private void OnInitializeItem( BCR_UIButton btn, int index ) {
		BCR_UIPanelUserStatusButton status = btn.GetComponent<BCR_UIPanelUserStatusButton>();
		status.SetAlphaAnimation( true );
		m_list_items.Add( status );

		switch( m_current_tab ) {
		case Tab.Friend:	//フレンド一覧
			status.SetupList( m_list_user[ index ], OnButtonListFriendCancel, m_list_view );
			break;
		case Tab.Offer:		//フレンド申請
			status.SetupNotice( m_list_user[ index ], OnButtonListOfferNG, OnButtonListOfferOK, m_list_view );
			break;
		}
	}

	/// <summary>
	/// Has to run before Start for first_tab to be used; each call adds one more end callback.
	/// </summary>
	public void Setup( Tab first_tab, EventDelegate _onEnd ) {
		m_first_tab = first_tab;
		m_end_delegate.Add( _onEnd );
	}

	private void OnPopupClose() {
		BCR_PopupManager.Instance.Close();
	}

	//-----------------------------------.
	#region TabEvent
	public void OnTabFriend() {
		if( m_current_tab == Tab.Friend ) return;
		SetTab( Tab.Friend );
	}

	public void OnTabOffer() {
		if( m_current_tab == Tab.Offer ) return;
		SetTab( Tab.Offer );
	}

	public void OnTabSearch() {
		if( m_current_tab == Tab.Search ) return;
		SetTab( Tab.Search );
	}
	#endregion

	//-----------------------------------.
	#region Network
	private void OnNetworkFriendListComplete(
		OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		// Replaces the friend list and takes the offer total from the same reply, so the badge and
		// the friend count on tab 0 update even while another tab is showing.
		BCR.Network.Task.TaskFriendList.HttpResponseParam param =
			( BCR.Network.Task.TaskFriendList.HttpResponseParam )_res;
		m_friends = param.friends;
		m_friend_offer_num = param.friend_offer_num;

		UpdateOfferIcon();
		UpdateFriendTabLabelText();

		//一覧表示で閉じられていない、かつフレンド一覧を表示している時のみリストを表示させる
		if( m_close == true || m_current_tab != Tab.Friend ) return;
		CreateList();
	}

	private string GetFriendTabLabelText() {
		//フレンドの数
		string tab1 = BCR_ParamMessageManager.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_1004_Tab1" );
		int friend_max = BCR_ParamManager.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_FRIEND );
		// Example: with 12 friends and a limit of 50, a text holding "[VALUE1]/[VALUE2]" becomes
		// "12/50".
		tab1 = tab1.Replace( "[VALUE1]", m_friends.Count.ToString() );
		tab1 = tab1.Replace( "[VALUE2]", friend_max.ToString() );
		return tab1;
	}

	private void UpdateFriendTabLabelText() {
		// Tab button 0 is the Friend tab, matching the order the tabs were added in Start.
		m_tabController.m_tabButtonList[0].GetLabel().text = GetFriendTabLabelText();
	}

	private void OnNetworkFriendOfferListComplete(
		OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		BCR.Network.Task.TaskFriendOfferList.HttpResponseParam param =
			( BCR.Network.Task.TaskFriendOfferList.HttpResponseParam )_res;

		foreach( var user in param.friend_offers ) {
			// Skips uids that are already loaded, so a repeated page adds no duplicate rows.
			if( m_friend_offers.Exists( c => { return c.uid == user.uid; } ) ) continue;
			m_friend_offers.Add( user );
		}
		m_friend_offer_num = param.friend_offer_num;

		UpdateOfferIcon();

		//一覧表示で閉じられていない、かつ申請一覧を表示している時のみリストを表示させる
		if( m_close == true || m_current_tab != Tab.Offer ) return;
		CreateList();
	}

	private void OnNetworkError( int code ) {
		Debug.Log( "OnNetworkError = " + code );
	}
	#endregion

	//-----------------------------------.
	public void OnButtonBack() {
		// Ignored while a request is in flight. Otherwise the popup is marked closed before
		// closing, so late replies are dropped, and then the end callbacks run.
		if( BCR_NetworkInterface.IsBusy() == true ) return;

		m_close = true;
		BCR_PopupManager.Instance.Close();
		EventDelegate.Execute( m_end_delegate );
	}

	//-----------------------------------.
	#region SearchID
	private void OnInputChange() {
		CheckSearchID();
	}

	private void CheckSearchID() {
		string value = m_input.value;
		// Accepts only exactly nine characters that parse as an int and differ from the player's
		// own ID. Nine digits top out at 999,999,999, below int.MaxValue, so this parse cannot
		// overflow. Example: "123456789" passes unless it is the player's ID, while "12345" fails
		// and shows the error label.
		if( value.Length == INPUT_MAX && int.TryParse( value, out m_target_uid ) == true ) {
			if( m_target_uid == BCR_UserData.Instance.GetUserId() ) m_id_search_ok = false;
			else                                                    m_id_search_ok = true;
		} else {
			m_id_search_ok = false;
		}

		m_label_input_error.gameObject.SetActive( m_id_search_ok == false );
		UpdateSearchButton();
	}

	private void UpdateSearchButton() {
		// Sets the component's enabled flag instead of hiding the button; _SetTab sets its
		// visibility per tab.
		m_buttons[ 2 ].buttonInstance.enabled = m_id_search_ok;
	}

	private void OnInputSubmit() {
		if( BCR_NetworkInterface.IsBusy() == true ) return;
		// Checks again here, so a stale flag cannot send a request for text that has since
		// changed.
		CheckSearchID();

		string value = m_input.value;
		if( m_id_search_ok == true && int.TryParse( value, out m_target_uid ) == true ) {	//正常なら検索開始
			BCR_NetworkInterface.RequestUserDetail( 
				m_target_uid, OnNetworkComplete_Search, OnNetworkError_Search );
			// Input stays locked until OnNetworkComplete_Search or OnNetworkError_Search unlocks
			// it.
			BCR_MainSystem.Instance.InputEnable( false );
		}
	}
	#endregion

	//-----------------------------------.
	public void OnButtonSwitchView() {
		// Toggles between Comment and Burst; any other view value stays unchanged.
		if( m_list_view == BCR_UIPanelUserStatusButton.View.Comment ) {
			m_list_view = BCR_UIPanelUserStatusButton.View.Burst;
		} else if( m_list_view == BCR_UIPanelUserStatusButton.View.Burst ) {
			m_list_view = BCR_UIPanelUserStatusButton.View.Comment;
		}

		// Walks the built row items, which may be fewer than the users in m_list_user.
		for( int i=0; i<m_list_items.Count; i++ ) {
			m_list_items[ i ].SwitchView( m_list_view );
		}
	}

	//-----------------------------------.
	#region ListEvent

	//フレンド一覧
	private void OnButtonListFriendCancel( BCR_UIPanelUserStatusButton btn ) {
		if( BCR_NetworkInterface.IsBusy() == true ) return;

		BCR.Network.Task.SupportUser user = btn.GetSupportUser();
		// The uid is kept for OnWindow1013, which runs only if the player confirms in the popup.
		m_target_uid = user.uid;
		BCR_PopupManager.Instance.OpenWindow1013( OnPopupClose, OnWindow1013 );
	}

	private void OnWindow1013() {
		BCR_PopupManager.Instance.Close();
		// Input is locked until the reply handler or OnNetworkListItemError unlocks it.
		BCR_NetworkInterface.RequestFriendCancel( m_target_uid,
			OnNetworkComplete_FriendCancel, OnNetworkListItemError );
		BCR_MainSystem.Instance.InputEnable( false );
	}

	//フレンド申請
	private void OnButtonListOfferOK( BCR_UIPanelUserStatusButton btn ) {
		if( BCR_NetworkInterface.IsBusy() == true ) return;

		BCR.Network.Task.SupportUser user = btn.GetSupportUser();
		m_target_uid = user.uid;
		// Opens a confirmation at the row's position; OnFriendAgreeYes then sends the acceptance
		// for the stored uid.
		BCR_PopupManager.Instance.OpenWindow1010( btn.transform.position, user, OnPopupClose, OnFriendAgreeYes, false );
	}

	private void OnFriendAgreeYes() {
		BCR_PopupManager.Instance.Close();
		BCR_NetworkInterface.RequestFriendOfferOK( m_target_uid,
			OnNetworkComplete_OfferOK, OnNetworkError_OfferOK );
		BCR_MainSystem.Instance.InputEnable( false );
	}

	private void OnButtonListOfferNG( BCR_UIPanelUserStatusButton btn ) {
		if( BCR_NetworkInterface.IsBusy() == true ) return;

		BCR.Network.Task.SupportUser user = btn.GetSupportUser();
		m_target_uid = user.uid;

		// Rejecting goes straight to the server, without a confirmation popup.
		BCR_NetworkInterface.RequestFriendOfferNG( m_target_uid,
			OnNetworkComplete_OfferNG, OnNetworkListItemError );
		BCR_MainSystem.Instance.InputEnable( false );
	}

	//-----------------------------------.
	//一覧からフレンド解除要求の結果
	private void OnNetworkComplete_FriendCancel(
		OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		BCR_MainSystem.Instance.InputEnable( true );

		// Finds the user by the stored uid. If that user is no longer in the list, the reply
		// changes nothing and no popup opens.
		BCR.Network.Task.OtherUser target = m_friends.Find( c => { return c.uid == m_target_uid; } );
		if( target == null ) return;

		m_friends.Remove( target );
		UpdateFriendTabLabelText();
		CreateList();

		BCR_PopupManager.Instance.OpenWindow1016( OnPopupClose );
	}

	//一覧からのフレンド申請OKの結果
	private void OnNetworkComplete_OfferOK(
		OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		BCR_MainSystem.Instance.InputEnable( true );

		BCR.Network.Task.OtherUser target = m_friend_offers.Find( c => { return c.uid == m_target_uid; } );
		if( target == null ) return;

		// Moves the accepted user from offers to friends locally instead of fetching again, and
		// lowers the server total by one so the badge stays in step.
		m_friends.Add( target );
		m_friend_offers.Remove( target );
		m_friend_offer_num--;
		UpdateFriendTabLabelText();
		UpdateOfferIcon();
		CreateList();

		BCR_PopupManager.Instance.OpenWindow1014( OnPopupClose );
	}

	private void OnNetworkError_OfferOK( int code ) {
		BCR_MainSystem.Instance.InputEnable( true );

		// OnNetworkComplete_OfferOK never reads its argument, so passing null is harmless; any
		// code not listed here only restores input.
		if( code == 703010 ) {		//既にフレンド
			OnNetworkComplete_OfferOK( null );	//エラーにしているので、正常と同様の処理をする
		}
		else if( code == 703030 ) {	//フレンド数限界（自分）
			BCR_PopupManager.Instance.OpenWindow1015( OnPopupClose, true );
		}
		else if( code == 703040 ) {	//フレンド数限界（相手）
			BCR_PopupManager.Instance.OpenWindow1015( OnPopupClose, false );
		}
	}

	//一覧からのフレンド申請NGの結果
	private void OnNetworkComplete_OfferNG(
		OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		BCR_MainSystem.Instance.InputEnable( true );

		BCR.Network.Task.OtherUser target = m_friend_offers.Find( c => { return c.uid == m_target_uid; } );
		if( target == null ) return;

		m_friend_offers.Remove( target );
		// Same bookkeeping as an acceptance, minus the move into m_friends and the friend-tab
		// label update.
		m_friend_offer_num--;

		UpdateOfferIcon();
		CreateList();
	}

	//検索結果
	private void OnNetworkComplete_Search(
		OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		BCR_MainSystem.Instance.InputEnable( true );

		BCR.Network.Task.TaskUserDetail.HttpResponseParam param =
			( BCR.Network.Task.TaskUserDetail.HttpResponseParam )_res;
		BCR_PopupManager.Instance.OpenWindow0003( true, param.user, Vector3.zero, OnPopupClose );
	}

	//---------------------.
	//一覧からの要求エラー
	private void OnNetworkListItemError( int code ) {
		BCR_MainSystem.Instance.InputEnable( true );
	}

	//検索時のエラー
	private void OnNetworkError_Search( int code ) {
		BCR_MainSystem.Instance.InputEnable( true );
		// Only this code shows the input error label again; any other code just restores input.
		if( code == 301010 )
			m_label_input_error.gameObject.SetActive( true );
	}
	#endregion

	public enum Tab {
		Friend,
		Offer,
		Search,
	}
}
