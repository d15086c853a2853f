using UnityEngine;

namespace e
{
	/// <summary>
	/// An object's transform data, written to its Unity transform when made dirty.
	/// </summary>
	public class MeshComponent
	{
		private readonly Transform myTransform;
		private float myRotationAngle;

		public MeshComponent(Transform transform)
		{
			myTransform = transform;
		}

		public void setRotationAngle(float angle)
		{
			myRotationAngle = angle;
		}

		public float getRotationAngle()
		{
			return myRotationAngle;
		}

		public void makeDirty()
		{
			Vector3 angles = myTransform.localEulerAngles;
			myTransform.localEulerAngles = new Vector3(angles.x, angles.y, myRotationAngle);
		}
	}
}
