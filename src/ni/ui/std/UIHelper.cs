using GameConfig;

namespace ni.ui.std
{
	public static class UIHelper
	{
		/// <summary>
		/// Fades the window out as it was faded in over the fog, then destroys it.
		/// </summary>
		public static void destroyWindowWithShadingTween(UIWindowBaseObject window)
		{
			Tween tween = TweenFactory.fogScreenTween(window, true);
			tween.setCompleteDelegate(() => window.destroy());
			TweenManager.playTweenNow(tween);
		}
	}
}
