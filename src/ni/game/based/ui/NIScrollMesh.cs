using ni.camera;
using b;
using ni.events;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// A horizontal scroll bar from its origin to the right: its control button, while shown, is
	/// dragged by the mouse to set the percentage.
	/// </summary>
	public class NIScrollMesh : MeshAnimatorObject
	{
		/// <summary>
		/// The bar's length in world units.
		/// </summary>
		public float myLength = 3f;
		private MeshAnimatorObject myControlButton;
		private float myPercentage;
		private bool myDragged;
		private VoidCallback myChangeScrollDelegate;
		private VoidCallback myChangeCompletedScrollDelegate;

		protected override void init()
		{
			base.init();
			myControlButton = createObject<MeshAnimatorObject>(this);
			myControlButton.setName("ControlButton");
		}

		public void setPercentage(float percentage)
		{
			myPercentage = Mathf.Clamp01(percentage);
			myControlButton.transform.localPosition = new Vector3(myPercentage * myLength, 0f, 0f);
		}

		public float getPercentage()
		{
			return myPercentage;
		}

		public void showControlButton(bool show)
		{
			myControlButton.setActive(show);
		}

		public bool isDragged()
		{
			return myDragged;
		}

		public void setChangeScrollDelegate(VoidCallback callback)
		{
			myChangeScrollDelegate = callback;
		}

		public void setChangeCompletedScrollDelegate(VoidCallback callback)
		{
			myChangeCompletedScrollDelegate = callback;
		}

		public void OnMouseDown()
		{
			myDragged = myControlButton.isActive();
			OnMouseDrag();
		}

		public void OnMouseDrag()
		{
			if (myDragged)
			{
				float mouseX = (Input.mousePosition.x / Screen.width * 2f - 1f) * -CameraUtils.getMinX();
				setPercentage((mouseX - transform.position.x) / myLength);
				myChangeScrollDelegate?.Invoke();
			}
		}

		public void OnMouseUp()
		{
			if (myDragged)
			{
				OnMouseDrag();
				myDragged = false;
				myChangeCompletedScrollDelegate?.Invoke();
			}
		}
	}

	/// <summary>
	/// A bar filled from its origin to the right by its value, from 0 to 1.
	/// </summary>
	public class NIProgressbarMesh : MeshAnimatorObject
	{
		public void setValue(float value)
		{
			transform.localScale = new Vector3(Mathf.Clamp01(value), 1f, 1f);
		}
	}
}
