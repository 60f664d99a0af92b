// Stand-in for Ultimate Mobile's billing: connects, knows only products a test adds, and every purchase ends unpaid.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Init always reports a connected store, and Purchase always reports failure, giving an unknown id
/// a product with an empty price. Nothing fills purchased, so IsProductPurchased answers false for
/// every id.
/// </summary>
public class UM_InAppProduct
{
	public string id { get; private set; }
	public string LocalizedPrice { get; private set; }

	public UM_InAppProduct(string id, string localizedPrice)
	{
		this.id = id;
		LocalizedPrice = localizedPrice;
	}
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
	public static event System.Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
	public static event System.Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

	static UM_InAppPurchaseManager()
	{
		EngineHost.OnReset += () => { OnBillingConnectFinishedAction = null; OnPurchaseFlowFinishedAction = null; };
	}

	readonly Dictionary<string, UM_InAppProduct> products = new Dictionary<string, UM_InAppProduct>();
	readonly HashSet<string> purchased = new HashSet<string>();

	public bool IsInited { get; private set; }

	public void Init()
	{
		IsInited = true;
		if (OnBillingConnectFinishedAction != null) OnBillingConnectFinishedAction(new UM_BillingConnectionResult { isSuccess = true });
	}

	// Test-only: the store knows this product.
	public void AddProduct(string id, string localizedPrice) { products[id] = new UM_InAppProduct(id, localizedPrice); }

	public UM_InAppProduct GetProductById(string id)
	{
		UM_InAppProduct p;
		return products.TryGetValue(id, out p) ? p : null;
	}

	public void Purchase(string id)
	{
		Debug.Log("Billing: purchase of " + id + " refused (no store here)");
		UM_PurchaseResult r = new UM_PurchaseResult { isSuccess = false, product = GetProductById(id) ?? new UM_InAppProduct(id, "") };
		if (OnPurchaseFlowFinishedAction != null) OnPurchaseFlowFinishedAction(r);
	}

	public bool IsProductPurchased(string id) { return purchased.Contains(id); }

	public void RestorePurchases() { Debug.Log("Billing: no purchases to restore"); }
}
