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
		/// The game runs for editing levels: a level loads without its start sequence.
		/// </summary>
		public static bool isEditMode()
		{
			return myConfig.getBool("editMode", false);
		}

		/// <summary>
		/// In edit mode, the level started at once instead of the menu; -1 for none.
		/// </summary>
		public static int levelToStartImmediately()
		{
			return (int)myConfig.getFloat("levelToStartImmediately", -1);
		}

		/// <summary>
		/// Whether the camera fits the play area into screens between 21:9 and 4:3.
		/// </summary>
		public static bool cameraAdjust21_9()
		{
			return myConfig.getBool("cameraAdjust21_9", false);
		}

		/// <summary>
		/// The camera effect the game is shown through, if the settings name one.
		/// </summary>
		public static System.Type getCameraFilter()
		{
			string filter = myConfig.getString("cameraFilter", null);
			return filter == null ? null : System.Type.GetType(filter, true);
		}

		public static int getVSyncCount()
		{
			return (int)myConfig.getFloat("vSyncCount", 1);
		}

		/// <summary>
		/// The frames a second the game is held to without vertical sync.
		/// </summary>
		public static int getFrameLimit()
		{
			return (int)myConfig.getFloat("frameLimit", 60);
		}

		/// <summary>
		/// The regular levels, the ones the stars of every level count over.
		/// </summary>
		public static int getLevelsCount()
		{
			return getMaxRegularMaps();
		}

		/// <summary>
		/// The messages of this level and above are logged.
		/// </summary>
		public static LogLevel getLogLevel()
		{
			return (LogLevel)System.Enum.Parse(typeof(LogLevel), myConfig.getString("logLevel", "info"));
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

		/// <summary>
		/// Whether tutorial hints show for a player who has not chosen.
		/// </summary>
		public static bool isHintsShownByDefault()
		{
			return myConfig.getBool("showHints", true);
		}

		public static Str tutorialArrowMesh()
		{
			return Str.create(myConfig.getString("tutorialArrowMesh", "tutorial_arrow"));
		}

		/// <summary>
		/// Whether big numbers show their digits in groups of three.
		/// </summary>
		public static bool isDigitGroupingUsed()
		{
			return myConfig.getBool("digitGrouping", true);
		}

		public static Str getLanguage()
		{
			return Str.create(myConfig.getString("language", "en"));
		}
	}
}
