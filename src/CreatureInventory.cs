using System.Collections.Generic;
using Creatures;
using UnityEngine;

/// <summary>
/// The creature inventory part: the owned creatures in the stored sort order. A creature in a
/// deck shows as equipped, one asked for a guild upgrade as upgrading. The tutorials point at
/// its portraits through the GetXxxPortrait lookups.
/// </summary>
public class CreatureInventory : Inventory
{
    private int _hideMaterialId = -1;
    private int _frontTableId = -1;

    protected virtual bool IsInDeck(int creatureId)
    {
        return FormationDeck.IsInMyDecks(creatureId);
    }

    /// <summary>
    /// baseCreatureId (-1 for none) and the creatures that any of types hides; also the reinforce
    /// material set by SetHideMatId since the last call.
    /// </summary>
    public List<int> GetHideCreatureIds(int baseCreatureId, params InvenHideType[] types)
    {
        List<int> hideIds = GetHideIds(baseCreatureId, types);

        if (-1 != _hideMaterialId)
        {
            hideIds.Add(_hideMaterialId);
            _hideMaterialId = -1;
        }

        return hideIds;
    }

    /// <summary>
    /// The reinforce material already chosen, so it cannot also be picked as the feed.
    /// </summary>
    public void SetHideMatId(int creatureId)
    {
        _hideMaterialId = creatureId;
    }

    /// <summary>
    /// The creatures of tableId come first in the list, where the tutorial can point at them.
    /// </summary>
    public void SetReinforceMatSolt(int tableId)
    {
        _frontTableId = tableId;
    }

    public int GetThisTotalInventoryCreature()
    {
        return invenIds.Count;
    }

    public PortraitBase GetPortraitByCreatureId(int creatureId)
    {
        int index = GetPortraitIndex(creatureId);
        return -1 == index ? null : (PortraitBase)_portraits[index];
    }

    public IconPortrait GetPortrait(int index)
    {
        return index < invenIds.Count ? (IconPortrait)_portraits[index] : null;
    }

    public IconPortrait GetPortraitByTableId(int tableId)
    {
        return FindPortrait(creature => creature.tableIndex == tableId, 0);
    }

    /// <summary>
    /// The first creature in no deck.
    /// </summary>
    public IconPortrait GetFreePortrait()
    {
        return FindPortrait(creature => false == IsInDeck(creature.creatureId), 0);
    }

    /// <summary>
    /// The first creature in no deck whose table index is one of tableIds.
    /// </summary>
    public IconPortrait GetFreePortrait(List<int> tableIds)
    {
        return FindPortrait(creature => false == IsInDeck(creature.creatureId) && tableIds.Contains(creature.tableIndex), 0);
    }

    public IconPortrait GetNotMaterialFreePortrait()
    {
        return FindPortrait(creature => false == IsInDeck(creature.creatureId) && false == IsMaterial(creature), 0);
    }

    /// <summary>
    /// The index-th material creature of the list.
    /// </summary>
    public IconPortrait GetMaterialPortraitByIndex(int index)
    {
        return FindPortrait(IsMaterial, index);
    }

    /// <summary>
    /// The creature the creature-mix tutorial gave as its index-th mix partner.
    /// </summary>
    public IconPortrait GetCreatureMixTutorialTargetPortrait(int index)
    {
        return GetPortraitByTableId(TableTutorialReward.GetRewardNoList(MixTutorialRewardNo)[index]);
    }

    private const int MixTutorialRewardNo = 14;

    protected override List<int> GetAllIds()
    {
        StorageUser user = GSingleton<StorageUser>.instance;
        List<int> ids = new List<int>();

        foreach (CreatureData creature in user.creatureSort)
        {
            if (user.invenCreatures.ContainsKey(creature.creatureId))
            {
                if (creature.tableIndex == _frontTableId)
                {
                    ids.Insert(0, creature.creatureId);
                }
                else
                {
                    ids.Add(creature.creatureId);
                }
            }
        }

        return ids;
    }

    protected override SlotBase CreatePortrait(Transform parent)
    {
        return ResourceLoader.CreatePrefab("UI", "Portrait.prefab", parent).GetComponent<IconPortrait>();
    }

    protected override void SetPortrait(SlotBase slot, int id)
    {
        IconPortrait portrait = (IconPortrait)slot;
        CreatureData creature = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(id);

        portrait.SetPortrait(creature);
        portrait.EnableLockIcon(creature.isLock);

        if (id == GSingleton<StorageUser>.instance.requestedCreatureId)
        {
            portrait.ChangeState(PortraitState.Upgrade);
        }
        else if (IsInDeck(id))
        {
            portrait.ChangeState(PortraitState.Equipped);
        }
        else
        {
            portrait.ChangeState(PortraitState.Normal);
        }
    }

    protected override void OpenDetailPopup()
    {
        CreaturePopup popup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);
        popup.OpenPopup(PortraitBase.current.creatureData);
    }

    protected override void SortStorage()
    {
        StorageUser user = GSingleton<StorageUser>.instance;
        user.creatureSort.Sort(new SortCreatures(user.lastSortType, user.lastSortOrder));
    }

    protected override bool IsHidden(int id, InvenHideType type, int baseId)
    {
        StorageUser user = GSingleton<StorageUser>.instance;
        CreatureData creature = user.GetCreatureDataAsNo(id);
        int rarity = TableCreature.GetRarity(creature.tableIndex);
        bool isMaxLevel = TableCreature.GetMaxLevel(creature.tableIndex) <= creature.level;

        switch (type)
        {
            case InvenHideType.MaxLevel: return isMaxLevel;
            case InvenHideType.NotMaxLevel: return false == isMaxLevel;
            case InvenHideType.NotMaxReinforce: return creature.upgradePlus < TableCreatureUpgrade.GetMaxUpgradeTier(rarity);
            case InvenHideType.DifferentRarity: return -1 != baseId && rarity != TableCreature.GetRarity(user.GetCreatureDataAsNo(baseId).tableIndex);
            case InvenHideType.Equipped: return IsInDeck(id);
            case InvenHideType.Upgrade: return id == user.requestedCreatureId;
            case InvenHideType.MaterialCreature: return IsMaterial(creature);
            case InvenHideType.MaxRarity: return TableCreature.GetMaxRarity(creature.tableIndex) <= rarity;
            case InvenHideType.Lock: return creature.isLock;
            default: return false;
        }
    }

    private static bool IsMaterial(CreatureData creature)
    {
        return RaceType.Material == TableCreature.GetRace(creature.tableIndex);
    }

    /// <summary>
    /// The count-th (from 0) shown portrait whose creature matches.
    /// </summary>
    private IconPortrait FindPortrait(System.Predicate<CreatureData> match, int count)
    {
        for (int i = 0; i < invenIds.Count; ++i)
        {
            if (match(GSingleton<StorageUser>.instance.GetCreatureDataAsNo(invenIds[i])) && 0 == count--)
            {
                return (IconPortrait)_portraits[i];
            }
        }

        return null;
    }
}
