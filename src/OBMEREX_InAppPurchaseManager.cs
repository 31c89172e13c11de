/*
 * Wraps Google in-app billing through the GoogleIAB plugin and turns its events into per-request
 * callbacks. Initialize picks the IAB key, calls GoogleIAB.init and subscribes the private
 * handlers. After that, the billing-supported events set the payment flag, inventory results fill
 * the product and owned-purchase lists, and purchase or consume results call whichever delegates
 * the latest request stored. Each request overwrites the previous callbacks, so one product-list
 * request and one purchase are tracked at a time. The iOS methods only store callbacks or return
 * empty data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class OBMEREX_InAppPurchaseManager : OBMEREX_SingletonMonoBehaviour<OBMEREX_InAppPurchaseManager>
{
	/// <summary>
	/// アプリケーションごとのIABキーとバンドルIDのペア
	/// </summary>
	[System.Serializable]
	public class IABKeyPair
	{
		/// <summary>
		/// One inspector row pairing an Android package name with the key to pass to GoogleIAB.init
		/// when that package is running.
		/// </summary>
		public string bundleId;
		public string key;
	}	
	
	/// <summary>
	/// This is the key used when the table has fewer than two rows or has no row for the running
	/// package.
	/// </summary>
	[SerializeField]
	private string m_GoogleIABKey;					//!< Google IAB 署名付きキー

	[SerializeField]
	private List<IABKeyPair> m_GoogleIABKeyTable;	//< 複数バンドルIDを使う場合向けのIAB署名付きキー、バンドルIDと署名付きキーのペア


	/// <summary>
	/// product データ
	/// </summary>
	public class ProductData
	{
		public string	product_id;
		public string	price;
		public string	title;
		public string	description;
		public double	price_number;

		public string	currencySymbol;
		public string	currencyCode;

		/// <summary>
		/// Copies a store SKU's text fields and derives price_number from the display price.
		/// currencyCode is filled in afterwards by the caller, and currencySymbol is never set
		/// here.
		/// </summary>
		public ProductData( string _product_id, string _price, string _title, string _description )
		{
			product_id	= _product_id;
			price		= _price;
			title		= _title;
			description	= _description;

			// Only digits and dots are kept from the display price. For example, "$1.99" becomes
			// "1.99" and parses to 1.99, and "¥1,200" becomes "1200".
			string	priceNumberStr = string.Empty;

			for( int i = 0; i < _price.Length; i++ )
			{
				char	c = _price[ i ];
				if( char.IsNumber( c ) ){
					priceNumberStr += c;
				}
				else if( c == '.' ){
					priceNumberStr += c;
				}
			}

			// If nothing was kept, price_number stays 0. TryParse also sets it to 0 when the kept
			// text, such as "1.2.3", does not parse.
			if( !string.IsNullOrEmpty( priceNumberStr ) ){
				double.TryParse( priceNumberStr, out price_number );
			}
		}

		public override string ToString()
		{
			// Serializes the public fields to JSON with LitJson. OnDebugGUI uses this to list
			// products.
			return JsonMapper.ToJson (this);
		}
	}
	
	public class PurchaseResultiOS
	{
		/// <summary>
		/// The state of the transactions.
		/// </summary>
		public enum TransactionState
		{
			Purchasing,
			Purchased,
			Failed,
			Restored,
			Deferred
		}

		public string 	product_id;			//!< プロダクトID
		public string 	transaction_id;		//!< トランザクションID
		public string 	base64EncodedTransactionReceipt;
		public int 		quantity;			//!< The quantity.

		public TransactionState transactionState;	// requires unity 5.1 and higher
	}

	/// <summary>
	/// A copy of a GooglePurchase's identifying fields, built by CreatePurchaseResult for both the
	/// owned list and purchase callbacks.
	/// </summary>
	public class PurchaseResultAndroid
	{
		public string 	product_id;			//!< プロダクトID
		public string 	order_id;
		public string	developer_payload;

		public string	signature;
		public string	original_json;

	}

	/// <summary>
	/// Stays false until billingSupportedEvent sets it. billingNotSupportedEvent sets it back to
	/// false.
	/// </summary>
	private bool m_can_payment;		//!< 支払い可能か
	private System.Action m_RequestProductListComplete;	//!< プロダクトリスト取得完了コールバック
	private System.Action m_RequestProductListError;	//!< プロダクトリスト取得エラーコールバック

	private System.Action m_PurchaseError;	//!< 課金エラーコールバック
	private System.Action m_PurchaseCancel;	//!< 課金キャンセルコールバック

	private System.Action<PurchaseResultiOS> m_PurchaseCompleteiOS;	//!< 課金完了コールバック
	private System.Action<PurchaseResultAndroid> m_PurchaseCompleteAndroid;	//!< 課金完了コールバック

	private System.Action m_PurchaseConsumeError;
	private System.Action m_PurchaseConsumeComplete;

	/// <summary>
	/// Receives the owned purchase matching m_PurchaseProductId when the store reports the item as
	/// already owned.
	/// </summary>
	private System.Action<PurchaseResultAndroid> m_PurchaseAlreadyAndroid;	//!< 課金済み

	private List<ProductData> 	m_product_list = new List<ProductData>();						//!< プロダクトリスト
	/// <summary>
	/// The last requested ID list. The retry coroutines query inventory again with it.
	/// </summary>
	private List<string>		m_RequestProductList = new List<string>();						//!< プロダクトリストリクエスト

	private List<string>		m_log = new List<string>();			// デバッグ用ログ

	/// <summary>
	/// Set by each purchase request. It is matched against m_purchases when the store reports an
	/// owned item or a bad response.
	/// </summary>
	private string m_PurchaseProductId;		//!< 購入中のプロダクトID

	/// <summary>
	/// True while an inventory query is outstanding. The success and failure handlers clear it, and
	/// the retry coroutines poll it.
	/// </summary>
	private bool m_queryInventory_request;

	/// <summary>
	/// Owned purchases from the latest successful inventory query, cleared and rebuilt each time.
	/// </summary>
	private List<PurchaseResultAndroid> m_purchases = new List<PurchaseResultAndroid>();

	private Vector2		m_debug_log_scroll_pos;
	private Vector2		m_debug_log_scroll_pos1;
	private Vector2		m_debug_log_scroll_pos2;

    /// <summary>
    /// 36 characters, made of ten digits and 26 lowercase letters, used as the alphabet for
    /// GeneratePassword.
    /// </summary>
    private static readonly string passwordChars =
        "0123456789" +           
        "abcdefghijklmnopqrstuvwxyz";

	/// <summary>
	/// 支払い可能か確認する
	/// </summary>
	public bool CanPayment()
	{
		return _CanPayment();
	}

	/// <summary>
	/// プロダクトリストをリクエストする
	/// </summary>
	/// <param name="products">Product identifiers.</param>
	public void RequestProductList( List<string> products, System.Action _funcComplete, System.Action _funcError )
	{
		_RequestProductList( products, _funcComplete, _funcError );
	}

	/// <summary>
	/// プロダクトリストを取得する
	/// </summary>
	public List<ProductData> GetProductList()
	{
		return m_product_list;
	}
	
	/// <summary>
	/// プロダクトを購入する Android
	/// </summary>
	/// <param name="product_id">プロダクトID.</param>
	public void RequestPurchaseAndroid( string product_id, System.Action<PurchaseResultAndroid> _funcComplete, System.Action _funcError, System.Action _funcCancel, System.Action<PurchaseResultAndroid> _funcAlready)
	{
		_RequestPurchaseAndroid( product_id, _funcComplete, _funcError, _funcCancel, _funcAlready );
	}
	
	/// <summary>
	/// プロダクトを購入する IOS
	/// </summary>
	/// <param name="product_id">プロダクトID.</param>
	public void RequestPurchaseiOS( string product_id, System.Action<PurchaseResultiOS> _funcComplete, System.Action _funcError, System.Action _funcCancel)
	{
		_RequestPurchaseiOS( product_id, _funcComplete, _funcError, _funcCancel );
	}

	/// <summary>
	/// Asks the plugin to consume the product. The outcome arrives in consumePurchaseSucceededEvent
	/// or consumePurchaseFailedEvent, which call the two delegates stored here.
	/// </summary>
	public void RequestPurchaseSuccess( string product_id, System.Action _funcComplete, System.Action _funcError )
	{
		m_PurchaseConsumeError = _funcError;
		m_PurchaseConsumeComplete = _funcComplete;

		GoogleIAB.consumeProduct (product_id);

	}

	/// <summary>
	/// 完了していないトランザクションの処理を行う （IOSのみ）
	/// </summary>
	public void FinishPendingTransactions ()
	{
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	protected override void Initialize()
	{
		GoogleIAB.enableLogging( false );

		// アプリケーションで使用するIABキーとバンドルIDのペアから対象とするIABキーを検索する
		// アタリがなければ引数で渡したIABキーを使用する
		string iab_key = m_GoogleIABKey;
		
		// A single-row table is ignored. With two or more rows, the running app's package name is
		// read through the Unity player activity and looked up in the table.
		if( m_GoogleIABKeyTable.Count >= 2 )
		{
			AndroidJavaClass  jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			var context = jc.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext");
			string app_bundle_id = context.Call<string>("getPackageName");

			IABKeyPair pair = m_GoogleIABKeyTable.Find(x => x.bundleId == app_bundle_id );
			// If no row matches, m_GoogleIABKey stays in use and a warning is logged.
			if( pair == null ){
				Debug.LogWarning( "GoogleIAB key not found.   app_bundle_id = " + app_bundle_id );
			}else	{
				LOG( "OBMEREX_InAppPurchaseManager::FindId() app_bundle_id" + app_bundle_id );
				iab_key = pair.key;
			}
		}
		
		LOG( iab_key );
		GoogleIAB.init(iab_key);

		// Connects the GoogleIABManager events to the private handlers below.
		RegistEvent();
	}

	/// <summary>
	/// Draws with GUILayout the product list, the requested IDs, the current purchase ID, the
	/// Android owned purchases or iOS transactions depending on platform, and the m_log lines, each
	/// in its own scroll view.
	/// </summary>
	protected override void OnDebugGUI()
	{
		GUI.color = Color.green;GUILayout.Label("================================Product List============================");GUI.color = Color.white;
		foreach( ProductData data in  m_product_list )
		{
			GUILayout.Label( data.ToString() );
		}

		GUI.color = Color.green;GUILayout.Label("================================RequestProduct List============================");GUI.color = Color.white;
		foreach( string pid in m_RequestProductList )
		{
			GUILayout.Label( pid );
		}
		
		GUILayout.Label("m_PurchaseProductId : " + m_PurchaseProductId);

		GUI.color = Color.green;GUILayout.Label("================================Purchase List============================");GUI.color = Color.white;
		if( Application.platform == RuntimePlatform.Android )
		{
			List<PurchaseResultAndroid> purchases = GetPurchaseListAndroid();
			m_debug_log_scroll_pos1 = GUILayout.BeginScrollView( m_debug_log_scroll_pos1 );

			string txt = string.Empty;

			foreach( PurchaseResultAndroid data in  purchases )
			{
				txt += JsonMapper.ToJson( data ) + "\n";
			}

			GUILayout.Label( txt );
			GUILayout.EndScrollView();
		}
		
		GUI.color = Color.green;GUILayout.Label("================================Transaction List============================");GUI.color = Color.white;
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			List<PurchaseResultiOS> purchases = GetPurchaseTransactionOS();
			m_debug_log_scroll_pos2 = GUILayout.BeginScrollView( m_debug_log_scroll_pos2 );
			
			string txt = string.Empty;
			
			foreach( PurchaseResultiOS data in  purchases )
			{
				txt += JsonMapper.ToJson( data ) + "\n";
			}
			
			GUILayout.Label( txt );
			GUILayout.EndScrollView();
		}

		GUI.color = Color.green;GUILayout.Label("================================Log============================");GUI.color = Color.white;
		
		m_debug_log_scroll_pos = GUILayout.BeginScrollView( m_debug_log_scroll_pos );

		string log = string.Empty;

		foreach( string txt in m_log )
		{
			log += txt + "\n\n";
		}

		GUILayout.Label( log );
		GUILayout.EndScrollView();
	}

	/// <summary>
	/// デバッグ用のログ関数
	/// </summary>
	/// <param name="txt">Text.</param>
	private void LOG( string txt )
	{
	}

	/// <summary>
	/// プロダクトリスト取得成功コールバック
	/// </summary>
	void CallbackProductListComplete()
	{
		// Each Callback method invokes its stored delegate only when one is set, so a request made
		// with null callbacks gets no notification.
		if( m_RequestProductListComplete != null ){
			m_RequestProductListComplete();
		}
	}

	/// <summary>
	/// プロダクトリスト取得失敗コールバック
	/// </summary>
	void CallbackProductListError()
	{
		if( m_RequestProductListError != null ){
			m_RequestProductListError();
		}
	}

	/// <summary>
	/// プロダクト購入エラー
	/// </summary>
	void CallbackPurchaseError()
	{
		if( m_PurchaseError != null ){
			m_PurchaseError();
		}
	}

	/// <summary>
	/// プロダクト購入キャンセル
	/// </summary>
	void CallbackPurchaseCancel()
	{
		if( m_PurchaseCancel != null ){
			m_PurchaseCancel();
		}
	}

	/// <summary>
	/// プロダクト購入完了 IOS
	/// </summary>
	void CallbackPurchaseCompleteiOS( PurchaseResultiOS result )
	{
		if( m_PurchaseCompleteiOS != null ){
			m_PurchaseCompleteiOS( result );
		}
	}

	/// <summary>
	/// プロダクト購入完了 Android
	/// </summary>
	/// <param name="result">Result.</param>
	void CallbackPurchaseCompleteAndroid( PurchaseResultAndroid result )
	{
		if( m_PurchaseCompleteAndroid != null ){
			m_PurchaseCompleteAndroid( result );
		}
	}


	void CallbackPurchaseConsumeError( )
	{
		if( m_PurchaseConsumeError != null ){
			m_PurchaseConsumeError();
		}
	}

	void CallbackPurchaseConsumeComplete( )
	{
		if( m_PurchaseConsumeComplete != null ){
			m_PurchaseConsumeComplete();
		}
	}

	void CallbackPurchaseAlreadyAndroid( PurchaseResultAndroid result )
	{
		if( m_PurchaseAlreadyAndroid != null ){
			m_PurchaseAlreadyAndroid( result );
		}
	}

	bool _CanPayment()
	{
		return m_can_payment;
	}

	/// <summary>
	/// Stores the IDs and both callbacks, replacing those of any earlier request, then starts an
	/// asynchronous query. The answer arrives in queryInventorySucceededEvent or
	/// queryInventoryFailedEvent.
	/// </summary>
	void _RequestProductList( List<string> products, System.Action _funcComplete, System.Action _funcError )
	{
		// This keeps a reference to the caller's list, not a copy, so later changes to that list
		// affect retry queries.
		m_RequestProductList = products;

		m_RequestProductListComplete = _funcComplete;
		m_RequestProductListError = _funcError;

		string log = string.Empty;
		products.ForEach( c => { 
			log += "\n" + c;
		} );

		LOG( "_RequestProductList" + log );

		// InAppPurchaseに登録されたプロダクトリストを取得する
		m_queryInventory_request = true;
		GoogleIAB.queryInventory(products.ToArray()); 
	}

	/// <summary>
	/// Stores the product ID and all four callbacks, then calls purchaseProduct with a random
	/// 10-character string as its second argument. Results come back through purchaseSucceededEvent
	/// or purchaseFailedEvent.
	/// </summary>
	void _RequestPurchaseAndroid( string product_id, System.Action<PurchaseResultAndroid> _funcComplete, System.Action _funcError, System.Action _funcCancel, System.Action<PurchaseResultAndroid> _funcAlready )
	{
		m_PurchaseProductId = product_id;

		m_PurchaseCompleteAndroid = _funcComplete;
		m_PurchaseError = _funcError;
		m_PurchaseCancel = _funcCancel;

		m_PurchaseAlreadyAndroid = _funcAlready;

		string password = GeneratePassword( 10 ); // パスワードを作成する
		GoogleIAB.purchaseProduct( product_id, password ); // 購入リクエストを作成する
	}

	void _RequestPurchaseiOS( string product_id, System.Action<PurchaseResultiOS> _funcComplete, System.Action _funcError, System.Action _funcCancel)
	{
		// Only records the product ID and callbacks; no store call is made.
		m_PurchaseProductId = product_id;

		m_PurchaseCompleteiOS = _funcComplete;
		m_PurchaseError = _funcError;
		m_PurchaseCancel = _funcCancel;
	}

	/// <summary>
	/// パスワード作成
	/// </summary>
	/// <returns>The password.</returns>
	/// <param name="length">Length.</param>
	public string GeneratePassword(int length)
	{
	    // Draws single random bytes from RNGCryptoServiceProvider and maps each one onto
	    // passwordChars, redrawing high bytes so every character is equally likely. A length of 0
	    // gives an empty string, and a negative length makes the StringBuilder constructor throw.
	    StringBuilder result = new StringBuilder(length);
	    using (System.Security.Cryptography.RNGCryptoServiceProvider random = new System.Security.Cryptography.RNGCryptoServiceProvider())
	    {
	        byte[] buffer = new byte[1];
	        // With 36 characters, 256 % 36 = 4, so limit is 252. Bytes 252 to 255 are redrawn,
	        // which leaves 252 values, exactly seven per character. For example, byte 40 gives 40
	        // % 36 = 4, the character '4'.
	        int limit = 256 - (256 % passwordChars.Length);
	        for (int i = 0; i < length; i++)
	        {
	            do
	            {
	                random.GetBytes(buffer);
	            } while (buffer[0] >= limit);
	            int index = buffer[0] % passwordChars.Length;
	            char c = passwordChars[index];
	            result.Append(c);
	        }
	    }
	    return result.ToString();
	}

	/// <summary>
	/// 課金リストの取得
	/// </summary>
	/// <returns>The purchase list.</returns>
	public List<PurchaseResultAndroid> GetPurchaseListAndroid()
	{
		// Returns the live list, which the next successful inventory query clears and refills.
		return m_purchases;
	}

	/// <summary>
	/// 課金トランザクションの取得
	/// </summary>
	/// <returns>The purchase list.</returns>
	public List<PurchaseResultiOS> GetPurchaseTransactionOS()
	{
		// Always returns a new empty list.
		List<PurchaseResultiOS> result = new List<PurchaseResultiOS>();


		return result;
	}

	private void RegistEvent()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	private void billingSupportedEvent()
	{
		LOG( "billingSupportedEvent" );
		// Marks payment as possible and turns on the plugin's automatic signature checking.
		m_can_payment = true;
		GoogleIAB.setAutoVerifySignatures(true);
	}

	private void billingNotSupportedEvent( string error )
	{
		LOG( "billingNotSupportedEvent: " + error );

		m_can_payment = false;
	}

	/// <summary>
	/// Replaces the product list with one ProductData per returned SKU, copying currencyCode
	/// across. It then rebuilds the owned list, notifies the caller, and only after that clears the
	/// pending flag.
	/// </summary>
	private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		LOG( "queryInventorySucceededEvent" );
		m_product_list.Clear();
		for( int i = 0; i < skus.Count; i++ )
		{
			ProductData data = new ProductData( skus[i].productId, skus[i].price, skus[i].title, skus[i].description );
			data.currencyCode = skus[i].currencyCode;

			m_product_list.Add( data );
		}

		CreatePurchaseResultList( purchases );
		
		CallbackProductListComplete();

		m_queryInventory_request = false;
	}


	private void CreatePurchaseResultList( List<GooglePurchase> purchases )
	{
		m_purchases.Clear ();

		for( int i = 0; i < purchases.Count; i++ )
		{
			m_purchases.Add( CreatePurchaseResult ( purchases[ i ] ) );
		}
	}

	/// <summary>
	/// Calls the caller's error callback and then clears the pending flag. The product and owned
	/// lists keep their previous contents.
	/// </summary>
	private void queryInventoryFailedEvent( string error )
	{
		LOG( "queryInventoryFailedEvent: " + error );
		CallbackProductListError();

		m_queryInventory_request = false;
	}

	private void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		// These only log; the purchase result is delivered through purchaseSucceededEvent.
		LOG( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData );
		LOG( "purchaseCompleteAwaitingVerificationEvent. signature: " + signature );
	}

	private void purchaseSucceededEvent( GooglePurchase purchase )
	{
		LOG( "purchaseSucceededEvent: " + purchase );
		// The converted purchase goes to the Android completion callback. It is not added to
		// m_purchases.
		CallbackPurchaseCompleteAndroid ( CreatePurchaseResult( purchase ) );
	}

	private PurchaseResultAndroid CreatePurchaseResult( GooglePurchase purchase )
	{
		PurchaseResultAndroid result = new PurchaseResultAndroid ();

		result.product_id = purchase.productId;
		result.order_id = purchase.orderId;
		result.developer_payload = purchase.developerPayload;
		result.original_json = purchase.originalJson;
		result.signature = purchase.signature;
		
		return result;
	}

	private void purchaseFailedEvent( string error )
	{
		LOG( "purchaseFailedEvent: " + error );
		// Failures are routed by substring of the error text, checked in this order: user cancel,
		// bad response, already owned, then anything else as a generic error.
		if (error.IndexOf("User canceled.") >= 0) 
		{
			CallbackPurchaseCancel();
		} 
		else if (error.IndexOf("-1002:Bad response received") >= 0)
		{
			StartCoroutine (Coroutine_BadResponseReceived_GetProductInfo ());
		} 
		else if (error.IndexOf("Item Already Owned") >= 0) 
		{
			// Looks for the current product in the owned list from the last inventory query. If it
			// is missing, a coroutine refreshes that list first.
			PurchaseResultAndroid result = m_purchases.Find( c => c.product_id == m_PurchaseProductId );

			if( result == null ){
				StartCoroutine (Coroutine_ItemAlreadyOwned_GetProductInfo ());
			}else{
				CallbackPurchaseAlreadyAndroid( result );
			}
		} 
		else 
		{
			CallbackPurchaseError ();
		}

	}

	// bad responce が出てしまう場合の対処用
	private IEnumerator Coroutine_BadResponseReceived_GetProductInfo ()
	{

		// Clears the product-list callbacks so that the refresh's success or failure handler does
		// not call the earlier product-list requester. The coroutine then re-queries with the last
		// requested IDs and reports completion if the product now appears as owned, or an error if
		// it does not.
		m_RequestProductListComplete = null;
		m_RequestProductListError = null;

		m_queryInventory_request = true;
		GoogleIAB.queryInventory(m_RequestProductList.ToArray()); 

		float	time = 0.0f;

		// The loop ends when a handler clears the flag or after 15 seconds of summed
		// Time.deltaTime, which is about 900 frames at 60 frames per second.
		while (m_queryInventory_request == true && time < 15.0f) 
		{
			time += Time.deltaTime;

			yield return null;
		}

		PurchaseResultAndroid result = m_purchases.Find( c => c.product_id == m_PurchaseProductId );

		if (result != null) 
		{
			CallbackPurchaseCompleteAndroid (result);
		}
		else 
		{
			CallbackPurchaseError ();
		}
	}
	/// <summary>
	/// Performs the same refresh and 15-second wait, but passes the match to the already-owned
	/// callback even when none is found, so that callback can receive null.
	/// </summary>
	private IEnumerator Coroutine_ItemAlreadyOwned_GetProductInfo ()
	{
		m_RequestProductListComplete = null;
		m_RequestProductListError = null;
		
		m_queryInventory_request = true;
		GoogleIAB.queryInventory(m_RequestProductList.ToArray()); 
		
		float	time = 0.0f;
		
		while (m_queryInventory_request == true && time < 15.0f) 
		{
			time += Time.deltaTime;
			
			yield return null;
		}

		PurchaseResultAndroid result = m_purchases.Find( c => c.product_id == m_PurchaseProductId );
		CallbackPurchaseAlreadyAndroid (result);
	}

	
	/// <summary>
	/// The consume results are forwarded to the delegates that RequestPurchaseSuccess stored.
	/// </summary>
	private void consumePurchaseSucceededEvent( GooglePurchase purchase)
	{
		LOG( "consumePurchaseSucceededEvent: " + purchase );
		CallbackPurchaseConsumeComplete();
	}

	private void consumePurchaseFailedEvent( string error )
	{
		LOG( "consumePurchaseFailedEvent: " + error );
		CallbackPurchaseConsumeError();
	}

}
