/*
 * Runs a shop popup whose tab strip offers gold and items, with a loadout listing also wired in,
 * and fills one scroll list from parameter tables and, for gold on devices, from store product
 * data. Start builds the title, the footer buttons and the tab strip, filters and sorts the
 * tables, then shows the first tab; later tab switches fade the rows out before the list is
 * rebuilt. A row click stores its parameter in an m_buy_* field, which confirm popups and network
 * callbacks read afterwards. A gold purchase goes store purchase, then server verification, then
 * store consume, and each end of that chain turns the connect indicator and input back on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using OBMEREX.Audio;

using BCR.Network.Task;
using OBMEREX.Network;
using OBMEREX.Network.Task;
using ResponseParamBase = OBMEREX.Network.HttpConnection.ResponseParamBase;


/// <summary>
/// The popup base supplies SetupTitle, SetupButton, the m_buttons array used by index below, and
/// the popup lifecycle.
/// </summary>
public class BCR_Popup_Shop : BCR_PopupController
{
	[SerializeField]
	private BCR_PopupTabController		m_tabController			= null;
	[SerializeField]
	private BCR_UIScrollViewWrap		m_scrollView			= null;
	[SerializeField]
	private UILabel						m_LabelGoldListInfo		= null;
	
	[SerializeField]
	private float						m_TabAlphaWaitTime		= 0.3f;
	
	// Prefab
	[SerializeField]
	private GameObject				m_PrefabListItemShop;
	[SerializeField]
	private GameObject				m_PrefabListItemLoadout;
	
	
	/// <summary>
	/// Set by Setup and read in Start, so Setup must run before Start; left at the enum default,
	/// Gold, if it never runs.
	/// </summary>
	private ShopTab					m_first_tab;
	/// <summary>
	/// Drives which content _SetTab and OnInitializeItem build; SetTab changes it before the fade
	/// wait, so callbacks arriving during the fade already see the new tab.
	/// </summary>
	private ShopTab					m_current_tab;
	
	
	
	// 消費リスト
	private List<EventDelegate>	m_end_delegate = new List<EventDelegate>();

	/// <summary>
	/// Replaced by FilterGoldParam and again by CreateGoldList, so rows removed by either step stay
	/// gone until the popup is recreated.
	/// </summary>
	private List<BCR_List_ShopGold>			m_gold_params;
	/// <summary>
	/// Only entries with a non-zero flag, in ascending prio order.
	/// </summary>
	private List<BCR_List_ShopItem>			m_item_params;
	/// <summary>
	/// Visible, non-enemy loadouts in ascending priority order.
	/// </summary>
	private List<BCR_List_Loadout>			m_loadout_params;
	
	/// <summary>
	/// Set by OnButtonListGold and read by every later step of the gold chain, so only the most
	/// recent gold selection is tracked.
	/// </summary>
	private	BCR_List_ShopGold				m_buy_gold_param = null;
	private	BCR_List_ShopCash				m_buy_cash_param = null;
	/// <summary>
	/// Set by OnButtonListItem; the GetBuyingItem* helpers read it and fail if no item was selected
	/// yet.
	/// </summary>
	private	BCR_List_ShopItem				m_buy_shopitem_param = null;
	private	BCR_List_Loadout				m_buy_loadout_param = null;
	
	/// <summary>
	/// Rows built for the gold and item tabs; faded out and refreshed through this list.
	/// </summary>
	private List<BCR_UIPanelShopButton>	m_list_items = new List<BCR_UIPanelShopButton>();
	/// <summary>
	/// Rows built for the loadout tab.
	/// </summary>
	private List<BCR_UIPanelShopLoadoutButton>	m_list_loadouts = new List<BCR_UIPanelShopLoadoutButton>();

	/// <summary>
	/// Time.realtimeSinceStartup at the last successful product fetch; zero until the first one.
	/// </summary>
	private float						m_gold_product_list_cmp_time	= 0;
	
	/// <summary>
	/// 300 seconds. Example: a fetch finishing at 100 s is reused when the gold tab is shown at 350
	/// s, and fetched again at 401 s.
	/// </summary>
	private readonly float	GOLD_STORE_PRODUCT_INFO_INTERVAL	= 5 * 60; // 秒
	
	/// <summary>
	/// Product list taken from the purchase manager; CreateGoldList matches rows against it and
	/// FoxLTVPurchase reads prices from it.
	/// </summary>
	private	List<OBMEREX_InAppPurchaseManager.ProductData>	m_gold_product_list = null;
	
	/// <summary>
	/// Android result kept while the "already purchased" popup is open, so the OK button can resume
	/// the completion with it.
	/// </summary>
	private OBMEREX_InAppPurchaseManager.PurchaseResultAndroid	m_tmp_result = null;
	

	/// <summary>
	/// Ordinals double as tab indices: Gold 0, Item 1, Loadout 2.
	/// </summary>
	public enum ShopTab
	{
		Gold,
		Item,
		Loadout
	}
	
	
	public void Setup( ShopTab first_tab, EventDelegate _onEnd )
	{
		// The tab strip built in SetupShopTab has only Gold and Item buttons, so a Loadout request
		// opens the Item tab.
		if( first_tab == ShopTab.Loadout )
		{
			first_tab = ShopTab.Item;
		}
		
		m_first_tab = first_tab;
		m_end_delegate.Add( _onEnd );
	}
	
	/// <summary>
	/// Order matters: SetupShopButton fills m_buttons, which _SetTab indexes, and SetupShopParams
	/// fills the tables the list build reads.
	/// </summary>
	void Start()
	{

		SetupTitle( OBMEREX_SingletonMonoBehaviour <BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Shop" ) );
		
		SetupShopButton();
		SetupShopTab();
		SetupShopParams();
		
		m_current_tab = m_first_tab;
		// The first build calls _SetTab directly, skipping the fade and wait that SetTab adds.
		_SetTab( m_first_tab );
	}
	
	private void		SetupShopButton()
	{
		BCR_ParamMessageManager		pmm = OBMEREX_SingletonMonoBehaviour <BCR_ParamMessageManager>.Instance;
		string	text_tokutei = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_Button2" );
		string	text_shikin = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_Button3" );
		
		// Order matters: _SetTab and RequestGoldProductList toggle m_buttons[1] and m_buttons[2]
		// by index, which are the Tokutei and Shikin buttons.
		List<BCR_PopupButtonParam>		param_list = new List<BCR_PopupButtonParam>() {
			new BCR_PopupButtonParam() { onClick = OnButtonBack		, text = string.Empty, clickAudio = BCR_UIButton.Audio.Cancel },
			new BCR_PopupButtonParam() { onClick = OnButtonTokutei	, text = text_tokutei, clickAudio = BCR_UIButton.Audio.Select },
			new BCR_PopupButtonParam() { onClick = OnButtonShikin	, text = text_shikin, clickAudio = BCR_UIButton.Audio.Select },
		};
		
		SetupButton( param_list );
	}
	
	private void		SetupShopTab()
	{
		BCR_ParamMessageManager		pmm = OBMEREX_SingletonMonoBehaviour <BCR_ParamMessageManager>.Instance;
        
		// タブ
		string	tab_text1 = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_Tab1" );
		// The second tab takes its text from the Tab3 key.
		string	tab_text2 = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_Tab3" );

		// Entries are in ShopTab order, Gold then Item, so button index equals the enum ordinal.
		List<BCR_PopupButtonParam>		tab_param_list = new List<BCR_PopupButtonParam>() {
			new BCR_PopupButtonParam() { onClick = OnTabGold		, text = tab_text1 },
			new BCR_PopupButtonParam() { onClick = OnTabItem		, text = tab_text2 },
		};
		
		var							popup_tab_param = new BCR_PopupTabParam();
		popup_tab_param.m_bcrPopupButtonParamTabList	= tab_param_list;
		// Set before Setup so the strip starts on the first tab.
		m_tabController.m_InitTabIndex	= (int)m_first_tab;
		m_tabController.Setup( popup_tab_param );
		
	}


	private void		SetupShopParams()
	{
		// ゴールドリスト取得
		m_gold_params	= OBMEREX_SingletonMonoBehaviour <BCR_ParamManager>.Instance.GetShopGold();
		// ゴールドリストをフィルタリング
		FilterGoldParam();
		
		
		// アイテムリスト取得
		m_item_params	= OBMEREX_SingletonMonoBehaviour <BCR_ParamManager>.Instance.GetShopItem();
		// Walks backwards so RemoveAt does not shift entries that have not been visited yet.
		for (int i = m_item_params.Count -1 ; i >= 0; i--)
		{
			if( m_item_params[i].flag == 0 )
			{
				m_item_params.RemoveAt(i);
			}
		}
		
		m_item_params.Sort( SortItem );

		// ロードアウトリスト取得
		List<BCR_List_Loadout>	loadout_params	=  OBMEREX_SingletonMonoBehaviour <BCR_ParamManager>.Instance.GetLoadoutList();
		// A new list is built, so the loop leaves the list returned by GetLoadoutList unchanged.
		m_loadout_params = new List<BCR_List_Loadout>();
		for ( int i = 0 ; i < loadout_params.Count ; i++ )
		{
			// 非表示
			if( loadout_params[i].hidden != 0 )
			{
				continue;
			}
			// エネミーオンリーロードアウト
			if( loadout_params[i].enemy_only != 0 )
			{
				continue;
			}
			m_loadout_params.Add(loadout_params[i]);
		}
		m_loadout_params.Sort( SortLoadout );
	}
	
	/// <summary>
	/// Ascending comparer: priorities 3 and 1 give 2, so b sorts first.
	/// </summary>
	private int SortLoadout( BCR_List_Loadout a, BCR_List_Loadout b )
	{
		return a.priority - b.priority;
	}
	private int SortItem( BCR_List_ShopItem a, BCR_List_ShopItem b )
	{
		return a.prio - b.prio;
	}
	
	
	/// <summary>
	/// The current tab changes at once, while the visible rebuild waits for the fade in
	/// Coroutine_SetTab.
	/// </summary>
	private void	SetTab( ShopTab tab )
	{
		m_current_tab = tab;
		
		StopCoroutine( Coroutine_SetTab( tab ) );
		StartCoroutine( Coroutine_SetTab( tab ) );
	}
	
	/// <summary>
	/// Fades every existing row, waits, then rebuilds the list.
	/// </summary>
	private IEnumerator Coroutine_SetTab( ShopTab tab )
	{
		m_list_items.ForEach( c => c.SetAlphaAnimation( false ) );
		m_list_loadouts.ForEach( c => c.SetAlphaAnimation( false ) );
		
		// WaitForSeconds counts scaled time and would not finish while the game is paused, so a
		// paused game yields a plain value and waits one frame instead.
		if( Time.timeScale <= 0.0f )
		{
			yield return 1.0f;
		}
		else
		{
			yield return new WaitForSeconds( m_TabAlphaWaitTime );
		}
		
		// _SetTab takes its highlight from the argument but its content from m_current_tab.
		_SetTab( tab );
	}

	private void	_SetTab( ShopTab tab )
	{
		//------------------
		// 共通メニュー設定
		//------------------
		m_tabController.SetTab( (int)tab, false );
		
		// 一旦クリア
		m_scrollView.Clear( false );
		
		// リストボタンオブジェクトをクリア
		m_list_items.Clear();
		m_list_loadouts.Clear();
		
		// ボタン
		bool		active_button = ShopTab.Gold == m_current_tab;
		// The two footer buttons show only on the gold tab; RequestGoldProductList may hide them
		// again when payment is unavailable.
		m_buttons[1].buttonInstance.gameObject.SetActive( active_button );
		m_buttons[2].buttonInstance.gameObject.SetActive( active_button );
		
		//------------------
		// スクロールリスト設定
		//------------------
		m_LabelGoldListInfo.text = string.Empty;
		switch( m_current_tab )
		{
		case ShopTab.Gold:
			
			RequestGoldProductList();
			break;
		case ShopTab.Item:
			// Reactivated because the gold path can leave the list inactive.
			m_scrollView.gameObject.SetActive( true );
			m_scrollView.SetItemPrefab( m_PrefabListItemShop );
			m_scrollView.Initialize( m_item_params.Count, OnInitializeItem );
			break;
		case ShopTab.Loadout:
			
			m_scrollView.SetItemPrefab( m_PrefabListItemLoadout );
			m_scrollView.Initialize( m_loadout_params.Count, OnInitializeItem );
			
			// Runs alongside the rebuild and shows the loadout tutorial once the popup has
			// finished opening.
			StartCoroutine( TutorialLoadout() );
			
			break;
		}
	}
	
	/// <summary>
	/// Polls at end of frame until the popup manager's open animation finishes, so the tutorial
	/// window does not appear over the opening popup.
	/// </summary>
	private IEnumerator TutorialLoadout()
	{
		while( BCR_PopupManager.Instance.IsOpenAnimation() )
		{
			yield return new WaitForEndOfFrame();
		}
		
		if( !OBMEREX_SingletonMonoBehaviour <BCR_LocalSaveManager>.Instance.IsEndTutorial(34) )
		{
			// Input stays off until the tutorial window's callback turns it back on.
			OBMEREX_SingletonMonoBehaviour <BCR_MainSystem>.Instance.InputEnable( false );
			
			OBMEREX_SingletonMonoBehaviour <BCR_TutorialWindowManager>.Instance.WindowStartCallback( BCR_TutorialWindowData.TutorialWindowID.LOADOUT_SHOP_FIRST, 
			() =>
			{
				OBMEREX_SingletonMonoBehaviour <BCR_MainSystem>.Instance.InputEnable( true );
			});
		
			// The ID is recorded as soon as the window starts, not when its callback runs.
			OBMEREX_SingletonMonoBehaviour <BCR_LocalSaveManager>.Instance.AddTutorialID( 34 );
		}
		
	}
	
	/// <summary>
	/// Called by the scroll list once per row with that row's index into the current tab's table.
	/// </summary>
	private void OnInitializeItem( BCR_UIButton btn, int index )
	{
		BCR_UIPanelShopButton		item = btn.transform.parent.GetComponent <BCR_UIPanelShopButton>();
		
		if( m_current_tab != ShopTab.Loadout )
		{
			// Gold and item rows go to m_list_items; loadout rows are tracked separately below.
			m_list_items.Add( item );
		}
		
		switch( m_current_tab )
		{
		case ShopTab.Gold:
			// On devices gm_price already holds the store's price text from CreateGoldList;
			// elsewhere it is the table value, which gets a yen sign in front.
			string		price_text = m_gold_params[index].gm_price;
			if( Application.platform != RuntimePlatform.IPhonePlayer
			 && Application.platform != RuntimePlatform.Android )
			{
				price_text = "￥" + price_text;
			}
			
			item.Setup( OnButtonListGold, m_gold_params[index], GetGoldProductName( m_gold_params[index] ), price_text );
			break;
		case ShopTab.Item:
			item.Setup( OnButtonListItem, m_item_params[index] );
			break;
		case ShopTab.Loadout:
		
			BCR_UIPanelShopLoadoutButton		item2 = btn.transform.parent.GetComponent <BCR_UIPanelShopLoadoutButton>();
			m_list_loadouts.Add( item2 );
			
			item2.Setup( OnButtonListItemLoadout, m_loadout_params[index], BCR_UIPanelShopLoadoutButton.PREFAB_TYPE.M );
		
			break;
		}
	}
	
	
	// 外部または閲覧できないゴールドをフィルタリング
	private void	FilterGoldParam()
	{
		List<BCR_List_ShopGold>		temp = new List<BCR_List_ShopGold>();
		
		string	bundle_id	= OBMEREX_SingletonMonoBehaviour <BCR_MainSystem>.Instance.GetApplicationBundleId();
		foreach( var param in m_gold_params )
		{
			// iOS, Android で, それぞれ対応のものを1つだけ
			if( Application.platform == RuntimePlatform.Android
			 && param.platform == 2
			 && bundle_id == param.bundle_id )
			{
				temp.Add(param);
				continue;
			}
			if( Application.platform == RuntimePlatform.IPhonePlayer
			 && param.platform == 1
			 && bundle_id == param.bundle_id )
			{
				temp.Add(param);
				continue;
			}
			// Windows だったら, iOSだけ
			if( Application.platform == RuntimePlatform.WindowsEditor 
			 || Application.platform == RuntimePlatform.OSXEditor )
			{
				if( param.platform == 1 )
				{
					temp.Add(param);
					continue;
				}
			}
		}
		m_gold_params = temp;
		
	}
	
	
	// ゴールド商品取得
	private void	RequestGoldProductList()
	{
		if( Application.platform == RuntimePlatform.Android
		|| Application.platform == RuntimePlatform.IPhonePlayer )
		{
			
			m_scrollView.SetItemPrefab( m_PrefabListItemShop );
			m_scrollView.Initialize( 0, OnInitializeItem );
			
			if( OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.CanPayment() )
			{
				m_LabelGoldListInfo.text = string.Empty;
				m_scrollView.gameObject.SetActive( true );
				m_buttons[1].buttonInstance.gameObject.SetActive( true );
				m_buttons[2].buttonInstance.gameObject.SetActive( true );
			
				m_gold_product_list			= OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.GetProductList();
				// An empty cached list, or one older than the interval, triggers a new store
				// request for every product id left after filtering.
				if( m_gold_product_list.Count <= 0 
				|| Time.realtimeSinceStartup - m_gold_product_list_cmp_time > GOLD_STORE_PRODUCT_INFO_INTERVAL )
				{
					List<string>		product_id_list	= new List<string>();
					foreach( var param in m_gold_params )
					{
						product_id_list.Add( param.product_id );
					}
					
					OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.RequestProductList( product_id_list, OnGoldProductListComplete, OnGoldProductListError );
					
					// Turned off again by OnGoldProductListComplete or OnGoldProductListError.
					OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( true );
				}
				else
				{
					// Inside the interval the list is rebuilt from the purchase manager's current
					// list without a store request.
					CreateGoldList();	// 直前取得したリスト
				}
			}
			else
			{
				// 購入できない
				m_scrollView.gameObject.SetActive( false );
				// Input is re-enabled, the list and footer buttons are hidden, and the label shows
				// the message for the running platform.
				OBMEREX_SingletonMonoBehaviour <BCR_MainSystem>.Instance.InputEnable( true );
				m_buttons[1].buttonInstance.gameObject.SetActive( false );
				m_buttons[2].buttonInstance.gameObject.SetActive( false );
				
				if( Application.platform == RuntimePlatform.Android )
				{
					m_LabelGoldListInfo.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_Error1" );
				}
				else // iOS
				{
					m_LabelGoldListInfo.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_Error2" );
				}
				
			}
			
		}
		else
		{
			m_scrollView.SetItemPrefab( m_PrefabListItemShop );
			m_scrollView.Initialize( m_gold_params.Count, OnInitializeItem );
		}
	}
	
	/// <summary>
	/// The timestamp is taken after the build, so the reuse interval counts from when the response
	/// arrived.
	/// </summary>
	private void OnGoldProductListComplete()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		CreateGoldList();
		
		m_gold_product_list_cmp_time = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Keeps only gold rows whose product_id the store returned and copies the store's price text
	/// into gm_price.
	/// </summary>
	private void CreateGoldList()
	{
		m_gold_product_list			= OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.GetProductList();
		// 表示が無効なIDを除外
		List<BCR_List_ShopGold>	temp = new List<BCR_List_ShopGold>();
		foreach( var param in m_gold_params )
		{
			BCR_List_ShopGold	param2 = param;
			
			var			product = m_gold_product_list.Find( c => c.product_id == param2.product_id );
			if( product != null )
			{
				param2.gm_price = product.price;
				temp.Add( param2 );
			}
		}
		m_gold_params = temp;
		
		m_LabelGoldListInfo.text = string.Empty;
		// The response can arrive after the user has switched tabs, so the list is rebuilt only
		// while gold is still showing.
		if( m_current_tab == ShopTab.Gold )
		{
			m_scrollView.SetItemPrefab( m_PrefabListItemShop );
			m_scrollView.Initialize( m_gold_params.Count, OnInitializeItem );
		}

	}
	
	/// <summary>
	/// Also reused by OnStorePurchaseError; it turns the indicator off but does not change input.
	/// </summary>
	private void OnGoldProductListError()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		
		string		title	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Shop" );
		string		text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_5104_Body" );
		
		var							button_param = new List<BCR_PopupButtonParam>() {
			new BCR_PopupButtonParam() { onClick = OnPopupClose		, text = string.Empty },
			null,
			null
		};
		BCR_PopupManager.Instance.OpenWindow0510( title, text, OBMEREX_PopupStack.Push, Vector3.zero, button_param );
		
	}
	
	
	// 現在の所持ゴールド取得
	private int	GetMyGold()
	{
		return OBMEREX_SingletonMonoBehaviour <BCR_UserData>.Instance.Status().GetGold();
	}
	
	
	/// <summary>
	/// With a bonus, [VALUE1] is the total and [VALUE2] the bonus: gold 100 with gold_free 20 gives
	/// 120 and 20. Without a bonus, [VALUE] is gold alone.
	/// </summary>
	private string	GetGoldProductName( BCR_List_ShopGold _param_gold )
	{
		BCR_ParamMessageManager		pmm = OBMEREX_SingletonMonoBehaviour <BCR_ParamMessageManager>.Instance;
		string						name = string.Empty;
		
		
		if( _param_gold.gold_free > 0 )
		{
			name = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_GoldNum" );
			name = name.Replace( "[VALUE1]", (_param_gold.gold + _param_gold.gold_free).ToStringBCR() );
			name = name.Replace( "[VALUE2]", _param_gold.gold_free.ToStringBCR() );
		}
		else
		{
			name = pmm.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_GoldNum2" );
			name = name.Replace( "[VALUE]", _param_gold.gold.ToStringBCR() );
		}
		
		return name;
	}
	
	/// <summary>
	/// Fills [VALUE] in the cash message with the formatted cash amount.
	/// </summary>
	private string	GetCashProductName( BCR_List_ShopCash param )
	{
		string						name = OBMEREX_SingletonMonoBehaviour <BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_CashNum" );
		name = name.Replace( "[VALUE]", param.cash.ToStringBCR() );
		return name;
	}
	
	
	/// <summary>
	/// Reads the name through the Skill sheet using the item's key_name.
	/// </summary>
	private string	GetBuyingItemName()
	{
		string			key_name = m_buy_shopitem_param.key_name;
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill, key_name );
	}
	private int		GetBuyingItemId()
	{
		return m_buy_shopitem_param.item_id;
	}
	private int		GetBuyingItemGold()
	{
		return m_buy_shopitem_param.gold;
	}
	private int		GetBuyingItemAddNum()
	{
		return m_buy_shopitem_param.num;
	}
	
	#region タブ
	
	/// <summary>
	/// Clicking the current tab again is ignored, so no fade or rebuild happens; OnPopupCloseToGold
	/// relies on this as well.
	/// </summary>
	public void OnTabGold()
	{
		if( m_current_tab == ShopTab.Gold )
		{
			return;
		}
		
		SetTab( ShopTab.Gold );
	}
	
	public void OnTabCash()
	{
	}
	
	public void OnTabItem()
	{
		if( m_current_tab == ShopTab.Item )
		{
			return;
		}
		
		SetTab( ShopTab.Item );
	}

	public void OnTabLoadout()
	{
		if( m_current_tab == ShopTab.Loadout )
		{
			return;
		}
		
		SetTab( ShopTab.Loadout );
	}
	
	#endregion タブ
	
	#region  ボタン会話
	
	/// <summary>
	/// Ignored while a network request runs. The popup is closed and pending store transactions are
	/// finished before the end delegates run.
	/// </summary>
	public void OnButtonBack()
	{
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}
		// 読み込み/送信中の表示を消す
		OBMEREX_SingletonMonoBehaviour <BCR_Indicator>.Instance.SetConnect ( false );
		
		BCR_PopupManager.Instance.Close();
		
		OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.FinishPendingTransactions();
		
		EventDelegate.Execute( m_end_delegate );	// ゴールドが更新されるように
	}
	
	/// <summary>
	/// Requests server text with type code 3; input stays off until OnNetworkTextComplete or
	/// OnNetworkTextError runs.
	/// </summary>
	public void OnButtonTokutei()
	{
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}
		
		BCR_NetworkInterface.RequestRootText( 3,
			OnNetworkTextComplete, OnNetworkTextError );
		
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
		
	}
	/// <summary>
	/// Same as OnButtonTokutei but with type code 2.
	/// </summary>
	public void OnButtonShikin()
	{
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}
		
		BCR_NetworkInterface.RequestRootText( 2,
			OnNetworkTextComplete, OnNetworkTextError );
		
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
		
	}
	
	
	private void	OnNetworkTextComplete( ResponseParamBase _res )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		// The response is cast without a check, so it must be a TaskRootText response.
		TaskRootText.HttpResponseParam		p = (TaskRootText.HttpResponseParam)_res;
		BCR_PopupManager.Instance.OpenWindow5007( p.msg,null );
		
	}
	
	/// <summary>
	/// The error is logged and input is re-enabled; no message is shown.
	/// </summary>
	private void	OnNetworkTextError( int code )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		Debug.Log( "OnNetworkTextError = " + code );
	}
	

	// ストア購入
	public void OnButtonShopTransaction()
	{
	}
	
	#endregion ボタン会話
	
	#region ゴールド
	
	/// <summary>
	/// Checks the gold cap, then starts the purchase for the running platform. Example: holding
	/// 9,900 and buying 100 plus 20 bonus against a limit of 10,000 gives 10,020, which opens the
	/// over-limit popup and starts nothing; exactly reaching the limit is allowed.
	/// </summary>
	private void OnButtonListGold( BCR_UIPanelShopButton btn )
	{
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}
		
		m_buy_gold_param = btn.GetParamGold();
		
		// 所持数限界確認
		int		my_gold				= GetMyGold();
		int		add_gold			= m_buy_gold_param.gold + m_buy_gold_param.gold_free;
		int		need_gold			= my_gold + add_gold;
		int		limit_gold			= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_GOLD);
		
		// 上限を超える
		if( limit_gold < need_gold )
		{
			BCR_PopupManager.Instance.OpenWindow5103( OnPopupClose );
		}
		else
		{
			// Indicator on and input off for every purchase start; the platform callbacks undo
			// them.
			OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect(true);
			if( Application.platform == RuntimePlatform.Android )
			{
				OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.RequestPurchaseAndroid( m_buy_gold_param.product_id, OnStorePurchaseCompleteAndroid, OnStorePurchaseError, OnStorePurchaseCancel, OnStorePurchaseAlreadyAndroid );
			}
			else if( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.RequestPurchaseiOS( m_buy_gold_param.product_id, OnStorePurchaseCompleteiOS, OnStorePurchaseError, OnStorePurchaseCancel );
			}
			else
			{
				// Win
				BCR_NetworkInterface.RequestShopGoldiOS(
					m_buy_gold_param.product_id,
					"DebugTransaction", "DebugReceipt", 1, "100￥", 1,
					OnNetworkGoldComplete, OnNetworkGoldError );
			}
			
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
		}
		
	}

	
	/// <summary>
	/// Called for an Android purchase that already exists. A non-null result offers OK, which
	/// resumes the completion; a null result only shows a message that closes.
	/// </summary>
	private void	OnStorePurchaseAlreadyAndroid( OBMEREX_InAppPurchaseManager.PurchaseResultAndroid result )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		m_tmp_result = result;
		
		// 既存処理有り
		string		title	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Shop" );
		string		btn_ok	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok" );
		string		text	= null;
		
		if( m_tmp_result != null )
		{
			// メッセージ1
			text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.System, "SYS_InAppPurchase_Android_01" );
			var							button_param = new List<BCR_PopupButtonParam>() {
				null,
				null,
				new BCR_PopupButtonParam() { onClick = OnStorePurchaseAlreadyAndroidYes	, text = btn_ok },
			};
			BCR_PopupManager.Instance.OpenWindow0510( title, text, OBMEREX_PopupStack.Push, Vector3.zero, button_param );
		}
		else
		{
			// メッセージ2
			text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.System, "SYS_InAppPurchase_Android_02" );
			var							button_param = new List<BCR_PopupButtonParam>() {
				null,
				null,
				new BCR_PopupButtonParam() { onClick = OnPopupClose	, text = btn_ok },
			};
			
			BCR_PopupManager.Instance.OpenWindow0510( title, text, OBMEREX_PopupStack.Push, Vector3.zero, button_param );
		}
	}
	
	/// <summary>
	/// Closes the message and replays the stored result through the normal Android completion path.
	/// </summary>
	private void	OnStorePurchaseAlreadyAndroidYes()
	{
		// ポップアップ消して
		BCR_PopupManager.Instance.Close();
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect(true);
		
		// 購入完了処理再開
		OnStorePurchaseCompleteAndroid( m_tmp_result );
	}
	
	
	
	// ストア購入完了
	private void OnStorePurchaseCompleteAndroid( OBMEREX_InAppPurchaseManager.PurchaseResultAndroid result )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		
		// Sent as a flag: 1 when the signature is null or empty, 0 otherwise.
		int		signatureIsEmpty = result.signature.IsNullOrEmpty() ? 1 : 0;	// 0:署名あり, 1:署名なし
		string	mid = m_buy_gold_param.product_id;
		
		BCR_NetworkInterface.RequestShopGoldAndroid(
			result.order_id,
			result.product_id,
			result.developer_payload,
			result.signature,
			result.original_json,
			m_buy_gold_param.gm_price,
			signatureIsEmpty,
			OnNetworkGoldComplete, OnNetworkGoldError );
		
		// Tracking runs right after the server request is sent, before its result is known.
		FoxLTVPurchase( mid, null, result );
	}


	/// <summary>
	/// Same flow as the Android handler but with transaction id and receipt; unlike that handler it
	/// leaves the connect indicator on.
	/// </summary>
	private void OnStorePurchaseCompleteiOS( OBMEREX_InAppPurchaseManager.PurchaseResultiOS result )
	{
		string	mid = m_buy_gold_param.product_id;

		BCR_NetworkInterface.RequestShopGoldiOS(
			mid,
			result.transaction_id, result.base64EncodedTransactionReceipt,
			1,
			m_buy_gold_param.gm_price, 0, OnNetworkGoldComplete, OnNetworkGoldError );
		FoxLTVPurchase( mid, result, null );
	}
	
	/// <summary>
	/// Reports the purchase only if the product is in the cached store list; currency stays null
	/// when empty and price stays 0 unless positive.
	/// </summary>
	private void FoxLTVPurchase( string product_id, OBMEREX_InAppPurchaseManager.PurchaseResultiOS resultiOS, OBMEREX_InAppPurchaseManager.PurchaseResultAndroid resultAndroid )
	{
		var product = m_gold_product_list.Find( c => c.product_id == product_id );
		
		if( product != null )
		{
			string	currencyCode = null;
			if( !string.IsNullOrEmpty( product.currencyCode ) )
			{
				currencyCode 		= product.currencyCode;
			}
			double	price = 0;
			if ( product.price_number > 0 )
			{
				price		= product.price_number;
			}
			OBMEREX_SingletonMonoBehaviour <BCR_MainSystem>.Instance.BCF_FoxLTV6445( product_id, product_id, price, currencyCode );
			OBMEREX_SingletonMonoBehaviour <BCR_TapJoyManager>.Instance.TrackPurchase( product_id, currencyCode, price );
		}
	}
	

	
	
	
	// ストア購入失敗
	private void OnStorePurchaseError()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		OnGoldProductListError();
	}
	
	// ストア購入キャンセル
	private void OnStorePurchaseCancel()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
	}

	// ストア購入完了
	private void OnStorePurchaseConsumeComplete()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		
		BCR_PopupManager.Instance.OpenWindow0011( GetGoldProductName( m_buy_gold_param ), OnPopupClose );
	}
	/// <summary>
	/// Final step when the server reported the purchase as already verified; shows its own message
	/// instead of the purchased name.
	/// </summary>
	private void OnStorePurchaseConsumeComplete_Already()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		
		string		title	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Shop" );
		string		btn_ok	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok" );
		string		text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.System, "SYS_InAppPurchase_Android_03" );
				var							button_param = new List<BCR_PopupButtonParam>() {
					null,
					null,
					new BCR_PopupButtonParam() { onClick = OnPopupClose	, text = btn_ok },
				};
				BCR_PopupManager.Instance.OpenWindow0510( title, text, OBMEREX_PopupStack.Push, Vector3.zero, button_param );
	}
	
	
	// 消費失敗
	private void OnStorePurchaseConsumeError()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( false );
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		
		string		title	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Shop" );
		string		btn_no	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_No" );
		string		btn_yes	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Yes" );
		string		text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.System, "SYS_InAppPurchase_Android_04" );
		
		text	= text.Replace( "[VALUE]", GetGoldProductName( m_buy_gold_param ) );
		
		var							button_param = new List<BCR_PopupButtonParam>() {
			null,
			new BCR_PopupButtonParam() { onClick = OnPopupClose						, text = btn_no },
			new BCR_PopupButtonParam() { onClick = OnStorePurchaseConsumeRetory		, text = btn_yes },
		};
		BCR_PopupManager.Instance.OpenWindow0510( title, text, OBMEREX_PopupStack.Push, Vector3.zero, button_param );
	
	}
	
	/// <summary>
	/// Repeats the consume for the last selected gold product, using the same completion and error
	/// callbacks as the normal path.
	/// </summary>
	private void OnStorePurchaseConsumeRetory()
	{
		BCR_PopupManager.Instance.Close();
		
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( true );
		
		OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.RequestPurchaseSuccess( m_buy_gold_param.product_id, OnStorePurchaseConsumeComplete, OnStorePurchaseConsumeError );
		
	}


	/// <summary>
	/// The server accepted the purchase, so the store purchase is consumed next; the indicator
	/// stays on until a consume callback.
	/// </summary>
	private void	OnNetworkGoldComplete( ResponseParamBase _res )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( true );
		
		// ストアのコンシュームへ
		OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.RequestPurchaseSuccess( m_buy_gold_param.product_id, OnStorePurchaseConsumeComplete, OnStorePurchaseConsumeError );
	}

	
	// 通信エラー
	private void	OnNetworkGoldError( int code )
	{
		if( code == 802220 ) // 購入検証 成功した購入。
		{
			OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect( true );
			OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.RequestPurchaseSuccess( m_buy_gold_param.product_id, OnStorePurchaseConsumeComplete_Already, OnStorePurchaseConsumeError );
		}
		else
		{
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		}
	}
	
	#endregion ゴールド
	
	#region アイテム
	/// <summary>
	/// Stores the selection and opens a confirm popup with its name and gold price; Yes leads to
	/// OnPopupClose_BuyItemYes.
	/// </summary>
	private void OnButtonListItem( BCR_UIPanelShopButton btn )
	{
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}
		
		m_buy_shopitem_param = btn.GetParamShopItem();
		
		BCR_PopupManager.Instance.OpenWindow0010( GetBuyingItemName(), GetBuyingItemGold(), OnPopupClose, OnPopupClose_BuyItemYes, false );
	}
	
	/// <summary>
	/// Checks gold first, then the stack limit. Example: holding 8, buying 5, with a limit of 10
	/// gives 13, which opens the limit popup.
	/// </summary>
	private void OnPopupClose_BuyItemYes()
	{
		// BCR_PopupManagerで開いたポップアップすべてを閉じる
		BCR_PopupManager.Instance.Close();

		// 所持数限界確認
		int		my_item_num			= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( GetBuyingItemId() );
		int		add_item_num		= GetBuyingItemAddNum();
		int		need_item_num		= my_item_num + add_item_num;
		int		limit_item			= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ITEM);
		
		// アーマー2000 == armour2つ目なら、別定数を使う
		if( m_buy_shopitem_param.item_id == 2000 )
		{
			limit_item			= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ARMOUR_EXTEND2);
		}
				
		if( GetMyGold() < GetBuyingItemGold() )
		{
			BCR_PopupManager.Instance.OpenWindow5101( OnPopupClose, OnPopupCloseToGold, OBMEREX_PopupStack.Push );
		}
		else if( limit_item < need_item_num )
		{
			// The popup is chosen by value: any purchase whose limit equals the extended-armour
			// constant gets 5107, not only item 2000.
			if( limit_item == OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_ARMOUR_EXTEND2) )
			{
				// アーマー+アップ追加の場合は
				BCR_PopupManager.Instance.OpenWindow5107( OnPopupClose, limit_item );
			}
			else
			{
				BCR_PopupManager.Instance.OpenWindow5103( OnPopupClose );
			}
		}
		else
		{
			// Input stays off until OnNetworkItemComplete or OnNetworkItemError turns it back on.
			BCR_NetworkInterface.RequestShopItemSetBuy(
				m_buy_shopitem_param.id,
				OnNetworkItemComplete, OnNetworkItemError );
			
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
		}
	}

	
	private void	OnNetworkItemComplete( ResponseParamBase _res )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );

		// Item 2000 gets its own sound and window; other items show the generic purchased popup.
		if( m_buy_shopitem_param.item_id == 2000 )
		{
			OBMEREX.Audio.OBMEREX_AudioManager.Play( "sys_money" );
			BCR_PopupManager.Instance.OpenWindow1021( OnPopupClose );
		}
		else
		{
			BCR_PopupManager.Instance.OpenWindow0011( GetBuyingItemName(), OnPopupClose );
		}
		
		// Each row refreshes itself after a successful buy.
		m_list_items.ForEach( c => c.ReSetup() );
	}

	// 通信エラー
	private void	OnNetworkItemError( int code )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
	}
	
	#endregion アイテム
	
	#region ロードアウト
	/// <summary>
	/// A loadout with a gold price is confirmed with that price; otherwise its cash price is passed
	/// with the last flag set to true.
	/// </summary>
	private void OnButtonListItemLoadout( BCR_UIPanelShopLoadoutButton btn, bool less )
	{
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}
		
		m_buy_loadout_param = btn.GetParam();
		
		if( m_buy_loadout_param.unlock_gold > 0 )
		{
			BCR_PopupManager.Instance.OpenWindow0010( GetBuyingLoadoutName(), m_buy_loadout_param.unlock_gold, OnPopupClose, OnPopupClose_BuyLoadoutYes, false );
		}
		else
		{
			BCR_PopupManager.Instance.OpenWindow0010( GetBuyingLoadoutName(), m_buy_loadout_param.unlock_cash, OnPopupClose, OnPopupClose_BuyLoadoutYes, true );
		}
	}
	
	/// <summary>
	/// The gold check runs only when a gold price exists; the cash comparison runs whenever the
	/// gold check passes.
	/// </summary>
	private void OnPopupClose_BuyLoadoutYes()
	{
		// BCR_PopupManagerで開いたポップアップすべてを閉じる
		BCR_PopupManager.Instance.Close();

		if( m_buy_loadout_param.unlock_gold > 0 && GetMyGold() < m_buy_loadout_param.unlock_gold )
		{
			BCR_PopupManager.Instance.OpenWindow5101( OnPopupClose, OnPopupCloseToGold, OBMEREX_PopupStack.Push );
		}
		else if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetCash() < m_buy_loadout_param.unlock_cash )
		{
			BCR_PopupManager.Instance.OpenWindow5102( OnPopupClose );
		}
		else
		{
			BCR_NetworkInterface.RequestCharaUnlockLoadout(
				m_buy_loadout_param.id,
				OnNetworkLoadoutComplete, OnNetworkLoadoutError );
			
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
		}
	}
	private string	GetBuyingLoadoutName()
	{	
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Loadout, m_buy_loadout_param.name_key );
	}

	
	/// <summary>
	/// Re-enables input, shows the purchased popup, then refreshes every loadout row.
	/// </summary>
	private void	OnNetworkLoadoutComplete( ResponseParamBase _res )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );

		BCR_PopupManager.Instance.OpenWindow0011( GetBuyingLoadoutName(), OnPopupClose );
		
		m_list_loadouts.ForEach( c => c.ReSetup() );
	}

	// 通信エラー
	private void	OnNetworkLoadoutError( int code )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
	
	}
	
	#endregion ロードアウト
	
	#region ポップアップ会話イベント
	
	/// <summary>
	/// Closes the popup, then switches to the gold tab with the usual fade; nothing changes if gold
	/// is already the current tab.
	/// </summary>
	private void OnPopupCloseToGold()
	{
		BCR_PopupManager.Instance.Close();
		
		// ゴールドまで戻る
		OnTabGold();
		
	}
	
	private void OnPopupClose()
	{
		BCR_PopupManager.Instance.Close();
	}
	
	#endregion ポップアップ会話イベント
	
}
