namespace Creatures
{
    /// <summary>
    /// The eight attack directions in reading order, TopLeft (0) to BottomRight (7), the index of a
    /// creature's attack direction counts. Start and NONE mean no direction; End, Max, MaxCount and
    /// Count are the number of directions.
    /// </summary>
    public enum AttackDir
    {
        NONE = -1,
        Start = -1,
        TopLeft = 0,
        Top = 1,
        TopRight = 2,
        Left = 3,
        Right = 4,
        BottomLeft = 5,
        Bottom = 6,
        BottomRight = 7,
        End = 8,
        Max = 8,
        MaxCount = 8,
        Count = 8,
    }
}
