using System.Collections.Generic;
using System.Linq;
using D;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PlayerPauseTests
	{
		private static DraculaChangePlayerWindow openChangePlayer()
		{
			return GameContext.windowManager.openWindowWithFog<DraculaChangePlayerWindow>(Str.create("Data/Windows/changePlayerWindow"), WindowType.System);
		}

		private static void type(string text)
		{
			Input.typeText(text);
			Game.frames(1);
		}

		[Fact]
		public void ChangePlayerTakesATypedNameOrAListedPlayer()
		{
			Game.start();
			int changes = 0;
			GameContext.eventRouter.registerListener<PlayerChangedEvent>(evt => changes++);
			DraculaChangePlayerWindow window = openChangePlayer();
			NIButtonMesh ok = window.getChildByName<NIButtonMesh>("OkButton");

			Assert.False(window.getChildByName<NIButtonMesh>("CancelButton").isActive());
			type(" ");
			Game.click(ok);
			Assert.True(window.isAlive());
			Assert.False(ok.isEnabled());

			type("\bMinx\ba");
			Assert.Equal("Mina", window.getChildByName<TextObjectTMP>("NameText").getText());
			Game.click(ok);

			Assert.False(window.isAlive());
			Assert.Equal(1, changes);
			Game.restart();
			Assert.Equal("Mina", GameContext.userProfile.getName());

			GameContext.eventRouter.registerListener<PlayerChangedEvent>(evt => changes++);
			window = openChangePlayer();
			Assert.True(window.getChildByName<NIButtonMesh>("CancelButton").isActive());
			Assert.Equal("Mina", window.getChildByName<TextObjectTMP>("PlayerName0").getText());
			type("Ann\n");
			Assert.False(window.isAlive());
			Assert.Equal("Ann", GameContext.userProfile.getName());

			window = openChangePlayer();
			Game.click(window.getChildByName<NIButtonMesh>("Player0"));
			Game.click(window.getChildByName<NIButtonMesh>("OkButton"));
			Assert.Equal(3, changes);
			Game.restart();
			Assert.Equal("Mina", GameContext.userProfile.getName());
			Assert.Equal(2, GameContext.userProfile.getNumberOfPlayers());
			Assert.Equal("Ann", GameContext.userProfile.getPlayerByInd(1));
		}

		[Fact]
		public void InfoWindowShowsItsTextAndOkRunsTheCallback()
		{
			Game.start();
			InfoWindow window = GameContext.windowManager.openWindowWithFog<InfoWindow>(Str.create("Data/Windows/infoWindow"), WindowType.System);
			int closed = 0;
			window.setInfoText("%USER_PROFILES_INFO_FILE_ERROR%");
			window.setClosedDelegate(() => closed++);

			Assert.StartsWith("The players' file", window.getChildByName<TextObjectTMP>("InfoText").getText());
			Game.click(window.getChildByName<NIButtonMesh>("OkButton"));

			Assert.Equal(1, closed);
			Assert.False(window.isAlive());
			Assert.Null(Game.window<ni.game.tutorial.FogScreen>());
		}

		[Fact]
		public void PauseStopsGameplayAndItsButtonsWork()
		{
			Level.load();
			List<bool> pauses = new List<bool>();
			GameContext.eventRouter.registerListener<PauseWindowEvent>(evt => pauses.Add(evt.isOpen));
			DraculaPauseWindow pause = GameContext.windowManager.openWindow<DraculaPauseWindow>(Str.create("Data/Windows/PauseGameBoxStandard"), WindowType.System, null, false);
			pause.hideNow();
			Level.click(Level.at("tree", 1, 3));
			Entity worker = Level.withRole("worker").Single();
			Game.frames(100);
			int jobs = 0;
			GameContext.gameplayProcessor.addJob(100, () => jobs++);
			float time = GameContext.levelManager.getLevelTime();
			Vector2 place = Level.position(worker);

			pause.showNow();
			Game.frames(1000);

			Assert.Equal(new[] { true }, pauses);
			Assert.Equal("Level 1", pause.getChildByName<TextObjectTMP>("LevelTitle").getText());
			Assert.Equal(0, jobs);
			Assert.Equal(time, GameContext.levelManager.getLevelTime());
			Assert.Equal(place, Level.position(worker));

			Game.click(pause.getChildByName<NIButtonMesh>("RestartButton"));
			Game.click(pause.getChildByName<NIButtonMesh>("OptionsButton"));
			Assert.Contains("REPLAY_LEVEL_WITH_CONFIRMATION", Game.actions);
			Assert.NotNull(Game.window<OptionsWindow>());
			Assert.True(pause.isActive());

			Game.click(pause.getChildByName<NIButtonMesh>("ResumeButton"));
			Game.frames(500);
			Assert.Equal(new[] { true, false }, pauses);
			Assert.Equal(1, jobs);
			Assert.True(GameContext.levelManager.getLevelTime() > time);
			Assert.NotEqual(place, Level.position(worker));

			int actions = Game.actions.Count;
			foreach (string button in new[] { "MapButton", "MenuButton" })
			{
				pause.showNow();
				Game.click(pause.getChildByName<NIButtonMesh>(button));
				Assert.False(pause.isActive());
			}
			Assert.Equal(new[] { "RETURN_TO_MAP", "GOTO_MENU" }, Game.actions.Skip(actions));
			pause.showNow();
			GameContext.levelManager.unload();
			Assert.False(pause.isActive());
			Assert.False(GameContext.isGameplayPaused());
			Assert.Equal(8, pauses.Count);
		}
	}
}
