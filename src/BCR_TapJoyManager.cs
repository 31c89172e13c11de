/*
 * Wraps the Tapjoy SDK as a singleton component. Start subscribes this class's handlers to Tapjoy
 * and TJPlacement static events, and OnDisable removes the same set. A coroutine creates one
 * TJPlacement per inspector-configured name, waits until Tapjoy is connected, and then requests
 * content for each. ShowPlacement looks an entry up by name and shows it once its content is
 * ready. User data and purchases are forwarded only while connected, and most handlers only call
 * DebugLog, whose body is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TapjoyUnity;

public class BCR_TapJoyManager : OBMEREX_SingletonMonoBehaviour<BCR_TapJoyManager>
{
	/// <summary>
	/// Pairs an inspector-set name with the TJPlacement created for it at startup. The placement is
	/// null until CreatePlacement runs, and stays null if creation returns null.
	/// </summary>
	[System.Serializable]
	public class BCR_Placement
	{
		public string name;
		public TJPlacement placement;
	}

	/// <summary>
	/// Order sets the order of content requests and debug rows. ShowPlacement takes the first entry
	/// with a matching name, so with duplicate names only the first can be shown.
	/// </summary>
	[SerializeField]
	private List<BCR_Placement> m_placements;

	[SerializeField]
	private bool		m_debugLog;

	/// <summary>
	/// While not connected the call is dropped, not queued, so a value set before connection never
	/// reaches Tapjoy. The id is sent as its decimal string, for example 42 becomes "42".
	/// </summary>
	public void SetUserId(int id){
		if(Tapjoy.IsConnected){
		DebugLog("SetUserId()" + id);
		Tapjoy.SetUserID( System.Convert.ToString(id) );
		}
	}
	
	public void SetUserLevel(int level){
		if(Tapjoy.IsConnected){
			DebugLog("SetUserLevel()" + level);
			Tapjoy.SetUserLevel(level);
		}
	}
	
	public void SetUserFriendCount(int cnt){
		if(Tapjoy.IsConnected){
			DebugLog("SetUserFriendCount()" + cnt);
			Tapjoy.SetUserFriendCount(cnt);
		}
	}

	/// <summary>
	/// The purchase is forwarded only on iPhone and Android players. In the editor or on other
	/// platforms it returns after the log call.
	/// </summary>
	public void TrackPurchase( string product_id , string currency , double price ){
		if(Tapjoy.IsConnected == false){
			return;
		}
		DebugLog("TrackPurchase()" + product_id + ":" + currency + ":" + price);
		if(Application.platform == RuntimePlatform.IPhonePlayer || 
		   Application.platform == RuntimePlatform.Android)
		{
			Tapjoy.TrackPurchase(product_id, currency, price, null);
		}
	}
    
	// Use this for initialization
	void Start()
	{
		// Setup Tapjoy Connect/Offer Callbacks
		Tapjoy.OnConnectSuccess += HandleConnectSuccess;
		Tapjoy.OnConnectFailure += HandleConnectFailure;
		Tapjoy.OnViewWillOpen += HandleViewWillOpen;
		Tapjoy.OnViewDidOpen += HandleViewDidOpen;
		Tapjoy.OnViewWillClose += HandleViewWillClose;
		Tapjoy.OnViewDidClose += HandleViewDidClose;
		Tapjoy.OnOffersResponse += HandleShowOffers;
		Tapjoy.OnOffersResponseFailure += HandleShowOffersFailure;
		
		// Setup Tapjoy Placement Callbacks
		TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
		TJPlacement.OnContentReady += HandlePlacementContentReady;
		TJPlacement.OnContentShow += HandlePlacementContentShow;
		TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest += HandleOnRewardRequest;
		
		// Setup Tapjoy Earn Currency Callbacks
		Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		
		// Setup Tapjoy Video Callbacks
		Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
		Tapjoy.OnVideoStart += HandleVideoStart;
		Tapjoy.OnVideoError += HandleVideoError;
		Tapjoy.OnVideoComplete += HandleVideoComplete;

		// The coroutine starts after every handler is attached, so connect and request results
		// that arrive while it waits still reach them.
		StartCoroutine( Coroutine_Start() );
	}

	/// <summary>
	/// Creation runs before the wait, but content is requested only once connected. Connection is
	/// polled once per frame with no limit, so if it never connects, no content is ever requested.
	/// </summary>
	private IEnumerator Coroutine_Start(){
		CreatePlacement();

		while( Tapjoy.IsConnected == false ){
			yield return null;
		}
		
		ReuqestPlacement();
	}

	private void CreatePlacement(){
		for( int i = 0; i < m_placements.Count; i++ ){
			// This replaces any placement value that was stored in the entry.
			m_placements[i].placement = TJPlacement.CreatePlacement( m_placements[i].name );

			// A failed entry keeps a null placement. Later loops skip it, and ShowPlacement
			// refuses it.
			if(m_placements[i].placement == null){
				Debug.LogWarning( " ####### Error. Tapjoy Placement = " + m_placements[i].name );
			}
		}
	}

	private void ReuqestPlacement(){
		for( int i = 0; i < m_placements.Count; i++ ){
			if(m_placements[i].placement == null){
				continue;
			}
			m_placements[i].placement.RequestContent();
		}
	}

	/// <summary>
	/// The entry must exist, have a placement and report available content, or the call logs and
	/// returns. Calling it before the request has come back finds no content and shows nothing.
	/// </summary>
	public void ShowPlacement( string name ){
		BCR_Placement p = m_placements.Find(delegate(BCR_Placement c) {
			return c.name == name;
		} );

		if(p == null || p.placement == null ){
			DebugLog( "Error. ShowPlacement()  name = " + name );
			return;
		}

		if(p.placement.IsContentAvailable() == false){			
			DebugLog( "Error. ShowPlacement()IsContentAvailable=false  name = " + name );
			return;
		}

		StartCoroutine( Coroutine_ShowPlacement( p ) );
	}

	/// <summary>
	/// Waits up to 10 seconds of Time.deltaTime, about 600 frames at 60 fps, for content to become
	/// ready. On timeout nothing is shown and nothing is logged. With Time.timeScale at 0,
	/// deltaTime is 0, so the wait never times out.
	/// </summary>
	private IEnumerator Coroutine_ShowPlacement( BCR_Placement p ){
		float time = 10f;
		while( p.placement.IsContentReady() == false ){
			time -= Time.deltaTime;
			if(0f > time){
				break;
			}
			yield return null;
		}
		
		if(p.placement.IsContentReady() == true){
			p.placement.ShowContent();
		}		
	}

	/// <summary>
	/// Unity calls Start only once per object, so re-enabling this component does not subscribe the
	/// handlers again.
	/// </summary>
	void OnDisable()
	{
		DebugLog("C#: Disabling and removing Tapjoy Delegates");
		
		// Tapjoy Connect/Offer Callbacks
		Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
		Tapjoy.OnConnectFailure -= HandleConnectFailure;
		Tapjoy.OnViewWillOpen -= HandleViewWillOpen;
		Tapjoy.OnViewDidOpen -= HandleViewDidOpen;
		Tapjoy.OnViewWillClose -= HandleViewWillClose;
		Tapjoy.OnViewDidClose -= HandleViewDidClose;
		Tapjoy.OnOffersResponse -= HandleShowOffers;
		Tapjoy.OnOffersResponseFailure -= HandleShowOffersFailure;
		
		// Tapjoy Placement Callbacks
		TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady -= HandlePlacementContentReady;
		TJPlacement.OnContentShow -= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
		
		// Tapjoy Earn Currency Callbacks
		Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		
		// Tapjoy Video Callbacks
		Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
		Tapjoy.OnVideoStart -= HandleVideoStart;
		Tapjoy.OnVideoError -= HandleVideoError;
		Tapjoy.OnVideoComplete -= HandleVideoComplete;
	}
	
	// Handle Connect Response Callbacks
	
	public void HandleConnectSuccess()
	{
		DebugLog("C#: Handle Connect Success");
	}
	
	public void HandleConnectFailure()
	{
		DebugLog("C#: Handle Connect Failure");
	}
	
	
	// Handle Offer Callbacks
	
	public void HandleViewWillOpen(int viewType)
	{
		DebugLog("C#: HandleViewWillOpen, viewType: " + viewType);
	}
	
	public void HandleViewDidOpen(int viewType)
	{
		DebugLog("C#: HandleViewDidOpen, viewType: " + viewType);
	}
	
	public void HandleViewWillClose(int viewType)
	{
		DebugLog("C#: HandleViewWillClose, viewType: " + viewType);
	}
	
	public void HandleViewDidClose(int viewType)
	{
		DebugLog("C#: HandleViewDidClose, viewType: " + viewType);
	}
	
	public void HandleShowOffers()
	{
		DebugLog("C#: HandleShowOffers");
	}
	
	public void HandleShowOffersFailure(string error)
	{
		DebugLog("C#: HandleShowOffersFailure: " + error);
	}
	
	
	// Handle Placement Callbacks
	
	public void HandlePlacementRequestSuccess(TJPlacement placement)
	{
		if (placement.IsContentAvailable())
		{
			DebugLog("C#: Content available for " + placement.GetName());
		}
		else
		{
			DebugLog("C#: No content available for " + placement.GetName());
		}
	}
	
	public void HandlePlacementRequestFailure(TJPlacement placement, string error)
	{
		DebugLog("C#: HandlePlacementRequestFailure");
		DebugLog("C#: Request for " + placement.GetName() + " has failed because: " + error);
	}
	
	public void HandlePlacementContentReady(TJPlacement placement)
	{
		DebugLog("C#: HandlePlacementContentReady");

		if (placement.IsContentAvailable())
		{
		}
		else
		{
			DebugLog("C#: no content");
		}
	}
	
	public void HandlePlacementContentShow(TJPlacement placement)
	{
		DebugLog("C#: HandlePlacementContentShow");
	}
	
	public void HandlePlacementContentDismiss(TJPlacement placement)
	{
		DebugLog("C#: HandlePlacementContentDismiss");
	}
	
	
	// You can choose to allow Tapjoy's default alerts to appear, and just handle the currency balance within the C#:
	// If using default alerts: Tapjoy.ShowDefaultEarnedCurrencyAlert()
	 
	
	private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
	{
		DebugLog("C#: HandleOnPurchaseRequest");
		
		// The request is completed without granting anything here.
		request.Completed();
	}
	
	private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
	{
		DebugLog("C#: HandleOnRewardRequest");
		
		// The item id and quantity are not used. The request is only marked completed.
		request.Completed();
	}
	
	
	// Handle Award Currency Callbacks
	
	public void HandleAwardCurrencyResponse(string currencyName, int balance)
	{
		DebugLog("C#: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
	}
	
	public void HandleAwardCurrencyResponseFailure(string error)
	{
		DebugLog("C#: HandleAwardCurrencyResponseFailure: " + error);
	}
	
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		DebugLog("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
	}
	
	public void HandleGetCurrencyBalanceResponseFailure(string error)
	{
		DebugLog("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
	}
	
	public void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		DebugLog("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
	}
	
	public void HandleSpendCurrencyResponseFailure(string error)
	{
		DebugLog("C#: HandleSpendCurrencyResponseFailure: " + error);
	}
	
	public void HandleEarnedCurrency(string currencyName, int amount)
	{
		DebugLog("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
		// Each earned-currency event also asks Tapjoy to show its default alert.
		Tapjoy.ShowDefaultEarnedCurrencyAlert();
	}
	
	
	// Handle Video Callbacks
	
	public void HandleVideoStart()
	{
		DebugLog("C#: HandleVideoStarted");
	}
	
	public void HandleVideoError(string status)
	{
		DebugLog("C#: HandleVideoError, status: " + status);
	}
	
	public void HandleVideoComplete()
	{
		DebugLog("C#: HandleVideoComplete");
	}

	/// <summary>
	/// Every DebugLog call in this class has no effect, because the body is empty.
	/// </summary>
	private void DebugLog( string log ){
	}

	/// <summary>
	/// Prints one row per entry, for example "[name] : Create[True] : Valid[False] : Ready[False]".
	/// </summary>
	protected override void OnDebugGUI(){
		GUILayout.Box( "Connect = " + Tapjoy.IsConnected );

		for( int i = 0; i < m_placements.Count; i ++ ){
			BCR_Placement b = m_placements[ i ];
			TJPlacement tmp = b.placement;

			string ply = (tmp != null )?"True":"Null";

			// bool.ToString gives "True"/"False", but a null placement prints lowercase "false".
			string val = tmp != null ? tmp.IsContentAvailable().ToString() : "false";
			string rdy = tmp != null ? tmp.IsContentReady().ToString() : "false";

			GUILayout.Box("[" + m_placements[ i ].name + "] : Create[" + ply + "] : Valid[" + val + "] : Ready[" + rdy + "]" );
		}
	}
}
