/*
 * Converts a colour to comma-separated text of its four channels in r, g, b, a order and reads
 * such text back. Writing uses round-trip formatting and reading uses invariant culture, so a
 * colour written here reads back with the same channel values.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace ni.serialization
{
	public static class SerializerHelper
	{
		public static string stringFromColor(Color color)
		{
			return string.Join(",", new float[] { color.r, color.g, color.b, color.a }.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// Reads "r,g,b,a" as written by stringFromColor; empty or malformed text gives a clear colour.
		/// </summary>
		public static Color colorFromString(string text)
		{
			string[] parts = text == null ? new string[0] : text.Split(',');
			float[] c = new float[4];
			// Too few or too many parts, as in "1,0,0", give clear rather than a partly filled
			// colour.
			if (parts.Length != 4)
			{
				return Color.clear;
			}
			for (int i = 0; i < 4; i++)
			{
				if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out c[i]))
				{
					return Color.clear;
				}
			}
			return new Color(c[0], c[1], c[2], c[3]);
		}
	}
}
