/*
 * Shows the weapon inventory inside the shared contents frame. OpenView selects the weapon tab,
 * sends the remaining tabs to their views, sorts the stored weapon list by the user's last sort
 * type and order, and attaches an ItemInventory that hides equipped items. SetDeckSettingMode and
 * RefreshInventory operate on that inventory, so OpenView has to run before them. CloseView clears
 * new-item marks for the weapon inventory type.
 */
namespace Creatures
{
    public class ItemWeaponInvView : ContentsViewBase
    {
        enum Parts
        {
            InventoryPos = 1,
            NoData = 99
        }

        Inventory _inventory;

        UnityEngine.GameObject _noDataGObject;

        public ItemWeaponInvView()
        {
        }

        public override void OnInitialize()
        {
            this._noDataGObject = GetPart<UnityEngine.GameObject>(Parts.NoData);
            this._noDataGObject.SetActive(false);
        }

        public override void OpenView()
        {
            base.OpenView();

            // The index counts from zero over the labels, so 1 selects the second label,
            // Tab_Weapon.
            ContentsViewBase._contentsFrame.OpenTabFrame(1,
                "Tab_Creature",
                "Tab_Weapon",
                "Tab_Protection",
                "Tab_Accessory",
                "Tab_Rune");

            // The second slot is this view's own tab and has no callback.
            ContentsViewBase._contentsFrame.SetTabdelegate(new EventDelegate.Callback(GetView(ViewNo.Creature).OpenView),
                null,
                new EventDelegate.Callback(GetView(ViewNo.ProtectionInventory).OpenView),
                new EventDelegate.Callback(GetView(ViewNo.AccessoryInventory).OpenView),
                new EventDelegate.Callback(GetView(ViewNo.RuneInventory).OpenView));

            GSingleton<StorageUser>.instance.itemWeaponSort.Sort(new SortItem(GSingleton<StorageUser>.instance.lastItemSortType, GSingleton<StorageUser>.instance.lastItemSortOrder));
            // Casting the attached UI to ItemInventory throws InvalidCastException if it is
            // another component type.
            this._inventory = (ItemInventory)AddAttachUI(AttachUINo.ItemWeaponInventory, GetPart<UnityEngine.Transform>(Parts.InventoryPos));
            this._inventory.inventoryType = InventoryType.WeaponInv;
            // The equipped item ids form the hide list for this inventory.
            this._inventory.SetInvenType(false, this._inventory.GetHideIds(InvenHideType.Equipped).ToArray());
            this._inventory.RefreshAllDeckWithCheckState();
            this._inventory.SetSellButton();

            // Resets scroll position and portrait callbacks, refreshes and resets the sell button
            // again, and turns touch on.
            this.SetDeckSettingMode(false, true);

            _contentsFrame.RefreshNewIconAllInventory();
        }

        public void SetDeckSettingMode(bool isSettingMode, bool isInventoryTouchEnable = true)
        {
            this._inventory.ResetPosition();
            this._inventory.ResetPortraitCallFunc();
            this._inventory.RefreshAllDeckWithCheckState();
            this._inventory.SetSellButton();
            this._inventory.isTouchEnable = isInventoryTouchEnable;
        }

        public void RefreshInventory()
        {
            this._inventory.RefreshAllDeckWithCheckState();
        }

        public override void CloseView()
        {
            // Clears new-item marks for the type set in OpenView before the base close runs.
            GSingleton<StorageUser>.instance.ClearNewCreatureItemList(_inventory.inventoryType);
            base.CloseView();
        }
    }
}
