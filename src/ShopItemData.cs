using Creatures;

/// <summary>
/// One product row of the shop popup: a TableShop number, sold out or not, and for server rows the
/// sale's end time, shop type and whether it is a VIP shop row. The int constructor takes the
/// remaining days of the monthly gem item, which is sold out while it runs (-1 when none).
/// </summary>
public class ShopItemData : DataStructBase
{
    public int _tableNo;
    public bool _isSoldOut;
    public bool _isRetentionGemSoldOut;
    public long _endTime;
    public int _shopType;
    public bool _isVipItem;

    public ShopItemData(int tableNo)
    {
        _tableNo = tableNo;
    }

    public ShopItemData(int tableNo, int remainRetentionDays)
    {
        _tableNo = tableNo;
        _isRetentionGemSoldOut = remainRetentionDays > -1;
    }

    public ShopItemData(int tableNo, bool isSoldOut, long endTime = 0, int shopType = 0, bool isVipItem = false)
    {
        _tableNo = tableNo;
        _isSoldOut = isSoldOut;
        _endTime = endTime;
        _shopType = shopType;
        _isVipItem = isVipItem;
    }
}
