/*
 * Wraps a Unity transform so game code can read and write its local position, depth and scale as
 * plain numbers. Either setMesh or the transform constructor must run before any position or scale
 * accessor, because each of them goes through the stored transform. The rotation angle is kept
 * apart and reaches the transform only when makeDirty copies it into the local Z Euler angle.
 */
using UnityEngine;

namespace e
{
	/// <summary>
	/// An object's transform data: position, depth, scale and rotation of its Unity transform;
	/// for an entity, also the mesh that draws it.
	/// </summary>
	public class MeshComponent
	{
		public const int index = 0;
		private Transform myTransform;
		private ni.animation.mesh.MeshAnimator myMesh;
		private float myRotationAngle;

		public MeshComponent()
		{
		}

		public MeshComponent(Transform transform)
		{
			myTransform = transform;
		}

		public void setMesh(ni.animation.mesh.MeshAnimator mesh)
		{
			myMesh = mesh;
			myTransform = mesh.transform;
		}

		public ni.animation.mesh.MeshAnimator getMesh()
		{
			return myMesh;
		}

		public float x
		{
			get { return myTransform.localPosition.x; }
			// Rebuilds the whole vector because localPosition hands back a copy; y and z are read
			// back first, so the other axes keep their values.
			set { myTransform.localPosition = new Vector3(value, y, z); }
		}

		public float y
		{
			get { return myTransform.localPosition.y; }
			set { myTransform.localPosition = new Vector3(x, value, z); }
		}

		public float z
		{
			get { return myTransform.localPosition.z; }
			set { myTransform.localPosition = new Vector3(x, y, value); }
		}

		public Vector2 getPosition2D()
		{
			return new Vector2(x, y);
		}

		public Vector3 getPosition()
		{
			return myTransform.localPosition;
		}

		public void setPosition(Vector3 position)
		{
			myTransform.localPosition = position;
		}

		/// <summary>
		/// Puts the object on a layer: the layer is its depth.
		/// </summary>
		public void setLayer(int layer)
		{
			// The layer number becomes the depth; for example, layer 3 sets z to 3.
			z = layer;
		}

		public void setScaleX(float scaleX)
		{
			setScale(scaleX, myTransform.localScale.y);
		}

		public float getScaleX()
		{
			return myTransform.localScale.x;
		}

		public void setScale(float scaleX, float scaleY)
		{
			myTransform.localScale = new Vector3(scaleX, scaleY, myTransform.localScale.z);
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
			// Keeps the X and Y Euler angles and replaces only Z; for example, a stored angle of
			// 90 turns the object 90 degrees about Z.
			myTransform.localEulerAngles = new Vector3(angles.x, angles.y, myRotationAngle);
		}
	}
}
