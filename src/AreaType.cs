/// <summary>
/// The kind of a dungeon area (TableArea): an ordinary area (None), the boss area at a dungeon's
/// end, the raid boss area, or a blitz area.
/// </summary>
public enum AreaType
{
    None = 0,
    BigBoss = 1,
    RaidBoss = 2,
    Blitz = 3,
}
