/*
 * Shows the rune inventory inside the shared contents frame. OpenView selects the rune tab, wires
 * the other four tabs to their views, sorts the stored rune list by the user's last sort type and
 * order, and attaches an ItemInventory that hides equipped items. SetDeckSettingMode and
 * RefreshInventory work on that attached inventory, so they depend on OpenView having run first.
 * Closing clears the new-item marks for the rune inventory type.
 */
namespace Creatures
{
    public class ItemRuneInvView : ContentsViewBase
    {
        enum Parts
        {
            InventoryPos = 1,
            NoData = 99
        }

        Inventory _inventory;

        UnityEngine.GameObject _noDataGObject;

        public ItemRuneInvView()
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

            // The index is zero-based over the five labels, so 4 picks the last one, Tab_Rune.
            ContentsViewBase._contentsFrame.OpenTabFrame(4,
                "Tab_Creature",
                "Tab_Weapon",
                "Tab_Protection",
                "Tab_Accessory",
                "Tab_Rune");

            // The final slot belongs to this view's own tab and stays null.
            ContentsViewBase._contentsFrame.SetTabdelegate(new EventDelegate.Callback(GetView(ViewNo.Creature).OpenView),
                new EventDelegate.Callback(GetView(ViewNo.WeaponInventory).OpenView),
                new EventDelegate.Callback(GetView(ViewNo.ProtectionInventory).OpenView),
                new EventDelegate.Callback(GetView(ViewNo.AccessoryInventory).OpenView),
                null);

            GSingleton<StorageUser>.instance.itemRuneSort.Sort(new SortItem(GSingleton<StorageUser>.instance.lastItemSortType, GSingleton<StorageUser>.instance.lastItemSortOrder));
            // The explicit cast to ItemInventory throws InvalidCastException if the attached
            // component is of another type.
            this._inventory = (ItemInventory)AddAttachUI(AttachUINo.ItemRuneInventory, GetPart<UnityEngine.Transform>(Parts.InventoryPos));
            this._inventory.inventoryType = InventoryType.RuneInv;
            // Items listed for InvenHideType.Equipped are passed as the hide ids.
            this._inventory.SetInvenType(false, this._inventory.GetHideIds(InvenHideType.Equipped).ToArray());
            this._inventory.RefreshAllDeckWithCheckState();
            this._inventory.SetSellButton();

            // Resets position and portrait callbacks, repeats the refresh and sell-button setup,
            // and enables touch on the inventory.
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
            // Clearing happens before base.CloseView, keyed by the type set in OpenView.
            GSingleton<StorageUser>.instance.ClearNewCreatureItemList(_inventory.inventoryType);
            base.CloseView();
        }
    }
}
