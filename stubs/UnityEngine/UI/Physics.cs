// Stand-in for the Unity engine's 3D physics queries: colliders with world bounds and
// Physics.Raycast against the bounds of the active, enabled colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        // Every collider made, so Raycast can find them; destroyed ones are dropped as it looks,
        // those of views not in a scene (loaded prefabs) are passed over.
        internal static readonly List<Collider> all = new List<Collider>();

        public Collider() { all.Add(this); }

        public bool enabled { get; set; } = true;

        // Axis-aligned world box around the collider's local box.
        public Bounds bounds
        {
            get
            {
                Vector3 c = LocalCenter, e = LocalExtents, min = Vector3.zero, max = Vector3.zero;
                for (int i = 0; i < 8; i++)
                {
                    var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                    min = i == 0 ? p : new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = i == 0 ? p : new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalExtents { get { return Vector3.zero; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalExtents { get { return size * 0.5f; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalExtents { get { return new Vector3(radius, radius, radius); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // The nearest collider whose bounds the ray enters within maxDistance; a ray that starts
        // inside a collider does not hit it, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            Collider.all.RemoveAll(c => c == null);
            foreach (var c in Collider.all)
            {
                if (c.gameObject == null || !c.gameObject.IsLive || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = Axis(origin, a), d = Axis(dir, a), lo = Axis(b.min, a), hi = Axis(b.max, a);
                    if (d == 0f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    tNear = Mathf.Max(tNear, Mathf.Min(t1, t2));
                    tFar = Mathf.Min(tFar, Mathf.Max(t1, t2));
                }
                if (miss || tNear > tFar || tNear < 0f || tNear > best) continue;
                best = tNear;
                hitInfo = new RaycastHit { point = origin + dir * tNear, distance = tNear, collider = c };
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }
    }
}
