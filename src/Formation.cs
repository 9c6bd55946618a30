namespace Creatures
{
    /// <summary>
    /// A creature's slot in a deck of four; Max is the slot count.
    /// </summary>
    public enum Formation
    {
        None = -1,
        Leader = 0,
        Front = 1,
        Joker = 3,
        Max = 4,
    }
}
