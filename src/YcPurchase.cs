/*
 * Starts a purchase through a native Android call, YCPay, after the game server issues a
 * transaction id. PurchaseGood requests that id for the item last chosen in PurchaseManager. The
 * response handler then prices the item, picks a callback url by connect target, opens a wait
 * collider and makes the native call. InitializePurchase must run first, because it sets the
 * currency code that GetPriceAmount uses to choose TWD or USD. Server errors end in a popup, while
 * a null response or a price under 1 ends with only a log.
 */
using UnityEngine;
using Creatures;
using creatures;
using ANMiniJSON;
using System;

public class YcPurchase : IPurchase
{
    /// <summary>
    /// Key of the wait collider opened before the native call; this class never closes it, and it
    /// is public so other code can close it with the same key.
    /// </summary>
    public static readonly int PAY_PROC_COLLIDER_KEY = 20003;

    public YcPurchase() : base()
    {
    }

	public override bool IsInitializedPurchase
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// TWN and PG price in TWD, and every other nation in USD.
    /// </summary>
    public override void InitializePurchase()
    {
        switch (CreaturesConfig.serviceNation)
        {
            case ServiceNations.TWN:
            case ServiceNations.PG:
                CreaturesConfig.marketCurrencyCode = "TWD";
                break;

            default:
                CreaturesConfig.marketCurrencyCode = "USD";
                break;
        }
    }

    /// <summary>
    /// The storeTableId argument is not used; the item and popup come from PurchaseManager, and the
    /// response derives the table id again from that item.
    /// </summary>
    public override void PurchaseGood(int storeTableId)
    {
        RequestPurchaseInfo(PurchaseManager.lastPurchaseItemNo, PurchaseManager.lastPopupSeq);
    }

    void RequestPurchaseInfo(int shop_data_id, int popup_seq)
    {
        Request req = new Request();
        req.buy_item_info = new Request.BuyItemInfo();
        req.buy_item_info.shop_data_id = shop_data_id;
        req.buy_item_info.popup_seq = popup_seq;

        // The store code follows the running platform: Android sends GOOGLE and any other platform
        // sends IOS.
        if (Application.platform == RuntimePlatform.Android)
        {
            req.buy_item_info.store_code = StoreCode.GOOGLE;
        }
        else
        {
            req.buy_item_info.store_code = StoreCode.IOS;
        }

        NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_PURCHASE_INFO, req, this.ResponsePurchaseInfo);
    }

    void ResponsePurchaseInfo(Response msg)
    {
        if (msg == null)
        {
            ServiceModule.NativeLogError(" Err> ResponsePurchaseInfo () : msg is null");
            return;
        }

        ErrorCode errorCode = (ErrorCode)msg.error_code;

        if (errorCode == ErrorCode.kOk)
        {
            string purchase_txn_id = msg.purchase_txn_id;
            ServiceModule.NativeLog(" Log> ResponsePurchaseInfo () - trans id : " + purchase_txn_id);
            string user_id = AccountInfo.instance.mySnsID;

            int storeTableId = TableShop.GetStoreTableId(PurchaseManager.lastPurchaseItemNo);
            string productId = ServiceModule.GetProductID(storeTableId);
            int priceTierId = TableStoreInfo.GetPriceTierNo(storeTableId);
            int amount = GetPriceAmount(priceTierId);

            if (amount < 1)
            {
                ServiceModule.NativeLogError(" Err> Oblerex PurchaseGood () : Amount less 1. storeTableId:" + storeTableId);
                return;
            }

			// The url starts as the test one and is replaced only for live and qc, so every other
			// connect target keeps the test url.
			string _purchase_callback_url = "http://callback-qc.example/payment/purchase_callback_test.php";
			if (CreaturesConfig._connectTarget == ConnectTarget.live)
			{
				_purchase_callback_url = "http://callback-live.example/payment/purchase_callback.php";
			}else if (CreaturesConfig._connectTarget == ConnectTarget.qc)
			{
				_purchase_callback_url = "http://callback-qc.example/payment/purchase_callback.php";
			}


            WaitCollider.Open(PAY_PROC_COLLIDER_KEY);

            // The native call receives, in order, the product id, the whole-number amount, the
            // server transaction id and the callback url.
            AndroidProxy.Call("YCPay", new object[] { productId, amount, purchase_txn_id, _purchase_callback_url });
        }
        else
        {
            ServiceModule.NativeLogError(" Err> ResponsePurchaseInfo () : " + errorCode.ToString());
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
    /// Rounds with Convert.ToInt32, to the nearest integer with ties to even: 30.4 gives 30, and
    /// 0.5 gives 0, which the caller rejects.
    /// </summary>
    int GetPriceAmount(int tierId)
    {
        float currency = 0;
        if (CreaturesConfig.marketCurrencyCode.Equals("TWD"))
        {
            currency = TableTierPrice.GetCurrencyTWD(tierId);
        }
        else
        {
            currency = TableTierPrice.GetCurrencyUSD(tierId);
        }

        return Convert.ToInt32(currency);
    }
}
