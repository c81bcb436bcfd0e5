// Stand-in for the Unity engine (UnityEngine.Mathf): float math helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				return min;
			return value > max ? max : value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
	}
}
