using System.Linq;
using dracula.ui;
using GameConfig;
using ni.core;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.utils.str;
using Xunit;

namespace Tests
{
	public class MapTests
	{
		private static DraculaMapWindow openMap(Str path, int passedLevels)
		{
			GameContext.userProfile.setCurrentPlayer("Ann");
			for (int level = 1; level <= passedLevels; level++)
			{
				GameContext.userProfile.setIntValue("Ann_STARS_LEVEL_" + level, level == 2 ? 3 : 1);
			}
			GameContext.windowManager.registerWindowFabric(path, new DraculaMapWindowFabric());
			GameContext.levelManager.loadLevelOrWindow(path);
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
			DraculaMapWindow map = openMap(BaseBootManager.str_DataWindows_map, 3);

			Assert.NotNull(level(map, 50));
			Assert.Null(level(map, 51));
			Assert.Equal(new[] { 1, 2, 3, 4 }, enabledLevels(map, 1, 50));
			Assert.Equal("2", level(map, 2).getChildByName<TextObjectTMP>("Title").getText());
			Assert.Equal(new[] { "idle1", "idle1", "idle1" }, Enumerable.Range(0, 3).Select(i => level(map, 2).getChildByName<MeshAnimatorObject>("Star" + i).myMeshAnimator.getSequence().String));
			Assert.Equal("idle0", level(map, 3).getChildByName<MeshAnimatorObject>("Star1").myMeshAnimator.getSequence().String);

			Game.hover(level(map, 4));
			Game.frames(600);
			MapInfoPopup popup = map.getChildByName<MapInfoPopup>("MapInfoPopup");
			Assert.True(popup.isActive());
			Assert.Equal("Level 4", popup.getChildByName<TextObjectTMP>("TextObjectTMP").getText());
			Game.leave(level(map, 4));
			Game.frames(600);
			Assert.False(popup.isActive());

			Game.click(level(map, 5));
			Game.click(level(map, 4));
			foreach (string button in new[] { "StonesButton", "BookButton", "DrillButton", "BackButton" })
			{
				Game.click(map.getChildByName<NIButtonMesh>(button));
			}
			Assert.Equal(new[] { "PLAY_LEVEL_4", "GOTO_STONESWINDOW", "GOTO_BOOKWINDOW", "GOTO_DRILLWINDOW", "GOTO_MENU" }, Game.actions);
		}

		[Fact]
		public void ExtraMapOpensTheExtraLevelsUpToTheFirstNotPassed()
		{
			Game.start();
			GameConfig2.setEdition("collector");
			DraculaMapWindow map = openMap(BaseBootManager.str_DataWindows_mapExtra, 52);

			Assert.Null(level(map, 50));
			Assert.Equal(new[] { 51, 52, 53 }, enabledLevels(map, 51, 65));
			Assert.Equal("51", level(map, 51).getChildByName<TextObjectTMP>("Title").getText());

			Game.click(level(map, 53));
			Game.click(map.getChildByName<NIButtonMesh>("BackButton"));
			Assert.Equal(new[] { "PLAY_LEVEL_53", "GOTO_MENU" }, Game.actions);
		}

		[Fact]
		public void DebugMapOpensEveryLevel()
		{
			Game.start();
			DraculaMapWindow map = openMap(BaseBootManager.str_DataWindows_debugMap, 0);

			Assert.Equal(65, enabledLevels(map, 1, 65).Length);
			Game.click(level(map, 65));
			Assert.Equal(new[] { "PLAY_LEVEL_65" }, Game.actions);
		}
	}
}
