// Stand-in for UnityEngine.Gizmos (Unity engine): draw calls are kept in Gizmos.Calls for the caller to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static readonly List<(string kind, Vector3 center, Vector3 size, Color color, Matrix4x4 matrix)> Calls = new List<(string, Vector3, Vector3, Color, Matrix4x4)>();

        static Gizmos() => Host.AddResetter(() => { Calls.Clear(); color = Color.white; matrix = Matrix4x4.identity; });

        public static void DrawCube(Vector3 center, Vector3 size) => Calls.Add(("Cube", center, size, color, matrix));
        public static void DrawWireCube(Vector3 center, Vector3 size) => Calls.Add(("WireCube", center, size, color, matrix));
    }
}
