using Creatures;
using UnityEngine;

/// <summary>
/// The first-purchase event: its buy button takes the player to the gem tab of the shop.
/// </summary>
public class FirstPurchaseEventPopup : PopupBase
{
    enum Parts
    {
        BuyButton = 1,
    }

    public override void OnInitialize()
    {
        EventDelegate.Add(GetPart<UIButton>(Parts.BuyButton).onClick, OpenChargeShop);
    }

    private void OpenChargeShop()
    {
        ClosePopup();
        ShopPopup popup = (ShopPopup)GetPopup(PopupUINo.ShopPopup);
        popup.OpenPopup(ShopCategory.Charge, true);
    }
}
