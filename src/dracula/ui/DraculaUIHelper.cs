using ni.game.based;
using UnityEngine;

namespace dracula.ui
{
	public static class DraculaUIHelper
	{
		private static readonly Vector3 myLogoPosition = new Vector3(0f, 3.2f, -1f);

		/// <summary>
		/// The game's logo stands at the top centre of the screen.
		/// </summary>
		public static void setLogoPosition(BaseObject logo)
		{
			if (logo != null)
			{
				logo.transform.localPosition = myLogoPosition;
			}
		}
	}
}
