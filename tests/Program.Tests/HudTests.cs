using System.Collections.Generic;
using System.Linq;
using CameraEffects;
using dracula;
using dracula.ui;
using GameConfig;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.game.logic.craft;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class HudTests
	{
		/// <summary>
		/// Level 1 as the Dracula level, with the HUD the boot manager makes, shown by the level.
		/// </summary>
		private static LevelMainUIWindow load(Vector3 slot1, Vector3 slot2)
		{
			Level.load("Data/Levels/level1", typeof(DraculaLevel));
			LevelMainUIWindow hud = BaseObject.createObject<LevelMainUIWindow>();
			DraculaBootManager.myLevelMainUIWindow = hud;
			hud.setActive(false);
			hud.getChildByName<MeshAnimatorObject>("Bonus1").transform.position = slot1;
			hud.getChildByName<MeshAnimatorObject>("Bonus2").transform.position = slot2;
			Game.frames(20);
			return hud;
		}

		private static string text(BaseObject window, string name)
		{
			return window.getChildByName<TextObjectTMP>(name).getText();
		}

		[Fact]
		public void StatusPanelCountsResourcesAndFreeWorkersAndDrainsTheTime()
		{
			LevelMainUIWindow hud = load(Vector3.zero, Vector3.zero);
			LevelStatusPanel status = hud.getChildByName<LevelStatusPanel>("LevelStatusPanel");
			NIProgressbarMesh bar = status.getChildByName<NIProgressbarMesh>("TimeProgressBar");

			Assert.True(hud.isActive());
			Assert.Equal("0", text(status, "wood"));
			Assert.Equal("2/2", text(status, "workers"));
			Assert.Equal("Level <color=#CFCFCF>1", text(status, "LevelNumberText"));
			GameContext.logicManager.getVariable(Str.create("wood")).inc(5);
			Assert.Equal("5", text(status, "wood"));

			Level.click(Level.at("tree", 9, -3));
			Assert.Equal("1/2", text(status, "workers"));
			GameContext.logicManager.setVariableValue(SystemStrings.str_workersTotal, 3);
			Assert.Equal("1/3", text(status, "workers"));

			Assert.Equal(194000 * 1.1538461f, bar.getMaxValue(), 0);
			Game.frames(2000);
			float elapsed = GameContext.levelManager.getLevelTime();
			Assert.InRange(bar.getMaxValue() - bar.getValue(), elapsed - 300, elapsed);

			GameContext.eventRouter.fireEvent(new TriggerCompletedEvent("levelCompleted", null));
			float stopped = bar.getValue();
			Game.frames(1000);
			Assert.Equal(stopped, bar.getValue());
		}

		[Fact]
		public void TasksPanelLaysOutTheRowsAndTheBoosterSlots()
		{
			LevelMainUIWindow hud = load(new Vector3(0, -1, -2), new Vector3(1.5f, 2, 3));
			LevelTasksPanel tasks = hud.getChildByName<LevelTasksPanel>("LevelTasksPanel");
			Transform back = tasks.getChildByName<Multiline>("TasksBack").transform;
			System.Func<List<TaskContainer>> rows = () => Enumerable.Range(0, back.childCount).Select(i => back.GetChild(i).GetComponent<TaskContainer>()).Where(row => row.gameObject.activeSelf).ToList();
			MeshAnimatorObject slot1 = tasks.getChildByName<MeshAnimatorObject>("Bonus1");
			MeshAnimatorObject slot2 = tasks.getChildByName<MeshAnimatorObject>("Bonus2");

			Assert.Equal(new[] { "Collect 0/8 wood" }, rows().Select(row => text(row, "TaskText")));
			Assert.Equal(new Vector3(1.2f, -0.52f, -0.25f), rows()[0].transform.localPosition);
			Screen.width = 1366;
			try
			{
				GameContext.eventRouter.fireEvent(new ScreenSizeChangedEvent());
				Assert.Equal(new[] { "Collect 0/8 wood", "Collect 0/4 stone" }, rows().Select(row => text(row, "TaskText")));
				Assert.Equal(1.2f + rows()[0].GetTextEndOffset(), rows()[1].transform.localPosition.x, 3);
			}
			finally
			{
				Screen.width = 1024;
				GameContext.eventRouter.fireEvent(new ScreenSizeChangedEvent());
			}

			Assert.Equal(CameraUtils.getMinX16x9() + 1.78f, slot1.transform.position.x, 3);
			Assert.Equal(slot1.transform.position.x + 1.5f, slot2.transform.position.x, 3);
			Assert.Equal(2, slot2.transform.position.y, 3);
			Assert.Equal(3, slot2.transform.position.z, 3);
			Assert.Equal(new[] { true, true, false, false, false, false, false }, Enumerable.Range(1, 7).Select(i => tasks.getChildByName<MeshAnimatorObject>("Bonus" + i).gameObject.activeSelf));
			Assert.Equal("icobonuswood", tasks.getChildByName<MeshAnimatorObject>("BonusIcon1").myMeshAnimator.getMesh().String);
			Assert.Equal("icobonusrun", tasks.getChildByName<MeshAnimatorObject>("BonusIcon2").myMeshAnimator.getMesh().String);
			Assert.True(tasks.getChildByName<MeshAnimatorObject>("BonusActive1").gameObject.activeSelf);
			Assert.Equal("10", text(tasks, "TimerText1"));
			Game.frames(2050);
			Assert.Equal("8", text(tasks, "TimerText1"));
		}

		[Fact]
		public void OpenedRecipeShowsItsCraftButtonBlinkingUnderTheCraftPopup()
		{
			LevelMainUIWindow hud = load(Vector3.zero, Vector3.zero);
			CraftButton button = hud.getChildByName<CraftButton>("CraftButton0");
			CraftRecipe plank = GameContext.gameObjectDescriptorManager.getCraftRecipeByName(Str.create("plank"));
			Assert.False(button.gameObject.activeSelf);

			plank.setIsOpenByUser(true);
			GameContext.eventRouter.fireEvent(new CraftRecipeOpenEvent("plank"));
			Game.frames(20);
			App.Popups.CraftLevelInfoPopup popup = hud.getChildByName<App.Popups.CraftLevelInfoPopup>("CraftLevelInfoPopup");
			Assert.True(button.isActive());
			Assert.True(button.isBlinking());
			Assert.True(popup.isActive());
			Assert.Equal("A new recipe! The blinking button crafts it.", text(popup, "TextObjectTMP"));
			Assert.False(button.isEnabled());

			GameContext.logicManager.getVariable(Str.create("wood")).inc(2);
			Game.frames(20);
			Game.click(button);
			Assert.Equal(1, Level.variable("plank"));
			Assert.Equal(0, Level.variable("wood"));
			Assert.False(button.isBlinking());
			Game.frames(3500);
			Assert.False(popup.isActive());

			GameContext.eventRouter.fireEvent(new CraftRecipeTimeToUseEvent(plank));
			Game.frames(20);
			Assert.True(button.isBlinking());
			Assert.Equal("Time to craft: the blinking button makes what is needed.", text(popup, "TextObjectTMP"));
		}
	}
}
