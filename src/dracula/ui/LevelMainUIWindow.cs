/*
 * Builds the level's HUD from its layout and adds the status and tasks panels at the top and
 * bottom edges of the screen. It binds up to three craft buttons to the level's recipes.
 * Craft-recipe events reveal a button and show a tooltip above it. initialize is run after
 * creation for each level, resetting the panels, the worker-count listener and the recipe
 * bindings.
 */
using System;
using System.Collections.Generic;
using App.Popups;
using GameConfig;
using ni.camera;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.craft;
using ni.ui;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui
{
	/// <summary>
	/// The level's HUD: the status panel at the top, the tasks and boosters panel at the bottom,
	/// and the craft buttons of the level's recipes, each shown once its recipe is open. It is
	/// built from its layout when made; initialize sets it up for the level being played.
	/// </summary>
	public class LevelMainUIWindow : UIWindowBase
	{
		private static readonly Str str_DataWindows_LevelMainUI = Str.create("Data/Windows/LevelMainUI");
		private const string LevelStatusPanelPath = "Data/Windows/LevelStatusPanel";
		private const string LevelTasksPanelPath = "Data/Windows/LevelTasksPanel";
		private const int CraftButtonsCount = 3;
		private const float CraftInfoOffsetY = 0.6f;

		private LevelStatusPanel myStatusPanel;
		private LevelTasksPanel myTasksPanel;
		/// <summary>
		/// Slots are filled from the children named CraftButton0 to CraftButton2. A slot stays null
		/// when the layout lacks that child, and the code that uses the slots skips it.
		/// </summary>
		private readonly CraftButton[] myCraftButtons = new CraftButton[CraftButtonsCount];
		private CraftLevelInfoPopup myCraftInfoPopup;
		private CalcVarBase myWorkersTotal;
		/// <summary>
		/// Id of the listener added to myWorkersTotal, kept so it can be removed when a new level
		/// binds again or the window is destroyed.
		/// </summary>
		private ulong myWorkersTotalListener;

		protected override void init()
		{
			base.init();
			loadFromFile(str_DataWindows_LevelMainUI);
		}

		protected override void onCreated()
		{
			base.onCreated();
			myStatusPanel = loadPanel<LevelStatusPanel>(LevelStatusPanelPath, new Vector3(0, CameraUtils.getMaxY(), 0));
			myTasksPanel = loadPanel<LevelTasksPanel>(LevelTasksPanelPath, new Vector3(0, CameraUtils.getMinY(), 0));
			for (int i = 0; i < CraftButtonsCount; i++)
			{
				myCraftButtons[i] = getChildByName<CraftButton>("CraftButton" + i);
			}
			myCraftInfoPopup = createObject<CraftLevelInfoPopup>(this);
			myCraftInfoPopup.initialize(0, ConfigValues.MapInfoPopupHideTimeout(), 0.25f);
			listenEvents<CraftRecipeOpenEvent>(evt =>
			{
				CraftRecipe recipe = GameContext.gameObjectDescriptorManager.getCraftRecipeByName(Str.create(evt.myRecipeName));
				CraftButton button = getCraftButton(recipe);
				if (button != null)
				{
					button.setActive(true);
					showCraftInfo("%craft_open%", recipe, button);
				}
			});
			listenEvents<CraftRecipeTimeToUseEvent>(evt =>
			{
				CraftButton button = getCraftButton(evt.myCraftRecipe);
				// A recipe not yet open keeps its button hidden, and then no reminder is shown.
				if (button != null && button.isActive())
				{
					showCraftInfo("%craft_time_to_use%", evt.myCraftRecipe, button);
				}
			});
			addDestroyHandler(unlistenWorkersTotal);
		}

		private T loadPanel<T>(string path, Vector3 position) where T : UIWindowBaseObject
		{
			T panel = GameContext.windowManager.createAsControl<T>(path);
			addChild(panel, position);
			panel.loadFromFile(Str.create(path));
			return panel;
		}

		/// <summary>
		/// Sets the HUD up for the level just loaded: its resources, time, tasks, boosters, and
		/// the craft buttons of its recipes.
		/// </summary>
		public void initialize()
		{
			myStatusPanel.initialize();
			myTasksPanel.initialize();
			// Removing the previous listener first keeps repeated initialize calls from stacking
			// listeners on the variable.
			unlistenWorkersTotal();
			myWorkersTotal = GameContext.logicManager.getVariable(SystemStrings.str_workersTotal);
			myWorkersTotalListener = myWorkersTotal.addValueListener((variable, oldValue, newValue) => myStatusPanel.globalWorkersListenerHolder(variable, oldValue, newValue));
			// Calling the handler once, with the current value as both old and new, fills the
			// panel in now instead of at the next change.
			myStatusPanel.globalWorkersListenerHolder(myWorkersTotal, myWorkersTotal.getValue(), myWorkersTotal.getValue());
			int levelNum = LevelObject.getLevelObject().getLevelNum();
			List<CraftRecipe> recipes = GameContext.gameObjectDescriptorManager.getCraftRecipes().FindAll(recipe => recipe.isAvailable(levelNum));
			for (int i = 0; i < CraftButtonsCount; i++)
			{
				if (myCraftButtons[i] != null)
				{
					// Recipes go to buttons in list order. With two available recipes, buttons 0
					// and 1 get them, while button 2 gets null and is hidden; a fourth recipe gets
					// no button.
					CraftRecipe recipe = i < recipes.Count ? recipes[i] : null;
					// Blinking left over from the previous level stops before the button takes its
					// new recipe.
					myCraftButtons[i].stopBlinking();
					myCraftButtons[i].setCraftRecipe(recipe);
					myCraftButtons[i].setActive(recipe != null && recipe.isOpenByUser());
				}
			}
		}

		public void showUI(bool isShow)
		{
			setActive(isShow);
			if (isShow)
			{
				myStatusPanel.showNow();
				myTasksPanel.showNow();
			}
			else
			{
				myStatusPanel.hideNow();
				myTasksPanel.hideNow();
				myCraftInfoPopup.hidePopup(true, -1);
			}
		}

		public void toggleShowUI()
		{
			showUI(!gameObject.activeSelf);
		}

		private CraftButton getCraftButton(CraftRecipe recipe)
		{
			// Buttons are matched by reference to their recipe. A null recipe, or one with no
			// button, gives null.
			return recipe == null ? null : Array.Find(myCraftButtons, button => button != null && button.getCraftRecipe() == recipe);
		}

		private void showCraftInfo(string text, CraftRecipe recipe, CraftButton button)
		{
			// The tooltip sits above the button and lasts as long as a button blinks. It points at
			// the recipe's first product.
			myCraftInfoPopup.showInfo(text, recipe.getCraftProduct()[0].getName(), button.transform.position + new Vector3(0, CraftInfoOffsetY, 0), ConfigValues.TimeToBlinkCraftButton());
		}

		private void unlistenWorkersTotal()
		{
			if (myWorkersTotal != null)
			{
				myWorkersTotal.removeValueListener(myWorkersTotalListener);
				myWorkersTotal = null;
			}
		}
	}
}
