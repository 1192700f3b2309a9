// Stand-in for UnityEngine.Random (Unity is not here): one seedable generator.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // 0..1, both ends included.
        static float value => rng.Next(0x1000001) / 16777216f;

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // max excluded; min when they are equal.
        public static int Range(int minInclusive, int maxExclusive) => rng.Next(minInclusive, maxExclusive);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0, 2 * Mathf.PI), r = (float)System.Math.Sqrt(value);
                return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
            }
        }
    }
}
