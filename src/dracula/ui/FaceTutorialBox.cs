using ni.game.tutorial;

namespace dracula.ui
{
	/// <summary>
	/// The game's tutorial box: a character's face beside the text, which wraps at the width
	/// left to it.
	/// </summary>
	public class FaceTutorialBox : BaseTutorialWindow
	{
		/// <summary>
		/// In pixels, 100 to a world unit.
		/// </summary>
		private const float TEXT_WIDTH = 400f;

		protected override void resizeBox()
		{
			myTutorialText.myFitToWidth = TEXT_WIDTH;
		}
	}
}
