namespace GameConfig
{
	public static class InputBlocker
	{
		private static bool myBlocked;

		public static void setBlocked(bool blocked)
		{
			myBlocked = blocked;
		}

		public static bool isBlocked()
		{
			return myBlocked;
		}

		/// <summary>
		/// Seconds since the game started, from the frame clock.
		/// </summary>
		public static float elapsedTimeTotal(bool realTime)
		{
			return UnityEngine.Time.time;
		}
	}
}
