/*
 * Talk box kinds; None is 0, the rest numbered 1 to 3.
 */
namespace Creatures
{
    public enum TalkBoxType
    {
        None = 0,
        Ability,
        Normal,
        MainUI,
    }
}
