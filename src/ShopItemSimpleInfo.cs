using Creatures;
using UnityEngine;

/// <summary>
/// A shop row (UI/SimpleInfo/ShopItemSimpleInfo): the product's name, icon and price (a cash
/// product shows the market's price of its store tier), the sold-out mark, and the
/// first-purchase mark while the player has not bought that row's product yet.
/// </summary>
public class ShopItemSimpleInfo : SimpleInfoBase
{
    enum Parts
    {
        Background = 0,
        Name,
        Price,
        CostIcon,
        ItemIcon,
        SoldOut,
        FirstIcon,
    }

    private UILabel _name;
    private UILabel _price;
    private UISprite _costIcon;
    private UISprite _itemIcon;
    private GameObject _soldOut;
    private GameObject _firstIcon;

    protected override void OnInitialize()
    {
        _name = GetPart<UILabel>(Parts.Name);
        _price = GetPart<UILabel>(Parts.Price);
        _costIcon = GetPart<UISprite>(Parts.CostIcon);
        _itemIcon = GetPart<UISprite>(Parts.ItemIcon);
        _soldOut = GetPart<GameObject>(Parts.SoldOut);
        _firstIcon = GetPart<GameObject>(Parts.FirstIcon);
    }

    protected override void OnSetSimpleInfo(DataStructBase data)
    {
        ShopItemData info = (ShopItemData)data;
        TableShopData tableData = TableShop.GetData(info._tableNo);

        _name.text = tableData.productName;
        _itemIcon.spriteName = tableData.productImage;
        _soldOut.SetActive(info._isSoldOut);
        _firstIcon.SetActive(false);

        bool isCash = ItemType.Cash == tableData.buyCostType;
        _costIcon.gameObject.SetActive(false == isCash);
        _costIcon.spriteName = "icon_" + tableData.buyCostType.ToString().ToLowerInvariant();
        _price.text = isCash ? GetCashPrice(tableData.buyCostAmount) : tableData.buyCostAmount.AddThousandComma();
    }

    /// <summary>
    /// number is the row's place in the list, which the server counts first purchases by.
    /// </summary>
    public void SetFirstPurchaseNumber(int number)
    {
        bool isCash = ItemType.Cash == TableShop.GetBuyCostType(((ShopItemData)infoData)._tableNo);
        _firstIcon.SetActive(isCash && false == GSingleton<StorageUser>.instance.first_purchase_index.Contains(number));
    }

    /// <summary>
    /// "USD 0.99" for a store product whose price tier is "Tier1".
    /// </summary>
    private static string GetCashPrice(int storeTableId)
    {
        int tierNumber = System.Convert.ToInt32(TableStoreInfo.GetPriceTier(storeTableId).Replace("Tier", string.Empty));
        PurchaseManager purchase = GSingleton<PurchaseManager>.instance;
        return Util.Text.StringFormat(purchase.GetMarketCurrencyText(), " ", purchase.GetNumberWithQ(purchase.GetMarketCurrencyPrice(tierNumber)));
    }
}
