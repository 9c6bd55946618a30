/*
 * Runs a purchase through a native wallet screen after the game server issues a transaction id.
 * PurchaseGood asks the server for that id for the item last chosen in PurchaseManager, and the
 * response handler prices the item and opens the wallet. InitializePurchase must run first,
 * because it sets the currency code that GetPriceAmount reads. Server errors end in a system
 * popup, while a null response or a price under 1 ends with only a log line.
 */
using UnityEngine;
using Creatures;
using creatures;
using ANMiniJSON;
using System.Collections.Generic;
using System;

public class OblerexPurchase : IPurchase
{
	public OblerexPurchase()
		: base()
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
	/// VNM and AUDIT both price in VND, and every other nation falls back to USD.
	/// </summary>
	public override void InitializePurchase()
	{
        switch (CreaturesConfig.serviceNation)
        {
		case ServiceNations.VNM:
		case ServiceNations.AUDIT:
			CreaturesConfig.marketCurrencyCode = "VND";
            break;

            default:
                CreaturesConfig.marketCurrencyCode = "USD";
                break;
        }
    }

	/// <summary>
	/// The storeTableId argument is not used; the item and popup come from PurchaseManager's last
	/// selection, and the response handler derives the table id again from that item.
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

        if (Application.platform == RuntimePlatform.Android)
        {
            req.buy_item_info.store_code = StoreCode.GOOGLE;
        }
        else
        {
            req.buy_item_info.store_code = StoreCode.IOS;
        }

        NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_ZALO_PURCHASE_INFO, req, this.ResponsePurchaseInfo);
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
			string zalo_purchase_txn_id = msg.zalo_purchase_txn_id.ToString();
			ServiceModule.NativeLog(" Log> ResponsePurchaseInfo () - trans id : " + zalo_purchase_txn_id);
			string zalo_id = AccountInfo.instance.mySnsID;

			int storeTableId = TableShop.GetStoreTableId(PurchaseManager.lastPurchaseItemNo);
			string productId = ServiceModule.GetProductID(storeTableId);
            int priceTierId = TableStoreInfo.GetPriceTierNo(storeTableId);
			int amount = GetPriceAmount(priceTierId);

			if (amount < 1)
			{
				ServiceModule.NativeLogError(" Err> Oblerex PurchaseGood () : Amount less 1. storeTableId:" + storeTableId);
				return;
			}

            // The extra data is JSON with three string entries, and "test" is "false" only on the
            // live target, so every other target marks the payment as a test.
            Dictionary<string, string> data = new Dictionary<string, string>();
            if (CreaturesConfig._connectTarget == ConnectTarget.live)
			{
				data.Add("test", "false");
			}
			else
			{
				data.Add("test", "true");
			}
            data.Add("shop_data_id", PurchaseManager.lastPurchaseItemNo.ToString());
            data.Add("popup_seq", PurchaseManager.lastPopupSeq.ToString());

            string extraData = Json.Serialize(data);

			// Only the item number given by TableInitCost.GetSmsPurchaseItemNo(1) takes the SMS
			// wallet; every other item uses the normal wallet with the same arguments.
			if (PurchaseManager.lastPurchaseItemNo == TableInitCost.GetSmsPurchaseItemNo(1)) 
			{
				//SMS 상품 결제
				OblerexNativeProxy.ShowWalletDirectSMS(zalo_id, amount, productId, zalo_purchase_txn_id, extraData);
			} 
			else 
			{
				//일반 결제
				OblerexNativeProxy.ShowWallet(zalo_id, amount, productId, zalo_purchase_txn_id, extraData);
			}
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
	/// Picks the VND column when the code is VND and USD otherwise, then rounds with
	/// Convert.ToInt32, which goes to the nearest integer with ties to even: 0.99 gives 1, 2.5
	/// gives 2, and 0.4 gives 0, which the caller rejects.
	/// </summary>
	int GetPriceAmount(int tierId)
	{
        float currency = 0;
        if (CreaturesConfig.marketCurrencyCode.Equals("VND"))
        {
            currency = TableTierPrice.GetCurrencyVND(tierId);
        }
        else
        {
            currency = TableTierPrice.GetCurrencyUSD(tierId);
        }

        return Convert.ToInt32(currency);
    }
}
