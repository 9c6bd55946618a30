/*
 * Declares an empty UIBaseObject subclass with no members of its own.
 */
namespace Creatures
{
    public class RaidInfoEndState : UIBaseObject
    {
        
    }
}
