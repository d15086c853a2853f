/*
 * Info popup with a centered title on a "messagebarbg2" background. It sets the horizontal indent
 * before base.createControls runs, then restyles the title. It rebuilds the multiline back from
 * fixed width and height arrays. Width queries use that back when it exists.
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
using ni.ui;

namespace dracula.ui
{
	public class BonusButtonInfoPopup : InfoPopupBase
	{
		private static readonly Str str_TitleTextStyle = Str.create("BrushtypeSemiboldNormalWhite29_UnderlayDarkBlue");
		
		protected override void createControls()
		{
			// Assigned before base.createControls so the base setup runs with 0.48 rather than its
			// own value.
			myHorizontalIndent = 0.48f;
			
			base.createControls();
            
			myTitleHolder.Text.setFontStyle(str_TitleTextStyle);
			myTitleHolder.Text.setAlignment(NITextAlignmentOptions.Center);
			myTitleHolder.Text.myFitToWidth = 300;
			myTitleHolder.Text.applyAlignment();
            
			// Four entries each for widths and heights, applied through buildMesh and
			// applyModifications below. A change to either array needs that rebuild.
			myMultilineBack.myWidths = new float[]{
				0f, 
				0.96f, 
				0f, 
				0.96f
			};
			
			myMultilineBack.myHeights = new float[]{
				0f, 
				0.6f,
				0.2f,
				0.6f
			};
			
			myMultilineBack.buildMesh();
			myMultilineBack.applyModifications();
		}
		
		private Str myBackTexture = Str.create("Textures/ui/level/messagebarbg2");

		public override void initialize(int showTimeout, int hideTimeout, float showTweenDuration)
		{	
			// The background texture is registered before base.initialize.
			initBackInfo(myBackTexture);
			
			base.initialize(showTimeout, hideTimeout, showTweenDuration);
		}
		
		public void setTexts(string text)
		{
			myTitleHolder.Text.setText(text);
		}
		
		public override float getWindowWidth()
		{
			// Falls back to the base width when no multiline back was created.
			if (myMultilineBack != null)
			{
				return myMultilineBack.getWindowWidth();
			}
			
			return base.getWindowWidth();
		}
	}
}
