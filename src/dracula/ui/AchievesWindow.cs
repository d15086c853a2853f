/*
 * Builds a scrolling list with one row per achievement defined in AchieveManager. Each row shows
 * the achievement's name and description, an icon and a checkbox for completion. Under the list a
 * "completed/total" counter is shown. Everything is filled once in setup, called from onCreated,
 * and then the list is scrolled to the top.
 */
using UnityEngine;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.achievements;
using ni.ui;
using ni.utils;
using ni.utils.str;
using ni.utils.math;
using GameConfig;
using b;
using c;

namespace dracula.ui
{
	public class AchievesWindow : UIWindowBase
	{		
		private NISlideAreaNew mySlider;
		private TextObjectTMP myCollectedText;
		
		private static readonly Str str_achievementsico0 = Str.create("achievementsico0");
		
        /// <summary>
        /// Vertical gap between the name and description inside each row, wider than the popup's
        /// 0.01.
        /// </summary>
        private const float lineSpacing = 0.03f;
		
		protected override void onCreated()
		{
			base.onCreated();
			
			mySlider = getChildByName<NISlideAreaNew>("NISlideAreaNew");
			mySlider.clearHoverCollider();
			
			myCollectedText = getChildByName<TextObjectTMP>("CollectedText");
			
			setup();
		}
		
		private void setup()
		{
			IGridLayout contentContainer = mySlider.getContentContainer();
			contentContainer.setGridItemTemplate("Data/Windows/AchievesBoxItem");
			// Rows come from the AchievesBoxItem template, and the setup call below creates one
			// per achievement index.
			contentContainer.setParameters(1, 0, 0, 0);
			
			contentContainer.setup((uint)AchieveManager.getAchievesCount(), 
				delegate(int id, IWindowControl item) { 
					Achieve achieve = AchieveManager.getAchieve(id);
				
					BaseObject mbo = (BaseObject)item;
					
					MeshAnimatorObject achieveIcon = mbo.getChildByName<MeshAnimatorObject>("achieveLogo");
					TextObjectTMP achieveName = mbo.getChildByName<TextObjectTMP>("achieveName");
					TextObjectTMP achieveDesc = mbo.getChildByName<TextObjectTMP>("achieveDesc");
					
					NICheckboxMesh checkbox = mbo.getChildByName<NICheckboxMesh>("achieveCheckbox");
					
					if (achieve != null)
					{
						achieveName.setText(achieve.getNameKey());
						achieveDesc.setText(achieve.getDescriptionKey());
						
						float nameHeight = achieveName.getTextHeight();
						float descHeight = achieveDesc.getTextHeight();
						float totalHeight = nameHeight + descHeight + lineSpacing;
						
						// Centers the name and description pair around the row's middle. Example:
						// name 0.2 and description 0.3 give a total of 0.53. The name goes to y =
						// 0.265 - 0.1 = 0.165, and the description to y = -0.1 - 0.03 = -0.13.
						achieveName.transform.localPosition = PositionHelper.changeY(achieveName.transform.localPosition, totalHeight / 2 - nameHeight / 2);
						achieveDesc.transform.localPosition = new Vector3(achieveName.transform.localPosition.x, -nameHeight / 2 - lineSpacing, -0.01f);
							
						if (achieveIcon != null)
						{
							// Incomplete achievements show the generic "achievementsico0" icon
							// instead of their own.
							achieveIcon.setMesh(achieve.getCompleted() ? achieve.getIcon() : str_achievementsico0);
							
                            // To prevent object rendering over windo edges
                            achieveIcon.myMeshAnimator.rendererHolder.StencilMask = 255;
                            achieveIcon.myMeshAnimator.rendererHolder.StencilComp = 3;
                            achieveIcon.myMeshAnimator.rendererHolder.updateShader();
						}
						
						if (checkbox != null)
						{		
							checkbox.setChecked(achieve.getCompleted());
						}
					}
					else
					{
						// An index with no definition still renders a row, labelled as undefined,
						// instead of being left blank.
						achieveName.setTextAsIs("Achieve" + id.ToString() + " is not defined");
						achieveDesc.setTextAsIs("Achieve" + id.ToString() + " is not defined");
					}
				}
			);
			
			// An empty label gets a plain "5/20" style count. Otherwise the label's existing text
			// is used as a format template with the count in {0}.
			if (string.IsNullOrEmpty(myCollectedText.getText()))
			{
				myCollectedText.setText(AchieveManager.getCompletedAchievesCount().ToString() + "/" + AchieveManager.getAchievesCount().ToString());
			}
			else
			{
				myCollectedText.setText(string.Format(myCollectedText.getText(), AchieveManager.getCompletedAchievesCount().ToString() + "/" + AchieveManager.getAchievesCount().ToString()));
			}
			
			// Resets the scroll so the list opens at the first achievement.
			mySlider.setContentPosition(0);
		}
		
		protected override void setLogoPosition()
		{
			DraculaUIHelper.setSmallLogoPosition(myLogo);
		}
	}
}
