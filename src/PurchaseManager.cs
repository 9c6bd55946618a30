using System.Collections.Generic;
using System.Globalization;
using Creatures;
using creatures;

/// <summary>
/// Buys shop products (rows of TableShop) through the game server. A product paid in goods is
/// checked against the player's goods first (a false return lets the caller open the linked
/// shop), remembered in lastPurchaseItemNo for the response handlers, then sent as BUY_SHOP_ITEM
/// with whatever the product acts on (creatures to mix, an item to take off, a guild's new name).
/// An inventory expansion product is sent as INVENTORY_EXPANSION instead.
/// A product paid in cash goes to the purchase module of the market instead.
/// </summary>
public class PurchaseManager : GSingleton<PurchaseManager>
{
    public static int lastPurchaseItemNo = -1;
    public static int lastPopupSeq = 0;

    private IPurchase _purchase = null;

    public bool ProductBuy(int itemNo, ResponseDelegate callBack)
    {
        return ProductBuy(itemNo, callBack, -1, 0);
    }

    /// <summary>
    /// selectedIndex is the shop row the product was picked from (-1 when none); only the caller
    /// uses it. popupSeq is the sequence of the event popup that sold the product, 0 otherwise.
    /// </summary>
    public bool ProductBuy(int itemNo, ResponseDelegate callBack, int selectedIndex, int popupSeq = 0)
    {
        if (ItemType.Cash == TableShop.GetBuyCostType(itemNo))
        {
            return CashBuy(itemNo, popupSeq);
        }

        if (false == Util.GameContents.LackGoodsCheck(itemNo))
        {
            return false;
        }

        SendBuy(itemNo, popupSeq, new Request(), callBack);
        return true;
    }

    /// <summary>
    /// A free draw: the server decides from its own timer, so the goods are not checked.
    /// </summary>
    public bool FreeProductBuy(int itemNo, ResponseDelegate callBack, int selectedIndex)
    {
        SendBuy(itemNo, 0, new Request(), callBack);
        return true;
    }

    /// <summary>
    /// Mixes the base creature with the feed; the mix costs the product itemNo.
    /// </summary>
    public bool MixCreature(int itemNo, int baseCreatureId, int feedCreatureId, ResponseDelegate callBack)
    {
        if (false == Util.GameContents.LackGoodsCheck(itemNo))
        {
            return false;
        }

        Request request = new Request();
        request.creature_id = baseCreatureId;
        request.feed_id = feedCreatureId;
        SendBuy(itemNo, 0, request, callBack);
        return true;
    }

    /// <summary>
    /// Mixes again from the result of the last mix, data.
    /// </summary>
    public bool ReMixCreature(int itemNo, ResponseDelegate callBack, CreatureData data)
    {
        if (false == Util.GameContents.LackGoodsCheck(itemNo))
        {
            return false;
        }

        Request request = new Request();
        request.creature_id = data.creatureId;
        SendBuy(itemNo, 0, request, callBack);
        return true;
    }

    /// <summary>
    /// Mixes the creatures of creatureIds by the special-mix recipe recipeNo.
    /// </summary>
    public bool SpecialMixCreature(int itemNo, List<int> creatureIds, int recipeNo, ResponseDelegate callBack)
    {
        if (false == Util.GameContents.LackGoodsCheck(itemNo))
        {
            return false;
        }

        Request request = new Request();
        request.creature_list = new List<int>(creatureIds);
        request.mix_recipe_no = recipeNo;
        SendBuy(itemNo, 0, request, callBack);
        return true;
    }

    /// <summary>
    /// Takes the item in slot off the creature creatureId, paying the product itemNo.
    /// </summary>
    public bool ItemUnEquip(int itemNo, int creatureId, ItemSlot slot, ResponseDelegate callBack)
    {
        if (false == Util.GameContents.LackGoodsCheck(itemNo))
        {
            return false;
        }

        CreatureData creature = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(creatureId);

        Request request = new Request();
        request.creature_id = creatureId;
        request.item_id = GetEquippedItemId(creature, slot);
        SendBuy(itemNo, 0, request, callBack);
        return true;
    }

