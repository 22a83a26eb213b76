// Stand-in for UnityEngine.Bounds, Rect and Ray (Unity engine): axis-aligned boxes, 2D rects and rays.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get => extents * 2; set => extents = value * 0.5f; }
        /// <summary>
        /// Min and max can only be read here, whereas Unity's Bounds also lets them be set.
        /// </summary>
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Ray
    {
        Vector3 d;
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; d = direction.normalized; }
        public Vector3 direction { get => d; set => d = value.normalized; }
    }
}
