/*
 * Who uses a skill; None is -1 so Player starts at zero.
 */
namespace Creatures
{
    public enum SkillUserType
    {
        None = -1,
        Player = 0,
        EnemyPvP = 1,
        AI = 2,
        Tutorial = 3,
    }
}
