using ni.game.based;
using ni.utils.str;
using UnityEngine;

namespace ni.core
{
	/// <summary>
	/// Starts the framework and the game, and holds the game's data.
	/// </summary>
	public class BaseBootManager : BaseObject
	{
		public static readonly Str str_DataWindows_options = Str.create("Data/Windows/options");
		public static readonly Str str_DataWindows_map = Str.create("Data/Windows/map");
		public static readonly Str str_DataWindows_mapExtra = Str.create("Data/Windows/mapExtra");
		public static readonly Str str_DataWindows_debugMap = Str.create("Data/Windows/debugMap");
		public static readonly Str str_DataWindows_DialogScreen = Str.create("Data/Windows/DialogScreen");

		private static readonly Str str_DataWindows_authors = Str.create("Data/Windows/authors");

		private readonly GameDataModel myGameDataModel = new GameDataModel();

		public GameDataModel getGameDataModel()
		{
			return myGameDataModel;
		}

		/// <summary>
		/// Plays the comic over the game, then calls back.
		/// </summary>
		public void processComics(ni.game.briefings.Comics comics, b.JobCallback callback)
		{
			comics.play(this, callback);
		}

		/// <summary>
		/// Plays the briefing of that name (as the map's, before the map opens), then calls back.
		/// </summary>
		public void loadAndRunBriefing(Str name, b.JobCallback callback)
		{
			GameConfig.GameContext.getBriefingManager().processForeword(name, callback);
		}

		public void processAfterword(Str level, b.JobCallback callback)
		{
			GameConfig.GameContext.getBriefingManager().processAfterword(level, callback);
		}

		/// <summary>
		/// Opens a new dialog window over a light fog.
		/// </summary>
		public virtual ni.game.briefings.BaseDialogWindow createDialogWindow()
		{
			return GameConfig.GameContext.windowManager.openWindowWithFog<ni.game.briefings.BaseDialogWindow>(str_DataWindows_DialogScreen, ni.ui.WindowType.Popup, GameConfig.TweenFactory.lightFogScreenTween);
		}

		/// <summary>
		/// Opens the authors over a fog; its back button closes it.
		/// </summary>
		public static ni.ui.UIWindowBase openAuthorsWindow()
		{
			return GameConfig.GameContext.windowManager.openWindowWithFog<ni.ui.UIWindowBase>(str_DataWindows_authors, ni.ui.WindowType.System, GameConfig.TweenFactory.fogScreenTween);
		}

		/// <summary>
		/// Shows or hides the level's HUD, if the game has one.
		/// </summary>
		public virtual void showUI(bool isShow)
		{
		}

		public virtual void toggleShowUI()
		{
		}

		/// <summary>
		/// Opens the pause menu when the game allows it now; true when it opened.
		/// </summary>
		public virtual bool openPauseMenu()
		{
			return false;
		}

		public static void quit()
		{
			Application.Quit();
		}
	}
}
