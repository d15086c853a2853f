using System.Linq;
using CameraEffects;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.tutorial;
using ni.ui;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LevelPanelTests
	{
		[Fact]
		public void TaskRowFollowsItsTaskAndStrikesItOutWhileComplete()
		{
			LevelObject level = Level.load();
			CalcVarBase wood = GameContext.logicManager.getVariable(Str.create("wood"));
			TaskContainer row = BaseObject.createObject<TaskContainer>();
			row.SetTask(level.getTask(0));
			TextObjectTMP text = row.getChildByName<TextObjectTMP>("TaskText");
			MeshAnimatorObject line = Enumerable.Range(0, row.transform.childCount).Select(i => row.transform.GetChild(i).GetComponent<MeshAnimatorObject>())
				.Single(m => m != null && m.myMeshAnimator.getMesh().String == "tasklinecomplete");

			Assert.Equal("Collect 0/8 wood", text.getText());
			Assert.Equal(0.5f + 16 * TextObjectTMP.CHAR_WIDTH, row.GetTextEndOffset(), 3);
			Assert.False(line.gameObject.activeSelf);
			wood.inc(5);
			Assert.Equal("Collect 5/8 wood", text.getText());

			wood.inc(3);
			float fullScale = (14 * TextObjectTMP.CHAR_WIDTH + 0.1f) / 1.05f;
			Assert.Equal("Collect 8 wood", text.getText());
			Assert.True(line.gameObject.activeSelf);
			Assert.Equal("BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue", text.getFontStyle().String);
			Assert.Equal(0.25f + 0.7f, line.transform.localPosition.x, 3);
			Game.frames(250);
			Assert.InRange(line.transform.localScale.x, 0.1f * fullScale, 0.95f * fullScale);
			Assert.DoesNotContain("updateTasksPanel", Game.actions);
			Game.frames(300);
			Assert.Equal(fullScale, line.transform.localScale.x, 3);
			Assert.Contains("updateTasksPanel", Game.actions);

			wood.setValue(7);
			Assert.False(level.getTask(0).isComplete());
			Assert.False(line.gameObject.activeSelf);
			Assert.Equal("BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue", text.getFontStyle().String);
			Assert.Equal("Collect 7/8 wood", text.getText());
		}

		[Fact]
		public void WinPopupFliesInTheStarsShowsTheTimesAndRoutesNext()
		{
			LevelObject level = Level.load();
			LevelWinPopup popup = GameContext.windowManager.openWindow<LevelWinPopup>(Str.create("Data/Windows/LevelWinPopup"), WindowType.System, null, false);
			popup.hideNow();
			GameContext.logicManager.setVariableValue(Str.create("lastLevelStars"), 2);
			GameContext.logicManager.setVariableValue(Str.create("lastLevelTime"), 127000);
			GameContext.logicManager.setVariableValue(Str.create("lastLevelBestTime"), 95000);

			popup.initialize();
			popup.show();
			MeshAnimatorObject star0 = popup.getChildByName<MeshAnimatorObject>("Star0");
			Assert.True(popup.isActive());
			Assert.Contains(GameContext.windowManager.getWindows(), w => w is FogScreen);
			Assert.Equal("02:07", popup.getChildByName<TextObjectTMP>("YourTimeValue").getText());
			Assert.Equal("01:35", popup.getChildByName<TextObjectTMP>("BestTimeValue").getText());
			Assert.False(popup.getChildByName<MeshAnimatorObject>("Star2").isActive());
			Game.frames(2100);
			Assert.Single(GameContext.audioManager.getPlayedSounds(), "win_star");
			Assert.Equal(Vector3.zero, star0.transform.localPosition);
			Game.frames(500);
			Assert.Equal(2, GameContext.audioManager.getPlayedSounds().Count(s => s == "win_star"));
			Assert.Equal(1f, star0.transform.localScale.x, 3);

			Game.click(popup.getChildByName<NIButtonMesh>("RestartButton"));
			float angle = star0.transform.localEulerAngles.z;
			Game.frames(500);
			Assert.Equal(angle, star0.transform.localEulerAngles.z, 3);
			Assert.False(popup.isActive());
			Assert.DoesNotContain(GameContext.windowManager.getWindows(), w => w is FogScreen);
			Assert.Equal("REPLAY_LEVEL", Game.actions.Last());

			Assert.Equal("GOTO_MAP", next(popup));
			level.setLevelNum(50);
			Assert.Equal("", next(popup));
			UIWindowBase authors = GameContext.windowManager.getWindows().OfType<UIWindowBase>().Single(w => w.getName() == "authors");
			Game.click(authors.getBackButtonMesh());
			Assert.False(authors.isAlive());
			Assert.Equal("GOTO_MENU", Game.actions.Last());

			GameConfig2.setEdition("collector");
			GameContext.userProfile.setCurrentPlayer("Ann");
			Assert.Equal("GOTO_MENU", next(popup));
			GameContext.userProfile.setFlag(GameContext.currentGameplayMode() + "_EXTRA_UNLOCKING_SHOWN", true);
			Assert.Equal("GOTO_EXTRA_MAP", next(popup));
			level.setLevelNum(65);
			Assert.Equal("", next(popup));
			Assert.Single(GameContext.windowManager.getWindows(), w => w.getName() == "authors");
		}

		private static string next(LevelWinPopup popup)
		{
			Game.actions.Clear();
			popup.initialize();
			popup.show();
			Game.click(popup.getChildByName<NIButtonMesh>("NextButton"));
			Assert.False(popup.isActive());
			return Game.actions.LastOrDefault() ?? "";
		}
	}
}
