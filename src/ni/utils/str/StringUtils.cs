using System.Globalization;

namespace ni.utils.str
{
	public static class StringUtils
	{
		public static string formatInt(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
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
