/*
 * Two short window tests: a message window's open and close sounds with its OK button, and a fog
 * screen that keeps its x and y and takes a depth of 10 after one frame.
 */
using System.Linq;
using App.Popups;
using GameConfig;
using ni.game.based;
using ni.game.based.ui;
using ni.game.tutorial;
using ni.ui;
using Xunit;

namespace Tests
{
	public class PopupTests
	{
		[Fact]
		public void MessageWindowPlaysItsSoundsAndClosesOnOk()
		{
			Game.start();
			Game.boot();
			Game.open<UIWindowBaseObject>("Data/Windows/MessageGodBox");
			GodBoxMessageWindow window = Game.window<GodBoxMessageWindow>();

			Assert.Equal("flying scrolls", GameContext.audioManager.getPlayedSounds().Last());
			// Opening the window must also record the messageGodBoxCreated action.
			Assert.Contains("messageGodBoxCreated", Game.actions);

			Game.click(window.getChildByName<NIButton>("OK_btn"));

			Assert.Equal("flying scrolls_1", GameContext.audioManager.getPlayedSounds().Last());
			Assert.False(window.isAlive());
		}

		[Fact]
		public void FogScreenKeepsItsPlace()
		{
			Game.start();
			FogScreen fog = GameContext.windowManager.createFogScreen(WindowType.Popup);
			fog.transform.localPosition = new UnityEngine.Vector3(1, 2, 0);

			Game.frames(1);

			// One frame later, x and y are kept as set and z is 10.
			Assert.Equal(new UnityEngine.Vector3(1, 2, 10), fog.transform.localPosition);
		}
	}
}
