/*
 * Event type with no payload; only its type carries meaning.
 */
namespace ni.game.tutorial
{
	public class TutorialOpenFogScreenEvent : ni.events.AbstractEvent
	{
		public TutorialOpenFogScreenEvent()
		{
		}
	}
}
