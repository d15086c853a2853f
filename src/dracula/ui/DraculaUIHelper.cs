using ni.camera;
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

		/// <summary>
		/// The small logo of the menu windows stands in the screen's top left corner.
		/// </summary>
		public static void setSmallLogoPosition(BaseObject logo)
		{
			logo.transform.position = new Vector3(CameraUtils.getMinX() + 1.2f, CameraUtils.HALF_HEIGHT - 0.6f, -1f);
		}

		/// <summary>
		/// Puts a button in the screen's bottom left corner.
		/// </summary>
		public static void setLeftBottomButtonPosition(BaseObject button)
		{
			button.transform.position = new Vector3(CameraUtils.getMinX() + 0.8f, CameraUtils.getMinY() + 0.6f, button.transform.position.z);
		}
	}
}
