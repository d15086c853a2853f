namespace ni.game.tutorial
{
	/// <summary>
	/// The tutorial's fog darkened the level, or left it.
	/// </summary>
	public class DarkenEvent : ni.events.AbstractEvent
	{
		public readonly bool isDarken;

		public DarkenEvent(bool isDarken)
		{
			this.isDarken = isDarken;
		}
	}
}
