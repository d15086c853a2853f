/*
 * Event with no payload, announcing a change of the extra mode.
 */
using ni.events;
namespace App.Events
{
	public class ExtraModeChangedEvent : AbstractEvent
	{
		public ExtraModeChangedEvent()
		{
		}
	}
}
