/*
 * Covers the change-player window that boot(null) opens: name entry, the player list, and the
 * count of player-changed events. The second test points the save folder at a path that cannot be
 * created and checks the error report and the greeting that follows. openChangePlayer reopens the
 * window from the menu button; type feeds keys and runs one frame so the window takes them in.
 */
using System.IO;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.ui;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PlayerWindowTests
	{
		private static DraculaChangePlayerWindow openChangePlayer()
		{
			BaseObject button = Game.named("ChangePlayerButton");
			Game.click(button);
			// The mouse leaves the button again so its hover does not carry over.
			Game.leave(button);
			return Game.window<DraculaChangePlayerWindow>();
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
			Game.boot(null);
			int changes = 0;
			GameContext.eventRouter.registerListener<PlayerChangedEvent>(evt => changes++);
			DraculaChangePlayerWindow window = Game.window<DraculaChangePlayerWindow>();
			NIButtonMesh ok = window.getChildByName<NIButtonMesh>("OkButton");

			Assert.False(window.getChildByName<NIButtonMesh>("CancelButton").isActive());
			// A lone space is not a valid name: OK stays disabled and the window stays open.
			type(" ");
			Game.click(ok);
			Assert.True(window.isAlive());
			Assert.False(ok.isEnabled());

			// Backspace removes the space, then "Minx" is typed and backspace drops the x, so "a"
			// completes "Mina".
			type("\bMinx\ba");
			Assert.Equal("Mina", window.getChildByName<TextObjectTMP>("NameText").getText());
			Game.click(ok);
			Assert.False(window.isAlive());
			Assert.Equal(1, changes);

			window = openChangePlayer();
			Assert.True(window.getChildByName<NIButtonMesh>("CancelButton").isActive());
			Assert.Equal("Mina", window.getChildByName<TextObjectTMP>("PlayerName0").getText());
			// Enter confirms the typed name just as OK does.
			type("Ann\n");
			Assert.False(window.isAlive());
			Assert.Equal("Ann", GameContext.userProfile.getName());

			window = openChangePlayer();
			Assert.Equal("Ann", window.getChildByName<TextObjectTMP>("PlayerName1").getText());
			Game.click(window.getChildByName<NIButtonMesh>("Player0"));
			Game.click(window.getChildByName<NIButtonMesh>("OkButton"));
			// Three changes in all: Mina, then Ann, then Mina picked from the list.
			Assert.Equal(3, changes);
			Assert.Equal("Mina", GameContext.userProfile.getName());
		}

		[Fact]
		public void AnUnwritableSaveFolderIsReportedAndThePlayersLiveOnlyWhileTheGameRuns()
		{
			Game.start();
			// GetTempFileName creates a file, so a folder under it cannot be created and saving
			// the players must fail.
			System.Environment.SetEnvironmentVariable("PROGRAM_SAVE_DIR", Path.Combine(Path.GetTempFileName(), "saves"));
			Game.boot(null);
			InfoWindow window = Game.window<InfoWindow>();

			Assert.StartsWith("The players' file", window.getChildByName<TextObjectTMP>("InfoText").getText());
			Game.click(window.getChildByName<NIButtonMesh>("OkButton"));
			Assert.False(window.isAlive());

			Game.window<DraculaChangePlayerWindow>().setPlayerName("Mina");
			Game.click(Game.named("OkButton"));
			// After the failure the chosen player still greets by name.
			Assert.Equal("Hello, <color=#FFFFFF>Mina!", ((TextObjectTMP)Game.named("UserName")).getText());
		}
	}
}
