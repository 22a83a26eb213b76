// Stand-in for UnityEngine.Gradient, GradientColorKey, GradientAlphaKey, AnimationCurve and Keyframe (Unity engine).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = (GradientColorKey[])colorKeys.Clone(); Array.Sort(this.colorKeys, (p, q) => p.time.CompareTo(q.time));
            this.alphaKeys = (GradientAlphaKey[])alphaKeys.Clone(); Array.Sort(this.alphaKeys, (p, q) => p.time.CompareTo(q.time));
        }

        public Color Evaluate(float time)
        {
            Color c = Sample(colorKeys, k => k.time, k => k.color, time);
            c.a = Sample(alphaKeys, k => k.time, k => new Vector4(k.alpha, 0, 0, 0), time).x;
            return c;
        }

        internal static Vector4 Sample<K>(K[] keys, Func<K, float> tf, Func<K, Vector4> vf, float t)
        {
            if (keys == null || keys.Length == 0) return new Vector4(1, 1, 1, 1);
            if (t <= tf(keys[0])) return vf(keys[0]);
            for (int i = 1; i < keys.Length; i++)
                if (t <= tf(keys[i]))
                {
                    float t0 = tf(keys[i - 1]), t1 = tf(keys[i]);
                    return Vector4.Lerp(vf(keys[i - 1]), vf(keys[i]), t1 > t0 ? (t - t0) / (t1 - t0) : 1);
                }
            return vf(keys[keys.Length - 1]);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] k = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get => (Keyframe[])k.Clone();
            set { k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(k, (p, q) => p.time.CompareTo(q.time)); }
        }
        /// <summary>
        /// Between neighbouring keys this interpolates linearly, and outside them it holds the end
        /// values. Unity's AnimationCurve follows each key's tangents for a smooth curve, so values
        /// between keys differ from Unity.
        /// </summary>
        public float Evaluate(float time) => k.Length == 0 ? 0 : Gradient.Sample(k, x => x.time, x => new Vector4(x.value, 0, 0, 0), time).x;
    }
}
