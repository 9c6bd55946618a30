/*
 * Attaches the inventory that fits type and hides equipped and locked entries. Portrait clicks
 * toggle ids in the inventory's selectedIds. The sell button hands that same inventory, with its
 * selection, to MultipleSellPopup.
 */
using Creatures;
using UnityEngine;

/// <summary>
/// Bulk sale: the inventory of type (creatures or one kind of item) shows the unlocked, unequipped
/// ones; clicks pick them, and the sell button confirms the picks in MultipleSellPopup.
/// </summary>
public class MuiltipleSellView : ContentsViewBase
{
    enum Parts
    {
        /// <summary>
        /// Part numbers start at 1, so SellButton is 2.
        /// </summary>
        InventoryPos = 1,
        SellButton,
    }

    public InventoryType type = InventoryType.CreatureInv;

    private Inventory _inventory;

    public override void OnInitialize()
    {
        EventDelegate.Add(GetPart<UIButton>(Parts.SellButton).onClick, OpenSellPopup);
    }

    public override void OpenView()
    {
        base.OpenView();

        // type must be set before OpenView, because it picks both the attached prefab and
        // inventoryType.
        _inventory = (Inventory)AddAttachUI(GetInventoryNo(type), GetPart<Transform>(Parts.InventoryPos));
        _inventory.inventoryType = type;
        ResetView();
    }

    /// <summary>
    /// Shows the inventory again with nothing picked (after a sale).
    /// </summary>
    public void ResetView()
    {
        _inventory.SetInvenType(true, HiddenIds());
        _inventory.RefreshAllDeckWithCheckState();
        _inventory.SetPortraitFunc(SelectPortrait);
        _inventory.ResetPosition();
        _inventory.isTouchEnable = true;
    }

    public static AttachUINo GetInventoryNo(InventoryType inventoryType)
    {
        switch (inventoryType)
        {
            case InventoryType.WeaponInv: return AttachUINo.ItemWeaponInventory;
            case InventoryType.ProtectionInv: return AttachUINo.ItemProtectionInventory;
            case InventoryType.AccessoryInv: return AttachUINo.ItemAccessoryInventory;
            case InventoryType.RuneInv: return AttachUINo.ItemRuneInventory;
            default: return AttachUINo.CreatureInventory;
        }
    }

    private int[] HiddenIds()
    {
        // An id that is both equipped and locked appears twice in the result.
        System.Collections.Generic.List<int> hideIds = _inventory.GetHideIds(InvenHideType.Equipped);
        hideIds.AddRange(_inventory.GetHideIds(InvenHideType.Lock));
        return hideIds.ToArray();
    }

    private void SelectPortrait()
    {
        SlotBase slot;
        int id;

        // Creature and item inventories keep their clicked portrait in different holders, so type
        // decides which slot and id are read.
        if (InventoryType.CreatureInv == type)
        {
            slot = PortraitBase.current;
            id = PortraitBase.current.creatureId;
        }
        else
        {
            slot = ItemPortraitBase.current;
            id = ItemPortraitBase.current.itemId;
        }

        // A click on an unselected id selects it, a second click deselects it, and the slot's look
        // follows either way.
        bool isSelect = false == _inventory.selectedIds.Contains(id);
        if (isSelect)
        {
            _inventory.selectedIds.Add(id);
        }
        else
        {
            _inventory.selectedIds.Remove(id);
        }

        slot.SelectSlot(isSelect);
    }

    private void OpenSellPopup()
    {
        // With nothing picked, the button does nothing and no popup opens.
        if (0 == _inventory.selectedIds.Count)
        {
            return;
        }

        MultipleSellPopup popup = (MultipleSellPopup)PopupBase.GetPopup(PopupUINo.MultipleSellPopup);
        popup.type = type;
        // The popup gets the inventory itself, so it reads the same selectedIds list that the
        // clicks filled.
        popup.SetInventory(_inventory);
        popup.OpenPopup(true);
    }
}
