using System.Collections.Generic;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based.ui
{
	/// <summary>
	/// A control of a window; list rows are handed to their binder as one.
	/// </summary>
	public interface IWindowControl
	{
	}

	public delegate void GridItemBinder(int id, IWindowControl item);

	/// <summary>
	/// Rows of items built from a template layout; only the rows in view have an item view, and
	/// each is bound to its id by the callback given to setup.
	/// </summary>
	public interface IGridLayout
	{
		void setGridItemTemplate(string path);

		void setParameters(int columns, float horizontalSpacing, float verticalSpacing, float indent);

		void setItemHeight(float height);

		void setup(uint count, GridItemBinder binder);

		IWindowControl getVisibleItemView(int id);
	}

	public class NIGridItem : BaseObject
	{
	}

	/// <summary>
	/// The content of a slide area: item views are placed in rows from the top and reused as rows
	/// leave and enter the view.
	/// </summary>
	public class NIGridLayout : BaseObject, IGridLayout
	{
		private JsonSerializer myTemplate;
		private string myTemplatePath;
		private int myColumns = 1;
		private float myHorizontalSpacing;
		private float myVerticalSpacing;
		private float myIndent;
		private float myItemWidth = 1f;
		private float myItemHeight = 1f;
		private uint myCount;
		private GridItemBinder myBinder;
		private float myOffset;
		private float myViewHeight;
		private readonly Dictionary<int, NIGridItem> myVisibleItems = new Dictionary<int, NIGridItem>();
		private readonly Stack<NIGridItem> myFreeItems = new Stack<NIGridItem>();

		public void setGridItemTemplate(string path)
		{
			if (path == myTemplatePath)
			{
				return;
			}
			clear();
			while (myFreeItems.Count > 0)
			{
				myFreeItems.Pop().destroy();
			}
			myTemplatePath = path;
			myTemplate = JsonSerializer.createFromTextFile(Str.create(path), true);
			myItemWidth = myTemplate.getFloat("width", 1f);
			myItemHeight = myTemplate.getFloat("height", 1f);
		}

		public void setParameters(int columns, float horizontalSpacing, float verticalSpacing, float indent)
		{
			myColumns = System.Math.Max(1, columns);
			myHorizontalSpacing = horizontalSpacing;
			myVerticalSpacing = verticalSpacing;
			myIndent = indent;
		}

		public void setItemHeight(float height)
		{
			myItemHeight = height;
		}

		public void setup(uint count, GridItemBinder binder)
		{
			clear();
			myCount = count;
			myBinder = binder;
			refresh();
		}

		public IWindowControl getVisibleItemView(int id)
		{
			NIGridItem item;
			return myVisibleItems.TryGetValue(id, out item) ? item : null;
		}

		internal void setViewHeight(float height)
		{
			myViewHeight = height;
		}

		internal float getOffset()
		{
			return myOffset;
		}

		/// <summary>
		/// Scrolls so that the view starts that far below the top of the content.
		/// </summary>
		internal void setOffset(float offset)
		{
			myOffset = Mathf.Clamp(offset, 0f, Mathf.Max(0f, getContentHeight() - myViewHeight));
			transform.localPosition = new Vector3(0f, myOffset, 0f);
			refresh();
		}

		internal void clear()
		{
			foreach (NIGridItem item in myVisibleItems.Values)
			{
				item.setActive(false);
				myFreeItems.Push(item);
			}
			myVisibleItems.Clear();
			myCount = 0;
			myBinder = null;
			setOffset(0f);
		}

		private float getContentHeight()
		{
			int rows = ((int)myCount + myColumns - 1) / myColumns;
			return rows == 0 ? 0f : myIndent + rows * (myItemHeight + myVerticalSpacing) - myVerticalSpacing;
		}

		private void refresh()
		{
			foreach (int id in new List<int>(myVisibleItems.Keys))
			{
				if (id >= myCount || !isInView(id))
				{
					myVisibleItems[id].setActive(false);
					myFreeItems.Push(myVisibleItems[id]);
					myVisibleItems.Remove(id);
				}
			}
			for (int id = 0; id < myCount; id++)
			{
				if (!isInView(id) || myVisibleItems.ContainsKey(id))
				{
					continue;
				}
				NIGridItem item = myFreeItems.Count > 0 ? myFreeItems.Pop() : createItem();
				item.setActive(true);
				item.transform.localPosition = new Vector3((id % myColumns) * (myItemWidth + myHorizontalSpacing), -getItemTop(id), 0f);
				myVisibleItems[id] = item;
				myBinder(id, item);
			}
		}

		private NIGridItem createItem()
		{
			NIGridItem item = createObject<NIGridItem>(this);
			item.setName(myTemplatePath.Substring(myTemplatePath.LastIndexOf('/') + 1));
			WindowManager.createChildren(item, myTemplate);
			return item;
		}

		private float getItemTop(int id)
		{
			return myIndent + (id / myColumns) * (myItemHeight + myVerticalSpacing);
		}

		private bool isInView(int id)
		{
			float top = getItemTop(id);
			return top + myItemHeight > myOffset && top < myOffset + myViewHeight;
		}
	}

	/// <summary>
	/// A scrolled view over a grid of items: the content moves by the wheel, a step a notch, or
	/// to a position set by the code.
	/// </summary>
	public class NISlideAreaNew : BaseObject
	{
		private const float VIEW_HEIGHT = 5f;
		private const float WHEEL_STEP = 0.5f;
		private NIGridLayout myContent;
		private SphereCollider myHoverCollider;
		private bool myWheelEnabled = true;

		protected override void init()
		{
			myHoverCollider = gameObject.AddComponent<SphereCollider>();
			myContent = createObject<NIGridLayout>(this);
			myContent.setViewHeight(VIEW_HEIGHT);
		}

		public IGridLayout getContentContainer()
		{
			return myContent;
		}

		/// <summary>
		/// Drops the area's own collider, so that the mouse reaches the items under it.
		/// </summary>
		public void clearHoverCollider()
		{
			if (myHoverCollider != null)
			{
				Destroy(myHoverCollider);
				myHoverCollider = null;
			}
		}

		public void resetContent()
		{
			myContent.clear();
		}

		public void setContentPosition(float position)
		{
			myContent.setOffset(position);
		}

		public void setWheelEnabled(bool enabled)
		{
			myWheelEnabled = enabled;
		}

		protected override void onUpdateEvent()
		{
			float wheel = Input.mouseScrollDelta.y;
			if (myWheelEnabled && wheel != 0f && isActive())
			{
				myContent.setOffset(myContent.getOffset() - wheel * WHEEL_STEP);
			}
		}
	}
}
