// Stand-in for Unity's Random: draws from one shared System.Random.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _rng = new System.Random();

		// 0 to 1, both ends included.
		public static float value => _rng.Next(0x1000001) / (float)0x1000000;

		// Both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;

		// The upper end is excluded; with min > max the range runs from min down to max + 1.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return _rng.Next(min, max);
			}
			return min - _rng.Next(min - max);
		}
	}
}
