/// <summary>
/// Kinds of counter damage text (DamageHandler.ShowCounterDamage).
/// </summary>
public enum DamageType
{
    Counter = 0,
    CounterWeakPoint,
}
