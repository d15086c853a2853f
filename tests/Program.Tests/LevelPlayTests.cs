/*
 * Plays level 1 and checks what it does around the player: its sounds, its looping ambient, the
 * click tween, craft prompts, what leaving the level ends, the hold on time until the first click,
 * and the scoring, fireworks and win popup after completion. The tests drive the level by firing
 * events through the event router, setting variables through the logic manager and clicking
 * through the Level helper, then count names in the audio manager's played list or read variables
 * and profile values back. Sound checks mostly compare a count taken just before a step, since
 * earlier steps may have played the same sound.
 */
using System.Collections.Generic;
using System.Linq;
using D;
using dracula;
using dracula.ui;
using e;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.briefings;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.craft;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LevelPlayTests
	{
		/// <summary>
		/// Fires the action as a button would, then plays 100 more so the screen change it starts
		/// can take effect before the caller checks it.
		/// </summary>
		private static void fire(string action)
		{
			GameContext.eventRouter.fireEvent(new ActionEvent(action));
			Game.frames(100);
		}

		/// <summary>
		/// Counts every entry of the sound in the played list; a single call says nothing on its
		/// own, so callers compare counts.
		/// </summary>
		private static int played(string sound)
		{
			return GameContext.audioManager.getPlayedSounds().Count(each => each == sound);
		}

		private static void set(string variable, float value)
		{
			GameContext.logicManager.setVariableValue(Str.create(variable), value);
		}

		[Fact]
		public void SoundsFollowTasksBoostersReturningWorkersAndTheQueue()
		{
			DraculaLevel level = Level.load();
			// A rock whose path is blocked plays "path_blocked" once.
			Level.click(Level.at("rock", 1, -3));
			Assert.Equal(1, played("path_blocked"));
			// The first three clicks, on three different trees, each play "queue_add"; the second
			// click on (5,2) plays "queue_remove"; the second click on (9,-3) plays neither.
			Level.click(Level.at("tree", 9, -3));
			Level.click(Level.at("tree", 1, 3));
			Level.click(Level.at("tree", 5, 2));
			Level.click(Level.at("tree", 5, 2));
			Level.click(Level.at("tree", 9, -3));
			Assert.Equal(3, played("queue_add"));
			Assert.Equal(1, played("queue_remove"));
			Game.frames(25000);
			// The two workers coming back play "worker" once each.
			Assert.Equal(2, played("worker"));

			set("wood", 0);
			int tasks = played("task_completed");
			set("wood", 8);
			set("wood", 9);
			Assert.Equal(tasks + 1, played("task_completed"));

			int boosters = played("booster_activated");
			// The stone amulet starts in booster group 0; of the two boosters fired, only one
			// plays "booster_activated".
			Assert.Equal(0, level.getBoosterGroup(DraculaStrings.str_booster_stone_amulet));
			GameContext.eventRouter.fireEvent(new BoosterEvent(DraculaStrings.str_booster_stone_amulet, true, false));
			GameContext.eventRouter.fireEvent(new BoosterEvent(DraculaStrings.str_booster_runspeed_amulet, true, false));
			Assert.Equal(boosters + 1, played("booster_activated"));

			int before = GameContext.audioManager.getPlayedSounds().Count;
			// Returned workers map to sound names: "franky" plays "frenky", "dracula2" plays
			// "dracula", "toddy" plays "men1", "dog" plays "dog_happily_barking", and "sheep"
			// plays nothing, so seven events give six sounds in this order.
			foreach (string role in new[] { "master", "botanist", "franky", "dracula2", "toddy", "dog", "sheep" })
			{
				GameContext.eventRouter.fireEvent(new WorkerReturnedEvent(Str.create(role)));
			}
			Assert.Equal(new[] { "master", "botanist", "frenky", "dracula", "men1", "dog_happily_barking" }, GameContext.audioManager.getPlayedSounds().Skip(before));
		}

		[Fact]
		public void AmbientSoundRepeatsUntilItsVariableReachesTheCountOfItsRoleAndProducedResourcesCount()
		{
			Level.load();
			List<ResourceProducedEvent> produced = new List<ResourceProducedEvent>();
			// Collecting every ResourceProducedEvent lets the wood total be checked against what
			// was reported.
			GameContext.eventRouter.registerListener<ResourceProducedEvent>(produced.Add);
			float wood = Level.variable("wood");
			Game.frames(10500);
			Assert.InRange(Level.variable("wood"), 1, 3);
			// Wood grows only by the amounts in those events.
			Assert.Equal(wood + produced.Sum(evt => evt.AMOUNT), Level.variable("wood"));
			int ambient = played("forest_ambient");
			Assert.InRange(ambient, 1, 3);

			set("wood", 4);
			Game.frames(10000);
			Assert.Equal(ambient, played("forest_ambient"));
			// A produced resource the level has no variable for does not create one.
			GameContext.eventRouter.fireEvent(new ResourceProducedEvent(Str.create("gems"), 2));
			Assert.Null(GameContext.logicManager.tryGetVariable(Str.create("gems")));
		}

		[Fact]
		public void ClickTweenUpCorrectionAndCraftRequirementsThatBlinkTheCraftButton()
		{
			DraculaLevel level = Level.load();
			Entity hut = Level.withRole("workerbase").Single();
			Transform look = hut.getComponent<MeshComponent>(MeshComponent.index).getMesh().transform;
			Tween click = hut.getComponent<TweenContainerComponent>(TweenContainerComponent.index).getTween(SystemStrings.str_click);
			// Waits for the hut's look to settle before reading its base scale.
			Game.frames(300);
			float scale = look.localScale.x;
			// A click bounces the scale, which returns to the base within 400; the same click
			// tween object is reused, not replaced.
			Level.click(hut);
			Game.frames(100);
			Assert.NotEqual(scale, look.localScale.x);
			Game.frames(300);
			Assert.Equal(scale, look.localScale.x, 3);
			Assert.Same(click, hut.getComponent<TweenContainerComponent>(TweenContainerComponent.index).getTween(SystemStrings.str_click));

			Entity bridge = Level.withRole("bridge").Single();
			BaseObject part = bridge.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().getPart(Str.create("idle1"));
			// The bridge's "idle1" part is drawn 69 below the ground layer's z.
			Assert.Equal(level.GridgroundLayer.transform.position.z - 69, part.transform.position.z);

			CraftRecipe plank = GameContext.gameObjectDescriptorManager.getCraftRecipeByName(Str.create("plank"));
			CraftButton button = DraculaBootManager.myLevelMainUIWindow.getChildByName<CraftButton>("CraftButton0");
			// With too little wood no prompt fires and the craft button stays hidden, even after
			// 3300.
			Assert.True(level.isRecipeNeeded(plank));
			Game.frames(3300);
			Assert.Empty(Level.fired<CraftRecipeTimeToUseEvent>());
			Assert.False(button.isActive());
			set("wood", 3);
			Assert.True(button.isActive());
			Assert.True(Level.blinking(button));
			Game.click(button);
			Assert.Equal(1, Level.variable("plank"));
			Game.frames(3300);
			// With a plank already in stock, no prompt fires.
			Assert.Empty(Level.fired<CraftRecipeTimeToUseEvent>());

			set("wood", 2);
			set("plank", 0);
			// With no plank and wood 2, a prompt for the plank recipe fires within 3300, the
			// button blinks and the craft info popup shows its text.
			Game.frames(3300);
			Assert.Same(plank, Level.fired<CraftRecipeTimeToUseEvent>().Last().myCraftRecipe);
			Assert.True(Level.blinking(button));
			Assert.Equal("Time to craft: the blinking button makes what is needed.", Game.named("CraftLevelInfoPopup").GetComponentInChildren<TextObjectTMP>().getText());

			set("plank", 1);
			Level.click(bridge);
			Level.events.Clear();
			Game.frames(3300);
			Assert.Equal(0, Level.variable("plank"));
			Assert.Empty(Level.fired<CraftRecipeTimeToUseEvent>());
		}

		[Fact]
		public void LeavingTheLevelEndsWhatItStarted()
		{
			// Going to the menu from a running level closes its dialog and destroys the level
			// object within 2000.
			Game.start();
			Game.boot();
			fire("PLAY_LEVEL_1");
			LevelObject left = LevelObject.getLevelObject();
			fire("GOTO_MENU");
			Game.frames(2000);
			Assert.False(Dialog.isActive);
			Assert.False(left.isAlive());

			Level.load();
			Entity sawmill = Level.withRole("sawmill").Single();
			ni.game.logic.features.FeatureBase production = ni.utils.EntityUtils.getGameObjectDescriptor(sawmill).getFeature(SystemStrings.str_propductionFeature);
			GameContext.eventRouter.fireEvent(new BoosterEvent(DraculaStrings.str_booster_productionspeed_amulet, true, false));
			GameContext.eventRouter.fireEvent(new BoosterEvent(DraculaStrings.str_booster_jobspeed_amulet, true, false));
			// The production amulet sets the sawmill's production timer coefficient to its
			// configured value.
			Assert.Equal(ConfigValues.BoosterProductionSpeedAmulet(), production.timerCoeff);
			// After leaving, the coefficient returns to 1, the ambient stops and no BoosterEvent
			// is fired. The job speed coefficient is static on EELevelObject: it keeps the booster
			// value until the next level starts, where it goes back to 1.
			fire("GOTO_MENU");
			int ambient = played("forest_ambient");
			int boosterEnds = 0;
			GameContext.eventRouter.registerListener<BoosterEvent>(evt => boosterEnds++);
			Game.frames(12000);
			Assert.Equal(1f, production.timerCoeff);
			Assert.Equal(ambient, played("forest_ambient"));
			Assert.Equal(0, boosterEnds);
			Assert.Equal(ConfigValues.BoosterJobspeedAmulet(), EELevelObject.myCharacterJobSpeedCoeff);
			fire("PLAY_LEVEL_1");
			Assert.Equal(1f, EELevelObject.myCharacterJobSpeedCoeff);
		}

		[Fact]
		public void LevelTimeAndBoostersHoldThroughTheForewordUntilTheFirstClick()
		{
			Game.start();
			DraculaBootManager boot = Game.boot();
			// Stores three stars for level 1 before the map opens, then plays level 2, which opens
			// with comics.
			GameContext.userProfile.setIntValue("Mina_STARS_LEVEL_1", 3);
			Game.click(Game.named("PlayButton"));
			Game.framesUntil(() => Game.window<DraculaMapWindow>() != null);
			Game.click(Game.named("Level2"));
			// Joins the values of the time bar and both bonus bars into one string, so one
			// comparison shows whether any of them moved.
			System.Func<string> bars = () => string.Join(" ", new[] { "TimeProgressBar", "BonusProgress1", "BonusProgress2" }.Select(name => ((NIProgressbarMesh)Game.named(name)).getValue()));
			string held = bars();
			// Through the comics and 1000 after, the bars hold and the level time stays 0.
			Assert.True(Comics.isActive);
			Game.framesUntil(() => !Comics.isActive);
			Game.frames(1000);
			Assert.Equal(held, bars());
			Assert.Equal(0, GameContext.getLevelTime());

			// The first click on the hut starts the clock, and the bars begin to move.
			Level.click(Level.withRole("workerbase").Single());
			Game.frames(1000);
			Assert.NotEqual(held, bars());
			set("wood", 11);
			set("stone", 6);
			Game.framesUntil(() => boot.myLevelWinPopup.isActive());
			// The stored time is about the 1000 played after the click; the time spent in the
			// comics is not counted.
			Assert.InRange(Level.variable("lastLevelTime"), 1000, 1100);
		}

		[Fact]
		public void CompletingTheLevelScoresItShowsFireworksAndThenTheWinPopupThatRoutesOn()
		{
			DraculaLevel level = Level.load();
			// Stores three stars for every other level, so a three-star finish of level 1 sets
			// "maxstar.alllevels" to 1; on the replay, level 30 at two stars makes it 0.
			for (int n = 2; n <= GameConfig2.getLevelsCount(); n++)
			{
				GameContext.userProfile.setIntValue("Mina_STARS_LEVEL_" + n, 3);
			}
			Game.frames(1000);
			set("wood", 5);
			// At 5 wood the first task is open; at 8 it completes and its trigger fires the
			// "craft.open" action.
			Assert.False(level.getTask(0).isComplete());
			set("wood", 8);
			Assert.Equal("craft.open", Level.fired<TriggerCompletedEvent>().Single().TRIGGER_ACTION);
			set("stone", 4);
			set("stone", 5);
			Assert.Equal(2, Level.fired<TriggerCompletedEvent>().Count);
			// Level time is read at completion; the stored last and best times are this value
			// truncated to an int.
			float time = GameContext.levelManager.getLevelTime();
			Assert.True(level.isCompleted());
			Assert.Contains("levelCompleted", Game.actions);
			// Completion opens a fog window named "fog: levelCompleted".
			Assert.Contains(GameContext.windowManager.getWindows(), window => window.name == "fog: levelCompleted");
			Assert.Equal(1, Level.variable("maxstar.alllevels"));
			Game.frames(100);
			// The only particle system in the scene, inactive ones included, is the firework
			// rocket.
			ParticleSystem rocket = Object.FindObjectsOfType<ParticleSystem>(true).Single();
			Assert.True(rocket.isPlaying);
			Assert.Equal(3, Level.variable("lastLevelStars"));
			Assert.Equal((int)time, Level.variable("lastLevelTime"));
			Assert.Equal(3, GameContext.userProfile.getIntValue("Mina_STARS_LEVEL_1"));
			Assert.Equal((int)time, GameContext.userProfile.getIntValue("Mina_BEST_TIME_LEVEL_1"));
			Game.frames(5500);
			// Across 5500 the three fireworks sounds play 2, 4 and 2 times.
			Assert.Equal(new[] { 2, 4, 2 }, new[] { "Fireworks 1", "Fireworks 2", "Fireworks 3" }.Select(played));

			// Then the rocket stops, the fog closes and comics show; 3500 later the win popup
			// opens, and the played list holds only "win_window".
			Game.frames(1500);
			Assert.False(rocket.isPlaying);
			Assert.DoesNotContain(GameContext.windowManager.getWindows(), window => window.name == "fog: levelCompleted");
			Assert.True(Comics.isActive);
			Game.frames(3500);
			Assert.True(((DraculaBootManager)GameContext.getBootManager()).myLevelWinPopup.isActive());
			Assert.Equal(new[] { "win_window" }, GameContext.audioManager.getPlayedSounds());

			// Restart builds a new level object that is not completed.
			Game.click(Game.named("RestartButton"));
			Level.start();
			DraculaLevel replay = (DraculaLevel)LevelObject.getLevelObject();
			Assert.NotSame(level, replay);
			Assert.False(replay.isCompleted());
			GameContext.userProfile.setIntValue("Mina_STARS_LEVEL_30", 2);
			set("stone", 4);
			// The played list, which held only "win_window", now has one "task_completed" for the
			// stone task.
			Assert.Equal(1, played("task_completed"));
			set("wood", 8);
			Assert.True(replay.isCompleted());
			Assert.Equal(0, Level.variable("maxstar.alllevels"));
			// After Next the map opens, and level 2's button is enabled.
			Game.frames(11000);
			Game.click(Game.named("NextButton"));
			Game.frames(7500);
			Assert.NotNull(Game.window<DraculaMapWindow>());
			Assert.True(((NIButtonBase)Game.named("Level2")).isEnabled());
		}
	}
}
