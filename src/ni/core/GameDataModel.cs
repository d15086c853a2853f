namespace ni.core
{
	/// <summary>
	/// The game's data read from Resources: levels and comics.
	/// </summary>
	public class GameDataModel
	{
	}
}
