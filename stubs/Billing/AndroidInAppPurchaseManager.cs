// Stands in for the Android in-app billing plugin (AndroidInAppPurchaseManager and its result/product types): connects,
// lists the products the code adds with a plain local price, and answers every purchase unpaid. Only a test's own call
// to AndroidInAppPurchaseManager.TestAnswerPaid(sku) makes the next purchase of that sku answer paid.
using System;
using System.Collections.Generic;

public class AndroidInAppPurchaseManager
{
	public const int RESPONSE_OK = 0, RESPONSE_USER_CANCELED = 1, RESPONSE_ITEM_NOT_OWNED = 8;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	static readonly HashSet<string> mPaidOnce = new HashSet<string>();
	readonly List<string> mSkus = new List<string>();
	readonly Dictionary<string, GooglePurchaseTemplate> mOwned = new Dictionary<string, GooglePurchaseTemplate>();

	public AndroidInventory Inventory { get; } = new AndroidInventory();

	// Test hook: the next Purchase(sku) answers paid. Nothing in src/ or player/ calls it.
	public static void TestAnswerPaid(string sku) { mPaidOnce.Add(sku); }

	public void AddProduct(string sku) { if (!mSkus.Contains(sku)) mSkus.Add(sku); }

	public void Connect() { ActionBillingSetupFinished?.Invoke(new BillingResult(RESPONSE_OK, null)); }

	public void RetrieveProducDetails()
	{
		Inventory.Products.Clear();
		foreach (string sku in mSkus) Inventory.Products.Add(new GoogleProductTemplate { SKU = sku, LocalizedPrice = "1.00" });
		ActionRetrieveProducsFinished?.Invoke(new BillingResult(RESPONSE_OK, null));
	}

	public void Purchase(string sku)
	{
		var p = new GooglePurchaseTemplate { SKU = sku, PackageName = "local.app" };
		if (!mPaidOnce.Remove(sku))
		{
			ActionProductPurchased?.Invoke(new BillingResult(RESPONSE_USER_CANCELED, p));
			return;
		}
		p.OrderId = "LOCAL." + Guid.NewGuid().ToString("N");
		p.Token = Guid.NewGuid().ToString("N");
		mOwned[sku] = p;
		ActionProductPurchased?.Invoke(new BillingResult(RESPONSE_OK, p));
	}

	public void Consume(string sku)
	{
		GooglePurchaseTemplate p;
		if (mOwned.TryGetValue(sku, out p)) mOwned.Remove(sku);
		ActionProductConsumed?.Invoke(p != null ? new BillingResult(RESPONSE_OK, p) : new BillingResult(RESPONSE_ITEM_NOT_OWNED, new GooglePurchaseTemplate { SKU = sku }));
	}
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products { get; } = new List<GoogleProductTemplate>();
}

public class BillingResult
{
	public BillingResult(int response, GooglePurchaseTemplate purchase) { Response = response; Purchase = purchase; }
	public int Response { get; }
	public bool IsSuccess { get { return Response == AndroidInAppPurchaseManager.RESPONSE_OK; } }
	public GooglePurchaseTemplate Purchase { get; }
}

public class GooglePurchaseTemplate
{
	public string SKU, OrderId, PackageName, Token;
}

public class GoogleProductTemplate
{
	public string SKU, LocalizedPrice;
}
