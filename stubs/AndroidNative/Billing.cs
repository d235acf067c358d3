// Stand-in for Stan's Assets Android Native in-app billing (AndroidInAppPurchaseManager and its results): connects
// without checking any key, lists the products it was given, and answers EVERY purchase unpaid (a failed
// BillingResult) unless a test called StandInAnswerPaidOnce() first. Answers arrive on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA.Common.Pattern.Singleton<AndroidInAppPurchaseManager>
{
    // Google Play billing response codes.
    const int RESULT_OK = 0, RESULT_USER_CANCELED = 1, RESULT_ITEM_NOT_OWNED = 8;

    static bool answerPaidOnce;

    // A reset player is a fresh app: no pending paid answer, no listeners left from the old objects.
    static AndroidInAppPurchaseManager()
    {
        StandInPlayer.OnReset += () =>
        {
            answerPaidOnce = false;
            ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = delegate { };
        };
    }

    public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
    public static event Action<BillingResult> ActionProductPurchased = delegate { };
    public static event Action<BillingResult> ActionProductConsumed = delegate { };

    public static AndroidInAppPurchaseManager Client => Instance;

    public AndroidInventory Inventory { get; } = new AndroidInventory();

    /// <summary>Test hook (stand-in only, not the plug-in's API; internal, so only the tests reach it): the NEXT purchase is answered paid, once, and the
    /// product is put in the inventory so it can be consumed.</summary>
    internal static void StandInAnswerPaidOnce() { answerPaidOnce = true; }

    public void AddProduct(string SKU)
    {
        if (Inventory.Products.Exists(p => p.SKU == SKU)) return;
        Inventory.Products.Add(new GoogleProductTemplate { SKU = SKU, PriceCurrencyCode = "USD" });
    }

    public void Connect() { Connect(null); }

    public void Connect(string base64EncodedPublicKey)
    {
        Debug.Log("Billing: connect");
        StandInAnswers.NextFrame(() => ActionBillingSetupFinished(new BillingResult(RESULT_OK, "Setup successful.")));
    }

    public void RetrieveProducDetails()
    {
        Debug.Log("Billing: retrieve " + Inventory.Products.Count + " products");
        StandInAnswers.NextFrame(() => ActionRetrieveProducsFinished(new BillingResult(RESULT_OK, "Products retrieved.")));
    }

    public void Purchase(string SKU)
    {
        bool paid = answerPaidOnce;
        answerPaidOnce = false;
        Debug.Log("Billing: purchase " + SKU + (paid ? " (paid: test hook)" : " (unpaid)"));
        var purchase = new GooglePurchaseTemplate { SKU = SKU };
        if (paid) Inventory.purchased.Add(SKU);
        StandInAnswers.NextFrame(() => ActionProductPurchased(paid
            ? new BillingResult(RESULT_OK, "Purchase successful.", purchase)
            : new BillingResult(RESULT_USER_CANCELED, "Purchase not paid (billing stand-in).", purchase)));
    }

    public void Consume(string SKU)
    {
        bool owned = Inventory.purchased.Remove(SKU);
        Debug.Log("Billing: consume " + SKU + (owned ? "" : " (not owned)"));
        var purchase = new GooglePurchaseTemplate { SKU = SKU };
        StandInAnswers.NextFrame(() => ActionProductConsumed(owned
            ? new BillingResult(RESULT_OK, "Consume successful.", purchase)
            : new BillingResult(RESULT_ITEM_NOT_OWNED, "Item not owned.", purchase)));
    }
}

public class AndroidInventory
{
    internal readonly HashSet<string> purchased = new HashSet<string>();

    public List<GoogleProductTemplate> Products { get; } = new List<GoogleProductTemplate>();

    public bool IsProductPurchased(string SKU) => purchased.Contains(SKU);
}

public class GoogleProductTemplate
{
    public string SKU { get; set; }
    public float Price { get; set; }
    public string PriceCurrencyCode { get; set; }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public int response { get; }
    public string message { get; }
    public GooglePurchaseTemplate purchase { get; }
    public bool isSuccess => response == 0;
    public bool IsSuccess => isSuccess;
}
