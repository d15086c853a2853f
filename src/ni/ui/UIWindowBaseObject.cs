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
	/// A window: built by the window manager from its layout, then told onCreated.
	/// </summary>
	public class UIWindowBaseObject : BaseObject
	{
		private Str myPath;
		private WindowType myWindowType;

		internal void create(Str path, WindowType windowType)
		{
			myPath = path;
			myWindowType = windowType;
			onCreated();
		}

		protected virtual void onCreated()
		{
		}

		public Str getPath()
		{
			return myPath;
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
		private ni.game.based.ui.NIButtonBase myBackButton;
		private BaseObject myLogo;

		protected override void onCreated()
		{
			base.onCreated();
			myBackButton = getChildByName<ni.game.based.ui.NIButtonBase>("BackButton");
			if (myBackButton != null)
			{
				myBackButton.addListener(button => onBackButtonPressed());
			}
			myLogo = getChildByName<BaseObject>("Logo");
			if (myLogo != null)
			{
				setLogoPosition();
			}
		}

		protected virtual void onBackButtonPressed()
		{
			destroy();
		}

		protected virtual void setLogoPosition()
		{
		}

		public BaseObject getLogo()
		{
			return myLogo;
		}

		public ni.game.based.ui.NIButtonBase getBackButton()
		{
			return myBackButton;
		}
	}
}
