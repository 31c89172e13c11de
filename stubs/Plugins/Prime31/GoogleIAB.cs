// Stand-in for Prime31's Google IAB plugin (third-party Unity asset): billing that answers unpaid.
// init reports billing supported; queryInventory answers with the products it was asked about (ids only:
// no price, title or currency is made up) and no owned purchase; purchaseProduct fails through
// GoogleIABManager.purchaseFailedEvent. Only a test's own call to GoogleIAB.SetPurchaseForTest can make
// one purchase succeed. The answers arrive through GoogleIABManager's events on a later frame.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	/// <summary>The error text of a purchase that is not paid.</summary>
	public const string NotPaidError = "Billing stand-in: the purchase was not paid.";

	static bool s_init;
	static GooglePurchase s_testPurchase;
	static bool s_testPurchaseBought;

	/// <summary>
	/// FOR TESTS ONLY (nothing in the game calls it): lets the next purchaseProduct of
	/// purchase.productId succeed with this purchase (its developerPayload is set from that call); it
	/// stays owned until consumed. Null takes it back.
	/// </summary>
	public static void SetPurchaseForTest(GooglePurchase purchase)
	{
		s_testPurchase = purchase;
		s_testPurchaseBought = false;
	}

	public static void enableLogging(bool shouldEnable) { }

	public static void setAutoVerifySignatures(bool shouldVerify) { }

	public static void init(string publicKey)
	{
		s_init = true;
		GoogleIABManager.Post(delegate { GoogleIABManager.RaiseBillingSupported(); });
	}

	public static void queryInventory(string[] skus)
	{
		if (!s_init)
		{
			GoogleIABManager.Post(delegate { GoogleIABManager.RaiseQueryInventoryFailed("Billing is not initialized."); });
			return;
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		if (skus != null)
		{
			foreach (string sku in skus)
			{
				GoogleSkuInfo info = new GoogleSkuInfo();
				info.productId = sku;
				infos.Add(info);
				if (OwnedTestPurchase(sku) != null) purchases.Add(s_testPurchase);
			}
		}
		GoogleIABManager.Post(delegate { GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos); });
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (s_init && s_testPurchase != null && !s_testPurchaseBought && s_testPurchase.productId == sku)
		{
			s_testPurchaseBought = true;
			s_testPurchase.developerPayload = developerPayload;
			GooglePurchase p = s_testPurchase;
			GoogleIABManager.Post(delegate { GoogleIABManager.RaisePurchaseSucceeded(p); });
			return;
		}
		GoogleIABManager.Post(delegate { GoogleIABManager.RaisePurchaseFailed(NotPaidError); });
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = OwnedTestPurchase(sku);
		if (owned != null)
		{
			s_testPurchase = null;
			s_testPurchaseBought = false;
			GoogleIABManager.Post(delegate { GoogleIABManager.RaiseConsumeSucceeded(owned); });
			return;
		}
		GoogleIABManager.Post(delegate { GoogleIABManager.RaiseConsumeFailed("The item is not owned."); });
	}

	static GooglePurchase OwnedTestPurchase(string sku)
	{
		return s_testPurchase != null && s_testPurchaseBought && s_testPurchase.productId == sku ? s_testPurchase : null;
	}
}

public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string developerPayload;
	public string originalJson;
	public string signature;

	public override string ToString()
	{
		return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, developerPayload: {2}", productId, orderId, developerPayload);
	}
}

public class GoogleSkuInfo
{
	public string productId;
	public string price = "";
	public string title = "";
	public string description = "";
	public string currencyCode = "";
}
