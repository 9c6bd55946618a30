using Creatures;
using creatures;
using UnityEngine;

/// <summary>
/// Equips an item on a creature (EQUIP_ITEM). With viewType CreatureInv the item is set
/// (SetSelectItemData) and the creature is picked from the creature inventory; with an item
/// inventory type the creature is set (selectedCreatureId) and the item is picked from that
/// inventory. The done button sends the pair; the creature's slot then holds the item.
/// </summary>
public class ItemEquipView : ContentsViewBase
{
    enum Parts
    {
        InventoryPos = 1,
        DoneButton,
        NowInfo,
        SelectInfo,
    }

    public InventoryType viewType = InventoryType.WeaponInv;
    public int selectedCreatureId = -1;
    public UIButton doneButton;
    public Inventory inventory;

    private int _selectedItemId = -1;
    private UILabel _nowInfo;
    private UILabel _selectInfo;

    public override void OnInitialize()
    {
        doneButton = GetPart<UIButton>(Parts.DoneButton);
        _nowInfo = GetPart<UILabel>(Parts.NowInfo);
        _selectInfo = GetPart<UILabel>(Parts.SelectInfo);
        EventDelegate.Add(doneButton.onClick, SendEquipItem);
    }

    public void SetSelectItemData(int itemId)
    {
        _selectedItemId = itemId;
    }

    public override void OpenView()
    {
        base.OpenView();

        if (InventoryType.CreatureInv == viewType)
        {
            selectedCreatureId = -1;
        }
        else
        {
            _selectedItemId = -1;
        }

        inventory = (Inventory)AddAttachUI(MuiltipleSellView.GetInventoryNo(viewType), GetPart<Transform>(Parts.InventoryPos));
        inventory.inventoryType = viewType;
        inventory.SetInvenType(true, new int[0]);
        inventory.RefreshAllDeckWithCheckState();
        inventory.SetPortraitFunc(SelectPortrait);
        inventory.ResetPosition();

        _nowInfo.text = string.Empty;
        RefreshSelectInfo();
    }

    /// <summary>
    /// Shows what the creature wears now in the slot of type, to compare with the pick.
    /// </summary>
    public void SetNowInfo(CreatureItemType type, int creatureId)
    {
        int itemId = GetSlotItemId(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(creatureId), type);
        _nowInfo.text = 0 < itemId ? GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(itemId).ItemName : string.Empty;
    }

    private void SelectPortrait()
    {
        if (InventoryType.CreatureInv == viewType)
        {
            selectedCreatureId = PortraitBase.current.creatureId;
        }
        else
        {
            _selectedItemId = ItemPortraitBase.current.itemId;
        }

        inventory.selectedIds.Clear();
        inventory.selectedIds.Add(InventoryType.CreatureInv == viewType ? selectedCreatureId : _selectedItemId);
        inventory.RefreshAllDeckWithCheckState();
        RefreshSelectInfo();
    }

    private void RefreshSelectInfo()
    {
        doneButton.isEnabled = -1 != selectedCreatureId && -1 != _selectedItemId;
        _selectInfo.text = -1 == _selectedItemId ? string.Empty : GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(_selectedItemId).ItemName;
    }

    private void SendEquipItem()
    {
        if (-1 == selectedCreatureId || -1 == _selectedItemId)
        {
            return;
        }

        Request request = new Request();
        request.creature_id = selectedCreatureId;
        request.item_id = _selectedItemId;
        SendGameServer(C2S_Command.EQUIP_ITEM, request, ResponseEquipItem);
    }

    /// <summary>
    /// The item leaves the creature that wore it, takes the place of the creature's item of that
    /// kind, and the creature's popup shows the result.
    /// </summary>
    private void ResponseEquipItem(Response msg)
    {
        StorageUser user = GSingleton<StorageUser>.instance;
        ItemData item = user.GetInvenItemDataAsNo(_selectedItemId);

        foreach (CreatureData owner in user.invenCreatures.Values)
        {
            if (GetSlotItemId(owner, item.type) == item.itemId)
            {
                SetSlotItemId(owner, item.type, 0);
                owner.ComposeItemDataList();
            }
        }

        CreatureData creature = user.GetCreatureDataAsNo(selectedCreatureId);
        user.itemEquipList.Remove(GetSlotItemId(creature, item.type));
        SetSlotItemId(creature, item.type, item.itemId);
        user.itemEquipList.Add(item.itemId);
        creature.ComposeItemDataList();

        CreaturePopup popup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);
        popup.OpenPopup(creature);
    }

    private static int GetSlotItemId(CreatureData creature, CreatureItemType type)
    {
        switch (type)
        {
            case CreatureItemType.Weapon: return creature.itemEquipWeapon;
            case CreatureItemType.Protection: return creature.itemEquipProtection;
            case CreatureItemType.Accessory: return creature.itemEquipAccessory;
            case CreatureItemType.Rune: return creature.itemEquipRune;
            default: return creature.itemDedicated;
        }
    }

    private static void SetSlotItemId(CreatureData creature, CreatureItemType type, int itemId)
    {
        switch (type)
        {
            case CreatureItemType.Weapon: creature.itemEquipWeapon = itemId; break;
            case CreatureItemType.Protection: creature.itemEquipProtection = itemId; break;
            case CreatureItemType.Accessory: creature.itemEquipAccessory = itemId; break;
            case CreatureItemType.Rune: creature.itemEquipRune = itemId; break;
            default: creature.itemDedicated = itemId; break;
        }
    }
}
