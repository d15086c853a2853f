using ni.serialization;
using ni.utils.str;

namespace GameConfig
{
	/// <summary>
	/// Product settings from Config/gameConfig: the edition (standard or collector), debug
	/// switches, window paths, map counts and language.
	/// </summary>
	public static class GameConfig2
	{
		private static JsonSerializer myConfig = JsonSerializer.createFromTextFile(Str.create("Config/gameConfig"), true);
		private static string myEdition = myConfig.getString("edition", "standard");

		public static void setEdition(string edition)
		{
			myEdition = edition;
		}

		public static bool isCollectorEdition()
		{
			return myEdition == "collector";
		}

		public static bool isDebug()
		{
			return myConfig.getBool("debug", false);
		}

		/// <summary>
		/// In debug, opens every level whatever the progress.
		/// </summary>
		public static bool unlockAllLevels()
		{
			return myConfig.getBool("unlockAllLevels", false);
		}

		public static bool skipExtraUnlockingAnimation()
		{
			return myConfig.getBool("skipExtraUnlockingAnimation", false);
		}

		public static Str confirmationWindowPath()
		{
			return Str.create(myConfig.getString("confirmationWindowPath", ""));
		}

		public static int getMaxRegularMaps()
		{
			return (int)myConfig.getFloat("maxRegularMaps", 0);
		}

		public static int getMaxExtraMaps()
		{
			return (int)myConfig.getFloat("maxExtraMaps", 0);
		}

		public static Str getLanguage()
		{
			return Str.create(myConfig.getString("language", "en"));
		}
	}
}
