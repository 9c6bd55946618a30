namespace Creatures
{
    /// <summary>
    /// Base of the data that a list row (SimpleInfoBase) shows.
    /// </summary>
    public class DataStructBase
    {
    }
}
