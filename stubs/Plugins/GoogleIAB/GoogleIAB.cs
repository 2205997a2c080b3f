// Stand-in for the Google Play in-app billing plugin: billing answers unpaid; a purchase succeeds only after a test sets GoogleIAB.payForTests.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase
{
	public string productId;
	public string purchaseToken;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
	public string priceCurrencyCode;
}

/// <summary>The billing events; GoogleIAB raises them.</summary>
public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string, int> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;
}

/// <summary>Each call raises its GoogleIABManager event at once.</summary>
public static class GoogleIAB
{
	/// <summary>Stand-in only: a test sets this so that purchaseProduct succeeds; otherwise every purchase fails as cancelled.</summary>
	public static bool payForTests;

	public static void enableLogging(bool shouldEnable) {}

	public static void init(string publicKey)
	{
		GoogleIABManager.billingSupportedEvent?.Invoke();
	}

	/// <summary>Every requested sku is on sale for 0.99 USD; nothing has been bought.</summary>
	public static void queryInventory(string[] skus)
	{
		var infos = skus.Select(sku => new GoogleSkuInfo { productId = sku, title = sku, price = "0.99", priceCurrencyCode = "USD" }).ToList();
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), infos);
	}

	public static void purchaseProduct(string sku)
	{
		if (payForTests)
			GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku, purchaseToken = Guid.NewGuid().ToString() });
		else
			GoogleIABManager.purchaseFailedEvent?.Invoke("User cancelled: not paid", 1);
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
	}
}
