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

		public static Vector3 setX(Vector3 position, float x)
		{
			return new Vector3(x, position.y, position.z);
		}

		public static Vector3 changeY(Vector3 position, float y)
		{
			return new Vector3(position.x, y, position.z);
		}
	}
}
