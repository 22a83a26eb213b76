// Stand-in for UnityEngine.Material and Shader (Unity engine): a named colour plus vector properties, no GPU.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Unlike Unity, which returns null for an unknown shader, this always returns one.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader) { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var kv in source._vectors) _vectors[kv.Key] = kv.Value;
        }

        public Vector4 GetVector(string name) => _vectors.TryGetValue(name, out var v) ? v : default;
        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
    }
}
