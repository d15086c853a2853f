/*
 * Shows how many of seven books are found, derived only from the first level not yet passed.
 * Children "questfood1" to "questfood7" are shown up to that count and hidden after it. One info
 * popup is shared by all book windows: it is created and registered once, then hidden both when a
 * window opens and when it is destroyed.
 */
using GameConfig;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.ui;

namespace dracula.ui.d9windows
{
	public class BookWindow : AdditionalMapWindow
	{
		/// <summary>
		/// Static, so the popup outlives each window and is built only on the first open.
		/// </summary>
		protected static MapInfoPopup myBookInfoPopup = null; 

		protected override void onCreated()
		{
			base.onCreated();
			if(myBookInfoPopup == null)
			{
				myBookInfoPopup = BaseObject.createObject<MapInfoPopup>(null);
				myBookInfoPopup.initialize(ConfigValues.MapInfoPopupShowTimeout(), ConfigValues.MapInfoPopupHideTimeout(), 0.25f);
				GameContext.addObject(myBookInfoPopup);
			}
            myBookInfoPopup.hidePopup(true, -1);
			addDestroyHandler(new HookHandler(() => {
				myBookInfoPopup.hidePopup(true, -1);
            }));

			int foundBooks = getBooksFound();
			setCounterTextValue(foundBooks, 7);

			// Example: first unpassed level 22 gives 2 books, so questfood1 and questfood2 are
			// active and 3–7 hidden.
			for (int i = 1; i < 8; i++)
			{
				MeshAnimatorObject meshAnimatorObject = getChildByName<MeshAnimatorObject>("questfood" + i);
				if (meshAnimatorObject != null)
				{
					if (i <= foundBooks) meshAnimatorObject.myMeshAnimator.setActive(true);
					else meshAnimatorObject.myMeshAnimator.setActive(false);
				}
			}
		}

		private int getBooksFound()
		{
			int currentStage = LogicHelper.getFirstNotPassedLevel();

			// Stage thresholds map to book counts: below 14 none, 14–20 one, up to 33 and above
			// giving all seven.
			if (currentStage < 14) return 0;
			if (currentStage < 21) return 1;
			if (currentStage < 24) return 2;
			if (currentStage < 26) return 3;
			if (currentStage < 28) return 4;
			if (currentStage < 29) return 5;
			if (currentStage < 33) return 6;
			
			return 7;
		}
	}
}
