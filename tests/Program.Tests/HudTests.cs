/*
 * Loads a level and reads its HUD by object name through Game.named, which prefers the topmost
 * window holding that name. The tests move time with Game.frames, change logic variables and fire
 * events directly. They then check texts, visibility, meshes and variable values. Several objects'
 * visibility is checked at once by filtering a name list through shown.
 */
using System;
using System.Linq;
using CameraEffects;
using D;
using dracula;
using dracula.ui;
using e;
using GameConfig;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.game.tutorial;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class HudTests
	{
		/// <summary>
		/// Loads a level, in relax mode when asked, and returns the HUD window the boot manager
		/// keeps in a static field.
		/// </summary>
		private static LevelMainUIWindow play(bool relax = false)
		{
			Level.load(false, relax);
			return DraculaBootManager.myLevelMainUIWindow;
		}

		private static string text(string name)
		{
			return ((TextObjectTMP)Game.named(name)).getText();
		}

		private static string icon(int slot)
		{
			// Slots are numbered from 1, as BonusIcon1 to BonusIcon7.
			return ((MeshAnimatorObject)Game.named("BonusIcon" + slot)).myMeshAnimator.getMesh().String;
		}

		/// <summary>
		/// Those of the names whose objects are on the screen.
		/// </summary>
		private static string shown(string names)
		{
			// Keeps the order of the input, so the expected string lists the found names in the
			// order they were asked for.
			return string.Join(" ", names.Split(' ').Where(name => Game.named(name) != null));
		}

		[Fact]
		public void StatusPanelCountsResourcesAndWorkersTitlesTheLevelDrainsTheTimeAndPauses()
		{
			play();
			NIProgressbarMesh bar = (NIProgressbarMesh)Game.named("TimeProgressBar");
			// The level number is green with the fog closed and grey with it open.
			TutorialManager.closeFogScreen();
			Assert.Equal("Level <color=#C1E056>1", text("LevelNumberText"));
			TutorialManager.openFogScreen();
			Assert.Equal("Level <color=#CFCFCF>1", text("LevelNumberText"));
			TutorialManager.closeFogScreen();

			Assert.Equal("0 2/2", text("wood") + " " + text("workers"));
			// Clicking a tree takes one worker: with the total raised to 3, the count goes from
			// 2/2 to 1/3.
			Level.click(Level.at("tree", 9, -3));
			GameContext.logicManager.getVariable(Str.create("wood")).inc(5);
			GameContext.logicManager.setVariableValue(SystemStrings.str_workersTotal, 3);
			Assert.Equal("5 1/3", text("wood") + " " + text("workers"));

			// 194000 × 1.1538461 is about 223846.
			Assert.Equal(194000 * 1.1538461f, bar.getMaxValue(), 0);
			Game.frames(2000);
			// The bar drains with the level time; the 300 ms slack covers frame steps.
			Assert.InRange(bar.getMaxValue() - bar.getValue(), GameContext.getLevelTime() - 300, GameContext.getLevelTime());
			NIButtonMesh pause = (NIButtonMesh)Game.named("PauseButton");
			Game.click(pause);
			float paused = bar.getValue();
			Game.frames(1000);
			Assert.Equal(paused, bar.getValue());
			Assert.False(pause.isEnabled());
			Game.click(Game.named("ResumeButton"));
			Assert.True(pause.isEnabled());

			// The bar is still opaque once 92% of its max is gone; 4 s later its alpha differs
			// between two reads 300 ms apart, and its value is near 6.67% of the max.
			Game.frames((int)(bar.getMaxValue() * 0.92f - GameContext.getLevelTime()));
			Assert.Equal(1, bar.myMeshAnimator.getAlpha());
			Game.frames(4000);
			float alpha = bar.myMeshAnimator.getAlpha();
			Game.frames(300);
			Assert.NotEqual(alpha, bar.myMeshAnimator.getAlpha());
			Assert.InRange(bar.getValue(), 0.0666f * bar.getMaxValue() - 300, 0.0667f * bar.getMaxValue());

			// In relax mode the bar stays full after 2 s.
			play(true);
			Assert.Equal(DraculaStrings.str_relax, GameContext.currentGameplayMode());
			bar = (NIProgressbarMesh)Game.named("TimeProgressBar");
			Game.frames(2000);
			Assert.Equal(bar.getMaxValue(), bar.getValue());
		}

		[Fact]
		public void TasksPanelLaysOutItsRowsAndRunsTheBoostersOfItsSlots()
		{
			play();
			Transform back = Game.named("TasksBack").transform;
			// Rows are the active TaskContainer children of TasksBack, in child order.
			Func<TaskContainer[]> rows = () => Enumerable.Range(0, back.childCount).Select(i => back.GetChild(i).GetComponent<TaskContainer>()).Where(row => row.gameObject.activeSelf).ToArray();
			Assert.Equal(new[] { "Collect 0/8 wood" }, rows().Select(row => row.getChildByName<TextObjectTMP>("TaskText").getText()));
			Assert.Equal(new Vector3(1.2f, -0.52f, -0.25f), rows()[0].transform.localPosition);
			// At 1366 wide a second task row fits and starts where the first row's text ends. The
			// finally block restores 1024 even when an assert fails.
			Screen.width = 1366;
			try
			{
				GameContext.eventRouter.fireEvent(new ScreenSizeChangedEvent());
				Assert.Equal(2, rows().Length);
				Assert.Equal(1.2f + rows()[0].GetTextEndOffset(), rows()[1].transform.localPosition.x, 3);
			}
			finally
			{
				Screen.width = 1024;
				GameContext.eventRouter.fireEvent(new ScreenSizeChangedEvent());
			}

			// Slots 1 to 7 hold these boosters in this order.
			Assert.Equal("icobonuswood icobonusrun icobonusupgrade icobonushouse icobonusfastrun icobonusworkerplus icobonusfastwork", string.Join(" ", Enumerable.Range(1, 7).Select(icon)));
			Assert.Equal("BonusActive1 BonusActive2 ChangeBonusButton3 BonusMultilineProgress3", shown("BonusActive1 BonusActive2 BonusButton3 ChangeBonusButton3 BonusMultilineProgress3 BonusMultilineProgress4 BonusButton6"));
			Game.hover(Game.named("BonusButtonDark7"));
			Game.frames(500);
			Assert.Equal("The workers work faster for a while.", ((BonusButtonInfoPopup)Game.named("BonusButtonInfoPopup")).GetComponentInChildren<TextObjectTMP>().getText());
			Game.leave(Game.named("BonusButtonDark7"));
			Game.frames(600);
			Assert.Equal("", shown("BonusButtonInfoPopup"));

			// After 10 s slots 1 and 2 are no longer active: slot 1 is dark and slots 3 to 6 have
			// buttons.
			Game.frames(10000);
			Assert.Equal("BonusButtonDark1 BonusButton3 BonusButton4 BonusButton5 BonusButton6", shown("BonusActive1 BonusButtonDark1 BonusButton3 BonusButton4 BonusButton5 BonusButton6"));
			// Slot 6 adds a worker for a 10 s run: 3/3, and the timer reads 9 one second later.
			Game.click(Game.named("BonusButton6"));
			Assert.Equal("BonusActive6 TimerText6 10 3/3", shown("BonusActive6 TimerText6 BonusButton6") + " " + text("TimerText6") + " " + text("workers"));
			Game.frames(1000);
			Assert.Equal("9", text("TimerText6"));

			Game.click(Game.named("ChangeBonusButton3"));
			Assert.Equal("icobonusbag", icon(3));
			Game.click(Game.named("ChangeBonusButton3"));
			Game.click(Game.named("BonusButton3"));
			Assert.Equal("BonusActive3 ChangeBonusButton3", shown("BonusActive3 ChangeBonusButton3 BonusButton3 BonusButton4 BonusButton5"));
			Assert.Equal(2, Level.variable("used.activebooster"));
			// Adding the gather amulet puts the tornado icon in slot 5, with a change button.
			GameContext.eventRouter.fireEvent(new BoosterAddEvent(DraculaStrings.str_booster_gather_amulet, 5));
			Game.frames(20);
			Assert.Equal("icobonustornado ChangeBonusButton5", icon(5) + " " + shown("ChangeBonusButton5"));

			// 10.1 s later slot 6 has ended and workers are back to 2/2, while slot 3 keeps the
			// bag icon and shows its progress line.
			Game.frames(10100);
			Assert.Equal("BonusMultilineProgress3 icobonusbag 2/2", shown("BonusActive6 TimerText6 BonusActive3 ChangeBonusButton3 BonusMultilineProgress3")
				+ " " + icon(3) + " " + text("workers"));
			Game.frames(7700);
			Game.click(Game.named("BonusButton4"));
			Game.frames(10100);
			Assert.Equal("Bonus3 BonusMultilineProgress3", shown("Bonus3 Bonus4 BonusMultilineProgress3"));
			// Part 2 of the progress line grows over the next 500 ms.
			float width = ((Multiline)Game.named("BonusMultilineProgress3")).getPartWidth(2);
			Game.frames(500);
			Assert.True(((Multiline)Game.named("BonusMultilineProgress3")).getPartWidth(2) > width);
		}

		[Fact]
		public void EachBoosterDoesItsWorkWhileItRunsAndUndoesWhatLasts()
		{
			play();
			Game.frames(10000);
			Entity sawmill = Level.withRole("sawmill").Single();
			ProductionFeature production = (ProductionFeature)ni.utils.EntityUtils.getGameObjectDescriptor(sawmill).getFeature(SystemStrings.str_propductionFeature);
			Func<string, float> variable = Level.variable;
			// Wood before any ResourceProducedEvent is counted, so the gather probe leaves out
			// resources produced by the level itself.
			float wood = variable("wood") - Level.fired<ResourceProducedEvent>().Count;
			// Counts the trees and the sawmill whose named part is hidden or on idle1.
			Func<string, int> changed = part => Level.withRole("tree").Concat(new[] { sawmill }).Count(entity =>
				entity.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().getPart(Str.create(part)) is MeshAnimatorObject look
				&& (!look.myMeshAnimator.isActive() || look.myMeshAnimator.getSequence() == Str.create("idle1")));
			// Each entry gives a booster, its probe, the value while it runs and the value once it
			// is over.
			var boosters = new (Str name, Func<float> probe, float running, float after)[]
			{
				(DraculaStrings.str_booster_wood_amulet, () => variable("wood2"), 5, 0),
				(DraculaStrings.str_booster_stone_amulet, () => variable("stone0"), 5, 0),
				(DraculaStrings.str_booster_runspeed_amulet, () => EELevelObject.myCharacterRunSpeedCoeff, 1.5f, 1),
				(DraculaStrings.str_booster_jobspeed_amulet, () => EELevelObject.myCharacterJobSpeedCoeff, 1.5f, 1),
				(DraculaStrings.str_booster_worker_runspeed_amulet, () => EELevelObject.myWorkerRunSpeedCoeff, 1.5f, 1),
				(DraculaStrings.str_booster_worker_jobspeed_amulet, () => EELevelObject.myWorkerJobSpeedCoeff, 1.5f, 1),
				(DraculaStrings.str_booster_worker_add_amulet, () => variable("workers.total") * 10 + variable("workers"), 33, 22),
				(DraculaStrings.str_booster_levelup_amulet, () => changed("saw"), 1, 1),
				(DraculaStrings.str_booster_gather_amulet, () => changed("leaves") * 100 + variable("wood") - wood - Level.fired<ResourceProducedEvent>().Count, 412, 412),
				(DraculaStrings.str_booster_productionspeed_amulet, () => production.timerCoeff, 1.5f, 1),
			};
			foreach (var booster in boosters)
			{
				DraculaLevel level = (DraculaLevel)LevelObject.getLevelObject();
				// When the level puts the booster in group 0, seven of it are added before it is
				// fired.
				if (level.getBoosterGroup(booster.name) == 0)
				{
					GameContext.eventRouter.fireEvent(new BoosterAddEvent(booster.name, 7));
				}
				GameContext.eventRouter.fireEvent(new BoosterEvent(booster.name, true, true));
				Assert.Equal(booster.running, booster.probe());
				// 10.1 s outlasts the run. Speeds go back to 1, and the worker probe goes from 33
				// (total 3, 3 free) to 22 (total 2, 2 free).
				Game.frames(10100);
				Assert.Equal(booster.after, booster.probe());
			}
		}

		[Fact]
		public void ProduceAmuletFromItsSlotMakesTheSawmillsWoodAtOnceAndTheSawmillGoesOn()
		{
			play();
			// Waits up to 40 s, a tenth of a second at a time, for slot 3 to appear.
			Game.framesUntil(() => Game.named("BonusButton3") != null);
			Game.click(Game.named("ChangeBonusButton3"));
			float wood = Level.variable("wood");
			// After one change, slot 3 yields one wood at once; by 10.1 s the sawmill has made
			// another.
			Game.click(Game.named("BonusButton3"));
			Assert.Equal(wood + 1, Level.variable("wood"));
			Game.frames(10100);
			Assert.Equal(wood + 2, Level.variable("wood"));
		}

		[Fact]
		public void OpenedRecipeShowsItsCraftButtonBlinkingUnderTheCraftPopup()
		{
			LevelMainUIWindow hud = play();
			CraftButton button = hud.getChildByName<CraftButton>("CraftButton0");
			CraftRecipe plank = GameContext.gameObjectDescriptorManager.getCraftRecipeByName(Str.create("plank"));
			Assert.False(button.gameObject.activeSelf);

			// Opening plank shows CraftButton0 blinking under the popup, and the button stays
			// disabled without wood.
			plank.setIsOpenByUser(true);
			GameContext.eventRouter.fireEvent(new CraftRecipeOpenEvent("plank"));
			Game.frames(20);
			App.Popups.CraftLevelInfoPopup popup = hud.getChildByName<App.Popups.CraftLevelInfoPopup>("CraftLevelInfoPopup");
			Assert.True(button.isActive());
			Assert.True(Level.blinking(button));
			Assert.True(popup.isActive());
			Assert.Equal("A new recipe! The blinking button crafts it.", popup.getChildByName<TextObjectTMP>("TextObjectTMP").getText());
			Assert.False(button.isEnabled());

			GameContext.logicManager.getVariable(Str.create("wood")).inc(2);
			Game.frames(20);
			// plank.craft(2) returns false here, yet clicking the button turns the two wood into
			// one plank and stops the blink.
			Assert.False(plank.craft(2));
			Game.click(button);
			Assert.Equal(1, Level.variable("plank"));
			Assert.Equal(0, Level.variable("wood"));
			Assert.False(Level.blinking(button));
			Game.frames(3500);
			Assert.False(popup.isActive());

			// The time-to-use event makes the button blink again and changes the popup text.
			GameContext.eventRouter.fireEvent(new CraftRecipeTimeToUseEvent(plank));
			Game.frames(20);
			Assert.True(Level.blinking(button));
			Assert.Equal("Time to craft: the blinking button makes what is needed.", popup.getChildByName<TextObjectTMP>("TextObjectTMP").getText());
		}
	}
}
