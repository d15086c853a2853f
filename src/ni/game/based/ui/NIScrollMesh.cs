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
	/// A bar filled from its origin to the right by its value, between its minimum and maximum
	/// (0 and 1 unless set).
	/// </summary>
	public class NIProgressbarMesh : MeshAnimatorObject
	{
		private const float SlideDuration = 0.2f;
		private float myMinValue;
		private float myMaxValue = 1f;
		private float myValue;
		private GameConfig.Tween mySlide;

		/// <summary>
		/// Sets the value; the fill jumps to it, or slides there when not instant.
		/// </summary>
		public void setValue(float value, bool instant = true)
		{
			myValue = Mathf.Clamp(value, myMinValue, myMaxValue);
			if (mySlide != null)
			{
				GameConfig.TweenManager.remove(mySlide);
				mySlide = null;
			}
			float fill = myMaxValue > myMinValue ? (myValue - myMinValue) / (myMaxValue - myMinValue) : 0f;
			if (instant)
			{
				transform.localScale = new Vector3(fill, 1f, 1f);
				return;
			}
			mySlide = GameConfig.TweenManager.playTweenNow(new c.FloatTween(SlideDuration, transform.localScale.x, fill, null, x => transform.localScale = new Vector3((float)x, 1f, 1f)));
		}

		public float getValue()
		{
			return myValue;
		}

		public void setMinValue(float value)
		{
			myMinValue = value;
		}

		public float getMinValue()
		{
			return myMinValue;
		}

		public void setMaxValue(float value)
		{
			myMaxValue = value;
		}

		public float getMaxValue()
		{
			return myMaxValue;
		}
	}
}
