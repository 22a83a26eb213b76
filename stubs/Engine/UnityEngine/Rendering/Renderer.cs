// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, Light (Unity engine): material slots, line points, light intensity.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        bool _own;

        // Like Unity, reading material gives this renderer its own copy of a shared one first.
        public Material material
        {
            get
            {
                if (!_own && m_Material != null) { m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" }; _own = true; }
                return m_Material;
            }
            set { m_Material = value; _own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }
}
