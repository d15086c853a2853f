/*
 * Drives the game from boot through the map, level start, tutorial and pause menu by firing named
 * actions and clicking named objects, then checks what was loaded. boot clears loaded and
 * registers listeners that record each loaded window path, other than FogScreen windows, and each
 * loaded level name. fire sends an ActionEvent and lets 100 frames pass. enter, start and
 * passTutorial are meant to run in that order, and play runs all three. The tests cover pausing,
 * the pause buttons, actions that open windows or maps, level actions, a global resource, gnome
 * collection and a craft trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dracula;
using dracula.ui;
using dracula.ui.d9windows;
using dracula.ui.extra;
using GameConfig;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.briefings;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.craft;
using ni.game.tutorial;
using ni.manuscript;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BootActionTests
	{
		/// <summary>
		/// The windows and levels loaded since the start, by path.
		/// </summary>
		private static readonly List<string> loaded = new List<string>();

		private static void boot()
		{
			Game.start();
			Game.boot();
			loaded.Clear();
			GameContext.eventRouter.registerListener<UIWindowLoadedEvent>(evt =>
			{
				if (!(evt.windowObject is FogScreen))
				{
					loaded.Add(evt.windowPath.String);
				}
			});
			GameContext.eventRouter.registerListener<LevelLoadedEvent>(evt => loaded.Add(evt.levelObject.name));
		}

		private static void fire(string action)
		{
			GameContext.eventRouter.fireEvent(new ActionEvent(action));
			Game.frames(100);
		}

		private static void click(string name)
		{
			Game.click(Game.named(name));
		}

		/// <summary>
		/// Level 1 from the map, through its start dialog and its tutorial.
		/// </summary>
		private static LevelObject play()
		{
			enter();
			start();
			passTutorial();
			return LevelObject.getLevelObject();
		}

		private static void enter()
		{
			fire("GOTO_MAP");
			Game.frames(7000);
			click("Level1");
			Game.frames(1500);
		}

		/// <summary>
		/// Three NextButton clicks step through the start dialog, and the click on the tree then
		/// starts play.
		/// </summary>
		private static void start()
		{
			for (int line = 0; line < 3; line++)
			{
				click("NextButton");
			}
			Game.frames(1000);
			Level.click(Level.at("tree", 9, -3));
		}

		private static void passTutorial()
		{
			Level.click(Level.at("workerbase", -8, -3));
			Level.click(Level.at("tree", 9, -3));
			Level.click(Level.at("rock", 1, -3));
			Level.click(Level.at("rock", 1, -3));
			Game.frames(500);
		}

		private static bool paused()
		{
			// The game counts as paused only when the pause window is open and gameplay is paused
			// at the same time.
			return Game.window<DraculaPauseWindow>().isActive() && GameContext.isGameplayPaused();
		}

		private static void changePlayer(string name)
		{
			fire("CHANGE_PLAYER");
			Game.window<DraculaChangePlayerWindow>().setPlayerName(name);
			click("OkButton");
		}

		[Fact]
		public void PauseOpensOnlyWhenAllowedStopsPlayAndGivesTutorialsBackOnResume()
		{
			boot();
			enter();
			Assert.True(Dialog.isActive);
			// The boot manager refuses to open the pause menu while the start dialog is up. During
			// the tutorial, or while input is blocked, the pause button does nothing.
			Assert.False(GameContext.getBootManager().openPauseMenu());
			start();
			Assert.True(TutorialManager.isTutorialActive());
			click("PauseButton");
			Assert.False(paused());
			passTutorial();
			Assert.False(TutorialManager.isTutorialActive());
			InputBlocker.setBlocked(true);
			click("PauseButton");
			Assert.False(paused());
			InputBlocker.setBlocked(false);

			// A job, the level time and a worker's position are recorded before pausing. The test
			// then checks that the pause stops all three and that resuming lets them continue.
			int jobs = 0;
			GameContext.gameplayProcessor.addJob(100, () => jobs++);
			float time = GameContext.levelManager.getLevelTime();
			D.Entity worker = Level.withRole("worker").First();
			Vector2 place = Level.position(worker);
			click("PauseButton");
			Game.frames(1000);
			Assert.True(paused());
			Assert.False(((NIButtonBase)Game.named("PauseButton")).isEnabled());
			Assert.Equal("Level 1", ((TextObjectTMP)Game.named("LevelTitle")).getText());
			Assert.Equal(0, jobs);
			Assert.Equal(time, GameContext.levelManager.getLevelTime());
			Assert.Equal(place, Level.position(worker));
			// Pausing turns tutorial scripts off, and resuming turns them back on.
			Assert.False(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));

			click("OptionsButton");
			Assert.NotNull(Game.window<OptionsWindow>());
			click("BackButton");
			Assert.Null(Game.window<OptionsWindow>());
			Assert.True(paused());

			click("ResumeButton");
			Game.frames(500);
			Assert.False(paused());
			Assert.True(((NIButtonBase)Game.named("PauseButton")).isEnabled());
			Assert.Equal(1, jobs);
			Assert.True(GameContext.levelManager.getLevelTime() > time);
			Assert.NotEqual(place, Level.position(worker));
			Assert.True(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));

			// An achievement pop-up on screen also keeps the pause button from pausing.
			GameContext.eventRouter.fireEvent(new TriggerCompletedEvent("achieveCompleted", 12));
			Game.frames(3000);
			Assert.True(AchieveManager.getAchieve(12).getCompleted());
			Assert.True(Game.window<AchieveFoundWindow>().isActive());
			click("PauseButton");
			Assert.False(paused());
		}

		[Theory]
		[InlineData("RestartButton", "Data/Levels/level1")]
		[InlineData("MapButton", "Data/Windows/map")]
		[InlineData("MenuButton", "Data/Windows/mainMenuStandard")]
		public void PauseButtonsLeaveTheLevelAndEndThePause(string button, string next)
		{
			boot();
			LevelObject level = play();
			click("PauseButton");
			click(button);
			// Restart first asks for confirmation. Cancel keeps the same level object, and the
			// pause lasts until ActionButton confirms.
			if (button == "RestartButton")
			{
				Assert.True(paused());
				Assert.Equal("Restart the level?", ((TextObjectTMP)Game.named("FirstText")).getText());
				click("CancelButton");
				Assert.Same(level, LevelObject.getLevelObject());
				click(button);
				click("ActionButton");
			}
			Assert.False(paused());
			Assert.False(level.isAlive());
			Assert.Equal(next, loaded.Last());
			Assert.True(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));
		}

		[Theory]
		[InlineData("GOTO_ACHIEVES", "Data/Windows/achieves", typeof(AchievesWindow))]
		[InlineData("GOTO_AUTHORS", "Data/Windows/authors", typeof(UIWindowBase))]
		[InlineData("EXTRA_WINDOW", "Data/Windows/extra/ExtraBox", typeof(ExtraBoxWindow))]
		[InlineData("CHANGE_PLAYER", "Data/Windows/changePlayerWindow", typeof(DraculaChangePlayerWindow))]
		[InlineData("GOTO_STONESWINDOW", "Data/Windows/StonesWindow", typeof(StonesWindow))]
		[InlineData("GOTO_BOOKWINDOW", "Data/Windows/BookWindow", typeof(BookWindow))]
		[InlineData("GOTO_DRILLWINDOW", "Data/Windows/DrillWindow", typeof(DrillWindow))]
		[InlineData("GOTO_MENU", "Data/Windows/mainMenuStandard", typeof(MainMenuWindow))]
		[InlineData("GOTO_MENU", "Data/Windows/mainMenuCollector", typeof(MainMenuWindow), "collector")]
		public void ActionOpensItsWindow(string action, string path, Type type, string edition = "standard")
		{
			boot();
			// The edition is shared game state, so it is set back to standard right after the
			// action for the cases that expect standard.
			GameConfig2.setEdition(edition);
			fire(action);
			GameConfig2.setEdition("standard");
			Assert.Equal(path, loaded.First());
			// The window is found by the last segment of its path, so Data/Windows/extra/ExtraBox
			// gives ExtraBox, and the latest window with that name is type-checked.
			Assert.IsType(type, GameContext.windowManager.getWindows().Last(window => window.name == path.Substring(path.LastIndexOf('/') + 1)));
		}

		[Theory]
		[InlineData("GOTO_MAP_FROM_LOBBY", "GOTO_MAP", "Data/Windows/map")]
		[InlineData("GOTO_EXTRA_MAP_FROM_LOBBY", "GOTO_EXTRA_MAP", "Data/Windows/mapExtra")]
		[InlineData(null, "GOTO_DEBUG_MAP", "Data/Windows/debugMap")]
		public void MapsPlayTheirComicOncePerPlayerAndReturnToMapGoesToTheLast(string fromLobby, string action, string map)
		{
			boot();
			// The test makes two passes, first as the booted player and then as Ann. In each pass
			// the comic plays on the lobby action but not on the plain action or on RETURN_TO_MAP,
			// which loads the last map again. The debug map case has no lobby action, so no comic
			// is expected.
			foreach (string player in new[] { "Ann", null })
			{
				fire(fromLobby ?? action);
				Assert.Equal(fromLobby != null, Comics.isActive);
				Game.frames(7000);
				Assert.Equal(map, loaded.Last());
				fire("GOTO_MENU");
				fire(action);
				Assert.False(Comics.isActive);
				Assert.Equal(map, loaded.Last());
				fire("GOTO_MENU");
				fire("RETURN_TO_MAP");
				Assert.Equal(map, loaded.Last());
				if (player != null)
				{
					changePlayer(player);
				}
			}
		}

		[Fact]
		public void LevelActionsLoadTheLevelTheyName()
		{
			boot();
			fire("PLAY_LEVEL_1");
			LevelObject first = LevelObject.getLevelObject();
			Assert.IsType<DraculaLevel>(first);
			fire("REPLAY_LEVEL");
			LevelObject replayed = LevelObject.getLevelObject();
			Assert.False(first.isAlive());
			Assert.Equal(1, replayed.getLevelNum());
			fire("PLAY_NEXT_LEVEL");
			Assert.False(replayed.isAlive());
			// Replaying loads level 1 again and the next level after it is level 2, and each load
			// replaces the level before it.
			Assert.Equal(new[] { "Data/Levels/level1", "Data/Levels/level1", "Data/Levels/level2" }, loaded);
		}

		[Fact]
		public void GlobalResourceGoesToEveryPlayerAndAllEightGnomesCompleteTheirAchieve()
		{
			boot();
			changePlayer("Ann");
			fire("ADD_GLOBAL_RESOURCE");
			// The resource is added after switching to Ann, yet it reaches Mina's profile too, 500
			// shop points each.
			foreach (string player in new[] { "Mina", "Ann" })
			{
				GameContext.userProfile.changePlayer(player);
				Assert.Equal(500, GameContext.userProfile.getIntValue(GameContext.getCurGameId() + "_SHOP_POINTS"));
			}

			// The event fires before each gnome flag is set, so on the eighth fire only seven
			// flags are set and achievement 12 stays open. The ninth fire sees all eight flags and
			// completes it.
			for (int gnome = 1; gnome <= 8; gnome++)
			{
				fire("gnome_collected");
				Assert.False(AchieveManager.getAchieve(12).getCompleted());
				GameContext.userProfile.setIntValue("gnome" + gnome + "_collected", 1);
			}
			fire("gnome_collected");
			Assert.True(AchieveManager.getAchieve(12).getCompleted());
		}

		[Fact]
		public void CraftOpenTriggerOpensTheRecipeAndClicksAndIdleTimeAreCounted()
		{
			boot();
			List<string> recipes = new List<string>();
			GameContext.eventRouter.registerListener<CraftRecipeOpenEvent>(evt => recipes.Add(evt.myRecipeName));
			// The craft.open trigger opens the named recipe, raises exactly one open event and
			// plays craft_add last.
			GameContext.eventRouter.fireEvent(new TriggerCompletedEvent("craft.open", "plank"));
			Assert.True(GameContext.gameObjectDescriptorManager.getCraftRecipeByName(Str.create("plank")).isOpenByUser());
			Assert.Equal(new[] { "plank" }, recipes);
			Assert.Equal("craft_add", GameContext.audioManager.getPlayedSounds().Last());

			// Each click adds one to mouseclick. mouseclickDelay15 stays 0 through 14000 idle
			// frames and is above 0 by 16000.
			float clicks = Level.variable("mouseclick");
			click("UserName");
			Assert.Equal(clicks + 1, Level.variable("mouseclick"));
			Game.frames(14000);
			Assert.Equal(0, Level.variable("mouseclickDelay15"));
			Game.frames(2000);
			Assert.True(Level.variable("mouseclickDelay15") > 0);
		}
	}
}
