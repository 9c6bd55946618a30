/*
 * Backs one item inventory. The ids come from StorageUser's sorted list for inventoryType, and
 * each portrait is filled from that item's data. The hide rules below decide, for a given screen,
 * which ids a caller can ask to leave out.
 */
using System.Collections.Generic;
using Creatures;
using UnityEngine;

/// <summary>
/// An item inventory part (weapon, protection, accessory or rune, by inventoryType): the owned
/// items of that kind in the stored sort order; an equipped item shows as equipped.
/// </summary>
public class ItemInventory : Inventory
{
    /// <summary>
    /// baseItemId (-1 for none) and the items that any of types hides.
    /// </summary>
    public List<int> GetHideItemIds(int baseItemId, params InvenHideType[] types)
    {
        return GetHideIds(baseItemId, types);
    }

    public ItemPortrait GetPortraitByTableId(int tableId)
    {
        // Portraits are matched to invenIds by index. The first id whose table row equals tableId
        // gives the portrait, and null comes back when none matches.
        for (int i = 0; i < invenIds.Count; ++i)
        {
            if (GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(invenIds[i]).tableIndex == tableId)
            {
                return (ItemPortrait)_portraits[i];
            }
        }

        return null;
    }

    private List<ItemData> GetSortList()
    {
        StorageUser user = GSingleton<StorageUser>.instance;

        switch (inventoryType)
        {
            case InventoryType.WeaponInv: return user.itemWeaponSort;
            case InventoryType.ProtectionInv: return user.itemProtectionSort;
            case InventoryType.AccessoryInv: return user.itemAccessorySort;
            // Every other type, RuneInv included, falls to the rune list.
            default: return user.itemRuneSort;
        }
    }

    protected override List<int> GetAllIds()
    {
        // The ids keep the stored list's order, so sorting that list changes the order shown.
        return GetSortList().ConvertAll(item => item.itemId);
    }

    protected override SlotBase CreatePortrait(Transform parent)
    {
        return ResourceLoader.CreatePrefab("UI", "ItemPortrait.prefab", parent).GetComponent<ItemPortrait>();
    }

    protected override void SetPortrait(SlotBase slot, int id)
    {
        ItemPortrait portrait = (ItemPortrait)slot;
        ItemData item = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(id);

        portrait.SetItemPortrait(item);
        portrait.EnableLockIcon(item.isLock);
        // An item counts as equipped when its id is in StorageUser.itemEquipList.
        portrait.ChangeState(IsEquipped(id) ? PortraitState.Equipped : PortraitState.Normal);
    }

    protected override void OpenDetailPopup()
    {
        ItemPopup popup = (ItemPopup)PopupBase.GetPopup(PopupUINo.ItemPopup);
        popup.OpenPopup(ItemPortraitBase.current.itemData, true);
    }

    protected override void SortStorage()
    {
        StorageUser user = GSingleton<StorageUser>.instance;
        // Sorts StorageUser's own list in place with the last chosen sort type and order, so every
        // inventory of this kind sees the new order.
        GetSortList().Sort(new SortItem(user.lastItemSortType, user.lastItemSortOrder));
    }

    protected override bool IsHidden(int id, InvenHideType type, int baseId)
    {
        StorageUser user = GSingleton<StorageUser>.instance;
        ItemData item = user.GetInvenItemDataAsNo(id);
        int rarity = TableCreatureItem.GetItemRarity(item.tableIndex);
        // An item is at max level when its level reaches the table's limit; a level above the
        // limit also counts.
        bool isMaxLevel = TableCreatureItem.GetItemMaxLevel(item.tableIndex) <= item.level;

        switch (type)
        {
            case InvenHideType.MaxLevel: return isMaxLevel;
            case InvenHideType.NotMaxLevel: return false == isMaxLevel;
            // With baseId -1 nothing is hidden. Otherwise an item is hidden when its rarity
            // differs from the base item's, for example a base of rarity 3 and an item of rarity
            // 4.
            case InvenHideType.DifferentRarity: return -1 != baseId && rarity != TableCreatureItem.GetItemRarity(user.GetInvenItemDataAsNo(baseId).tableIndex);
            case InvenHideType.Equipped: return IsEquipped(id);
            // Hides only the one item whose id equals requestedItemId.
            case InvenHideType.Upgrade: return id == user.requestedItemId;
            // An item is hidden once its rarity has reached the table's maximum for that item.
            case InvenHideType.MaxRarity: return TableCreatureItem.GetMaxRarity(item.tableIndex) <= rarity;
            case InvenHideType.Lock: return item.isLock;
            default: return false;
        }
    }

    private static bool IsEquipped(int itemId)
    {
        return GSingleton<StorageUser>.instance.itemEquipList.Contains(itemId);
    }
}
