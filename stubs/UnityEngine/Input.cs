// Stand-in for UnityEngine's Input: the host presses the mouse button for the coming frame.
namespace UnityEngine
{
	public static class Input
	{
		private static int myMouseDownFrame = -1;

		public static void pressMouseButton()
		{
			myMouseDownFrame = Time.frameCount + 1;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && myMouseDownFrame == Time.frameCount;
		}
	}
}
