using ni.serialization;
using ni.utils.str;

namespace ni.utils.debug
{
	/// <summary>
	/// Switches for trying the game out, from Config/debugConfig.
	/// </summary>
	public static class DebugConfig
	{
		private static readonly JsonSerializer myConfig = JsonSerializer.createFromTextFile(Str.create("Config/debugConfig"), true);

		public static bool getBool(string key, bool defaultValue)
		{
			return myConfig.getBool(key, defaultValue);
		}
	}
}
