// Stand-in for UnityEngine's Input: the host presses the mouse button, turns the wheel or types text for the coming frame, and places the mouse.
namespace UnityEngine
{
	public static class Input
	{
		private static int myMouseDownFrame = -1;
		private static int myScrollFrame = -1;
		private static float myScroll;
		private static int myTypedFrame = -1;
		private static string myTypedText = "";

		/// <summary>
		/// The mouse's place on the screen in pixels, from the bottom left.
		/// </summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>
		/// Turns the mouse wheel by that many steps in the coming frame.
		/// </summary>
		public static void scrollMouseWheel(float steps)
		{
			myScrollFrame = Time.frameCount + 1;
			myScroll = steps;
		}

		public static Vector2 mouseScrollDelta
		{
			get { return new Vector2(0f, myScrollFrame == Time.frameCount ? myScroll : 0f); }
		}

		/// <summary>
		/// Types the text as the coming frame's keyboard input.
		/// </summary>
		public static void typeText(string text)
		{
			myTypedFrame = Time.frameCount + 1;
			myTypedText = text;
		}

		public static string inputString
		{
			get { return myTypedFrame == Time.frameCount ? myTypedText : ""; }
		}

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
