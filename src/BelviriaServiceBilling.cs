/*
 * Wraps Android in-app billing. Activate registers shop products, hooks the purchase, consume and
 * setup events, and connects. A successful connection leads to a product-details request, and
 * IsInited becomes true only when that request succeeds. The retrieve callback hears the final
 * result once, from whichever step ended the chain. Purchase and Consume each keep one pending
 * callback, which the matching handler calls and then clears, so a newer request replaces an
 * unanswered one.
 */
using UnityEngine;
using System;

public class BelviriaServiceBilling : BelviriaMonoBehaviour
{
	public static BelviriaServiceBilling core;

    public bool IsInited;

    public const string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

    public bool iapLocalTest = false;

    bool waiting;

	Action<BillingResult> purchaseCallback;

	Action<BillingResult> consumeCallback;

	Action<BillingResult> retrieveCallback;

    string message = string.Empty;

    void Awake()
	{
        core = this;
	}

	public void Activate(Action<BillingResult> retrieveCallback = null)
	{
        // Only catalog entries whose price item has the InAppPurchase subcategory are registered,
        // by shop id, and this happens before LoadStore connects.
        for (int i = 0, len = SOGameDatabase.core.allPremiumShopData.Length; i < len; i++)
        {
            if (SOGameDatabase.core.allPremiumShopData[i].shopItemData.price.item.subCategory == HGC.ItemSubCategory.InAppPurchase)
            {
                AddProduct(SOGameDatabase.core.allPremiumShopData[i].id);
            }

        }

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Activating Android Billing");
        }
		
		this.retrieveCallback = retrieveCallback;

		// In local test mode the reserved android.test product ids are added as well.
		if (iapLocalTest)
		{
			AndroidInAppPurchaseManager.Client.AddProduct("android.test.Purchased");
			AndroidInAppPurchaseManager.Client.AddProduct("android.test.canceled");
			AndroidInAppPurchaseManager.Client.AddProduct("android.test.refunded");
			AndroidInAppPurchaseManager.Client.AddProduct("android.test.item_unavailable");
		}

		// Each call adds these handlers again, so a second Activate would make every event run its
		// handler twice.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		

		LoadStore();

		if (iapLocalTest)
		{
			Debug.Log("== LOCAL TEST ACTIVATED !! ==");
		}
    }

	public void Deactivate()
	{
	}

	public void LoadStore(string id = "")
	{
        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Loading Android Store...");
        }

		// Activate calls this with no id, which connects without the public key; any non-empty id
		// connects with base64EncodedPublicKey instead.
		if (string.Equals(id, string.Empty))
		{
			AndroidInAppPurchaseManager.Client.Connect();
		}
		else
		{
			AndroidInAppPurchaseManager.Client.Connect(base64EncodedPublicKey);
		}


	}

	public void Purchase(string id, Action<BillingResult> callback = null, Action<BillingResult> consumeCallback = null)
	{
		purchaseCallback = callback;
		this.consumeCallback = consumeCallback;

		// test purchase
		if (iapLocalTest)
		{
			// Test mode replaces whatever id was requested, so every purchase goes to the test
			// product.
			id = "android.test.Purchased";
		}

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Purchasing : " + id);
        }
      
        // If the inventory already lists the product as owned, it is consumed instead of bought
        // again, and the consume callback answers.
        if (!AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(id))
        {
            AndroidInAppPurchaseManager.Client.Purchase(id);
        }
        else
        {
            Consume(id, consumeCallback);
        }
	}

	public void Consume(string id, Action<BillingResult> callback = null)
	{
		consumeCallback = callback;

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Consuming : " + id);
        }

		// If the item is not owned, nothing is sent and the stored callback waits for the next
		// consume event.
		if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(id))
		{
            if (BelviriaGameData.showLogs)
            {
                Debug.Log("Consuming Existing Item : " + id);
            }

			AndroidInAppPurchaseManager.Client.Consume(id);
		}
	}

	public void AddProduct(string id)
	{
		AndroidInAppPurchaseManager.Client.AddProduct(id);
	}

	public string GetPrice(string id)
	{
		string price = string.Empty;

		return price;
	}

	public void RestorePurchase()
	{

	}

	public void UnlockProducts(string productIdentifier)
	{

	}

	void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
	{
	}

	void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
	{
	}

	void OnProductPurchased(BillingResult result)
	{
		// The callback runs on failure as well as success, and is cleared afterwards so it fires
		// at most once per purchase.
		if (result.isSuccess)
		{
			OnProcessingPurchasedProduct(result.purchase);
		}

		if (purchaseCallback != null)
		{
			purchaseCallback(result);
		}

		purchaseCallback = null;

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
        }
	}

	void OnProductConsumed(BillingResult result)
	{
        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
        }

		if (consumeCallback != null)
		{
			consumeCallback(result);
		}

		consumeCallback = null;

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
        }
	}

	void OnBillingConnected(BillingResult result)
	{
		// Unsubscribing first makes this handler run once for the connection started by Activate.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if (result.isSuccess)
		{
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		}
		else
		{
			// A failed connection ends the chain here, passing the connection result to the
			// retrieve callback.
			if (retrieveCallback != null)
			{
				retrieveCallback(result);
			}

			retrieveCallback = null;
        }

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
        }
	}

	void OnRetriveProductsFinised(BillingResult result)
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;

		if (result.isSuccess)
		{
			// IsInited stays false after a failed retrieval, but the callback still receives that
			// result.
			IsInited = true;
		}

		if (retrieveCallback != null)
		{
			retrieveCallback(result);
		}

		retrieveCallback = null;

        if (BelviriaGameData.showLogs)
        {
            Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
        }
	}
}
