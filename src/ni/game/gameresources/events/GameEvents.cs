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

namespace ni.game.gameresources.events
{
	public class ResourceProducedEvent : ni.events.AbstractEvent
	{
		public readonly ni.utils.str.Str RESOURCE_NAME;
		public readonly float AMOUNT;

		public ResourceProducedEvent(ni.utils.str.Str resourceName, float amount)
		{
			RESOURCE_NAME = resourceName;
			AMOUNT = amount;
		}
	}
}
