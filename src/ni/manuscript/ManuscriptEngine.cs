namespace ni.manuscript
{
	/// <summary>
	/// Runs the level scripts; a popup may pause them all while it is up.
	/// </summary>
	public static class ManuscriptEngine
	{
		private static bool myExecutionAllowed = true;

		public static void allowExecution(bool allowed)
		{
			myExecutionAllowed = allowed;
		}

		public static bool isExecutionAllowed()
		{
			return myExecutionAllowed;
		}
	}
}