    public bool ChangeGuildName(int itemNo, string guildName, ResponseDelegate callBack)
    {
        if (false == Util.GameContents.LackGoodsCheck(itemNo))
        {
            return false;
        }

        Request request = new Request();
        request.guild_name = guildName;
        SendBuy(itemNo, 0, request, callBack);
        return true;
    }

    /// <summary>
    /// The price of the store's price tier in the market's currency.
    /// </summary>
    public float GetMarketCurrencyPrice(int tierNumber)
    {
        int tableNo = TierPriceTableBase + tierNumber;

        switch (CreaturesConfig.marketCurrencyCode.ToUpperInvariant())
        {
            case "KRW": return TableTierPrice.GetCurrencyKRW(tableNo);
            case "TWD": return TableTierPrice.GetCurrencyTWD(tableNo);
            case "VND": return TableTierPrice.GetCurrencyVND(tableNo);
            default: return TableTierPrice.GetCurrencyUSD(tableNo);
        }
    }

    public string GetMarketCurrencyText()
    {
        return CreaturesConfig.marketCurrencyCode;
    }

    /// <summary>
    /// 1234.5 gives "1,234.5".
    /// </summary>
    public string GetNumberWithQ(float value)
    {
        return value.ToString("#,##0.##", CultureInfo.InvariantCulture);
    }

    private const int TierPriceTableBase = 524000000;

    private void SendBuy(int itemNo, int popupSeq, Request request, ResponseDelegate callBack)
    {
        lastPurchaseItemNo = itemNo;
        lastPopupSeq = popupSeq;

        request.buy_item_info = new Request.BuyItemInfo();
        request.buy_item_info.shop_data_id = itemNo;
        request.buy_item_info.popup_seq = popupSeq;
        request.buy_item_info.user_id = GSingleton<StorageUser>.instance.userId;

        ItemType item = TableShop.GetItem(itemNo);
        bool isExpansion = ItemType.InventoryExpansion <= item && item <= ItemType.RuneInventoryExpansion;
        NetSingleton<GameNetHandler_Clone>.instance.Send(isExpansion ? C2S_Command.INVENTORY_EXPANSION : C2S_Command.BUY_SHOP_ITEM, request, callBack);
    }

    /// <summary>
    /// The market's module asks the server for a transaction, then the store; the server credits
    /// the product once the store's receipt is verified.
    /// </summary>
    private bool CashBuy(int itemNo, int popupSeq)
    {
        if (null == _purchase)
        {
            _purchase = CreatePurchase(CreaturesConfig.MarketPlatform);
        }

        if (null == _purchase || false == _purchase.IsInitializedPurchase)
        {
            GlobalSystemPopup.OpenPopup();
            GlobalSystemPopup.SetPopup("Title_Caution", "Cont_CannotBuyProduct", false);
            return true;
        }

        lastPurchaseItemNo = itemNo;
        lastPopupSeq = popupSeq;
        _purchase.PurchaseGood(TableShop.GetStoreTableId(itemNo));
        return true;
    }

    private static IPurchase CreatePurchase(MarketPlatform market)
    {
        switch (market)
        {
            case MarketPlatform.GOOGLE: return new UMGooglePurchase();
            case MarketPlatform.IOS: return new UMIosPurchase();
            case MarketPlatform.ONE: return new OnePurchase();
            case MarketPlatform.OBLEREX: return new OblerexPurchase();
            case MarketPlatform.PG: return new YcPurchase();
            default: return null;
        }
    }

    private static int GetEquippedItemId(CreatureData creature, ItemSlot slot)
    {
        switch (slot)
        {
            case ItemSlot.WEAPON: return creature.itemEquipWeapon;
            case ItemSlot.PROTECTION: return creature.itemEquipProtection;
            case ItemSlot.ACCESSORY: return creature.itemEquipAccessory;
            case ItemSlot.RUNE: return creature.itemEquipRune;
            default: return creature.itemDedicated;
        }
    }
}
