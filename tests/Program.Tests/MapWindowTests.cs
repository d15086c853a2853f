using System.Linq;
using dracula.ui.d9windows;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.ui;
using ni.utils.str;
using Xunit;

namespace Tests
{
	public class MapWindowTests
	{
		private static void passLevels(int first, int last)
		{
			for (int level = first; level <= last; level++)
			{
				GameContext.userProfile.setIntValue("Ann_STARS_LEVEL_" + level, 1);
			}
		}

		private static T openWithShading<T>(string path) where T : UIWindowBaseObject
		{
			return GameContext.windowManager.openWindow<T>(Str.create(path), WindowType.Popup, null, false);
		}

		[Fact]
		public void BooksFollowTheRegularLevelsAndBackReportsTheClose()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			passLevels(1, 21);
			int closed = 0;
			GameContext.eventRouter.registerListener<AdditionalMapWindowClosedEvent>(evt => closed++);

			BookWindow window = openWithShading<BookWindow>("Data/Windows/BookWindow");

			Assert.Equal("2/7", window.getChildByName<TextObjectTMP>("CounterText").getText());
			Assert.Equal(new[] { true, true, false, false, false, false, false },
				Enumerable.Range(1, 7).Select(i => window.getChildByName<MeshAnimatorObject>("questfood" + i).myMeshAnimator.enabled));
			Assert.True(window.getChildByName<BaseObject>("BackButton").transform.position.x < ni.camera.CameraUtils.getMinX() + 1);

			Game.click(window.getChildByName<BaseObject>("BackButton"));

			Assert.Equal(1, closed);
			Assert.False(window.isAlive());
		}

		[Fact]
		public void DrillPartsFollowTheExtraLevels()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			passLevels(1, 58);

			DrillWindow window = openWithShading<DrillWindow>("Data/Windows/DrillWindow");

			Assert.Equal("2/5", window.getChildByName<TextObjectTMP>("CounterText").getText());
			Assert.True(window.getChildByName<MeshAnimatorObject>("silverspring").isActive());
			Assert.False(window.getChildByName<MeshAnimatorObject>("clockhands").isActive());

			passLevels(59, 65);
			window = openWithShading<DrillWindow>("Data/Windows/DrillWindow");
			Assert.Equal("5/5", window.getChildByName<TextObjectTMP>("CounterText").getText());
			Assert.True(window.getChildByName<MeshAnimatorObject>("clockface").isActive());
			Assert.False(window.getChildByName<MeshAnimatorObject>("goldenstring").isActive());
		}
	}
}
