/// <summary>
/// Where a battle creature is in its death or revival: dying until the death direction ends,
/// then EndDie; a revived creature ends at EndRevive.
/// </summary>
public enum DieState
{
    None = 0,
    Dying,
    EndDie,
    EndRevive,
}
