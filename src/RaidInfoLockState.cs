/*
 * Declares an empty UIBaseObject subclass that adds no members or behavior.
 */
namespace Creatures
{
    public class RaidInfoLockState : UIBaseObject
    {
        
    }
}
