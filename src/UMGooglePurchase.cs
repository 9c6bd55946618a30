/*
 * Handles Google Play purchases through the billing plugin. InitializePurchase, run from the base
 * constructor, sets the currency and public key, registers handlers and connects; on connection
 * the product list is fetched and every owned purchase is consumed. PurchaseGood asks the game
 * server for a transaction id. ResponsePurchaseInfo stores that id in the static _server_seq and
 * starts the store purchase. The static OnProductPurchased later posts the order details with that
 * id to a verification endpoint.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Creatures;

/// <summary>
/// Purchase.
/// </summary>
public class UMGooglePurchase : IPurchase
{

	/// <summary>
	/// Holds only the latest transaction id, so a second purchase started before the first
	/// completes replaces the value the first one's verification will send.
	/// </summary>
	public	static string _server_seq = string.Empty;
	/// <summary>
	/// 스토어 초기화.
	/// </summary>
	public override void InitializePurchase()
	{
		switch( CreaturesConfig.serviceNation ) {
		case ServiceNations.KOR: CreaturesConfig.marketCurrencyCode = "KRW"; break;
		default: CreaturesConfig.marketCurrencyCode = "USD"; break;
		}

		// Nations other than KOR and Global leave the plugin's key unchanged.
		if(CreaturesConfig.serviceNation == ServiceNations.KOR)
		{
			AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_KOR_GOOGLE_PLAY_BASE64_PUBLIC_KEY";
		}
		else if(CreaturesConfig.serviceNation == ServiceNations.Global)
		{
			AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_GLOBAL_GOOGLE_PLAY_BASE64_PUBLIC_KEY";
		}
		
		AndroidInAppPurchaseManager.Client.AddProduct("creatures_item_000");

		
		// Both handlers fire on connection; OnBillingConnectFinishedAction then unsubscribes
		// itself, while OnConnectFinished stays attached for later connections.
		UM_InAppPurchaseManager.Client.OnServiceConnected += OnConnectFinished;
		UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
		
		// This is a static handler, so it reads only static state such as _server_seq.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		
		UM_InAppPurchaseManager.Client.Connect();
	}

	private static void OnProductPurchased(BillingResult result) 
	{
		if(result.IsSuccess){
			var responseURL = string.Empty;
			
			var targetURL = "kor_payment";
			
			switch(CreaturesConfig.serviceNation)
			{
			case ServiceNations.KOR: 		targetURL = "kor_payment"; break;
			case ServiceNations.Global: 	targetURL = "global_payment"; break;
			}
			
			switch (CreaturesConfig._connectTarget)
			{
			case ConnectTarget.develope: 	responseURL = "http://203.0.113.1/"+targetURL+"/google_verify.php"; break;
				
			case ConnectTarget.qc: 			responseURL = "http://qc-payment.example/"+targetURL+"/google_verify.php"; break;
				
			case ConnectTarget.live: 		responseURL = "http://live-payment.example/"+targetURL+"/google_verify.php"; break;
			}
			
			// A connect target outside develope, qc and live leaves the URL empty, and the
			// purchase is not verified; a failed BillingResult is likewise ignored.
			if(responseURL == string.Empty)
				return;
			
			Dictionary<string, string> postData;
			
			postData = new Dictionary<string, string>() {	{ "seq", 			_server_seq }, 
														{ "orderId", 		result.Purchase.OrderId }, 
														{ "productId", 		result.Purchase.SKU },
														{ "purchaseToken",	result.Purchase.Token }};
			
			HTTPHandler.instance.Post(100, responseURL, postData);								
		}

	}
	
	/// <summary>
	/// 구매 요청.
	/// </summary>
	public override void PurchaseGood(int storeTableId)
	{	    
		creatures.Request myRequest		= new creatures.Request();
		myRequest.buy_item_info 			= new creatures.Request.BuyItemInfo();
		
		//구매 추적을 위한 파라메터임.
		myRequest.buy_item_info.shop_data_id    = PurchaseManager.lastPurchaseItemNo; //shop.no를 보낸다
		myRequest.buy_item_info.popup_seq 		= PurchaseManager.lastPopupSeq;   //shop.popup_seq
		myRequest.buy_item_info.store_code		= creatures.StoreCode.GOOGLE;
		
		//트랜젝션 요청 // ---------------------------
		NetSingleton<GameNetHandler_Clone>.instance.Send(creatures.C2S_Command.GET_PURCHASE_INFO,
		                                                 myRequest,
		                                                 ResponsePurchaseInfo,
		                                                 true,
		                                                 NorreNor.EncryptionMode.kNone);
	}
	
	/// <summary>
	/// 트랜잭션 아이디를 받아옴.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void ResponsePurchaseInfo(creatures.Response msg )
	{
		
		if(msg == null)
		{
			ServiceModule.NativeLogError( " Err> ResponsePurchaseInfo () : msg is null" );
			return;
		}	
		
		var error = (creatures.ErrorCode)msg.error_code;
		
		if ( error == creatures.ErrorCode.kOk )
		{
			// Stored before the price check, so a purchase aborted below still overwrites the
			// previous id.
			_server_seq = msg.purchase_txn_id;
			
			var storeTableId = TableShop.GetStoreTableId( PurchaseManager.lastPurchaseItemNo );
			
			var productID	= ServiceModule.GetProductID(storeTableId);
			
			var price 			= TableStoreInfo.GetPriceTierNo( storeTableId );
			var amount 			= GetPriceAmount( price );
			
			// A tier whose KRW price rounds to 0, such as 0.4, stops here with only a log entry.
			if( amount < 1 )
			{
				ServiceModule.NativeLogError( " Err> One PurchaseGood () : Amount less 1. storeTableId:" + storeTableId);
				return;
			}
			
			// The outcome comes back through OnProductPurchased, not through this method.
			AndroidInAppPurchaseManager.Client.Purchase( productID ); //구글 인벤토리에 지정한 아이템 구매(아이템 id)
			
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
	
	private	void OnConnectFinished (UM_BillingConnectionResult result) {
		
		if(result.isSuccess) {
			// Added again on every successful connection, so after repeated connections the
			// consume handler runs once per addition.
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		}
	}
	
	//원타스토어에서는 없어도 됨 구글에서는 필요
	public static void ReSet()
	{
		// Walks the inventory's products and consumes each one the inventory reports as purchased.
		AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		
		foreach (GoogleProductTemplate tpl in AndroidInAppPurchaseManager.Client.Inventory.Products) {
			if(AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased (tpl.SKU)) {
				AndroidInAppPurchaseManager.Client.Consume( tpl.SKU );
			}
		}
	}
	
	private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {

	}
	
	private  void OnBillingConnectFinishedAction (UM_BillingConnectionResult result)
	{
		
		UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
		
	}
	
	private static void OnRetrieveProductsFinised(BillingResult result) {

		if(result.IsSuccess) {
			// Consumes every purchase the inventory reports, so an item still owned from an
			// earlier purchase is cleared at each connection.
			for(int i = 0; i < AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count; i++) {
				string sku = AndroidInAppPurchaseManager.Client.Inventory.Purchases[i].SKU;
				AndroidInAppPurchaseManager.Client.Consume(sku);
			}
		}
	}

	/// <summary>
	/// Convert.ToInt32 rounds to nearest with ties to even, so 2.5 gives 2 and 1100.0 gives 1100.
	/// </summary>
	public int GetPriceAmount( int tierId )
	{
		float priceValue = TableTierPrice.GetCurrencyKRW( tierId );
        return Convert.ToInt32(priceValue);
	}
    /// <summary>
    /// Reflects the billing client's live connection state rather than a stored flag.
    /// </summary>
    public override bool IsInitializedPurchase
    {
        get { return UM_InAppPurchaseManager.Client.IsConnected; }
    }

}
