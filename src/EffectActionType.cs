namespace Creatures
{
    /// <summary>
    /// How a skill's effect moves (table column value).
    /// </summary>
    public enum EffectActionType
    {
        None = 0,
        Normal = 1,
        Straight = 2,
        FallDown = 3,
    }
}
