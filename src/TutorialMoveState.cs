/*
 * Tutorial move steps 0 to 2; Count, 3, equals the number of steps.
 */
namespace Creatures
{
    public enum TutorialMoveState
    {
        None = -1,
        FirstMove = 0,
        SecondMove = 1,
        ThirdMove = 2,
        Count = 3,
    }
}
