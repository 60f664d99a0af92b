/*
 * Wraps a store purchase manager singleton. Start subscribes to its connection and
 * purchase-finished events before calling Init, so no result arrives unhandled. A successful
 * purchase stores a PlayerPrefs flag under the product id and unlocks whichever CarouselEntry sits
 * in the shared static callbackObj. The other methods forward to the same singleton.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour
{
	static IAPManager instance;
	/// <summary>
	/// Set by callers before a purchase, and never cleared here, so a later purchase also unlocks
	/// this same entry.
	/// </summary>
	public static CarouselEntry callbackObj;

	void Awake()
	{
		// Set in Awake so Instance() works from other objects' Start.
		instance = this;
	}
	
	void Start() {
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
		
		SA_Singleton<UM_InAppPurchaseManager>.Instance.Init();
	}
	
	public static IAPManager Instance()
	{
		return instance;
	}
	
	void OnBillingConnectFinishedAction (UM_BillingConnectionResult result) 
	{
		if (result.isSuccess) {
			Debug.Log ("IAP Connected");
			
			// Store Connection was successful
		} else {
			Debug.Log ("IAP Failed to connect");
		}
	}
	
	void OnPurchaseFlowFinishedAction (UM_PurchaseResult result) 
	{		
		if (result.isSuccess) {
			Debug.Log ("Product " + result.product.id + " purchase Success");

			// The value 1 marks the product id as bought.
			PlayerPrefs.SetInt(result.product.id, 1);
			
			if (callbackObj != null)
			{
				callbackObj.Unlock();
			}
		} else {
			Debug.Log ("Product " + result.product.id + " purchase Failed");
		}
	}

	public void PurchaseProduct(string id)
	{
		SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase (id);
	}

	public string GetProductPrice(string id)
	{
			UM_InAppProduct product = SA_Singleton<UM_InAppPurchaseManager>.Instance.GetProductById(id);	
			if (product != null) {
		        return product.LocalizedPrice;
			} else {
				// A placeholder shown until the product is loaded.
				return "$$$$$$";
			}
	}

	public bool IsProductPurchased(string id)
	{		
		return SA_Singleton<UM_InAppPurchaseManager>.Instance.IsProductPurchased (id);
	}
	
	public void RestorePurchases()
	{
		SA_Singleton<UM_InAppPurchaseManager>.Instance.RestorePurchases ();
	}

	public bool IsInited()
	{
		return SA_Singleton<UM_InAppPurchaseManager>.Instance.IsInited;
	}
	
}
