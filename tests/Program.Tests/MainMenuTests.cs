/*
 * Exercises the main menu: mode buttons and wrapping arrows, hover tooltips, the two play buttons
 * in each edition, the extra-map unlock tutorial that shows once per mode, and the options and
 * exit windows. Each test boots a game and takes the MainMenuWindow; goToMenu fires GOTO_MENU and
 * takes the menu again. tooltipText reads the text of the scene's BonusButtonInfoPopup.
 */
using System.Linq;
using dracula;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.ui;
using Xunit;

namespace Tests
{
	public class MainMenuTests
	{
		private static MainMenuWindow boot()
		{
			Game.start();
			Game.boot();
			return Game.window<MainMenuWindow>();
		}

		private static MainMenuWindow goToMenu()
		{
			GameContext.eventRouter.fireEvent(new ActionEvent("GOTO_MENU"));
			return Game.window<MainMenuWindow>();
		}

		private static T child<T>(BaseObject parent, string name) where T : BaseObject
		{
			return parent.getChildByName<T>(name);
		}

		private static string tooltipText()
		{
			// Gives null when no popup exists; SingleOrDefault throws if there are two.
			return UnityEngine.Object.FindObjectsOfType<BonusButtonInfoPopup>().SingleOrDefault()?.getChildByName<TextObjectTMP>("TextObjectTMP").getText();
		}

		[Fact]
		public void ModeButtonsSetTheModeAndLockThemselvesWhileArrowsWrap()
		{
			MainMenuWindow menu = boot();
			TextObjectTMP modeText = child<TextObjectTMP>(menu, "GameplayModeText");

			Game.click(child<NIButtonMesh>(menu, "ExpertModeButton"));

			Assert.Equal(DraculaStrings.str_expert, GameContext.currentGameplayMode());
			Assert.Equal("Expert", modeText.getText());
			// Once a mode is picked, none of the three mode buttons is enabled, and hovering one
			// for 200 frames shows no tooltip, while the same hover on PlayButton does.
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

			// Button1 steps forward and Button0 back, wrapping at the ends: from Expert, next
			// gives Relax, next again wraps to Newbie, and back returns to Relax.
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
			MainMenuWindow menu = boot();
			MeshAnimatorObject zone = child<MeshAnimatorObject>(menu, "GameplayModeHoverZone");

			// The tooltip is delayed: it is still absent after 50 frames of hover and present
			// after 150.
			Game.hover(zone);
			Game.frames(50);
			Assert.Null(tooltipText());
			Game.frames(100);
			Assert.Equal("Plenty of time for every level.", tooltipText());

			Game.leave(zone);
			// After the mouse leaves, the tooltip must be gone once the hide timeout plus 50
			// frames has passed.
			Game.frames(ConfigValues.MapInfoPopupHideTimeout() + 50);
			Assert.Null(tooltipText());

			Game.hover(child<NIButtonMesh>(menu, "PlayButtonExtra"));
			Game.frames(150);
			// In the standard edition, hovering the extra play button explains that the extra maps
			// are locked.
			Assert.Equal("The extra maps come with the collector's edition.", tooltipText());
		}

		[Fact]
		public void PlayLeavesForTheMapAndExtraStaysLockedInTheStandardEdition()
		{
			MainMenuWindow menu = boot();

			Game.click(child<NIButtonMesh>(menu, "PlayButtonExtra"));
			// In the standard edition the extra button sends no GOTO_EXTRA_MAP_FROM_LOBBY.
			Assert.DoesNotContain("GOTO_EXTRA_MAP_FROM_LOBBY", Game.actions);

			// Extra mode is switched on first so the test can show that PlayButton clears it.
			LogicHelper.setExtraMode(true);
			Game.click(child<NIButtonMesh>(menu, "PlayButton"));

			Assert.Contains("GOTO_MAP_FROM_LOBBY", Game.actions);
			Assert.False(LogicHelper.isExtraMode());
			Assert.False(child<NIButtonMesh>(menu, "OptionsButton").isEnabled());
		}

