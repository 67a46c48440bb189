// Stand-in of the Unity engine (UnityEngine.Random), written from the callers in src/.
namespace UnityEngine
{
	// xorshift128; a fixed start seed makes runs repeatable until the game calls InitState.
	public static class Random
	{
		static uint s0, s1, s2, s3;

		static Random() { InitState(0); }

		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0..1, both ends included
		static float value => (Next() & 0x7FFFFFu) / 8388607f;

		// min inclusive, max inclusive
		public static float Range(float min, float max) => min + (max - min) * value;

		// min inclusive, max exclusive; min when they are equal
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(Next() % (ulong)((long)max - min)));
			if (min > max) return (int)(min - (long)(Next() % (ulong)((long)min - max)));
			return min;
		}
	}
}
