// Stand-in for Unity's UnityEngine.Space: the frame a rotation is given in.
namespace UnityEngine
{
    public enum Space
    {
        Self
    }
}
