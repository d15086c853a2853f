using ni.game.based;
using ni.utils.str;

namespace ni.ui
{
	public enum WindowType
	{
		HUD,
		Popup,
		System,
		SystemTop,
		SystemTopNoModal
	}

	/// <summary>
	/// A window: built by the window manager from its layout, then told onCreated; shown and hidden
	/// at once by showNow and hideNow.
	/// </summary>
	public class UIWindowBaseObject : BaseObject
	{
		private WindowType myWindowType;
		private readonly System.Collections.Generic.List<ni.events.HookHandler> myHideHandlers = new System.Collections.Generic.List<ni.events.HookHandler>();

		internal void create(WindowType windowType)
		{
			myWindowType = windowType;
			onCreated();
		}

		protected override void onCreated()
		{
		}

		/// <summary>
		/// Builds the window's children from the layout at the path, then runs onCreated.
		/// </summary>
		public void loadFromFile(Str path)
		{
			WindowManager.createChildren(this, ni.serialization.JsonSerializer.createFromTextFile(path, true));
			create(myWindowType);
		}

		public virtual void showNow()
		{
			showWindow();
		}

		/// <summary>
		/// Shows the window as it is, whatever way its type opens it.
		/// </summary>
		internal void showWindow()
		{
			setActive(true);
			onShow();
		}

		public void hideNow()
		{
			setActive(false);
			foreach (ni.events.HookHandler handler in myHideHandlers.ToArray())
			{
				handler();
			}
			myHideHandlers.Clear();
			onHide();
		}

		/// <summary>
		/// Runs the handler when the window next hides, once.
		/// </summary>
		public void addHideHandler(ni.events.HookHandler handler)
		{
			myHideHandlers.Add(handler);
		}

		protected virtual void onShow()
		{
		}

		protected virtual void onHide()
		{
		}

		public WindowType getWindowType()
		{
			return myWindowType;
		}

		internal void setWindowType(WindowType windowType)
		{
			myWindowType = windowType;
		}
	}

	/// <summary>
	/// A window with the common parts: a back button that closes it and a logo, each placed by a
	/// hook of its own.
	/// </summary>
	public class UIWindowBase : UIWindowBaseObject
	{
		protected ni.game.based.ui.NIButtonBase myBackButtonMesh;
		protected BaseObject myLogo;

		protected override void onCreated()
		{
			base.onCreated();
			myBackButtonMesh = getChildByName<ni.game.based.ui.NIButtonBase>("BackButton");
			if (myBackButtonMesh != null)
			{
				myBackButtonMesh.addListener(button => processBackButtonPress(button.BUTTON_ACTION));
				setBackButtonPosition();
			}
			myLogo = getChildByName<BaseObject>("Logo");
			if (myLogo != null)
			{
				setLogoPosition();
			}
			listenEvents<ni.camera.ScreenSizeChangedEvent>(onChangeScreenSize);
		}

		/// <summary>
		/// Places again what the window keeps by the screen's edges.
		/// </summary>
		protected virtual void onChangeScreenSize(ni.camera.ScreenSizeChangedEvent evt)
		{
			if (myBackButtonMesh != null)
			{
				setBackButtonPosition();
			}
			if (myLogo != null)
			{
				setLogoPosition();
			}
		}

		/// <summary>
		/// Drops the window's own collider, if any, so that the mouse reaches the level under the
		/// window's empty parts.
		/// </summary>
		public void clearHoverCollider()
		{
			UnityEngine.Collider collider = GetComponent<UnityEngine.Collider>();
			if (collider != null)
			{
				Destroy(collider);
			}
		}

		/// <summary>
		/// Closes the window; the button's own action, if any, goes out after this.
		/// </summary>
		protected virtual void processBackButtonPress(string buttonAction)
		{
			destroy();
		}

		protected virtual void setBackButtonPosition()
		{
		}

		protected virtual void setLogoPosition()
		{
		}

		/// <summary>
		/// Shows the window; a window that opens in a way of its own does it in showNow.
		/// </summary>
		public void show()
		{
			showNow();
		}

		/// <summary>
		/// The action the back button sends after it closes the window.
		/// </summary>
		public void setBackButtonAction(string action)
		{
			myBackButtonMesh.BUTTON_ACTION = action;
		}

		public void setTextAsIs(string childName, string text)
		{
			getChildByName<ni.game.based.text.TextObjectTMP>(childName).setTextAsIs(text);
		}

		public ni.game.based.ui.NIButtonBase getBackButtonMesh()
		{
			return myBackButtonMesh;
		}

		public BaseObject getLogo()
		{
			return myLogo;
		}
	}
}
