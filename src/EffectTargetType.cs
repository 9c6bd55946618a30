namespace Creatures
{
    /// <summary>
    /// Where a skill's effect plays (table column value).
    /// </summary>
    public enum EffectTargetType
    {
        None = 0,
        Target = 1,
        Tile = 2,
        ExceptOnTile = 3,
        WideOnce = 4,
        WideRandom = 5,
    }
}
