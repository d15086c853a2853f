/*
 * Checks the regular, extra and debug maps: which level buttons are enabled, stars, the hover
 * popup's text and size, and the actions that clicks record. openMap writes the passed levels into
 * the profile, with 3 stars for level 2 and 1 for the rest. It then fires the map action, waits
 * for the window and clears the recorded actions, so later asserts see only what the test clicked.
 */
using System.Linq;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.render;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using Xunit;

namespace Tests
{
	public class MapTests
	{
		private static DraculaMapWindow openMap(string action, int passedLevels)
		{
			for (int level = 1; level <= passedLevels; level++)
			{
				GameContext.userProfile.setIntValue("Mina_STARS_LEVEL_" + level, level == 2 ? 3 : 1);
			}
			GameContext.eventRouter.fireEvent(new ActionEvent(action));
			Game.framesUntil(() => Game.window<DraculaMapWindow>() != null);
			Game.actions.Clear();
			return Game.window<DraculaMapWindow>();
		}

		private static NIButtonMesh level(DraculaMapWindow map, int n)
		{
			return map.getChildByName<NIButtonMesh>("Level" + n);
		}

		private static int[] enabledLevels(DraculaMapWindow map, int first, int last)
		{
			return Enumerable.Range(first, last - first + 1).Where(n => level(map, n).isEnabled()).ToArray();
		}

		[Fact]
		public void MapOpensTheRegularLevelsUpToTheFirstNotPassed()
		{
			Game.start();
			Game.boot();
			DraculaMapWindow map = openMap("GOTO_MAP", 3);

			Assert.NotNull(level(map, 50));
			Assert.Null(level(map, 51));
			// Levels 1 to 3 are passed, so buttons 1 to 4 are enabled: every passed level plus the
			// first not passed.
			Assert.Equal(new[] { 1, 2, 3, 4 }, enabledLevels(map, 1, 50));
			Assert.Equal("2", level(map, 2).getChildByName<TextObjectTMP>("Title").getText());
			// Level 2 has 3 stars, so all its stars play idle1; level 3 has 1 star, so its Star1
			// plays idle0.
			Assert.Equal(new[] { "idle1", "idle1", "idle1" }, Enumerable.Range(0, 3).Select(i => level(map, 2).getChildByName<MeshAnimatorObject>("Star" + i).myMeshAnimator.getSequence().String));
			Assert.Equal("idle0", level(map, 3).getChildByName<MeshAnimatorObject>("Star1").myMeshAnimator.getSequence().String);

			Game.hover(level(map, 4));
			Game.frames(600);
			MapInfoPopup popup = map.getChildByName<MapInfoPopup>("MapInfoPopup");
			Assert.True(popup.isActive());
			Assert.Equal("Level 4", popup.getChildByName<TextObjectTMP>("TextObjectTMP").getText());
			// Expected width 0.7 + 2*0.3 = 1.3 and height one text line plus 0.6, compared to 3
			// decimal places.
			Assert.Equal(0.7f + 2 * 0.3f, popup.getChildByName<MultilineBack>("MultilineBack").getWindowWidth(), 3);
			Assert.Equal(TextObjectTMP.LINE_HEIGHT + 2 * 0.3f, popup.getChildByName<MultilineBack>("MultilineBack").getWindowHeight(), 3);
			Game.leave(level(map, 4));
			Game.frames(600);
			Assert.False(popup.isActive());

			// Level 5 is locked, and its click must record nothing ahead of the four buttons'
			// actions checked below.
			Game.click(level(map, 5));
			foreach (string button in new[] { "StonesButton", "BookButton", "DrillButton", "BackButton" })
			{
				Game.click(map.getChildByName<NIButtonMesh>(button));
			}
			Assert.Equal(new[] { "GOTO_STONESWINDOW", "GOTO_BOOKWINDOW", "GOTO_DRILLWINDOW", "GOTO_MENU" }, Game.actions.Take(4));
		}

		[Fact]
		public void ExtraMapOpensTheExtraLevelsUpToTheFirstNotPassed()
		{
			Game.start();
			Game.boot();
			GameConfig2.setEdition("collector");
			// Passing levels 1 to 52 makes 51 and 52 passed and 53 the first not passed.
			DraculaMapWindow map = openMap("GOTO_EXTRA_MAP", 52);

			Assert.Null(level(map, 50));
			Assert.Equal(new[] { 51, 52, 53 }, enabledLevels(map, 51, 65));
			Assert.Equal("51", level(map, 51).getChildByName<TextObjectTMP>("Title").getText());

			Game.click(level(map, 53));
			// The actions were cleared when the map opened, so the click on 53 is the only one
			// recorded.
			Assert.Equal(new[] { "PLAY_LEVEL_53" }, Game.actions);
		}

		[Fact]
		public void DebugMapOpensEveryLevel()
		{
			Game.start();
			Game.boot();
			// With no level passed, the debug map still enables all 65 buttons.
			DraculaMapWindow map = openMap("GOTO_DEBUG_MAP", 0);

			Assert.Equal(65, enabledLevels(map, 1, 65).Length);
			Game.click(level(map, 65));
			Assert.Equal(new[] { "PLAY_LEVEL_65" }, Game.actions);
		}
	}
}
