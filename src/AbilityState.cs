/// <summary>
/// Whether an item or creature ability can still fire.
/// </summary>
public enum AbilityState
{
    Disable = 0,
    Enable,
}
