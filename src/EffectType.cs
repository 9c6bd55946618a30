/// <summary>
/// Which effect root a creature effect is put under (DirectionHandler.ShowCreatureEffect).
/// </summary>
public enum EffectType
{
    Normal = 0,
    Ability,
}
