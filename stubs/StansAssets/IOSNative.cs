// Stand-in for Stan's Assets iOS Native: StoreKit loads with no products and a purchase fails unless a test set its result; the app has no receipt unless a test gave one; Game Center answers not signed in.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;

public class IOSInAppPurchaseManager : Singleton<IOSInAppPurchaseManager>
{
    /// <summary>For tests only: what the next BuyProduct reports (then cleared). Unset, the purchase fails as cancelled.</summary>
    public static IOSStoreKitResult NextPurchaseResult;

    public static event Action<Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;

    public readonly List<IOSProductTemplate> Products = new List<IOSProductTemplate>();

    public bool IsStoreLoaded { get; private set; }

    /// <summary>Names a product to look up; the store has none to give.</summary>
    public void AddProductId(string productId)
    {
    }

    public void LoadStore(bool forceReload)
    {
        CallNextFrame(() =>
        {
            IsStoreLoaded = true;
            OnStoreKitInitComplete?.Invoke(new Result());
        });
    }

    public void BuyProduct(string productId)
    {
        IOSStoreKitResult result = NextPurchaseResult ?? new IOSStoreKitResult(new Error(2, "Payment cancelled: no store"))
        {
            ProductIdentifier = productId,
            State = InAppPurchaseState.Failed
        };
        NextPurchaseResult = null;
        CallNextFrame(() => OnTransactionComplete?.Invoke(result));
    }
}

public class IOSProductTemplate
{
    public bool IsAvaliable;
}

public enum InAppPurchaseState
{
    Purchased,
    Restored,
    Deferred,
    Failed
}

public class IOSStoreKitResult : Result
{
    public string ProductIdentifier;
    public InAppPurchaseState State;

    public IOSStoreKitResult(Error error) : base(error)
    {
    }
}

public class ISN_Security : Singleton<ISN_Security>
{
    /// <summary>For tests only: the app's local receipt. Unset, there is none and a refresh fails.</summary>
    public static byte[] LocalReceipt;

    public static event Action<ISN_LocalReceiptResult> OnReceiptLoaded;
    public static event Action<Result> OnReceiptRefreshComplete;

    public void RetrieveLocalReceipt()
    {
        CallNextFrame(() => OnReceiptLoaded?.Invoke(new ISN_LocalReceiptResult(LocalReceipt)));
    }

    public void StartReceiptRefreshRequest()
    {
        CallNextFrame(() => OnReceiptRefreshComplete?.Invoke(LocalReceipt != null ? new Result() : new Result(new Error(0, "No receipt"))));
    }
}

public class ISN_LocalReceiptResult
{
    public readonly byte[] Receipt;

    public ISN_LocalReceiptResult(byte[] receipt)
    {
        Receipt = receipt;
    }

    public string ReceiptString
    {
        get { return Receipt == null ? null : Convert.ToBase64String(Receipt); }
    }
}

/// <summary>Game Center sign-in: authentication always fails, so no player is signed in.</summary>
public class GameCenterManager : Singleton<GameCenterManager>
{
    public static event Action<Result> OnAuthFinished;

    public static bool IsInitialized
    {
        get { return false; }
    }

    public static bool IsPlayerAuthenticated
    {
        get { return false; }
    }

    /// <summary>The signed-in player: none.</summary>
    public static GameCenterPlayer Player
    {
        get { return null; }
    }

    public static void Init()
    {
        Instance.CallNextFrame(() => OnAuthFinished?.Invoke(new Result(new Error(0, "Not signed in to Game Center"))));
    }
}

public class GameCenterPlayer
{
    public string Id = "";
    public string Alias = "";
}
