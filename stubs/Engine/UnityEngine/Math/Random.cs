// Stand-in for UnityEngine.Random (Unity engine): a seedable pseudo-random source (Random.InitState).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random r = new System.Random();
        /// <summary>
        /// This seeds System.Random, so a given seed yields a different sequence from the same seed
        /// in Unity.
        /// </summary>
        public static void InitState(int seed) { r = new System.Random(seed); }
        public static float value => r.Next(0x1000001) / (float)0x1000000;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive < maxExclusive ? r.Next(minInclusive, maxExclusive) : minInclusive - r.Next(minInclusive - maxExclusive);
        public static Vector3 insideUnitSphere
        {
            get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1); return v; }
        }
    }
}
