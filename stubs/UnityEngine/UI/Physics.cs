// Stand-in for the Unity engine's 3D physics queries: colliders (a point at their position: no
// collider shape is made here) and Physics.Raycast against the active, enabled colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        // Every collider made, so Raycast can find them; destroyed ones are dropped as it looks,
        // those of views not in a scene (loaded prefabs) are passed over.
        internal static readonly List<Collider> all = new List<Collider>();

        public Collider() { all.Add(this); }

        public bool enabled { get; set; } = true;

        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public static class Physics
    {
        // The nearest collider whose bounds the ray enters within maxDistance; a ray that starts
        // inside a collider does not hit it, as in Unity. Every object is on layer 0.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            Collider.all.RemoveAll(c => c == null);
            foreach (var c in Collider.all)
            {
                if (c.gameObject == null || !c.gameObject.IsLive || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & 1) == 0) continue;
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
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }
    }
}
