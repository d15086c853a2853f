using b;
using GameConfig;
using ni.game.based;
using ni.serialization;
using ni.utils.str;

namespace ni.game.briefings
{
	/// <summary>
	/// A comic: its pages shown one after another, each for its duration in milliseconds.
	/// isActive is set while one plays.
	/// </summary>
	public class Comics
	{
		public static bool isActive;
		private readonly JsonSerializer.Array myPages;

		public Comics(JsonSerializer.Array pages)
		{
			myPages = pages;
		}

		public void play(BaseObject parent, JobCallback onComplete)
		{
			isActive = true;
			MeshAnimatorObject view = BaseObject.createObject<MeshAnimatorObject>(parent);
			view.setName("Comics");
			showPage(view, 0, onComplete);
		}

		private void showPage(MeshAnimatorObject view, int index, JobCallback onComplete)
		{
			if (index == myPages.size())
			{
				view.destroy();
				isActive = false;
				onComplete();
				return;
			}
			JsonSerializer page = myPages.getItem(index);
			view.setMesh(page.getStr("mesh"));
			GameContext.jobProcessor.addJob((int)page.getFloat("duration", 0), () => showPage(view, index + 1, onComplete), "comics page");
		}
	}
}
