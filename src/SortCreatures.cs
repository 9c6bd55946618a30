using System.Collections.Generic;
using Creatures;

/// <summary>
/// Orders creatures by one key of InvenSortType, highest first when descending; ties go by table
/// index, then by creature id, so the order is always the same.
/// </summary>
public class SortCreatures : IComparer<CreatureData>
{
    private InvenSortType _sortType;
    private bool _isDescending;

    public SortCreatures(InvenSortType sortType, bool isDescending)
    {
        _sortType = sortType;
        _isDescending = isDescending;
    }

    public int Compare(CreatureData left, CreatureData right)
    {
        int result = GetKey(left).CompareTo(GetKey(right));

        if (0 == result)
        {
            result = left.tableIndex.CompareTo(right.tableIndex);
        }

        if (0 == result)
        {
            result = left.creatureId.CompareTo(right.creatureId);
        }

        return _isDescending ? -result : result;
    }

    private int GetKey(CreatureData data)
    {
        switch (_sortType)
        {
            case InvenSortType.Grade: return (int)TableCreature.GetGradeType(data.tableIndex);
            case InvenSortType.Rarity: return TableCreature.GetRarity(data.tableIndex);
            case InvenSortType.Level: return data.level;
            case InvenSortType.Elemental: return (int)TableCreature.GetElemental(data.tableIndex);
            case InvenSortType.Cost: return TableCreature.GetCost(data.tableIndex);
            case InvenSortType.Race: return (int)TableCreature.GetRace(data.tableIndex);
            default: return 0;
        }
    }
}
