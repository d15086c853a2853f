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

		/// <summary>
		/// The top right corner of the screen, in world units.
		/// </summary>
		public static Vector2 getRightTopPoint()
		{
			return new Vector2(getMaxX(), getMaxY());
		}

		/// <summary>
		/// Sizes the camera so the play area of that half height fits screens from 4:3 to 21:9:
		/// narrower screens see more height, so the whole 4:3 width stays in view.
		/// </summary>
		public static void adjustBetween_21x9_And_4x3(Camera camera, float halfHeight)
		{
			camera.orthographicSize = getAspect() < ASPECT_4_BY_3 ? halfHeight * ASPECT_4_BY_3 / getAspect() : halfHeight;
		}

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
