using System;
using Creatures;

/// <summary>
/// One product row of the small (in-dungeon) shop: a TableShop number and its sale state; a
/// time-limited row counts down to _time.
/// </summary>
public class ShopItemDataSmall : DataStructBase
{
    public int _tableNo;
    public bool _isSoldOut;
    public bool _isTimeLimitItem;
    public bool _isPopUpOut;
    public DateTime _time;

    public ShopItemDataSmall(int tableNo)
    {
        _tableNo = tableNo;
    }
}
