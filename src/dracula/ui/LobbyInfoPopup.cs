/*
 * Lobby tip popup with a brown title on a "tip3" background. It is laid out flat and then tilted 6
 * degrees. setTexts narrows the title to 200, centers it and re-runs layout.
 */
using UnityEngine;
using GameConfig;
using b;
using c;
using ni.utils;
using ni.utils.str;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.game.based.fx;
using ni.game.based.render;
using ni.game.gameresources;
using dracula.ui;
using ni.ui;

namespace dracula.ui
{
    public class LobbyInfoPopup : InfoPopupBase
    {
		private static readonly Str str_TitleTextStyle = Str.create("ArialBoldBrown23");
		
		protected override void createControls()
		{	
			base.createControls();
            
			myTitleHolder.Text.setFontStyle(str_TitleTextStyle);
			// setTexts later lowers this to 200, so 300 applies only until text is set through it.
			myTitleHolder.Text.myFitToWidth = 300;
		}
		
		private readonly Str myBackTexture = Str.create("Textures/ui/lobby/tip3");

		public override void initialize(int showTimeout, int hideTimeout, float showTweenDuration)
		{	
			initBackInfo(myBackTexture);
			
			// Indents are set before base.initialize, as is the background texture.
			setHorizontalIndent(0.36f);
			setVerticalIndent(0.4f);
			
			base.initialize(showTimeout, hideTimeout, showTweenDuration);
		}
		
		public void setTexts(string text)
		{
			myTitleHolder.Text.myFitToWidth = 200;
			myTitleHolder.Text.setText(text);
			myTitleHolder.Text.setAlignment(NITextAlignmentOptions.Center);
			myTitleHolder.applyAlignment();

			layout();
		}

		public override void layout()
		{				      
			// The rotation is cleared so base.layout measures and positions in an unrotated frame.
			// The 6-degree Z tilt is reapplied afterward, including on the layout call made from
			// setTexts.
			transform.localRotation = Quaternion.Euler(0, 0, 0);

			base.layout();

			transform.localRotation = Quaternion.Euler(0, 0, 6);
		}
    }
}
