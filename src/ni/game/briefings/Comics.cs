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

		/// <summary>
		/// The comic played before the level (or map) of that name, or null when it has none.
		/// </summary>
		public static Comics getForewordComics(Str level)
		{
			return getBriefingComics(level, "foreword");
		}

		internal static Comics getAfterwordComics(Str level)
		{
			return getBriefingComics(level, "afterword");
		}

		private static Comics getBriefingComics(Str name, string part)
		{
			JsonSerializer briefing = GameContext.getBootManager().getGameDataModel().getBriefing(name);
			JsonSerializer.Array pages = briefing == null ? null : briefing.getArray(part);
			return pages == null ? null : new Comics(pages);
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
