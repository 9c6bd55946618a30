/// <summary>
/// The bonus kinds of an event region (StorageDungeon.GetTotalBonusByType).
/// </summary>
public enum EventBonusType
{
    ApBonus = 0,
    ExpBonus = 1,
    GoldBonus = 2,
    DropBonus = 3,
    CrystalBonus = 4,
}
