namespace Creatures
{
    /// <summary>
    /// A creature's or skill's element (table column value); None is no element.
    /// </summary>
    public enum ElementalType
    {
        None = 0,
        Fire = 1,
        Water = 2,
        Forest = 3,
        Light = 4,
        Dark = 5,
        Neutral = 6,
    }
}
