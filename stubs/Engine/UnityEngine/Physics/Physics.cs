// Stand-in for UnityEngine.Physics, RaycastHit, Collision, QueryTriggerInteraction (Unity engine): overlap and sweep queries over the colliders' world boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        internal Collider c;
        public Collider collider => c;
        public Transform transform => c != null ? c.transform : null;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// UseGlobal is treated as Collide here, whereas Unity follows Physics.queriesHitTriggers.
        /// </summary>
        static IEnumerable<Collider> All(int mask, QueryTriggerInteraction q) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy
                && (mask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore));

        static Vector3 Clamp(Vector3 p, Vector3 a, Vector3 b) =>
            new Vector3(Math.Clamp(p.x, a.x, b.x), Math.Clamp(p.y, a.y, b.y), Math.Clamp(p.z, a.z, b.z));

        /// <summary>
        /// Unity tests the oriented box against each collider's real shape; here both sides are
        /// world axis-aligned boxes, so rotated boxes report extra hits.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var (a, b) = Collider.Box(center, orientation, Vector3.one, Vector3.zero, halfExtents);
            return All(layerMask, queryTriggerInteraction).Where(c =>
            {
                var (m, n) = c.Box();
                return a.x <= n.x && m.x <= b.x && a.y <= n.y && m.y <= b.y && a.z <= n.z && m.z <= b.z;
            }).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int n = 0;
            foreach (var c in All(layerMask, queryTriggerInteraction))
            {
                if (n == results.Length) break;
                var (a, b) = c.Box();
                if ((Clamp(position, a, b) - position).sqrMagnitude <= radius * radius) results[n++] = c;
            }
            return n;
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            // The rotated query box becomes its world axis-aligned box before the sweep, unlike
            // Unity's oriented sweep.
            var (a, b) = Collider.Box(center, orientation, Vector3.one, Vector3.zero, halfExtents);
            return Sweep(center, (b - a) * 0.5f, direction, maxDistance, layerMask, queryTriggerInteraction, out _);
        }

        /// <summary>
        /// Unity sweeps a true sphere; this sweeps a cube of half size radius, so corners hit
        /// sooner.
        /// </summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Sweep(ray.origin, new Vector3(radius, radius, radius), ray.direction, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        // Moves a box of half size h from o along d; the nearest collider box it meets within max is hit.
        // Like Unity, colliders already overlapping at the start are not reported.
        static bool Sweep(Vector3 o, Vector3 h, Vector3 d, float max, int mask, QueryTriggerInteraction q, out RaycastHit hit)
        {
            hit = default;
            d = d.normalized;
            float best = float.MaxValue;
            float[] O = { o.x, o.y, o.z }, D = { d.x, d.y, d.z };
            foreach (var c in All(mask, q))
            {
                var (a, b) = c.Box();
                float[] A = { a.x - h.x, a.y - h.y, a.z - h.z }, B = { b.x + h.x, b.y + h.y, b.z + h.z };
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                for (int i = 0; i < 3 && t0 <= t1; i++)
                {
                    if (Math.Abs(D[i]) < 1e-8f) { if (O[i] < A[i] || O[i] > B[i]) t0 = float.PositiveInfinity; continue; }
                    float u = (A[i] - O[i]) / D[i], v = (B[i] - O[i]) / D[i];
                    t0 = Math.Max(t0, Math.Min(u, v)); t1 = Math.Min(t1, Math.Max(u, v));
                }
                if (t0 > t1 || t0 < 0 || t0 > max || t0 >= best) continue;
                best = t0;
                var at = o + d * t0;
                var p = Clamp(at, a, b);
                var nrm = at - p;
                hit = new RaycastHit { point = p, normal = nrm.sqrMagnitude > 0 ? nrm.normalized : -d, distance = t0, c = c };
            }
            return best != float.MaxValue;
        }
    }
}
