// Stand-in for the game engine (UnityEngine): Random, the engine's seeded random numbers
// (xorshift128, seeded with 0 at start and on EngineHost.Reset).
namespace UnityEngine
{
	public static class Random
	{
		private static uint x, y, z, w;

		static Random()
		{
			Seed(0);
			EngineHost.OnReset += () => Seed(0);
		}

		/// <summary>Restarts the sequence from that seed.</summary>
		private static void Seed(int value)
		{
			x = (uint)value;
			y = x * 1812433253u + 1u;
			z = y * 1812433253u + 1u;
			w = z * 1812433253u + 1u;
		}

		private static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			w = w ^ (w >> 19) ^ t ^ (t >> 8);
			return w;
		}

		/// <summary>0 to 1, both included.</summary>
		public static float value
		{
			get { return (Next() & 0x7FFFFFu) / (float)0x7FFFFF; }
		}

		/// <summary>min to max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>min included, max excluded; min when they are equal.</summary>
		public static int Range(int min, int max)
		{
			if (min < max)
				return min + (int)(Next() % (uint)((long)max - min));
			if (min > max)
				return min - (int)(Next() % (uint)((long)min - max));
			return min;
		}
	}
}
