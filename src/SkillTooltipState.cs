/*
 * Three tooltip states, Close, Doing and Open, numbered 0 to 2.
 */
namespace Creatures
{
    public enum SkillTooltipState
    {
        Close,
        Doing,
        Open,
    }
}
