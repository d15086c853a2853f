using ni.game.based;
using UnityEngine;

namespace ni.ui.tooltip
{
	/// <summary>
	/// A box shown for an owner object: setup builds its content from getContent the first time,
	/// then onSetup fills it. Registered for updates, it moves along with its owner.
	/// </summary>
	public class TooltipBase : BaseObject
	{
		private BaseObject myContent;
		private BaseObject myOwner;
		private Vector3 myOwnerPosition;
		private bool myUpdatesRegistered;

		protected virtual BaseObject getContent()
		{
			return null;
		}

		public void setup(BaseObject owner)
		{
			if (myContent == null)
			{
				myContent = getContent();
				if (myContent != null)
				{
					myContent.transform.SetParent(transform, false);
				}
			}
			myOwner = owner;
			if (owner != null)
			{
				myOwnerPosition = owner.transform.position;
			}
			onSetup(owner);
		}

		protected virtual void onSetup(BaseObject owner)
		{
		}

		public BaseObject getOwner()
		{
			return myOwner;
		}

		protected void registerForUpdates()
		{
			myUpdatesRegistered = true;
		}

		protected override void onUpdateEvent()
		{
			base.onUpdateEvent();
			if (!myUpdatesRegistered || myOwner == null || !myOwner.isAlive())
			{
				return;
			}
			Vector3 ownerPosition = myOwner.transform.position;
			transform.position += ownerPosition - myOwnerPosition;
			myOwnerPosition = ownerPosition;
		}

		public virtual float getWindowWidth()
		{
			return calculateMaxAABB().size.x;
		}

		public virtual float getWindowHeight()
		{
			return calculateMaxAABB().size.y;
		}
	}
}
