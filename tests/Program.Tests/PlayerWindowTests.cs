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
	public class PlayerWindowTests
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
	}
}
