using System.Collections.Generic;
using System.Linq;
using dracula.ui.d9windows;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.briefings;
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

		private static StonesWindow openStones()
		{
			return GameContext.windowManager.openWindowWithShadingTween<StonesWindow>(Str.create("Data/Windows/StonesWindow"), WindowType.Popup);
		}

		[Fact]
		public void StonesShowTheGroupsOfTheTierReached()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			passLevels(1, 26);

			StonesWindow window = openStones();

			Assert.Equal("31/128", window.getChildByName<TextObjectTMP>("CounterText").getText());
			Assert.Equal(new[] { true, true, true, false, false },
				new[] { "shard13", "shard60", "shard16", "shard31", "shard36" }.Select(n => window.getChildByName<MeshAnimatorObject>(n).isActive()));
		}

		[Fact]
		public void StonePuzzleTurnsBrokenShardsUntilSolvedThenPlaysTheComic()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			passLevels(1, 48);
			StonesWindow window = openStones();
			Assert.Equal("128/128", window.getChildByName<TextObjectTMP>("CounterText").getText());
			NIButtonBase back = window.getChildByName<NIButtonBase>("BackButton");
			List<MeshAnimatorObject> shards = new List<MeshAnimatorObject>();
			window.forEachChildren<MeshAnimatorObject>(obj => { shards.Add((MeshAnimatorObject)obj); return true; }, false);
			MeshAnimatorObject[] broken = shards.Where(s => s.TransformDataComponent.getRotationAngle() > 0).ToArray();
			Assert.Equal(32, broken.Length);
			foreach (MeshAnimatorObject shard in broken)
			{
				float angle = shard.TransformDataComponent.getRotationAngle();
				Assert.Equal(0, angle % 60);
				Game.click(shard);
				Assert.Equal((angle + 60) % 360, shard.transform.localEulerAngles.z, 3);
				while (shard.TransformDataComponent.getRotationAngle() < 360)
				{
					Assert.True(back.isEnabled());
					Game.click(shard);
				}
				Game.click(shard);
				Assert.Equal(360, shard.TransformDataComponent.getRotationAngle());
			}

			Assert.False(back.isEnabled());
			Game.frames(2500);
			Assert.True(back.isEnabled());
			Assert.True(Comics.isActive);
			Game.frames(9100);
			Assert.False(Comics.isActive);

			Game.restart();
			window = openStones();
			MeshAnimatorObject solved = window.getChildByName<MeshAnimatorObject>(broken[0].getName());
			Game.click(solved);
			Assert.Equal(0, solved.TransformDataComponent.getRotationAngle());
		}
	}
}
