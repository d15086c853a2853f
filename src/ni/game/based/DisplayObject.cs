namespace ni.game.based
{
	/// <summary>
	/// An object drawn only through the parts it builds under itself, such as a row of a panel.
	/// </summary>
	public class DisplayObject : BaseObject
	{
	}
}
