using ni.ui;

namespace dracula.ui
{
	/// <summary>
	/// The level's menu popup on the HUD, opened once at start and kept hidden.
	/// </summary>
	public class LevelMenuPopup : UIWindowBaseObject
	{
	}
}
