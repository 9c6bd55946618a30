/*
 * Serves as the comparer for lists of ItemData, such as the inventory sort lists. GetKey reads the
 * value the chosen ItemInvenSortType names, and Compare falls back through the tie-breakers before
 * applying the direction.
 */
using System.Collections.Generic;
using Creatures;

/// <summary>
/// Orders items by one key of ItemInvenSortType, highest first when descending; ties go by table
/// index, then by item id.
/// </summary>
public class SortItem : IComparer<ItemData>
{
    private ItemInvenSortType _sortType;
    private bool _isDescending;

    public SortItem(ItemInvenSortType sortType, bool isDescending)
    {
        _sortType = sortType;
        _isDescending = isDescending;
    }

    public int Compare(ItemData left, ItemData right)
    {
        int result = GetKey(left).CompareTo(GetKey(right));

        if (0 == result)
        {
            result = left.tableIndex.CompareTo(right.tableIndex);
        }

        if (0 == result)
        {
            result = left.itemId.CompareTo(right.itemId);
        }

        // The direction flips the whole chain, so ties by table index and item id also run from
        // high to low when descending.
        return _isDescending ? -result : result;
    }

    private int GetKey(ItemData data)
    {
        switch (_sortType)
        {
            // Grade and rarity come from the item table by table index. Level comes from the item
            // itself.
            case ItemInvenSortType.Grade: return TableCreatureItem.GetItemEvoTier(data.tableIndex);
            case ItemInvenSortType.Rarity: return TableCreatureItem.GetItemRarity(data.tableIndex);
            case ItemInvenSortType.Level: return data.level;
            // An unlisted sort type gives every item key 0, leaving only table index and item id
            // to decide the order.
            default: return 0;
        }
    }
}
