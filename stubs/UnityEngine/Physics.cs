// Stand-in for Unity's Physics, Ray, RaycastHit and LayerMask: a ray hits the box colliders of active objects; nothing else of physics runs headless.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// The nearest enabled box collider of an active object that the ray passes through within
        /// maxDistance (a box is its object's position plus its center, of its size; rotation and
        /// scale are not applied). A ray that starts inside a box hits it at once.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float nearest = maxDistance;
            foreach (Object found in Player.FindAll(typeof(BoxCollider)))
            {
                BoxCollider box = (BoxCollider)found;
                float distance;
                if (box.enabled && Enters(ray, box.transform.position + box.center, box.size * 0.5f, out distance) && (distance < nearest || hitInfo.collider == null && distance <= nearest))
                {
                    hitInfo.collider = box;
                    nearest = distance;
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray, out hitInfo, maxDistance);
        }

        /// <summary>The distance along the ray at which it enters the box, if it does.</summary>
        static bool Enters(Ray ray, Vector3 center, Vector3 half, out float distance)
        {
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { center.x - half.x, center.y - half.y, center.z - half.z };
            float[] high = { center.x + half.x, center.y + half.y, center.z + half.z };
            float near = 0f, far = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis])
                        far = -1f;
                    continue;
                }
                float first = (low[axis] - origin[axis]) / direction[axis];
                float second = (high[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(first, second));
                far = Math.Min(far, Math.Max(first, second));
            }
            distance = near;
            return near <= far;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct LayerMask
    {
        static readonly System.Collections.Generic.List<string> layers = new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>
        /// The index of a layer: Unity's built-in ones, and each other name (the project's settings
        /// would have held it) gets the next free index on first lookup.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (layerName.Length == 0)
                return -1;
            if (!layers.Contains(layerName))
                layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
    }
}