		[Fact]
		public void CollectorUnlocksTheExtraMapsOncePerMode()
		{
			boot();
			GameConfig2.setEdition("collector");
			for (int level = 1; level <= GameConfig2.getMaxRegularMaps(); level++)
			{
				// Three stars on every regular level in the collector edition; goToMenu then
				// rebuilds the menu so the unlock tutorial appears.
				GameContext.userProfile.setIntValue("Mina_STARS_LEVEL_" + level, 3);
			}
			MainMenuWindow menu = goToMenu();
			MeshAnimatorObject locker = child<MeshAnimatorObject>(menu, "PlayButtonExtraLocker");
			AnyClickWindow tutorial = Game.window<AnyClickWindow>();
			TextObjectTMP prompt = tutorial.getChildByName<TextObjectTMP>("ClickToContinueText");

			Assert.NotNull(Game.window<ni.game.tutorial.FogScreen>());
			Assert.Equal("The extra maps are open!", tutorial.getChildByName<TextObjectTMP>("TutorialText").getText());
			Assert.Equal("Click to continue", prompt.getText());
			// The first click does not close the tutorial. After 500 more frames the prompt's
			// alpha must sit between 0.4 and 0.6.
			Game.click(tutorial);
			Assert.True(tutorial.isAlive());
			Game.frames(500);
			Assert.InRange(prompt.getAlpha(), 0.4f, 0.6f);

			// The second click closes the tutorial within 1500 frames, leaves the locker half
			// faded and sets the shown flag for the current mode, here newbie.
			Game.click(tutorial);
			Game.frames(1500);
			Assert.False(tutorial.isAlive());
			Assert.InRange(locker.getAlpha(), 0.4f, 0.6f);
			Assert.True(GameContext.userProfile.isFlagSet("newbie_EXTRA_UNLOCKING_SHOWN"));

			// Another mode, chosen while the lock fades, shows its own unlock.
			Game.click(child<NIButtonMesh>(menu, "ChangeGameplayModeButton1"));
			// Switching mode puts the locker back to full alpha and opens that mode's own
			// tutorial.
			Assert.Equal(1f, locker.getAlpha());
			tutorial = Game.window<AnyClickWindow>();
			Game.frames(500);
			Game.click(tutorial);
			Game.frames(1500);
			Assert.False(tutorial.isAlive());
			Assert.True(GameContext.userProfile.isFlagSet(GameContext.currentGameplayMode() + "_EXTRA_UNLOCKING_SHOWN"));

			// After 1600 more frames the locker is inactive and the fog is gone, so the extra
			// button leads to the extra map and turns extra mode on.
			Game.frames(1600);
			Assert.False(locker.isActive());
			Assert.Null(Game.window<ni.game.tutorial.FogScreen>());
			Game.click(child<NIButtonMesh>(menu, "PlayButtonExtra"));
			Assert.Contains("GOTO_EXTRA_MAP_FROM_LOBBY", Game.actions);
			Assert.True(LogicHelper.isExtraMode());

			menu = goToMenu();
			// With the flag set for this mode, a new menu shows neither the tutorial nor the
			// locker.
			Assert.Null(Game.window<AnyClickWindow>());
			Assert.False(child<MeshAnimatorObject>(menu, "PlayButtonExtraLocker").isActive());
		}

		[Fact]
		public void OptionsAndExitOpenTheirWindows()
		{
			MainMenuWindow menu = boot();

			Game.click(child<NIButtonMesh>(menu, "OptionsButton"));
			OptionsWindow options = Game.window<OptionsWindow>();
			// Options comes with a fog screen, and Back must remove both.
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
			// Cancel must leave no quit request; only the confirmation's ActionButton requests
			// quit.
			Assert.False(UnityEngine.Application.isQuitRequested);

			Game.click(child<NIButtonMesh>(menu, "ExitButton"));
			Game.click(Game.window<ConfirmationWindowMesh>().getChildByName<NIButtonMesh>("ActionButton"));
			Assert.True(UnityEngine.Application.isQuitRequested);
		}
	}
}
