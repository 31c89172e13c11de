// Stand-in for Prime31's Google IAB plugin (third-party Unity asset): GoogleIABManager, whose static events
// deliver the billing answers. The answers GoogleIAB posts are raised from this component's Update, on
// an object it makes for itself, so a caller that subscribes right after its call still gets them.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Post queues callbacks, first creating a persistent GameObject with this component when none
/// exists; Update runs a snapshot of the queue, so callbacks posted meanwhile wait for a later
/// Update, and the Raise methods fire the static events when subscribed.
/// </summary>
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
#pragma warning disable 67 // raised by a real store only
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore 67
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager s_instance;
	static List<Action> s_pending = new List<Action>();

	internal static void Post(Action answer)
	{
		if (s_instance == null)
		{
			s_pending.Clear();
			GameObject go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			s_instance = go.AddComponent<GoogleIABManager>();
		}
		s_pending.Add(answer);
	}

	void Update()
	{
		if (s_pending.Count == 0) return;
		Action[] due = s_pending.ToArray();
		s_pending.Clear();
		foreach (Action a in due) a();
	}

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void RaiseQueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
	internal static void RaisePurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void RaisePurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
	internal static void RaiseConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void RaiseConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}
