// Stand-in for UnityEngine.Bounds: only min and max, as NGUI stand-in callers use them.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min;
        public Vector3 max;
    }
}
