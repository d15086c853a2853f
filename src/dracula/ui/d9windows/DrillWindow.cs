/*
 * Shows drill-part progress from the first extra level not yet passed. Five branches toggle five
 * named children and set a matching "found" count for the "/5" counter.
 */
using ni.game.based;
using ni.game.logic;
using ni.ui;
using UnityEngine;

namespace dracula.ui.d9windows
{
	public class DrillWindow : AdditionalMapWindow
	{
		protected override void onCreated()
		{
			base.onCreated();

			int foundDrillParts = 0;
			
			MeshAnimatorObject goldenString = getChildByName<MeshAnimatorObject>("goldenstring");
			MeshAnimatorObject silverString = getChildByName<MeshAnimatorObject>("silverspring");
			MeshAnimatorObject clockHands = getChildByName<MeshAnimatorObject>("clockhands");
			MeshAnimatorObject magicMechanisms = getChildByName<MeshAnimatorObject>("magicmechanism");
			MeshAnimatorObject clockFace = getChildByName<MeshAnimatorObject>("clockface");
			
			// Example: extra level 58 fails "< 55" and "< 57" but passes "< 61", so the golden and
			// silver strings show and the counter reads 2/5.
			int firstNotPassedLevel = LogicHelper.getFirstNotPassedExtraLevel();
			// Unlike the book window, these children are used without null checks, so every named
			// child must exist in the window layout.
			if (firstNotPassedLevel < 55)
			{
				goldenString.setActive(false);
				silverString.setActive(false);
				clockHands.setActive(false);
				magicMechanisms.setActive(false);
				clockFace.setActive(false);
				foundDrillParts = 0;
			}
			else if (firstNotPassedLevel < 57)
			{
				goldenString.setActive(true);
				silverString.setActive(false);
				clockHands.setActive(false);
				magicMechanisms.setActive(false);
				clockFace.setActive(false);
				foundDrillParts = 1;
			}
			else if (firstNotPassedLevel < 61)
			{
				goldenString.setActive(true);
				silverString.setActive(true);
				clockHands.setActive(false);
				magicMechanisms.setActive(false);
				clockFace.setActive(false);
				foundDrillParts = 2;
			}
			else if (firstNotPassedLevel < 63)
			{
				goldenString.setActive(true);
				silverString.setActive(true);
				clockHands.setActive(true);
				magicMechanisms.setActive(false);
				clockFace.setActive(false);
				foundDrillParts = 3;
			}
			else if (firstNotPassedLevel < 64)
			{
				goldenString.setActive(true);
				silverString.setActive(true);
				clockHands.setActive(true);
				magicMechanisms.setActive(true);
				clockFace.setActive(false);
				foundDrillParts = 4;
			}
			else
			{
				goldenString.setActive(false);
				silverString.setActive(false);
				clockHands.setActive(false);
				magicMechanisms.setActive(false);
				clockFace.setActive(true);
				foundDrillParts = 5;
			}
			
			setCounterTextValue(foundDrillParts, 5);
		}
	}
}
