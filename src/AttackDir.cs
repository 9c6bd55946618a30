namespace Creatures
{
    /// <summary>
    /// The eight attack directions around a tile, in the order the direction and range tables list
    /// them. Start (or NONE) is "no direction"; End, Count, Max and MaxCount all bound the loops.
    /// </summary>
    public enum AttackDir
    {
        Start = -1,
        NONE = -1,
        TopLeft = 0,
        Top = 1,
        TopRight = 2,
        Left = 3,
        Right = 4,
        BottomLeft = 5,
        Bottom = 6,
        BottomRight = 7,
        End = 8,
        Count = 8,
        Max = 8,
        MaxCount = 8,
    }
}
