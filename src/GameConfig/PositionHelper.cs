using UnityEngine;

namespace GameConfig
{
	public static class PositionHelper
	{
		public static void setTransformLocalZPosition(Transform transform, float z)
		{
			Vector3 position = transform.localPosition;
			transform.localPosition = new Vector3(position.x, position.y, z);
		}

		/// <summary>
		/// Puts the object at that local position with x and y on the pixel grid, 100 pixels to a
		/// world unit, so that its art is drawn sharp.
		/// </summary>
		public static void alignToPixels(Component target, Vector3 localPosition)
		{
			target.transform.localPosition = new Vector3(ni.utils.math.NIMathUtils.roundXdigits(localPosition.x, 2), ni.utils.math.NIMathUtils.roundXdigits(localPosition.y, 2), localPosition.z);
		}

		/// <summary>
		/// Whether the pointer is free to hover what it is over: no input blocker holds it.
		/// </summary>
		public static bool isPointerFree()
		{
			return !InputBlocker.isBlocked();
		}

		public static Vector3 setX(Vector3 position, float x)
		{
			return new Vector3(x, position.y, position.z);
		}

		public static Vector3 changeY(Vector3 position, float y)
		{
			return new Vector3(position.x, y, position.z);
		}

		public static Vector3 setZ(Vector3 position, float z)
		{
			return new Vector3(position.x, position.y, z);
		}

		/// <summary>
		/// Puts a text's rectangle in its plain form: pivot at its centre, at the given scale.
		/// </summary>
		public static void setupRect(RectTransform rect, float scale)
		{
			rect.pivot = new Vector2(0.5f, 0.5f);
			rect.transform.localScale = new Vector3(scale, scale, 1f);
		}
	}
}
