using ni.game.based;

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

		internal void create(WindowType windowType)
		{
			myWindowType = windowType;
			onCreated();
		}

		protected virtual void onCreated()
		{
		}

		public void showNow()
		{
			setActive(true);
			onShow();
		}

		public void hideNow()
		{
			setActive(false);
			onHide();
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
