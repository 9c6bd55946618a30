/*
 * Shows the accessory page of the inventory tabs; it is tab index 3, which is why that delegate
 * slot is null. Each open sorts the stored accessory list by the user's last sort type and order,
 * then attaches an ItemInventory under the InventoryPos part. It hides equipped items and
 * refreshes the slots, the sell button and the frame's new-item badges. CloseView clears the
 * new-item markers for this inventory type before the base close.
 */
using UnityEngine;
using Creatures;
using creatures;
using static Util;
using Moo;

namespace Creatures
{
	public class ItemAccessoryInvView : ContentsViewBase
	{
		private Inventory _inventory;
        private GameObject _noDataGObject;

        enum Parts
        {
            InventoryPos = 1,
            NoData = 99,
        }

        public override void OnInitialize()
        {
            _noDataGObject = this.GetPart<GameObject>(Parts.NoData);
            // The no-data marker starts hidden.
            _noDataGObject.SetActive(false);
        }

        public override void OpenView()
        {
            base.OpenView();

            _contentsFrame.OpenTabFrame(3,
                "Tab_Creature"
                , "Tab_Weapon"
                , "Tab_Protection"
                , "Tab_Accessory"
                , "Tab_Rune");
            _contentsFrame.SetTabdelegate(
                GetView(ViewNo.Creature).OpenView,
                GetView(ViewNo.WeaponInventory).OpenView,
                GetView(ViewNo.ProtectionInventory).OpenView,
                null,
                GetView(ViewNo.RuneInventory).OpenView);

            // The stored list is sorted before the inventory UI is attached and refreshed.
            GSingleton<StorageUser>.instance.itemAccessorySort.Sort(new SortItem(GSingleton<StorageUser>.instance.lastItemSortType, GSingleton<StorageUser>.instance.lastItemSortOrder));
            _inventory = AddAttachUI(AttachUINo.ItemAccessoryInventory, this.GetPart<Transform>(Parts.InventoryPos)) as ItemInventory;
            _inventory.inventoryType = InventoryType.AccessoryInv;
            // The ids that GetHideIds returns for equipped items are passed in to be hidden from
            // this inventory.
            _inventory.SetInvenType(false, _inventory.GetHideIds(InvenHideType.Equipped).ToArray());
                
            _inventory.RefreshAllDeckWithCheckState();
            _inventory.SetSellButton();
            this.SetDeckSettingMode(false);

            _contentsFrame.RefreshNewIconAllInventory();
		}

        /// <summary>
        /// Moves the inventory back to its start position, resets its portrait callback, refreshes
        /// the slots and sell button, and sets whether touches are accepted, which is true unless
        /// the caller passes false.
        /// </summary>
        public void SetDeckSettingMode(bool isSettingMode, bool isInventoryTouchEnable = true)
        {
            _inventory.ResetPosition();

            _inventory.ResetPortraitCallFunc();

            _inventory.RefreshAllDeckWithCheckState();
            _inventory.SetSellButton();
            _inventory.isTouchEnable = isInventoryTouchEnable;
        }

        public void RefreshInventory()
        {
            _inventory.RefreshAllDeckWithCheckState();
        }

        public override void CloseView()
        {
            // Clears new markers only for accessories, using the type set in OpenView.
            GSingleton<StorageUser>.instance.ClearNewCreatureItemList(_inventory.inventoryType);
            base.CloseView();
        }
    }
}
