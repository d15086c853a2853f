using b;
using GameConfig;
using ni.core;
using ni.utils.str;

namespace ni.game.briefings
{
	/// <summary>
	/// Plays a level's briefing: the foreword comic before it, its dialogs, the afterword comic
	/// after it. Holds a delegate to run instead of the level's start once a foreword ends.
	/// </summary>
	public class BriefingManager
	{
		private JobCallback myBriefingCompletedDelegate;

		/// <summary>
		/// Plays the level's foreword comic, then calls back; with none, calls back at once.
		/// </summary>
		public void processForeword(Str level, JobCallback onComplete)
		{
			processComics(Comics.getForewordComics(level), onComplete);
		}

		/// <summary>
		/// Plays the level's afterword comic, then calls back; with none, calls back at once.
		/// </summary>
		public void processAfterword(Str level, JobCallback onComplete)
		{
			processComics(Comics.getAfterwordComics(level), onComplete);
		}

		/// <summary>
		/// Shows the dialog in a new dialog window; calls back after its last line.
		/// </summary>
		public void processDialog(Dialog dialog, JobCallback onComplete)
		{
			dialog.play(GameContext.getBootManager().createDialogWindow(), onComplete);
		}

		private static void processComics(Comics comics, JobCallback onComplete)
		{
			if (comics == null)
			{
				onComplete();
				return;
			}
			GameContext.getBootManager().processComics(comics, onComplete);
		}

		public JobCallback getBriefingCompletedDelegate()
		{
			return myBriefingCompletedDelegate;
		}

		public void setBriefingCompletedDelegate(JobCallback callback)
		{
			myBriefingCompletedDelegate = callback;
		}

		public GameDataModel getGameDataModel()
		{
			return GameContext.getBootManager().getGameDataModel();
		}
	}
}
