using b;
using ni.events;
using ni.game.based.text;
using ni.game.based.ui;

namespace ni.ui
{
	/// <summary>
	/// A question with an action and a cancel button; either closes the window, the action
	/// after its delegate.
	/// </summary>
	public class ConfirmationWindowMesh : UIWindowBase
	{
		private VoidCallback myActionDelegate;

		protected override void onCreated()
		{
			base.onCreated();
			getChildByName<NIButtonBase>("ActionButton").addListener(button => close(myActionDelegate));
			getChildByName<NIButtonBase>("CancelButton").addListener(button => destroy());
		}

		private void close(VoidCallback callback)
		{
			if (callback != null)
			{
				callback();
			}
			destroy();
		}

		public void setFirstText(string text)
		{
			getChildByName<TextObjectTMP>("FirstText").setText(text);
		}

		public void setActionButtonText(string text)
		{
			getChildByName<TextObjectTMP>("ActionButtonText").setText(text);
		}

		public void setCancelButtonText(string text)
		{
			getChildByName<TextObjectTMP>("CancelButtonText").setText(text);
		}

		public void setActionDelegate(VoidCallback callback)
		{
			myActionDelegate = callback;
		}

	}

	/// <summary>
	/// The options window; its back button closes it.
	/// </summary>
	public class OptionsWindow : UIWindowBase
	{
		/// <summary>
		/// Whether the tutorial scripts ran before the pause menu turned them off, so that closing
		/// it can turn them on again.
		/// </summary>
		public static bool lastTutorialScriptsState;
	}
}
