// Stands in for Prime31's Google in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo,
// Prime31.Utils): an inventory query lists the asked products and no purchases; nothing is owned, so nothing consumes.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase
{
	public string packageName, orderId, productId, purchaseToken, developerPayload;
}

public class GoogleSkuInfo
{
	public string productId, price;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void QueryInventory(string[] skus)
	{
		// Every price is a fixed "1.00"; Google reports each sku's own localized price.
		queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), skus.Select(s => new GoogleSkuInfo { productId = s, price = "1.00" }).ToList());
	}

	internal static void ConsumeFailed(string sku) { consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku); }
}

public static class GoogleIAB
{
	public static void queryInventory(string[] skus) { GoogleIABManager.QueryInventory(skus); }
	public static void consumeProducts(string[] skus) { foreach (string s in skus) GoogleIABManager.ConsumeFailed(s); }
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj) { UnityEngine.Debug.Log(obj); }
	}
}
