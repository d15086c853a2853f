using System;
using System.Globalization;

namespace ni.utils.math
{
	public static class NIMathUtils
	{
		private static readonly Random myRandom = new Random();

		public static bool TryParse(string text, out int value)
		{
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		public static bool TryParse(string text, out float value)
		{
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		public static float roundXdigits(float value, int digits)
		{
			return (float)Math.Round(value, digits);
		}

		/// <summary>
		/// A normally distributed value centred between min and max, with the bounds three
		/// deviations away, clamped to them.
		/// </summary>
		public static float randomNormal(float min, float max)
		{
			double u1 = 1.0 - myRandom.NextDouble();
			double u2 = myRandom.NextDouble();
			double gauss = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2);
			double v = (min + max) / 2.0 + gauss * (max - min) / 6.0;
			return (float)Math.Max(min, Math.Min(max, v));
		}

		/// <summary>
		/// A whole number from min up to, not including, max, distributed as the float one.
		/// </summary>
		public static int randomNormal(int min, int max)
		{
			return Math.Min((int)randomNormal((float)min, (float)max), max - 1);
		}

		public static bool equal(float a, float b)
		{
			return Math.Abs(a - b) < 0.0001f;
		}

		public static bool zero(float value)
		{
			return equal(value, 0);
		}

		/// <summary>
		/// A uniform whole number, never negative.
		/// </summary>
		public static int rndInt()
		{
			return myRandom.Next();
		}

		/// <summary>
		/// A uniform value from 0 up to 1.
		/// </summary>
		public static float rndFloat()
		{
			return (float)myRandom.NextDouble();
		}

		/// <summary>
		/// The difference of two uniform values: in [-1, 1], most often near 0.
		/// </summary>
		public static float randomBinomial()
		{
			return (float)(myRandom.NextDouble() - myRandom.NextDouble());
		}
	}
}
