/// <summary>
/// Serial numbers of requests that are not tied to a server command of their own.
/// </summary>
public enum MiscCommand
{
    ABANDON_DUNGEON = 1,
}
