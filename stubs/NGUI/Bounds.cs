// Temporary stand-in for Unity's UnityEngine.Bounds (UIScrollView.bounds), until stubs/UnityEngine has it.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min;
        public Vector3 max;
    }
}
