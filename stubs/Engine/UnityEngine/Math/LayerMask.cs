// Stand-in for UnityEngine.LayerMask and the Space enum (Unity engine): layer bit masks.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
    }

    public enum Space { World = 0, Self = 1 }
}
