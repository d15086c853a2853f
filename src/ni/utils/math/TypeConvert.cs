using System;
using System.Globalization;

namespace ni.utils.math
{
	public static class TypeConvert
	{
		/// <summary>
		/// A number or numeric text as an int, the fraction cut off.
		/// </summary>
		public static int asInt(object value)
		{
			return (int)Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		public static float asFloat(object value)
		{
			return (float)Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
	}
}
