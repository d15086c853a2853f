/*
 * A guide window for the current level. It paints the "backgroundFill" child with a white pixel
 * texture, tints it through RGBT and rotates it by 45 degrees. It then passes the current level
 * number and the "NISlideAreaNew" slider to showGuideForLevel. The back button is set to close the
 * window.
 */
using GameConfig;
using ni.game.based;
using ni.game.based.ui;
using ni.game.logic;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui.extra
{
	public class SingleGuideWindow : ExtraBoxWindow
	{
		private NISlideAreaNew mySlider;

		protected override void onCreated()
		{
			base.onCreated();
			
			MeshAnimatorObject backgroundMOA = getChildByName<MeshAnimatorObject>("backgroundFill");
			if (backgroundMOA != null)
			{
				backgroundMOA.myMeshAnimator.transform.rotation = Quaternion.Euler(0, 0, 45);
				// A white texture lets the RGBT tint alone decide the fill colour.
				Texture whitePixelTexture = GameContext.resourceManager.getAsset<Texture>(SystemStrings.str_whitePixelPath).get();
				backgroundMOA.myMeshAnimator.rendererHolder.setTexture(whitePixelTexture);
				backgroundMOA.myMeshAnimator.rendererHolder.setRGBT(new Vector4(0.2706f, 0.2627f, 0.4784f, 1f));
				backgroundMOA.myMeshAnimator.rendererHolder.updateShader();
			}

			// The slider must be found before showGuideForLevel, which receives it together with
			// this window.
			mySlider = getChildByName<NISlideAreaNew>("NISlideAreaNew");			
			int levelNum = LevelObject.getLevelObject().getLevelNum();

			showGuideForLevel(levelNum, this, mySlider);
			
			setBackButtonCloseWindow();
		}
	}
}
