using ni.events;
using ni.utils.str;

namespace ni.game.gameresources.events
{
	/// <summary>
	/// A named action: a button's BUTTON_ACTION or a signal of the game's code.
	/// </summary>
	public class ActionEvent : AbstractEvent
	{
		public readonly string ACTION;

		public ActionEvent(string action)
		{
			ACTION = action;
		}
	}

	public class PlayerChangedEvent : AbstractEvent
	{
	}

	public class UIWindowLoadedEvent : AbstractEvent
	{
		public readonly Str windowPath;
		public readonly ni.ui.UIWindowBaseObject windowObject;

		public UIWindowLoadedEvent(Str windowPath, ni.ui.UIWindowBaseObject windowObject)
		{
			this.windowPath = windowPath;
			this.windowObject = windowObject;
		}
	}
}
