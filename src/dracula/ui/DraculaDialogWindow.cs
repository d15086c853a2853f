using ni.game.briefings;

namespace dracula.ui
{
	/// <summary>
	/// The game's dialog window, from the DialogScreen layout.
	/// </summary>
	public class DraculaDialogWindow : BaseDialogWindow
	{
	}

	/// <summary>
	/// The game's tutorial box when a script asks for a plain one.
	/// </summary>
	public class DraculaTutorialWindow : ni.game.tutorial.BaseTutorialWindow
	{
	}
}
