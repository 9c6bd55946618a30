// Stand-in for Stan's Assets Android Native billing (Google Play): the store connects and lists nothing, and a purchase reports failure unless a test set its result.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
    /// <summary>For tests only: what the next Purchase reports (then cleared). Unset, a purchase fails.</summary>
    public static BillingResult NextPurchaseResult;

    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    public readonly GoogleInventory Inventory = new GoogleInventory();

    public static AndroidInAppPurchaseManager Client
    {
        get { return Instance; }
    }

    /// <summary>Names a product to look up; the store has none to give.</summary>
    public void AddProduct(string sku)
    {
    }

    public void RetrieveProducDetails()
    {
        CallNextFrame(() => ActionRetrieveProducsFinished?.Invoke(new BillingResult { IsSuccess = true }));
    }

    public void Purchase(string sku)
    {
        BillingResult result = NextPurchaseResult ?? new BillingResult { IsSuccess = false };
        NextPurchaseResult = null;
        if (result.IsSuccess)
            Inventory.Purchases.Add(result.Purchase);
        CallNextFrame(() => ActionProductPurchased?.Invoke(result));
    }

    public void Consume(string sku)
    {
        CallNextFrame(() => Inventory.Purchases.RemoveAll(purchase => purchase.SKU == sku));
    }
}

public class GoogleInventory
{
    public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

    public bool IsProductPurchased(string sku)
    {
        return Purchases.Exists(purchase => purchase.SKU == sku);
    }
}

public class GoogleProductTemplate
{
    public string SKU;
}

public class GooglePurchaseTemplate
{
    public string OrderId;
    public string SKU;
    public string Token;
}

public class BillingResult
{
    public bool IsSuccess;
    public GooglePurchaseTemplate Purchase;
}

public class AndroidNativeSettings
{
    public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();

    public string base64EncodedPublicKey;
}
