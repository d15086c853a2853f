using b;
using ni.game.based.text;
using ni.game.based.ui;

namespace ni.ui
{
	/// <summary>
	/// A message with an OK button; OK closes the window, then calls the closed delegate.
	/// </summary>
	public class InfoWindow : UIWindowBaseObject
	{
		private VoidCallback myClosedDelegate;

		protected override void onCreated()
		{
			base.onCreated();
			getChildByName<NIButtonBase>("OkButton").addListener(button => close());
		}

		public void setInfoText(string text)
		{
			getChildByName<TextObjectTMP>("InfoText").setText(text);
		}

		public void setClosedDelegate(VoidCallback callback)
		{
			myClosedDelegate = callback;
		}

		private void close()
		{
			destroy();
			if (myClosedDelegate != null)
			{
				myClosedDelegate();
			}
		}
	}
}
