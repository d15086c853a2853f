using UnityEngine;

namespace ni.camera
{
	/// <summary>
	/// The visible area of the game's orthographic camera: a fixed height, its width following
	/// the screen's aspect.
	/// </summary>
	public static class CameraUtils
	{
		public const float ASPECT_4_BY_3 = 4f / 3f;
		public const float ASPECT_16_BY_9 = 16f / 9f;
		public const float HALF_HEIGHT = 3.84f;

		public static float getAspect()
		{
			return Screen.width / (float)Screen.height;
		}

		public static float getMinX()
		{
			return -HALF_HEIGHT * getAspect();
		}

		public static float getMinY()
		{
			return -HALF_HEIGHT;
		}

		public static float getMaxX()
		{
			return HALF_HEIGHT * getAspect();
		}

		public static float getMaxY()
		{
			return HALF_HEIGHT;
		}

		/// <summary>
		/// The left edge of the 16:9 middle of the screen, where the HUD keeps its parts on a
		/// wider screen.
		/// </summary>
		public static float getMinX16x9()
		{
			return -getMaxX16x9();
		}

		public static float getMaxX16x9()
		{
			return Mathf.Min(getMaxX(), HALF_HEIGHT * ASPECT_16_BY_9);
		}
	}
}
