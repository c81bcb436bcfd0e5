// Stand-in for the Unity engine (UnityEngine.Random): seedable random numbers backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed)
		{
			// A seed gives System.Random's sequence, not the numbers Unity's own generator gives
			// for that seed.
			rng = new System.Random(seed);
		}

		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
				return rng.Next(minInclusive, maxExclusive);
			if (minInclusive == maxExclusive)
				return minInclusive;
			return maxExclusive + 1 + rng.Next(minInclusive - maxExclusive);
		}
	}
}
