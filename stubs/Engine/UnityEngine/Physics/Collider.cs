// Stand-in for UnityEngine.Collider, BoxCollider, MeshCollider, BoxCollider2D (Unity engine): boxes whose world bounds come from the transform.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;
        public Bounds bounds { get { var (a, b) = Box(); return new Bounds((a + b) * 0.5f, b - a); } }
        internal (Vector3 min, Vector3 max) Box() => Box(transform.position, transform.rotation, Lossy(transform), LocalCenter, LocalSize * 0.5f);

        internal static Vector3 Lossy(Transform t)
        {
            var s = Vector3.one;
            for (; t != null; t = t.parent) { var l = t.localScale; s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z); }
            return s;
        }

        // World axis-aligned box around a local box (centre c, half size h) under position p, rotation r, scale s.
        internal static (Vector3 min, Vector3 max) Box(Vector3 p, Quaternion r, Vector3 s, Vector3 c, Vector3 h)
        {
            Vector3 mn = p, mx = p;
            for (int i = 0; i < 8; i++)
            {
                var l = new Vector3(c.x + ((i & 1) == 0 ? -h.x : h.x), c.y + ((i & 2) == 0 ? -h.y : h.y), c.z + ((i & 4) == 0 ? -h.z : h.z));
                var w = p + r * new Vector3(l.x * s.x, l.y * s.y, l.z * s.z);
                if (i == 0) { mn = w; mx = w; }
                mn = new Vector3(Math.Min(mn.x, w.x), Math.Min(mn.y, w.y), Math.Min(mn.z, w.z));
                mx = new Vector3(Math.Max(mx.x, w.x), Math.Max(mx.y, w.y), Math.Max(mx.z, w.z));
            }
            return (mn, mx);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    // No meshes here: a mesh collider is the unit box under its transform.
    public class MeshCollider : Collider { }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;
        public Bounds bounds
        {
            get
            {
                var (a, b) = Collider.Box(transform.position, transform.rotation, Collider.Lossy(transform), new Vector3(offset.x, offset.y, 0), new Vector3(size.x, size.y, 0) * 0.5f);
                return new Bounds((a + b) * 0.5f, b - a);
            }
        }
    }
}
