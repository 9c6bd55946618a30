/*
 * Team sides from -1 to 2; Count, 3, equals the number of non-None entries.
 */
namespace Creatures
{
    public enum TeamEnum
    {
        None = -1,
        BlueTeam = 0,
        RedTeam = 1,
        CreatureUI = 2,
        Count = 3
    }
}
