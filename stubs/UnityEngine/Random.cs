// Stand-in for UnityEngine.Random (Unity is not to be had here), backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private const int STEPS = 1 << 24;
        private static System.Random _random = new System.Random();

        public static void InitState(int seed_) { _random = new System.Random(seed_); }

        // 0..1, both ends included.
        public static float value { get { return _random.Next(STEPS + 1) / (float)STEPS; } }

        // min..max, both ends included.
        public static float Range(float min_, float max_) { return min_ + (max_ - min_) * value; }

        // min..max-1; min when they are equal; max+1..min when max < min, as in Unity.
        public static int Range(int min_, int max_)
        {
            if (min_ == max_) { return min_; }
            return min_ < max_ ? min_ + _random.Next(max_ - min_) : max_ + 1 + _random.Next(min_ - max_);
        }
    }
}
