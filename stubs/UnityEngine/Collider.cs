// Stand-in for Unity's Collider and BoxCollider: a box that Physics.Raycast hits; no other physics runs headless.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
