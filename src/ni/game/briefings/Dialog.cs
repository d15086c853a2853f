using b;
using GameConfig;
using ni.serialization;
using ni.utils.str;

namespace ni.game.briefings
{
	/// <summary>
	/// A level's dialog: its lines shown one after another in the dialog window, each until the
	/// window's next button is pressed. isActive is set while one shows.
	/// </summary>
	public class Dialog
	{
		public static bool isActive;
		public bool myIsFinished;
		private readonly JsonSerializer.Array myLines;
		private BaseDialogWindow myWindow;
		private JobCallback myOnComplete;
		private int myLine;

		public Dialog(JsonSerializer.Array lines)
		{
			myLines = lines;
		}

		/// <summary>
		/// The dialog of that id in the level's briefing, or null.
		/// </summary>
		public static Dialog getDialog(Str level, Str id)
		{
			JsonSerializer briefing = GameContext.getBootManager().getGameDataModel().getBriefing(level);
			JsonSerializer dialogs = briefing == null ? null : briefing.getObject("dialogs");
			JsonSerializer.Array lines = dialogs == null ? null : dialogs.getArray(id.String);
			return lines == null ? null : new Dialog(lines);
		}

		/// <summary>
		/// Shows the first line in the window; after the last, closes it and calls back.
		/// </summary>
		public void play(BaseDialogWindow window, JobCallback onComplete)
		{
			isActive = true;
			myWindow = window;
			myOnComplete = onComplete;
			myLine = -1;
			window.setNextDelegate(showNextLine);
			showNextLine();
		}

		private void showNextLine()
		{
			myLine++;
			if (myLine < myLines.size())
			{
				JsonSerializer line = myLines.getItem(myLine);
				myWindow.showLine(line.getStr("speaker"), line.getString("text", ""));
				return;
			}
			finish();
			if (myOnComplete != null)
			{
				myOnComplete();
			}
		}

		/// <summary>
		/// Ends the dialog where it is and closes its window, without calling back.
		/// </summary>
		public void finish()
		{
			if (myIsFinished)
			{
				return;
			}
			myIsFinished = true;
			isActive = false;
			if (myWindow != null)
			{
				myWindow.destroy();
				myWindow = null;
			}
		}
	}
}
