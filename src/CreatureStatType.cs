namespace Creatures
{
    /// <summary>
    /// A creature's stat type (table column value).
    /// No value is named in the game's code.
    /// </summary>
    public enum CreatureStatType
    {
    }
}
