using Creatures;
using UnityEngine;

/// <summary>
/// The shop's front view: one button per shop, each opening ShopPopup on its category. The
/// new icon tells that the advent shop has new goods. Opening it asks for the shop's tutorials
/// (the first draws).
/// </summary>
public class ShopItemView : ContentsViewBase
{
    enum Parts
    {
        GambleShopButton = 1,
        ChargeShopButton,
        ApBpShopButton,
        GoldShopButton,
        VipShopButton,
        GuildShopButton,
        HardModeShopButton,
        NewIcon,
    }

    public UIButton _gambleShopButton;

    private GameObject _newIcon;

    public override void OnInitialize()
    {
        _gambleShopButton = GetPart<UIButton>(Parts.GambleShopButton);
        _newIcon = GetPart<GameObject>(Parts.NewIcon);

        AddShopButton(Parts.GambleShopButton, ShopCategory.Gamble);
        AddShopButton(Parts.ChargeShopButton, ShopCategory.Charge);
        AddShopButton(Parts.ApBpShopButton, ShopCategory.ApBp);
        AddShopButton(Parts.GoldShopButton, ShopCategory.GoldShop);
        AddShopButton(Parts.VipShopButton, ShopCategory.Vip);
        AddShopButton(Parts.GuildShopButton, ShopCategory.Guild);
        AddShopButton(Parts.HardModeShopButton, ShopCategory.HardMode);
    }

    public override void OpenView()
    {
        base.OpenView();
        RefreshNewIcon();
        MonoSingleton<TutorialHandler>.instance.CheckRunTutorial(TutorialUINo.ShopMainView);
    }

    public void RefreshNewIcon()
    {
        if (null != _newIcon)
        {
            _newIcon.SetActive(GSingleton<StorageUser>.instance.IsGetAdventShop);
        }
    }

    private void AddShopButton(Parts part, ShopCategory category)
    {
        EventDelegate.Add(GetPart<UIButton>(part).onClick, () => OpenShop(category));
    }

    private void OpenShop(ShopCategory category)
    {
        ShopPopup popup = (ShopPopup)PopupBase.GetPopup(PopupUINo.ShopPopup);
        popup.OpenPopup(category, true);
    }
}
