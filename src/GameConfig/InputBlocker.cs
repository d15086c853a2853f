namespace GameConfig
{
	public static class InputBlocker
	{
		/// <summary>
		/// Seconds since the game started, from the frame clock.
		/// </summary>
		public static float elapsedTimeTotal(bool realTime)
		{
			return UnityEngine.Time.time;
		}
	}
}
