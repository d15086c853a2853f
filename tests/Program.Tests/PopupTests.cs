using App.Popups;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.render;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.tutorial;
using ni.ui;
using Xunit;

namespace Tests
{
	public class PopupTests
	{
		[Fact]
		public void AnyClickWindowBlinksAndClosesOnTheFirstLateClick()
		{
			Game.start();
			AnyClickWindow window = Game.open<AnyClickWindow>("Data/Windows/TutorialSurrogate");
			int closed = 0;
			window.myClosedDelegate = () => closed++;
			window.setText("%tutorial_map_0_3%");
			TextObjectTMP prompt = window.getChildByName<TextObjectTMP>("ClickToContinueText");

			Assert.Equal("The extra maps are open!", window.getChildByName<TextObjectTMP>("TutorialText").getText());
			Assert.Equal("Click to continue", prompt.getText());
			Game.click(window);
			Assert.True(window.isAlive());

			Game.frames(500);
			Assert.InRange(prompt.getAlpha(), 0.4f, 0.6f);
			Game.frames(500);
			Assert.InRange(prompt.getAlpha(), 0.9f, 1f);

			Game.click(window);
			Assert.False(window.isAlive());
			Game.click(window);
			Assert.Equal(1, closed);
		}

		[Fact]
		public void MessageWindowPlaysItsSoundsAndClosesOnOk()
		{
			Game.start();
			GodBoxMessageWindow window = Game.open<GodBoxMessageWindow>("Data/Windows/MessageGodBox", new GodBoxMessageWindowFabric());

			Assert.Equal(new[] { "flying scrolls" }, GameContext.audioManager.getPlayedSounds());
			Assert.Contains("messageGodBoxCreated", Game.actions);

			Game.click(window.getChildByName<NIButton>("OK_btn"));

			Assert.Equal("flying scrolls_1", GameContext.audioManager.getPlayedSounds()[1]);
			Assert.False(window.isAlive());
		}

		[Fact]
		public void LobbyInfoPopupFitsItsBackAroundTheTextAndTilts()
		{
			Game.start();
			LobbyInfoPopup popup = BaseObject.createObject<LobbyInfoPopup>();
			popup.initialize(0, 0, 0);

			popup.setTexts("%collector_lock_desc%");

			TextObjectTMP text = popup.getChildByName<TextObjectTMP>("TextObjectTMP");
			MultilineBack back = popup.getChildByName<MultilineBack>("MultilineBack");
			Assert.Equal("The extra maps come with the collector's edition.", text.getText());
			Assert.Equal(2f + 2 * 0.36f, back.getWindowWidth(), 3);
			Assert.Equal(3 * TextObjectTMP.LINE_HEIGHT + 2 * 0.4f, back.getWindowHeight(), 3);
			Assert.Equal(-1f, text.getLeft(), 3);
			Assert.Equal(6f, popup.transform.localEulerAngles.z, 3);
			Assert.Equal("Textures/ui/lobby/tip3", back.getTexture().String);
		}

		[Fact]
		public void FogScreenKeepsItsPlace()
		{
			Game.start();
			FogScreen fog = GameContext.windowManager.createFogScreen(WindowType.Popup);
			fog.transform.localPosition = new UnityEngine.Vector3(1, 2, 0);

			Game.frames(1);

			Assert.Equal(new UnityEngine.Vector3(1, 2, 10), fog.transform.localPosition);
		}

		[Fact]
		public void ProfileIsReadBackByANewStart()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			GameContext.userProfile.setIntValue("Ann_STARS_LEVEL_1", 3);
			GameContext.userProfile.setFlag("newbie_EXTRA_UNLOCKING_SHOWN", true);
			GameContext.userProfile.setStringValue("lastMap", "Data/Windows/map");
			GameContext.userProfile.save(false);

			Game.restart();

			Assert.True(GameContext.userProfile.isCreated());
			Assert.Equal("Ann", GameContext.userProfile.getName());
			Assert.Equal(3, GameContext.userProfile.getIntValue("Ann_STARS_LEVEL_1"));
			Assert.True(GameContext.userProfile.isFlagSet("newbie_EXTRA_UNLOCKING_SHOWN"));
			Assert.False(GameContext.userProfile.isFlagSet("expert_EXTRA_UNLOCKING_SHOWN"));
			Assert.Equal("Data/Windows/map", GameContext.userProfile.getStringValue("lastMap"));
		}
	}
}
