// Stands in for UnityEngine.Random: a seeded System.Random, so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed;
		static System.Random rng = new System.Random(0);

		public static int seed
		{
			get => currentSeed;
			set { currentSeed = value; rng = new System.Random(value); }
		}

		/// <summary>
		/// In [0, 1) here; Unity's value also includes 1.
		/// </summary>
		public static float value => (float)rng.NextDouble();

		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double r = System.Math.Sqrt(rng.NextDouble()), a = rng.NextDouble() * 2 * System.Math.PI;
				return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)));
			}
		}
	}
}
