/*
 * Map tooltip: initialize sets the map's tip texture as its background before the base setup, and
 * setTexts writes one text into its title holder.
 */
using ni.ui;
using ni.utils.str;

namespace dracula.ui
{
	/// <summary>
	/// The tooltip of the map's objects.
	/// </summary>
	public class MapInfoPopup : InfoPopupBase
	{
		private static readonly Str str_BackTexture = Str.create("Textures/ui/map/tip");

		public override void initialize(int showTimeout, int hideTimeout, float showTweenDuration)
		{
			initBackInfo(str_BackTexture);
			base.initialize(showTimeout, hideTimeout, showTweenDuration);
		}

		public void setTexts(string text)
		{
			myTitleHolder.Text.setText(text);
		}
	}
}
