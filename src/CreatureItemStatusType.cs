namespace Creatures
{
    /// <summary>
    /// Whether an item or item ability carries an ability (table column value).
    /// </summary>
    public enum CreatureItemStatusType
    {
        None = 0,
        ItemAbility = 1,
    }
}
