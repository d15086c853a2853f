/*
 * Popup variant that highlights an item by making the matching craft button blink. The recipe
 * looked up by the given name must exist and be available at the current level number. Only
 * children named CraftButton0 to CraftButton2 are searched, and of those only buttons whose recipe
 * type equals the recipe's type start blinking.
 */
using ni.game.based;
using dracula.ui;
using ni.game.logic.craft;
using ni.utils.str;
using UnityEngine;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using GameConfig;
namespace App.Popups
{
	public class CraftLevelInfoPopup : LevelInfoPopup
	{
		protected override void addSpecialHighlight(Str a)
		{
			CraftRecipe craftRecipesByVarName = GameContext.gameObjectDescriptorManager.getCraftRecipesByVarName(a);
			if (craftRecipesByVarName != null && craftRecipesByVarName.isAvailable(LevelObject.getLevelObject().getLevelNum()))
			{
				for (int i = 0; i < 3; i++)
				{
					Transform transform = BaseObject._findChildByNameDeep("CraftButton" + i);
					if (transform != null)
					{
						CraftButton component = (CraftButton)transform.GetComponent<BaseObject>();
						if (component.getCraftRecipeType() == craftRecipesByVarName.getType())
						{
							component.startBlinking();
						}
					}
				}
			}
		}
	}
}
