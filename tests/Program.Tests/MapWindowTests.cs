/*
 * Tests the book, drill and stones windows, whose progress follows the levels written to the
 * profile as passed with one star each. open fires the window's action and takes the window. The
 * stones test also turns every broken shard back to place, checks that Back stays locked while the
 * comic starts, and checks that a solved puzzle stays solved after a new boot.
 */
using System.Collections.Generic;
using System.Linq;
using dracula.ui.d9windows;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.briefings;
using ni.game.gameresources.events;
using ni.ui;
using Xunit;

namespace Tests
{
	public class MapWindowTests
	{
		private static void passLevels(int first, int last)
		{
			for (int level = first; level <= last; level++)
			{
				GameContext.userProfile.setIntValue("Mina_STARS_LEVEL_" + level, 1);
			}
		}

		private static T open<T>(string action) where T : UIWindowBaseObject
		{
			GameContext.eventRouter.fireEvent(new ActionEvent(action));
			return Game.window<T>();
		}

		[Fact]
		public void BooksFollowTheRegularLevelsAndBackReportsTheClose()
		{
			Game.start();
			Game.boot();
			// With levels 1 to 21 passed, the counter reads 2/7 and only the first two questfood
			// animators are enabled.
			passLevels(1, 21);
			int closed = 0;
			GameContext.eventRouter.registerListener<AdditionalMapWindowClosedEvent>(evt => closed++);

			BookWindow window = open<BookWindow>("GOTO_BOOKWINDOW");

			Assert.Equal("2/7", window.getChildByName<TextObjectTMP>("CounterText").getText());
			Assert.Equal(new[] { true, true, false, false, false, false, false },
				Enumerable.Range(1, 7).Select(i => window.getChildByName<MeshAnimatorObject>("questfood" + i).myMeshAnimator.enabled));
			// Back must sit within one unit of the camera's left edge.
			Assert.True(window.getChildByName<BaseObject>("BackButton").transform.position.x < ni.camera.CameraUtils.getMinX() + 1);

			Game.click(window.getChildByName<BaseObject>("BackButton"));

			// Back must fire the close event exactly once and remove the window.
			Assert.Equal(1, closed);
			Assert.False(window.isAlive());
		}

		[Fact]
		public void DrillPartsFollowTheExtraLevels()
		{
			Game.start();
			Game.boot();
			passLevels(1, 58);

			DrillWindow window = open<DrillWindow>("GOTO_DRILLWINDOW");

			Assert.Equal("2/5", window.getChildByName<TextObjectTMP>("CounterText").getText());
			Assert.True(window.getChildByName<MeshAnimatorObject>("silverspring").isActive());
			Assert.False(window.getChildByName<MeshAnimatorObject>("clockhands").isActive());

			// Reopening after more levels are passed must show the new progress, here all five
			// parts.
			passLevels(59, 65);
			window = open<DrillWindow>("GOTO_DRILLWINDOW");
			Assert.Equal("5/5", window.getChildByName<TextObjectTMP>("CounterText").getText());
			Assert.True(window.getChildByName<MeshAnimatorObject>("clockface").isActive());
			Assert.False(window.getChildByName<MeshAnimatorObject>("goldenstring").isActive());
		}

		[Fact]
		public void StonesShowTheTierReachedAndTurnBrokenShardsUntilSolvedThenPlayTheComic()
		{
			Game.start();
			Game.boot();
			// With levels 1 to 26 passed, the counter reads 31/128 and only the shards of the
			// reached tier are active.
			passLevels(1, 26);
			StonesWindow window = open<StonesWindow>("GOTO_STONESWINDOW");
			Assert.Equal("31/128", window.getChildByName<TextObjectTMP>("CounterText").getText());
			Assert.Equal(new[] { true, true, true, false, false },
				new[] { "shard13", "shard60", "shard16", "shard31", "shard36" }.Select(n => window.getChildByName<MeshAnimatorObject>(n).isActive()));

			passLevels(27, 48);
			// Closed before it is solved, the window leaves no shard pulsing.
			window = open<StonesWindow>("GOTO_STONESWINDOW");
			MeshAnimatorObject pulsing = window.getChildByName<MeshAnimatorObject>("shard13");
			// A shard pulses while the puzzle is unsolved, and closing the window must stop it.
			Assert.True(Level.blinking(pulsing));
			Game.click(window.getChildByName<BaseObject>("BackButton"));
			Assert.False(Level.blinking(pulsing));

			window = open<StonesWindow>("GOTO_STONESWINDOW");
			Assert.Equal("128/128", window.getChildByName<TextObjectTMP>("CounterText").getText());
			NIButtonBase back = window.getChildByName<NIButtonBase>("BackButton");
			List<MeshAnimatorObject> shards = new List<MeshAnimatorObject>();
			window.forEachChildren<MeshAnimatorObject>(obj => { shards.Add((MeshAnimatorObject)obj); return true; }, false);
			// Broken shards are those with a rotation above 0; with every level passed there are
			// 32 of them.
			MeshAnimatorObject[] broken = shards.Where(s => s.TransformDataComponent.getRotationAngle() > 0).ToArray();
			Assert.Equal(32, broken.Length);
			foreach (MeshAnimatorObject shard in broken)
			{
				float angle = shard.TransformDataComponent.getRotationAngle();
				// Each click turns a shard by 60 degrees, e.g. 240 goes to 300 on the transform.
				// The loop clicks until the stored angle reaches 360, and Back stays enabled the
				// whole time.
				Assert.Equal(0, angle % 60);
				Game.click(shard);
				Assert.Equal((angle + 60) % 360, shard.transform.localEulerAngles.z, 3);
				while (shard.TransformDataComponent.getRotationAngle() < 360)
				{
					Assert.True(back.isEnabled());
					Game.click(shard);
				}
				// A click on a shard already at 360 leaves it there.
				Game.click(shard);
				Assert.Equal(360, shard.TransformDataComponent.getRotationAngle());
			}

			// Solving the last shard locks Back for about 2500 frames. The comic must be playing
			// when Back comes back, and it must end within 9100 more frames.
			Assert.False(back.isEnabled());
			Game.frames(2500);
			Assert.True(back.isEnabled());
			Assert.True(Comics.isActive);
			Game.frames(9100);
			Assert.False(Comics.isActive);

			Game.boot();
			window = open<StonesWindow>("GOTO_STONESWINDOW");
			MeshAnimatorObject solved = window.getChildByName<MeshAnimatorObject>(broken[0].getName());
			Game.click(solved);
			// After a new boot the solved state persists: clicking a shard leaves its angle at 0
			// instead of turning it.
			Assert.Equal(0, solved.TransformDataComponent.getRotationAngle());
		}
	}
}
