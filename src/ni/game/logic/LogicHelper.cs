using App.Events;
using GameConfig;

namespace ni.game.logic
{
	public static class LogicHelper
	{
		private static bool myExtraMode;
		private static bool myTutorialsAllowed;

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
		/// The first level without stars for the current player, or one past the last level.
		/// </summary>
		public static int getFirstNotPassedLevel()
		{
			return getFirstLevelWithoutStars(1, GameConfig2.getMaxRegularMaps());
		}

		private static int getFirstLevelWithoutStars(int first, int last)
		{
			string player = GameContext.userProfile.getName();
			int level = first;
			while (level <= last && GameContext.userProfile.getIntValue(player + "_STARS_LEVEL_" + level) > 0)
			{
				level++;
			}
			return level;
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

		public static bool areTutorialsAllowed()
		{
			return myTutorialsAllowed;
		}
	}
}
