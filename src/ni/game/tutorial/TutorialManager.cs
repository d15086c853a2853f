namespace ni.game.tutorial
{
	public static class TutorialManager
	{
		private static bool myTutorialActive;

		public static void setTutorialActive(bool active)
		{
			myTutorialActive = active;
		}

		public static bool isTutorialActive()
		{
			return myTutorialActive;
		}
	}
}
