// Stand-in for UnityEngine's Application and QualitySettings: Quit only records the request for the host; the frame rate, vertical sync and quality level are kept, nothing is drawn by them.
namespace UnityEngine
{
	public static class Application
	{
		public static bool isQuitRequested { get; private set; }

		public static int targetFrameRate { get; set; } = -1;

		public static void Quit()
		{
			isQuitRequested = true;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }

		public static int qualityLevel { get; private set; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			qualityLevel = index;
		}
	}
}
