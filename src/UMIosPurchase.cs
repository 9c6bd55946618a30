/*
 * Buys iOS products in stages that share static state. PurchaseGood asks the game server for a
 * purchase sequence, and the response stores it in _serverSeq and starts the store purchase. When
 * the store reports the transaction, the local receipt is loaded, refreshed if absent, and posted
 * with that sequence to a payment verify page. SetProductItems must run once before any purchase,
 * because it registers product ids, subscribes the static store callbacks and loads the store that
 * IsInitializedPurchase reports on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Creatures;
using SA.Common.Pattern;
using SA.Common.Models;
using ANMiniJSON;
using creatures;
using static Util;

public class UMIosPurchase : UMGooglePurchase
{
	/// <summary>
	/// Set to true just before the store purchase starts, and reset to false by a failed
	/// transaction or a failed receipt refresh.
	/// </summary>
	public static bool _isIOSPurchase = false;

	public static int IOS_WAIT_COLLIDER = 105;
	/// <summary>
	/// Holds the sequence from the last successful server response and stays empty until one
	/// arrives; ValidationPurchase sends it with the receipt.
	/// </summary>
	static string _serverSeq = string.Empty;

	public UMIosPurchase()
		: base()
	{
	}

	public override bool IsInitializedPurchase
	{
		get
		{
			return Singleton<IOSInAppPurchaseManager>.Instance.IsStoreLoaded;
		}
	}

	public override void InitializePurchase()
	{
        switch (CreaturesConfig.serviceNation)
        {
            case ServiceNations.KOR:
                CreaturesConfig.marketCurrencyCode = "USD_KORIOS";
                break;
            default:
                CreaturesConfig.marketCurrencyCode = "USD";
                break;
        }
    }

    /// <summary>
    /// Registers only the rows whose store type matches the nation: ChargeKorGoogle rows for Korea
    /// and ChargeGlobal rows elsewhere, each by its iOS product id. The handlers are subscribed
    /// before LoadStore, so the init result reaches OnStoreKitInitComplete. Only that handler
    /// removes itself, so a second call would subscribe OnTransactionComplete twice.
    /// </summary>
    public static void SetProductItems()
    {
        Dictionary<int, TableStoreInfoData> shopDic = new Dictionary<int, TableStoreInfoData>();
        shopDic = TableStoreInfo.GetSheet();
        foreach (TableStoreInfoData data in shopDic.Values)
        {
            switch (CreaturesConfig.serviceNation)
            {
                case ServiceNations.KOR:
                    if(data.storeType == ShopCategory.ChargeKorGoogle)
                        Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(data.productIdForIOS);
                    break;
                default:
                    if (data.storeType == ShopCategory.ChargeGlobal)
                        Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(data.productIdForIOS);
                    break;
            }

        }

        IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
        IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
        Singleton<IOSInAppPurchaseManager>.Instance.LoadStore(false);

        LOG.DebugLog(" >>> UMIosPurchase Initialize()");
    }

    /// <summary>
    /// The storeTableId argument is only logged; the request uses PurchaseManager's last item and
    /// popup and always sends the IOS store code.
    /// </summary>
    public override void PurchaseGood(int storeTableId)
	{
        LOG.DebugLog(" >>> PurchaseGood() : " + storeTableId.ToString());

        Request req = new Request();
        req.buy_item_info = new Request.BuyItemInfo();
        req.buy_item_info.shop_data_id = PurchaseManager.lastPurchaseItemNo;
        req.buy_item_info.popup_seq = PurchaseManager.lastPopupSeq;
        req.buy_item_info.store_code = creatures.StoreCode.IOS;

        NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_PURCHASE_INFO, req, this.ResponsePurchaseInfo);
    }

    void ResponsePurchaseInfo(Response msg)
    {
        LOG.DebugLog(" >>> ResponsePurchaseInfo()");

        if (msg == null)
        {
            LOG.DebugLog(" Err> ResponsePurchaseInfo () : msg is null");
            return;
        }

        ErrorCode errorCode = (ErrorCode)msg.error_code;

        if (errorCode == ErrorCode.kOk)
        {
            _serverSeq = msg.purchase_txn_id;

            int storeTableId = TableShop.GetStoreTableId(PurchaseManager.lastPurchaseItemNo);
            // A tier priced at zero or less stops here with only a log line, before the collider
            // opens or the store is asked.
            if (0 >= GetPriceAmount(TableStoreInfo.GetPriceTierNo(storeTableId)))
            {
                LOG.DebugLog(" Err> iOS PurchaseGood () : Amount less 1. storeTableId:" + storeTableId);
                return;
            }
            
            WaitCollider.Open(IOS_WAIT_COLLIDER);

            _isIOSPurchase = true;
            string productId = TableStoreInfo.GetProductIdForIOS(storeTableId);
            Singleton<IOSInAppPurchaseManager>.Instance.BuyProduct(productId);
            LOG.DebugLog(" >>> BuyProduct");
        }
        else
        {
            LOG.DebugLog(" Err> ResponsePurchaseInfo () : " + errorCode.ToString());
            string message;
            switch (errorCode)
            {
                case ErrorCode.kFieldMissing:
                    message = "Error : Field Missing";
                    break;
                case ErrorCode.kInvalidShopItemID:
                    message = "Error : Invalid ShopItem";
                    break;
                case ErrorCode.kCannotBought:
                    message = "Error : Cannot Bought";
                    break;
                default:
                    message = "Error : Unknown";
                    break;
            }
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("!", message, false);
        }
    }

	/// <summary>
	/// The path segment defaults to kor_payment, so only Global switches to global_payment and any
	/// other nation stays on the Korean path. The host follows the connect target, and a target not
	/// listed leaves the url empty.
	/// </summary>
	static void ValidationPurchase(string resultReceipt)
	{
        LOG.DebugLog(" >>> ValidationPurchase()");

        string url = string.Empty;
		string serviceNation = "kor_payment";

        switch (CreaturesConfig.serviceNation)
        {
            case ServiceNations.KOR:
				serviceNation = "kor_payment";
                break;

            case ServiceNations.Global:
				serviceNation = "global_payment";
                break;
        }

		switch (CreaturesConfig._connectTarget)
		{
		case ConnectTarget.develope:
			url = "http://203.0.113.10/" + serviceNation + "/apple_verify.php";
			break;
		case ConnectTarget.qc:
			url = "http://payment-qc-web.example/" + serviceNation + "/apple_verify.php";
			break;
		case ConnectTarget.live:
			url = "http://payment-live-web.example/" + serviceNation + "/apple_verify.php";
			break;
		}

        LOG.DebugLog(" >>> Receipt : " + resultReceipt);
        Dictionary<string, string> dic = new Dictionary<string, string>()
        {
            { "seq"     , _serverSeq },
            { "receipt" , resultReceipt }
        };
        
		MonoSingleton<HTTPHandler>.instance.Post(100, url, dic);
        LOG.DebugLog(" >>> Post()");
    }
    
    /// <summary>
    /// Removes itself on the first call, so it handles one init result, and it only logs how many
    /// products the store marks available.
    /// </summary>
    static void OnStoreKitInitComplete(Result result)
    {
        IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;

        if (result.IsSucceeded)
        {
            int availableProductsCount = 0;
            foreach (var product in Singleton<IOSInAppPurchaseManager>.Instance.Products)
            {
                if (product.IsAvaliable)
                {
                    availableProductsCount++;
                }
            }
            LOG.DebugLog("StoreKit Init Succeeded Available products count: " + availableProductsCount);
        }
        else
        {        
            LOG.DebugLog("StoreKit Init Failed / Error code: " + result.Error.Code + "\nError description:" + result.Error.Message);
        }
    }

    static UnityEngine.Coroutine corotine = null;
    /// <summary>
    /// Purchased and Restored both lead to receipt validation. A newer completion stops the pending
    /// coroutine and starts a fresh one, so completions that arrive close together produce one
    /// retrieval. Deferred leaves the collider open and the flag set. Failed closes the collider,
    /// clears the flag, and shows the FailedPayment popup only for error code 4.
    /// </summary>
    static void OnTransactionComplete(IOSStoreKitResult result)
    {
        LOG.DebugLog("OnTransactionComplete: " + result.ProductIdentifier);
        LOG.DebugLog("OnTransactionComplete: state: " + result.State);

        switch (result.State)
        {
            case InAppPurchaseState.Purchased:
            case InAppPurchaseState.Restored:

                if (corotine != null)
                {
                    StaticCoroutine.DoStopCoroutine(corotine);
                }
                corotine = StaticCoroutine.DoCoroutine(DelayRetrieveReceipt());
                break;

            case InAppPurchaseState.Deferred:
                break;

            case InAppPurchaseState.Failed:
                LOG.DebugLog("Transaction failed with error, code: " + result.Error.Code);
                LOG.DebugLog("Transaction failed with error, description: " + result.Error.Message);
                WaitCollider.Close(IOS_WAIT_COLLIDER);
                _isIOSPurchase = false;

                if (result.Error.Code == 4)
                {
                    InstancePopup.OpenAndSetPopup("FailedPayment", true, 3f);
                }

                break;
        }

        if (result.State == InAppPurchaseState.Failed)
        {
            LOG.DebugLog("Transaction Failed / Error code: " + result.Error.Code + "\nError description:" + result.Error.Message);
        }
        else
        {
            LOG.DebugLog("Store Kit Response / product: " + result.ProductIdentifier + " state: " + result.State.ToString());
        }
    }

    /// <summary>
    /// Waits 1.5 seconds, then subscribes OnReceiptLoaded just before the request so that the
    /// handler receives this request's result.
    /// </summary>
    static IEnumerator DelayRetrieveReceipt()
    {
        yield return new WaitForSeconds(1.5f);
        ISN_Security.OnReceiptLoaded += OnReceiptLoaded;
        Singleton<ISN_Security>.Instance.RetrieveLocalReceipt();
    }

    /// <summary>
    /// Unsubscribes first, so each request triggers one call. A null receipt starts a refresh, and
    /// a successful refresh asks again, so this repeats until a receipt arrives or a refresh fails.
    /// </summary>
    static void OnReceiptLoaded(ISN_LocalReceiptResult result)
    {
        LOG.DebugLog("OnReceiptLoaded()");
        ISN_Security.OnReceiptLoaded -= OnReceiptLoaded;
        if (result.Receipt != null)
        {
            ValidationPurchase(result.ReceiptString);
        }
        else
        {
            ISN_Security.OnReceiptRefreshComplete += OnReceiptRefreshComplete;
            Singleton<ISN_Security>.Instance.StartReceiptRefreshRequest();
        }
    }

    /// <summary>
    /// A failed refresh ends the purchase the same way a failed transaction does: the collider
    /// closes, the flag clears, and the FailedPayment popup opens.
    /// </summary>
    static void OnReceiptRefreshComplete(Result res)
    {
        LOG.DebugLog("OnReceiptRefreshComplete()");
        ISN_Security.OnReceiptRefreshComplete -= OnReceiptRefreshComplete;
        if (res.IsSucceeded)
        {
            LOG.DebugLog("res.IsSucceede : true");
            ISN_Security.OnReceiptLoaded += OnReceiptLoaded;
            Singleton<ISN_Security>.Instance.RetrieveLocalReceipt();
        }
        else
        {
            WaitCollider.Close(IOS_WAIT_COLLIDER);
            _isIOSPurchase = false;
            InstancePopup.OpenAndSetPopup("FailedPayment", true, 3f);
        }
    }
}
