/*
 * Shows the player's store purchase transactions in a scroll list and lets them resend one to the
 * server to receive its gold. Start sets the title and back button, loads the shop gold entries
 * and the transaction list, then builds the rows; OnInitializeItem matches each row's transaction
 * to a gold entry by product id. Tapping a row runs OnButtonListGold, which checks the gold limit
 * and, on iPhone, disables input and sends the receipt. The network completion and error handlers
 * re-enable input and may open a result popup. OnButtonBack closes the popup, finishes pending
 * store transactions and then runs the callback stored by Setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using OBMEREX;

public class BCR_Popup_ShopTransaction : BCR_PopupController
{
    /// <summary>
    /// Stored by Setup and run last in OnButtonBack; it may be null, so it is checked before the
    /// call.
    /// </summary>
    private System.Action m_callback_finish;

	[SerializeField]
	private BCR_UIScrollViewWrap m_scrollView = null;
	[SerializeField]
	private GameObject m_LabelEmpty = null;

	private List<BCR_List_ShopGold> m_gold_params;
	/// <summary>
	/// Gold entry of the row last tapped, read for both the limit check and the request.
	/// </summary>
	private BCR_List_ShopGold m_buy_gold_param;
    public void Setup(System.Action _onEnd)
    {
        m_callback_finish = _onEnd;
    }

	private void Start()
	{
		BCR_ParamMessageManager pmm = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		SetupTitle( pmm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Shop" ) );
		
		// SetupButton takes three slots; only the first gets a handler and the other two are left
		// null.
		List<BCR_PopupButtonParam> param = new List<BCR_PopupButtonParam> ();
		param.Add (new BCR_PopupButtonParam () {
			onClick = OnButtonBack,
			text = string.Empty,
		});
		param.Add (null);
		param.Add (null);

		
		SetupButton (param);

		// Loaded before the rows are built, because OnInitializeItem searches this list for every
		// row.
		m_gold_params = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetShopGold();

		m_scrollView.Clear(true);
		
		int num = 0;
		
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			//購入リストを作る
			m_ios_list = OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.GetPurchaseTransactionOS();
			
			m_scrollView.Initialize( m_ios_list.Count, OnInitializeItem, null, null );
			num = m_ios_list.Count;
		}
		else
		{
			m_ios_list = new List<OBMEREX_InAppPurchaseManager.PurchaseResultiOS>();
			// On other platforms the list gets ten entries, all with the same product id, so the
			// rows can still be built.
			for ( int i=0; i<10; i++ ) {
				OBMEREX_InAppPurchaseManager.PurchaseResultiOS result = new OBMEREX_InAppPurchaseManager.PurchaseResultiOS();
				result.product_id = "OBMEREXTestApp_Product_001";
				m_ios_list.Add(result);
			}
			
			num = m_ios_list.Count;
			
			m_scrollView.Initialize( m_ios_list.Count, OnInitializeItem, null, null );
		}
		// num is 0 only when the transaction list is empty, and then the empty label shows.
		m_LabelEmpty.SetActive( num <= 0 );
	}

	//契約リストを作る
	private List<OBMEREX_InAppPurchaseManager.PurchaseResultiOS> m_ios_list;

	private void OnInitializeItem( BCR_UIButton btn, int index )
	{
		BCR_UIPanelShopTransactionButton param = btn.GetComponent<BCR_UIPanelShopTransactionButton>();

		// Reverses the order, so the last entry comes first: with 10 entries, row 0 shows entry 9
		// and row 9 shows entry 0.
		index = m_ios_list.Count - index -1;
		//レシートの取得
		OBMEREX_InAppPurchaseManager.PurchaseResultiOS result = m_ios_list[index];
		// Find returns null when no gold entry has this product id, and that null is passed on to
		// the row.
		BCR_List_ShopGold gold_param = m_gold_params.Find( (c)=>
		                                                  {
			return c.product_id == result.product_id;
		} );
		
		param.Setup( OnButtonListGold, gold_param, result );
	}
	/* 閉じる */
	public void OnButtonBack()
	{
		// Turns off the indicator and closes the popup before finishing pending transactions, then
		// notifies the caller.
		OBMEREX_SingletonMonoBehaviour<BCR_Indicator>.Instance.SetConnect(false);
		BCR_PopupManager.Instance.Close();
		OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>.Instance.FinishPendingTransactions();

        if (m_callback_finish != null)
        {
            m_callback_finish();
        }
	}

	private void OnPopupClose()
	{
		BCR_PopupManager.Instance.Close();
	}

	/* 画面「ゴールド購入①」を表示ON */
	private void OnButtonListGold( BCR_UIPanelShopTransactionButton btn )
	{
		// Taps are ignored while another request is in progress.
		if ( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}

		m_buy_gold_param = btn.GetParamGold();

		OBMEREX_InAppPurchaseManager.PurchaseResultiOS result = btn.GetResult();
		
		//リスト取得でデータがあったら、送る
		int mygold = GetMyGold();
		int limitgold = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_GOLD);
		// Refuses purchases that would pass the limit: with limit 1000, 900 owned, gold 100 and
		// free gold 50, the total is 1050 > 1000, so window 5103 opens and no request is sent; off
		// iPhone, nothing happens under the limit.
		if ( limitgold < mygold + m_buy_gold_param.gold + m_buy_gold_param.gold_free )
		{
			BCR_PopupManager.Instance.OpenWindow5103( OnPopupClose );
		}
		else if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			// Input stays off until OnNetworkGoldComplete or OnNetworkGoldError turns it back on.
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
			BCR_NetworkInterface.RequestShopGoldiOS( m_buy_gold_param.product_id, result.transaction_id, result.base64EncodedTransactionReceipt, 1, m_buy_gold_param.gm_price, 0, OnNetworkGoldComplete, OnNetworkGoldError );
		}
	}

	//自分の所持ゴールド
	private int GetMyGold()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
	}
	
	private void OnNetworkGoldComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);

		OnStorePurchaseComplete();
	}

	private void OnNetworkGoldError( int code )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		// Only this code opens a message; any other code just restores input.
		if ( code == 802220 )
		{
			OnStorePurchaseComplete_Already();
		}
	}

	/* ゴールド購入成功 */
	private void OnStorePurchaseComplete()
	{
		string caption = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Shop");
		string yesbn = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok");
		string body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.System, "SYS_InAppPurchase_iOS_01" );
		
		var param_yesno = new List<BCR_PopupButtonParam> () {
			null,
			null,
			new BCR_PopupButtonParam () {
				onClick = OnPopupClose,
				text = yesbn,
			},
		};
		BCR_PopupManager.Instance.OpenWindow0510( caption, body, OBMEREX_PopupStack.Push, Vector3.zero, param_yesno );
	}
	
	/// <summary>
	/// Same popup as OnStorePurchaseComplete, but with the SYS_InAppPurchase_iOS_02 body text.
	/// </summary>
	private void OnStorePurchaseComplete_Already()
	{
		string caption = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Shop");
		string yesbn = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok");
		string body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.System, "SYS_InAppPurchase_iOS_02" );
		
		var param_yesno = new List<BCR_PopupButtonParam> () {
			null,
			null,
			new BCR_PopupButtonParam () {
				onClick = OnPopupClose,
				text = yesbn,
			},
		};
		BCR_PopupManager.Instance.OpenWindow0510( caption, body, OBMEREX_PopupStack.Push, Vector3.zero, param_yesno );
	}
}
