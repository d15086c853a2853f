using b;
using ni.events;
using ni.game.based;
using ni.utils.str;

namespace ni.ui.std
{
	/// <summary>
	/// Shows one picture over the screen until Back closes it.
	/// </summary>
	public class ArtViewWindow : UIWindowBase
	{
		public void setPicturePath(Str path)
		{
			getChildByName<MeshAnimatorObject>("Picture").setMesh(path);
		}

		/// <summary>
		/// Shows the window; the callback runs when it closes.
		/// </summary>
		public void run(VoidCallback onClosed)
		{
			addDestroyHandler(() => onClosed());
			showNow();
		}
	}
}
