using System.Linq;
using dracula;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.ui;
using Xunit;

namespace Tests
{
	public class MainMenuTests
	{
		private const string MENU = "Data/Windows/mainMenuStandard";

		private static MainMenuWindow openMenu(string path = MENU)
		{
			return Game.open<MainMenuWindow>(path, new MainMenuWindowFabric());
		}

		private static T child<T>(BaseObject parent, string name) where T : BaseObject
		{
			return parent.getChildByName<T>(name);
		}

		private static BonusButtonInfoPopup tooltip()
		{
			return UnityEngine.Object.FindObjectsOfType<BonusButtonInfoPopup>(true).Single();
		}

		private static string tooltipText()
		{
			BonusButtonInfoPopup popup = tooltip();
			return popup.isActive() ? popup.getChildByName<TextObjectTMP>("TextObjectTMP").getText() : null;
		}

		[Fact]
		public void MenuWaitsForAPlayerThenGreetsIt()
		{
			Game.start();
			MainMenuWindow menu = openMenu();

			Assert.Contains("mainMenuWindowCreated", Game.actions);
			Assert.False(child<TextObjectTMP>(menu, "UserName").isActive());
			Assert.All(new[] { "PlayButton", "OptionsButton", "ExitButton", "AchievesButton", "NewbieModeButton" },
				name => Assert.False(child<NIButtonMesh>(menu, name).isEnabled()));

			GameContext.userProfile.setCurrentPlayer("Ann");

			Assert.Equal("Hello, <color=#FFFFFF>Ann!", child<TextObjectTMP>(menu, "UserName").getText());
			Assert.True(child<NIButtonMesh>(menu, "PlayButton").isEnabled());
			Assert.Equal("GOTO_ACHIEVES", child<NIButtonMesh>(menu, "AchievesButton").BUTTON_ACTION);
		}

		[Fact]
		public void ModeButtonsSetTheModeAndLockThemselvesWhileArrowsWrap()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			MainMenuWindow menu = openMenu();
			TextObjectTMP modeText = child<TextObjectTMP>(menu, "GameplayModeText");

			Game.click(child<NIButtonMesh>(menu, "ExpertModeButton"));

			Assert.Equal(DraculaStrings.str_expert, GameContext.currentGameplayMode());
			Assert.Equal("Expert", modeText.getText());
			foreach (string name in new[] { "NewbieModeButton", "ExpertModeButton", "RelaxModeButton" })
			{
				Assert.False(child<NIButtonMesh>(menu, name).isEnabled());
				Game.hover(child<NIButtonMesh>(menu, name));
				Game.frames(200);
				Assert.Null(tooltipText());
			}
			Game.hover(child<NIButtonMesh>(menu, "PlayButton"));
			Game.frames(200);
			Assert.Equal("Play the story.", tooltipText());

			NIButtonMesh next = child<NIButtonMesh>(menu, "ChangeGameplayModeButton1");
			NIButtonMesh back = child<NIButtonMesh>(menu, "ChangeGameplayModeButton0");
			Game.click(next);
			Assert.Equal("Relax", modeText.getText());
			Game.click(next);
			Assert.Equal(DraculaStrings.str_newbie, GameContext.currentGameplayMode());
			Game.click(back);
			Assert.Equal(DraculaStrings.str_relax, GameContext.currentGameplayMode());
			Assert.Equal("Relax", modeText.getText());
		}

		[Fact]
		public void TooltipsFollowTheMouse()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			MainMenuWindow menu = openMenu();
			MeshAnimatorObject zone = child<MeshAnimatorObject>(menu, "GameplayModeHoverZone");

			Game.hover(zone);
			Game.frames(50);
			Assert.Null(tooltipText());
			Game.frames(100);
			Assert.Equal("Plenty of time for every level.", tooltipText());

			Game.leave(zone);
			Game.frames(ConfigValues.MapInfoPopupHideTimeout() + 50);
			Assert.Null(tooltipText());

