/*
 * Trigger moments numbered 1 to 4: click, finished, awake, start.
 */
namespace Creatures
{
    public enum WhenTheCall
    {
        Click       = 1,
        Finished    = 2,
        Awake       = 3,
        Start       = 4,
    };
}
