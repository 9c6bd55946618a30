namespace Creatures
{
    /// <summary>
    /// How a skill's effect is spread over its targets (table column value).
    /// </summary>
    public enum EffectSprayType
    {
        None = 0,
        Serial = 1,
    }
}
