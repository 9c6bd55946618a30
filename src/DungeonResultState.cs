/// <summary>
/// Where the player goes after a dungeon result (StorageDungeon.dungeonResultState); the main view
/// reads it when the contents scene opens again.
/// </summary>
public enum DungeonResultState
{
    None = 0,
    MainView = 1,
    AgainDungeon = 2,
    NextDungeon = 3,
    MoveShop = 4,
    MoveInventory = 5,
    AbandonDungeon = 6,
}