			Game.hover(child<NIButtonMesh>(menu, "PlayButtonExtra"));
			Game.frames(150);
			Assert.Equal("The extra maps come with the collector's edition.", tooltipText());
		}

		[Fact]
		public void PlayLeavesForTheMapAndExtraStaysLockedInTheStandardEdition()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			MainMenuWindow menu = openMenu();
			NIButtonMesh extra = child<NIButtonMesh>(menu, "PlayButtonExtra");

			Assert.False(extra.isEnabled());
			Game.click(extra);
			Assert.DoesNotContain("GOTO_EXTRA_MAP_FROM_LOBBY", Game.actions);

			LogicHelper.setExtraMode(true);
			Game.click(child<NIButtonMesh>(menu, "PlayButton"));

			Assert.Contains("GOTO_MAP_FROM_LOBBY", Game.actions);
			Assert.False(LogicHelper.isExtraMode());
			Assert.False(child<NIButtonMesh>(menu, "OptionsButton").isEnabled());
		}

		[Fact]
		public void CollectorUnlocksTheExtraMapsOncePerMode()
		{
			Game.start();
			GameConfig2.setEdition("collector");
			GameContext.userProfile.setCurrentPlayer("Ann");
			for (int level = 1; level <= GameConfig2.getMaxRegularMaps(); level++)
			{
				GameContext.userProfile.setIntValue("Ann_STARS_LEVEL_" + level, 3);
			}
			MainMenuWindow menu = openMenu("Data/Windows/mainMenuCollector");
			MeshAnimatorObject locker = child<MeshAnimatorObject>(menu, "PlayButtonExtraLocker");
			AnyClickWindow tutorial = Game.window<AnyClickWindow>();

			Assert.NotNull(Game.window<ni.game.tutorial.FogScreen>());
			Assert.Equal("The extra maps are open!", tutorial.getChildByName<TextObjectTMP>("TutorialText").getText());

			Game.frames(150);
			Game.click(tutorial);
			Game.frames(1500);
			Assert.False(tutorial.isAlive());
			Assert.InRange(locker.getAlpha(), 0.4f, 0.6f);
			Assert.True(GameContext.userProfile.isFlagSet("newbie_EXTRA_UNLOCKING_SHOWN"));

			Game.frames(1600);
			Assert.False(locker.isActive());
			Assert.Null(Game.window<ni.game.tutorial.FogScreen>());
			Game.click(child<NIButtonMesh>(menu, "PlayButtonExtra"));
			Assert.Contains("GOTO_EXTRA_MAP_FROM_LOBBY", Game.actions);
			Assert.True(LogicHelper.isExtraMode());

			menu.destroy();
			menu = openMenu("Data/Windows/mainMenuCollector");
			Assert.Null(Game.window<AnyClickWindow>());
			Assert.True(child<NIButtonMesh>(menu, "PlayButtonExtra").isEnabled());
		}

		[Fact]
		public void OptionsAndExitOpenTheirWindows()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			MainMenuWindow menu = openMenu();

			Game.click(child<NIButtonMesh>(menu, "OptionsButton"));
			OptionsWindow options = Game.window<OptionsWindow>();
			Assert.NotNull(Game.window<ni.game.tutorial.FogScreen>());
			Game.click(options.getChildByName<NIButtonMesh>("BackButton"));
			Assert.Null(Game.window<OptionsWindow>());
			Assert.Null(Game.window<ni.game.tutorial.FogScreen>());

			Game.click(child<NIButtonMesh>(menu, "ExitButton"));
			ConfirmationWindowMesh confirm = Game.window<ConfirmationWindowMesh>();
			Assert.Equal("Exit the game?", confirm.getChildByName<TextObjectTMP>("FirstText").getText());
			Assert.Equal("No", confirm.getChildByName<TextObjectTMP>("CancelButtonText").getText());
			Game.click(confirm.getChildByName<NIButtonMesh>("CancelButton"));
			Assert.Null(Game.window<ConfirmationWindowMesh>());
			Assert.False(UnityEngine.Application.isQuitRequested);

			Game.click(child<NIButtonMesh>(menu, "ExitButton"));
			Game.click(Game.window<ConfirmationWindowMesh>().getChildByName<NIButtonMesh>("ActionButton"));
			Assert.True(UnityEngine.Application.isQuitRequested);
		}
	}
}
