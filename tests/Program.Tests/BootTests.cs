/*
 * Covers the first screens after start: the player prompt on a first boot, then the greeting and
 * enabled menu. It then follows the way from Play through the map comic and map into a level that
 * waits for its first click.
 */
using dracula;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		[Fact]
		public void FirstStartAsksForAPlayerAndALaterStartTakesTheLastOne()
		{
			Game.start();
			// With no player yet, the change-player window is open and the listed menu buttons
			// stay disabled until a name is accepted.
			Game.boot(null);
			Assert.False(GameContext.isLoading());
			Assert.All(new[] { "PlayButton", "OptionsButton", "ExitButton", "AchievesButton", "NewbieModeButton" },
				name => Assert.False(((NIButtonBase)Game.named(name)).isEnabled()));

			Game.window<dracula.ui.DraculaChangePlayerWindow>().setPlayerName("Mina");
			Game.click(Game.named("OkButton"));
			Assert.Equal("Hello, <color=#FFFFFF>Mina!", ((TextObjectTMP)Game.named("UserName")).getText());
			Assert.True(((NIButtonBase)Game.named("PlayButton")).isEnabled());

			// Booting again picks up the last player, so no change-player window opens.
			Game.boot(null);
			Assert.Null(Game.window<dracula.ui.DraculaChangePlayerWindow>());
			Assert.Equal("Mina", GameContext.userProfile.getName());
		}

		[Fact]
		public void PlayShowsTheMapComicThenTheMapAndALevelStartsOnTheFirstClick()
		{
			Game.start();
			Game.boot();
			Game.click(Game.named("PlayButton"));
			Assert.True(ni.game.briefings.Comics.isActive);
			Game.frames(7000);
			Assert.NotNull(Game.window<dracula.ui.DraculaMapWindow>());

			Game.click(Game.named("Level1"));
			Game.frames(1500);
			Assert.IsType<DraculaLevel>(LevelObject.getLevelObject());
			Assert.True(DraculaBootManager.myLevelMainUIWindow.isActive());
			for (int line = 0; line < 3; line++)
			{
				Game.click(Game.named("NextButton"));
			}
			Game.frames(1000);
			BaseObject prompt = Game.named("ClickToStartText");
			Assert.True(prompt.isActive());
			// After the dialog the level shows its click prompt. Gameplay starts only on the first
			// click, which also hides the prompt.
			Assert.DoesNotContain("gameplay:started", Game.actions);

			Game.click(Game.named("tree"));
			Assert.Contains("gameplay:started", Game.actions);
			Assert.False(prompt.isActive());
			Assert.True(((EELevelObject)LevelObject.getLevelObject()).isReadyToStart());
		}
	}
}
