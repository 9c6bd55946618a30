/*
 * Declares a UIBaseObject subclass whose body is empty and adds nothing.
 */
namespace Creatures
{
    public class RaidInfoNoRaid : UIBaseObject
    {

    }
}
