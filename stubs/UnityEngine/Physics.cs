// Stand-in for Unity's physics: sphere and axis-aligned box colliders, rigidbodies that move by
// their velocity, raycasts over the scene's colliders and layer masks. Not Unity (no gravity, no
// collision response).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal abstract bool Contains(Vector3 point);
        internal abstract bool Intersect(Vector3 origin, Vector3 direction, out float distance);
        internal abstract Vector3 Min { get; }
        internal abstract Vector3 Max { get; }

        internal bool Overlaps(Collider other)
        {
            if (this is SphereCollider a && other is SphereCollider b)
                return Vector3.Distance(a.Center, b.Center) <= a.radius + b.radius;
            SphereCollider sphere = this as SphereCollider ?? other as SphereCollider;
            Collider box = sphere == this ? other : this;
            if (sphere != null)
            {
                Vector3 c = sphere.Center;
                var nearest = new Vector3(Math.Clamp(c.x, box.Min.x, box.Max.x), Math.Clamp(c.y, box.Min.y, box.Max.y), Math.Clamp(c.z, box.Min.z, box.Max.z));
                return Vector3.Distance(nearest, c) <= sphere.radius;
            }
            return Min.x <= other.Max.x && Max.x >= other.Min.x && Min.y <= other.Max.y && Max.y >= other.Min.y && Min.z <= other.Max.z && Max.z >= other.Min.z;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// The offset and radius ignore the transform's rotation and scale, which Unity applies to
        /// a SphereCollider's center and radius.
        /// </summary>
        internal Vector3 Center { get { return transform.position + center; } }
        internal override Vector3 Min { get { return Center - Vector3.one * radius; } }
        internal override Vector3 Max { get { return Center + Vector3.one * radius; } }

        internal override bool Contains(Vector3 point)
        {
            return Vector3.Distance(point, Center) < radius;
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance)
        {
            Vector3 m = origin - Center;
            float b = Vector3.Dot(m, direction);
            float c = m.sqrMagnitude - radius * radius;
            float discriminant = b * b - c;
            distance = -b - (float)Math.Sqrt(Math.Max(discriminant, 0f));
            return discriminant >= 0f && distance >= 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// The box stays axis-aligned and unscaled, whereas Unity's BoxCollider turns and scales
        /// with its transform.
        /// </summary>
        internal override Vector3 Min { get { return transform.position + center - size / 2f; } }
        internal override Vector3 Max { get { return transform.position + center + size / 2f; } }

        internal override bool Contains(Vector3 p)
        {
            Vector3 min = Min, max = Max;
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance)
        {
            float near = 0f, far = float.MaxValue;
            Vector3 min = Min, max = Max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(direction[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i];
                float t2 = (max[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Adds to velocity even when isKinematic is set, with no mass to divide by, whereas
            // Unity ignores forces on a kinematic body and divides by mass.
            velocity += mode == ForceMode.Impulse ? force : force * Host.FrameTime;
        }
    }

    public struct RaycastHit
    {
        internal Collider collider { get; set; }
        public Vector3 point { get; internal set; }
        internal float distance { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponentInParent<Rigidbody>(); } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        // The nearest enabled, non-trigger collider in the mask, passing over one that holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider collider in Host.LiveComponents<Collider>().ToList())
            {
                // Triggers are always passed over, whereas Unity's raycasts hit triggers by
                // default.
                if (!collider.enabled || collider.isTrigger || (layerMask & (1 << collider.gameObject.layer)) == 0 || collider.Contains(origin))
                    continue;
                if (collider.Intersect(origin, dir, out float distance) && distance <= best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = collider, distance = distance, point = origin + dir * distance };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Target" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(layer => layer >= 0).Aggregate(0, (mask, layer) => mask | (1 << layer));
        }
    }
}
