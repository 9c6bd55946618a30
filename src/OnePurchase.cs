/*
 * Handles purchases through OneStoreIapManager in three asynchronous steps. PurchaseGood asks the
 * game server for a transaction id, tagging the request with the shop item and popup last stored
 * in PurchaseManager. ResponsePurchaseInfo checks the price tier and starts the native payment
 * with that id. CompleteFunction then forwards the store's receipt to a verification endpoint over
 * HTTP. The PurchaseManager fields must still describe the same item when the server answers,
 * because the response handler reads them again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Creatures;

public class OnePurchase : IPurchase
{
    /// <summary>
    /// Always true, whether or not OneStoreIapManager.init has created the native adapter.
    /// </summary>
    public override bool IsInitializedPurchase
    {
        get { return true; }
    }
    
	/// <summary>
	/// 스토어 초기화.
	/// </summary>
	public override void InitializePurchase()
	{
		switch( CreaturesConfig.serviceNation ) {
		case ServiceNations.KOR: CreaturesConfig.marketCurrencyCode = "KRW"; break;
		default: CreaturesConfig.marketCurrencyCode = "USD"; break;
		}
	}

	/// <summary>
	/// 구매 요청.
	/// 서버에 트랜젝션을 전송하여 아이템 서버 arrange.
	/// </summary>
	public override void PurchaseGood(int storeTableId)
	{	    
		// The reply is handled by ResponsePurchaseInfo, which starts the payment only when the
		// server returns kOk.
		creatures.Request myRequest		= new creatures.Request();
		myRequest.buy_item_info 			= new creatures.Request.BuyItemInfo();
		
		//구매 추적을 위한 파라메터임.
		myRequest.buy_item_info.shop_data_id    = PurchaseManager.lastPurchaseItemNo; //shop.no를 보낸다
		myRequest.buy_item_info.popup_seq 		= PurchaseManager.lastPopupSeq;   //shop.popup_seq
		myRequest.buy_item_info.store_code		= creatures.StoreCode.SK;
		
		//트랜젝션 요청 // ---------------------------
		NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_PURCHASE_INFO,
		                                                 myRequest,
		                                                 ResponsePurchaseInfo,
		                                                 true,
		                                                 NorreNor.EncryptionMode.kNone);
	}
	
	private void CompleteFunction(string _strParam)
	{
	    // Expects JSON with a "result" object holding string fields code, txid and receipt; a
	    // different shape makes the cast or a key lookup throw.
	    var results = MJson.Deserialize(_strParam) as System.Collections.Generic.Dictionary<string, object>;
		var result  = (Dictionary<string, object>)results[ "result" ];
		
		var code = (string)result[ "code" ];
		var txid = (string)result[ "txid" ];
		var receipt = (string)result[ "receipt" ];
		var responseURL = string.Empty;
		var targetURL = "kor_payment";
		
		// Nations other than KOR and Global keep the kor_payment path.
		switch(CreaturesConfig.serviceNation)
		{
		case ServiceNations.KOR: 		targetURL = "kor_payment"; break;
		case ServiceNations.Global: 	targetURL = "global_payment"; break;
		}
		
		switch (CreaturesConfig._connectTarget)
		{
		case ConnectTarget.develope: 	responseURL = "http://203.0.113.1/"+targetURL+"/purchase_verify.php"; break;
			
		case ConnectTarget.qc: 			responseURL = "http://qc-payment.example/"+targetURL+"/purchase_verify.php"; break;
			
		case ConnectTarget.live: 		responseURL = "http://live-payment.example/"+targetURL+"/purchase_verify.php"; break;
			
		default: break;
		}
		
		// Sent as "True" or "False", the text of the manager's DEBUG_MODE flag.
		var test = OneStoreIapManager.GetInstance.DEBUG_MODE.ToString();
		
		// A connect target outside develope, qc and live leaves the URL empty, so no verification
		// is posted.
		if(responseURL == string.Empty)
			return;
		

		Dictionary<string, string> postData;

		postData = new Dictionary<string, string>() {	{ "txid", 		txid }, 
														{ "appid", 		OneStoreIapManager.GetInstance.APP_ID() }, 
														{ "signdata", 	receipt }, 
														{ "test",		test} };
										
		
		HTTPHandler.instance.Post(100, responseURL, postData);
	}
	
	/// <summary>
	/// Rebuilds the product id and price from PurchaseManager.lastPurchaseItemNo rather than from
	/// the reply, then hands the server transaction id to the native payment with CompleteFunction
	/// as its callback.
	/// </summary>
	private void ResponsePurchaseInfo( creatures.Response msg ) {
		
		if(msg == null)
		{
			ServiceModule.NativeLogError( " Err> ResponsePurchaseInfo () : msg is null" );
			return;
		}	

		var error = (creatures.ErrorCode)msg.error_code;

		if ( error == creatures.ErrorCode.kOk )
		{
			var txid = msg.purchase_txn_id;
			var myCydevexAccountNo = GSingleton<AccountInfo>.instance.mySnsID;
			
			var storeTableId = TableShop.GetStoreTableId( PurchaseManager.lastPurchaseItemNo );
			
			string productID	= ServiceModule.GetProductID(storeTableId);
			
			var price 			= TableStoreInfo.GetPriceTierNo( storeTableId );
			var amount 			= GetPriceAmount( price );

			// A KRW price that rounds below 1, such as 0.5, stops here without a popup; only the
			// log records it.
			if( amount < 1 )
			{
				ServiceModule.NativeLogError( " Err> One PurchaseGood () : Amount less 1. storeTableId:" + storeTableId);
				return;
			}

			OneStoreIapManager.GetInstance.CallPaymentRequest( productID , txid, CompleteFunction);				
			
		} else {
			
			ServiceModule.NativeLogError( " Err> ResponsePurchaseInfo () : " + error.ToString() );
			
			//limit.
			//alert message.
			var error_msg = string.Empty;
	
			// Only these three codes get specific text; every other failure shows the generic
			// message.
			switch ( error )
			{
                case creatures.ErrorCode.kFieldMissing: error_msg = "Error : Field Missing"; break;
                case creatures.ErrorCode.kInvalidShopItemID: error_msg = "Error : Invalid ShopItem"; break;
                case creatures.ErrorCode.kCannotBought: error_msg = "Error : Cannot Bought"; break;
			default: error_msg = "Error : Unknown"; break;
			}

			GlobalSystemPopup.OpenPopup();
			GlobalSystemPopup.SetPopup( "!", error_msg, false );

		}
	}

	/// <summary>
	/// Convert.ToInt32 rounds to nearest with ties to even: 1100.0 gives 1100, 0.5 gives 0.
	/// </summary>
	private int GetPriceAmount( int tierId )
	{
		float priceValue = TableTierPrice.GetCurrencyKRW( tierId );
        return Convert.ToInt32(priceValue);
	}		
}
