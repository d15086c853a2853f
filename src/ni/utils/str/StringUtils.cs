using System.Globalization;

namespace ni.utils.str
{
	public static class StringUtils
	{
		/// <summary>
		/// Where the first capital letter from start is, or -1.
		/// </summary>
		public static int indexOfCapitalLetter(string text, int start)
		{
			for (int i = start; i < text.Length; i++)
			{
				if (char.IsUpper(text[i]))
				{
					return i;
				}
			}
			return -1;
		}

		public static string formatInt(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A whole number with its digits in groups of three: 12345 and "," give "12,345".
		/// </summary>
		public static string formatNumber(int value, string groupSeparator)
		{
			NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
			format.NumberGroupSeparator = groupSeparator;
			return value.ToString("#,0", format);
		}

		/// <summary>
		/// A number as a whole number, the fraction cut off: 7.9f gives "7".
		/// </summary>
		public static string formatAsInt(object value)
		{
			return formatInt(ni.utils.math.TypeConvert.asInt(value));
		}

		/// <summary>
		/// A time as minutes and seconds, two digits each: 127000 gives "02:07".
		/// </summary>
		public static string millisecondsToMMSSTimeString(int milliseconds)
		{
			int seconds = milliseconds / 1000;
			return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
		}

		/// <summary>
		/// The text as a locale key: "name" gives "%name%".
		/// </summary>
		public static string asLocalizationKey(string text)
		{
			return "%" + text + "%";
		}

		public static string replaceFirst(string text, string search, string replacement)
		{
			int index = text.IndexOf(search, System.StringComparison.Ordinal);
			return index < 0 ? text : text.Substring(0, index) + replacement + text.Substring(index + search.Length);
		}
	}
}
