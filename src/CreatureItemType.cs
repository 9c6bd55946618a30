namespace Creatures
{
    /// <summary>
    /// An item's kind (table column value): the slot it is equipped in.
    /// </summary>
    public enum CreatureItemType
    {
        Dedicated = 0,
        Weapon = 1,
        Protection = 2,
        Accessory = 3,
        Rune = 4,
    }
}
