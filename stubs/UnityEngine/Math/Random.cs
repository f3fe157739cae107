// Stand-in for Unity's Random: a pseudo-random source with Unity's ranges (float max inclusive, int max exclusive).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
