// Stand-in for UnityEngine's Mathf and Random: plain System.Math and System.Random, no engine.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);
		public const float Infinity = float.PositiveInfinity;

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static float Max(params float[] values)
		{
			if (values.Length == 0)
			{
				return 0f;
			}
			float m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > m)
				{
					m = values[i];
				}
			}
			return m;
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		public static float Repeat(float t, float length)
		{
			return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
		}

		/// <summary>
		/// The shorter signed turn from current to target, in degrees.
		/// </summary>
		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			if (delta > 180f)
			{
				delta -= 360f;
			}
			return delta;
		}

		/// <summary>
		/// Interpolates along the shorter way round, so 350 to 10 passes through 0.
		/// </summary>
		public static float LerpAngle(float a, float b, float t)
		{
			return a + DeltaAngle(a, b) * Clamp01(t);
		}
	}

	/// <summary>
	/// One shared generator; InitState reseeds it for repeatable runs.
	/// </summary>
	public static class Random
	{
		private static System.Random ourGenerator = new System.Random();

		public static void InitState(int seed)
		{
			ourGenerator = new System.Random(seed);
		}

		/// <summary>
		/// In [0, 1].
		/// </summary>
		public static float value
		{
			get { return (float)(ourGenerator.Next() / (double)(int.MaxValue - 1)); }
		}

		/// <summary>
		/// In [min, max].
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>
		/// In [min, max): max itself is never returned, and min when the range is empty.
		/// </summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return ourGenerator.Next(min, max);
		}
	}
}
