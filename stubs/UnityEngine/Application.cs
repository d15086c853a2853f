// Stand-in for UnityEngine's Application: Quit only records the request for the host.
namespace UnityEngine
{
	public static class Application
	{
		public static bool isQuitRequested { get; private set; }

		public static void Quit()
		{
			isQuitRequested = true;
		}
	}
}
