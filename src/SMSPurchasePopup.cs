/*
 * Sells an SMS purchase item: the button closes the popup and starts a purchase through
 * PurchaseManager, and the response copies the server's currency, point and ticket totals into
 * StorageUser and refreshes the top info bar.
 */
using creatures;
using UnityEngine;

namespace Creatures
{
	public class SMSPurchasePopup : PopupBase
	{
		public enum Parts
		{
			PurchaseButton = 1
		}

		private UIButton _purchaseButton;

		public override void OnInitialize()
		{
			_purchaseButton = GetPart<UIButton>(Parts.PurchaseButton);
			EventDelegate.Add(_purchaseButton.onClick, OpenSMSPurchase);
		}

		private void OpenSMSPurchase()
		{
			ClosePopup();

			int itemNo = TableInitCost.GetSmsPurchaseItemNo(1);
			GSingleton<PurchaseManager>.instance.ProductBuy(itemNo, ResponseBuySMS);
		}

		private void ResponseBuySMS(Response msg)
		{
			// A null response is logged and leaves the stored totals unchanged.
			if (msg == null)
			{
				Debug.LogError(" Err> ResponseBuySMS () : response msg is null");
				return;
			}

			// Stored values are overwritten with the server totals, not added to.
			GSingleton<StorageUser>.instance.actionPoint = msg.server_ap;
			GSingleton<StorageUser>.instance.battlePoint = msg.server_bp;
			GSingleton<StorageUser>.instance.creaturePoint = msg.server_cp;
			GSingleton<StorageUser>.instance.gold = msg.server_gold;
			GSingleton<StorageUser>.instance.gem = msg.server_gem;
			GSingleton<StorageUser>.instance.sweep_ticket = msg.server_sweep_ticket;
			GSingleton<StorageUser>.instance.first_purchase_event = msg.is_first_purchase_event;

			ContentsViewBase._topUserInfo.RefreshData();
		}
	}
}
