using ni.game.based;
using ni.game.based.text;
using ni.ui;

namespace dracula.ui
{
	/// <summary>
	/// The game's pause box, from the edition's layout; it names the level being paused.
	/// </summary>
	public class DraculaPauseWindow : PauseWindow
	{
		protected override void onShow()
		{
			LevelObject level = LevelObject.getLevelObject();
			if (level != null)
			{
				getChildByName<TextObjectTMP>("LevelTitle").setText("%level_number%", EELevelObject.getLevelTitle(level.getLevelNum()));
			}
			base.onShow();
		}
	}
}
