using App.Events;
using GameConfig;
using ni.utils.str;

namespace ni.game.logic
{
	public static class LogicHelper
	{
		private static bool myExtraMode;
		private static bool myTutorialsAllowed;

		/// <summary>
		/// Keeps the player's best time of the level, in milliseconds, and gives it to the win
		/// popup as lastLevelBestTime.
		/// </summary>
		public static void writeLevelInfoToProfile(Str playerName, int levelNum, int levelTime)
		{
			string key = playerName + "_BEST_TIME_LEVEL_" + levelNum;
			int best = GameContext.userProfile.getIntValue(key);
			if (best == 0 || levelTime < best)
			{
				best = levelTime;
				GameContext.userProfile.setIntValue(key, best);
			}
			GameContext.logicManager.setVariableValue(SystemStrings.str_lastLevelBestTime, best);
			GameContext.userProfile.save(false);
		}

		public static bool isExtraMode()
		{
			return myExtraMode;
		}

		public static void setExtraMode(bool extraMode)
		{
			myExtraMode = extraMode;
			GameContext.eventRouter.fireEvent(new ExtraModeChangedEvent());
		}

		/// <summary>
		/// The extra maps open in the collector edition once every regular level is passed.
		/// </summary>
		public static bool isExtraModeAvailable()
		{
			return GameConfig2.isCollectorEdition() && getFirstNotPassedLevel() > GameConfig2.getMaxRegularMaps();
		}

		/// <summary>
		/// The first level without stars for the current player, the regular levels and then the
		/// extra ones, or one past the last level.
		/// </summary>
		public static int getFirstNotPassedLevel()
		{
			return getFirstLevelWithoutStars(1, GameConfig2.getMaxRegularMaps() + GameConfig2.getMaxExtraMaps());
		}

		private static int getFirstLevelWithoutStars(int first, int last)
		{
			int level = first;
			while (level <= last && isLevelWasCompletedFullNumber(level))
			{
				level++;
			}
			return level;
		}

		/// <summary>
		/// Whether the current player has stars on the level, numbered through the regular and
		/// the extra levels.
		/// </summary>
		public static bool isLevelWasCompletedFullNumber(int level)
		{
			return getLevelStars(level) > 0;
		}

		/// <summary>
		/// The current player's stars on the level, numbered through the regular and the extra
		/// levels.
		/// </summary>
		public static int getLevelStars(int level)
		{
			return GameContext.userProfile.getIntValue(GameContext.userProfile.getName() + "_STARS_LEVEL_" + level);
		}

		/// <summary>
		/// The mesh of a variable's icon.
		/// </summary>
		public static Str getIconName(Str variableName)
		{
			return Str.create(variableName + "_icon");
		}

		/// <summary>
		/// The first extra level, numbered after the regular ones, without stars for the current
		/// player, or one past the last.
		/// </summary>
		public static int getFirstNotPassedExtraLevel()
		{
			return getFirstLevelWithoutStars(GameConfig2.getMaxRegularMaps() + 1, GameConfig2.getMaxRegularMaps() + GameConfig2.getMaxExtraMaps());
		}

		/// <summary>
		/// Tutorials show unless the player turned the hints off.
		/// </summary>
		public static void setTutorialsPermissions()
		{
			myTutorialsAllowed = GameContext.userProfile.getBool("CURRENT_HINT_CHECKBOX_STATE", true);
		}
	}
}
