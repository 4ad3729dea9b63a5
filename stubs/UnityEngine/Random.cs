// Stand-in for UnityEngine's Random, over System.Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		// A fixed seed keeps runs repeatable; GAME_SEED gives another one (e.g. to two games on one machine).
		static System.Random generator = new System.Random(int.TryParse(System.Environment.GetEnvironmentVariable("GAME_SEED"), out int seed) ? seed : 0);

		// 0..1, both ends included.
		public static float value { get { return (float)(generator.Next(0x1000001) / (double)0x1000000); } }

		// min..max, both ends included.
		public static float Range (float min, float max) { return min + (max - min) * value; }

		// min up to, not including, max; when max is below min, max + 1 up to min.
		public static int Range (int min, int max)
		{
			if (min == max)
				return min;
			return min < max ? generator.Next(min, max) : generator.Next(max + 1, min + 1);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * 2f * MathF.PI;
				float radius = MathF.Sqrt(value);
				return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
			}
		}
	}
}
