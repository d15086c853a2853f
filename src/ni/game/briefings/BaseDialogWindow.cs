using b;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.game.briefings
{
	/// <summary>
	/// The window a dialog shows its lines in: the speaker's portrait and the line's text; its
	/// next button moves the dialog on.
	/// </summary>
	public class BaseDialogWindow : UIWindowBaseObject
	{
		private VoidCallback myNextDelegate;

		protected override void onCreated()
		{
			base.onCreated();
			getChildByName<NIButtonBase>("NextButton").addListener(button =>
			{
				if (myNextDelegate != null)
				{
					myNextDelegate();
				}
			});
		}

		public void setNextDelegate(VoidCallback callback)
		{
			myNextDelegate = callback;
		}

		public virtual void showLine(Str speaker, string text)
		{
			getChildByName<MeshAnimatorObject>("Portrait").setMesh(speaker);
			getChildByName<TextObjectTMP>("Text").setText(text);
		}
	}
}
