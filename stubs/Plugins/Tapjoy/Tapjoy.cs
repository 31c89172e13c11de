// Stand-in for the Tapjoy SDK (third-party Unity asset): ads and offers that accept the calls and send
// nothing. The SDK never connects (IsConnected stays false), so no event is ever raised and no placement
// has content.
using System;

namespace TapjoyUnity
{
#pragma warning disable 67 // raised by the real SDK only
	public static class Tapjoy
	{
		public static bool IsConnected { get { return false; } }

		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<int> OnViewWillOpen;
		public static event Action<int> OnViewDidOpen;
		public static event Action<int> OnViewWillClose;
		public static event Action<int> OnViewDidClose;
		public static event Action OnOffersResponse;
		public static event Action<string> OnOffersResponseFailure;
		public static event Action<string, int> OnAwardCurrencyResponse;
		public static event Action<string> OnAwardCurrencyResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action OnVideoStart;
		public static event Action<string> OnVideoError;
		public static event Action OnVideoComplete;

		public static void SetUserID(string userId) { }
		public static void SetUserLevel(int userLevel) { }
		public static void SetUserFriendCount(int friendCount) { }
		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId) { }
		public static void ShowDefaultEarnedCurrencyAlert() { }
	}

	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		readonly string m_name;

		TJPlacement(string name) { m_name = name; }

		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

		public string GetName() { return m_name; }
		public void RequestContent() { }
		public bool IsContentAvailable() { return false; }
		public bool IsContentReady() { return false; }
		public void ShowContent() { }
	}
#pragma warning restore 67

	public class TJActionRequest
	{
		/// <summary>
		/// Completed does nothing here; in the Tapjoy SDK it tells the SDK that the game has
		/// handled the purchase or reward request.
		/// </summary>
		public void Completed() { }
	}
}
