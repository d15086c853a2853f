using b;
using GameConfig;
using ni.camera;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui
{
	/// <summary>
	/// A tooltip over the level's HUD telling of something new for a while; a kind of it points
	/// at what it tells of.
	/// </summary>
	public class LevelInfoPopup : InfoPopupBase
	{
		private static readonly Str str_BackTexture = Str.create("Textures/ui/level/messagebarbg2");
		private JobHandle myCloseJob;

		protected override void onCreated()
		{
			base.onCreated();
			addDestroyHandler(() => GameContext.jobProcessor.removeJob(myCloseJob));
		}

		public override void initialize(int showTimeout, int hideTimeout, float showTweenDuration)
		{
			initBackInfo(str_BackTexture);
			base.initialize(showTimeout, hideTimeout, showTweenDuration);
		}

		/// <summary>
		/// Shows the text at the position, kept on the screen, for the lifetime in milliseconds,
		/// pointing at what the highlight names, if anything.
		/// </summary>
		public void showInfo(string text, Str highlight, Vector3 position, int lifetime)
		{
			myTitleHolder.Text.setText(text);
			showPopup(position, CameraUtils.getMinX(), CameraUtils.getMaxX(), -1);
			if (!Str.isNullOrEmpty(highlight))
			{
				addSpecialHighlight(highlight);
			}
			GameContext.jobProcessor.removeJob(myCloseJob);
			myCloseJob = GameContext.jobProcessor.addJob(lifetime, () => hidePopup(false, -1), "LevelInfoPopupCloseJob");
		}

		/// <summary>
		/// Points at what the popup tells of, named by the highlight.
		/// </summary>
		protected virtual void addSpecialHighlight(Str highlight)
		{
		}
	}
}
