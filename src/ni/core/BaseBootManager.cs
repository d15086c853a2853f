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

		public static void quit()
		{
			Application.Quit();
		}
	}
}
