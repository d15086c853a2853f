using ni.core;

namespace dracula
{
	/// <summary>
	/// The game's data: its levels, comics, briefings and the sounds each level repeats.
	/// </summary>
	public class DraculaGameDataModel : GameDataModel
	{
	}
}
