namespace Creatures
{
    /// <summary>
    /// What a quest or achievement counts (table and server value).
    /// No value is named in the game's code.
    /// </summary>
    public enum AchieveFunction
    {
    }
}
