namespace Creatures
{
    /// <summary>
    /// Where the player goes from a dungeon's result.
    /// </summary>
    public enum DungeonResultState
    {
        None,
        MainView,
        AgainDungeon,
        NextDungeon,
        MoveShop,
        MoveInventory,
        AbandonDungeon,
    }
}
