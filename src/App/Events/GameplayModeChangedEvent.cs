/*
 * Event that carries the newly selected gameplay mode, as an Str, to its listeners.
 */
using ni.events;
using ni.utils.str;
namespace App.Events
{
	public class GameplayModeChangedEvent : AbstractEvent
	{
		public Str gameplayMode;
		public GameplayModeChangedEvent(Str gameplayMode)
		{
			this.gameplayMode = gameplayMode;
		}
	}
}
