/*
 * Shows the protection-item inventory inside the shared contents frame. OpenView selects this
 * view's tab, points the other tabs at their own views, sorts the stored protection list by the
 * user's last sort type and order, and attaches an ItemInventory that hides equipped items.
 * SetDeckSettingMode and RefreshInventory act on that attached inventory, so OpenView must have
 * run before they are called. CloseView clears the new-item marks for this inventory type.
 */
namespace Creatures
{
    public class ItemProtectionInvView : ContentsViewBase
    {
        enum Parts
        {
            InventoryPos = 1,
            NoData = 99
        }

        Inventory _inventory;

        UnityEngine.GameObject _noDataGObject;

        public ItemProtectionInvView()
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

            // The tab index is zero-based against the labels that follow, so 2 selects the third
            // label, Tab_Protection.
            ContentsViewBase._contentsFrame.OpenTabFrame(2,
                "Tab_Creature",
                "Tab_Weapon",
                "Tab_Protection",
                "Tab_Accessory",
                "Tab_Rune");

            // The third slot is this view's own tab, so it gets no callback.
            ContentsViewBase._contentsFrame.SetTabdelegate(new EventDelegate.Callback(GetView(ViewNo.Creature).OpenView),
                new EventDelegate.Callback(GetView(ViewNo.WeaponInventory).OpenView),
                null,
                new EventDelegate.Callback(GetView(ViewNo.AccessoryInventory).OpenView),
                new EventDelegate.Callback(GetView(ViewNo.RuneInventory).OpenView));
            GSingleton<StorageUser>.instance.itemProtectionSort.Sort(new SortItem(GSingleton<StorageUser>.instance.lastItemSortType, GSingleton<StorageUser>.instance.lastItemSortOrder));
            // The attached UI is cast to ItemInventory, so a component of another type throws
            // InvalidCastException.
            this._inventory = (ItemInventory)AddAttachUI(AttachUINo.ItemProtectionInventory, GetPart<UnityEngine.Transform>(Parts.InventoryPos));
            this._inventory.inventoryType = InventoryType.ProtectionInv;
            // The ids returned for InvenHideType.Equipped become the hide list.
            this._inventory.SetInvenType(false, this._inventory.GetHideIds(InvenHideType.Equipped).ToArray());
            this._inventory.RefreshAllDeckWithCheckState();
            this._inventory.SetSellButton();

            // Resets the scroll position and portrait callbacks, refreshes and sets the sell
            // button again, then turns touch on.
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
            // Runs before base.CloseView and uses the inventory type set in OpenView.
            GSingleton<StorageUser>.instance.ClearNewCreatureItemList(_inventory.inventoryType);
            base.CloseView();
        }
    }
}
