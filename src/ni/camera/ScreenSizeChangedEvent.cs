using ni.events;

namespace ni.camera
{
	/// <summary>
	/// The screen took a new size, so what is placed by its edges is placed again.
	/// </summary>
	public class ScreenSizeChangedEvent : AbstractEvent
	{
	}
}
