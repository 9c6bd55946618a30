/// <summary>
/// How a dungeon shows in a dungeon list: not yet reachable, newly open, or cleared.
/// </summary>
public enum DungeonState
{
    Lock = 0,
    New = 1,
    Cleared = 2,
}
