// Stand-in for UnityEngine (the Unity engine is not on this machine): Random, from a seeded
// System.Random (Engine.Reset reseeds it with 0).
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random source = new System.Random(0);

        // max is exclusive.
        public static int Range(int min, int max)
        {
            return max <= min ? min : source.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)source.NextDouble() * (max - min);
        }
    }
}
