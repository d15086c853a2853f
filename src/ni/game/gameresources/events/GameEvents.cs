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
	/// <summary>
	/// A booster starts or, when its time is up, ends.
	/// </summary>
	public class BoosterEvent : ni.events.AbstractEvent
	{
		public readonly ni.utils.str.Str boosterName;
		public readonly bool isStarted;
		public readonly bool isTimeOver;

		public BoosterEvent(ni.utils.str.Str name, bool started, bool timeOver)
		{
			boosterName = name;
			isStarted = started;
			isTimeOver = timeOver;
		}
	}

	/// <summary>
	/// A booster is offered in a group of the level's booster slots.
	/// </summary>
	public class BoosterAddEvent : ni.events.AbstractEvent
	{
		public readonly ni.utils.str.Str boosterName;
		public readonly int group;

		public BoosterAddEvent(ni.utils.str.Str name, int group)
		{
			boosterName = name;
			this.group = group;
		}
	}

	/// <summary>
	/// A resource is to take a value, as given from outside the level.
	/// </summary>
	public class ResourceSetEvent : ni.events.AbstractEvent
	{
		public readonly ni.utils.str.Str RESOURCE_NAME;
		public readonly float AMOUNT;

		public ResourceSetEvent(ni.utils.str.Str resourceName, float amount)
		{
			RESOURCE_NAME = resourceName;
			AMOUNT = amount;
		}
	}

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
