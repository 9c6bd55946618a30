namespace Creatures
{
    /// <summary>
    /// When a skill acts (table column value).
    /// </summary>
    public enum ActiveType
    {
        Charge = 1,
        Leader = 2,
        Dungeon = 3,
        GuildBuff = 4,
    }
}
