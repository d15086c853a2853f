/*
 * Tests the level's on-screen panels: a task row's text, font and strike-out line as the wood
 * variable moves, the win popup's times and star animation, and where the Next button leads after
 * the last regular level. Each test starts the game through the shared Level or Game helpers,
 * changes level variables through the logic manager, advances play with Game.frames or
 * Game.framesUntil, and then reads the resulting UI objects and recorded actions.
 */
using System.Linq;
using CameraEffects;
using dracula;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.briefings;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LevelPanelTests
	{
		/// <summary>
		/// Writing the variable directly makes the task and win logic react at once, as if the
		/// resource had been gathered in play.
		/// </summary>
		private static void set(string variable, float value)
		{
			GameContext.logicManager.setVariableValue(Str.create(variable), value);
		}

		[Fact]
		public void TaskRowCountsItsTaskAndStrikesItOutWhileComplete()
		{
			Level.load();
			TaskContainer row = Game.named("TasksBack").GetComponentInChildren<TaskContainer>();
			TextObjectTMP text = row.getChildByName<TextObjectTMP>("TaskText");
			// The strike-out line is the only direct child of the row whose mesh is
			// "tasklinecomplete"; Single fails the test if none or several match.
			MeshAnimatorObject line = Enumerable.Range(0, row.transform.childCount).Select(i => row.transform.GetChild(i).GetComponent<MeshAnimatorObject>())
				.Single(m => m != null && m.myMeshAnimator.getMesh().String == "tasklinecomplete");
			// While the task is open its target is shown as progress ("0/8"); once reached, the
			// count is shown without the target.
			Assert.Equal("Collect 0/8 wood", text.getText());
			Assert.False(line.gameObject.activeSelf);

			set("wood", 8);
			Assert.Equal("Collect 8 wood", text.getText());
			Assert.True(line.gameObject.activeSelf);
			Assert.Equal("BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue", text.getFontStyle().String);
			Assert.Equal(0.25f + 0.7f, line.transform.localPosition.x, 3);
			set("wood", 7);
			Assert.Equal("Collect 7/8 wood", text.getText());
			Assert.False(line.gameObject.activeSelf);
			Assert.Equal("BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue", text.getFontStyle().String);

			set("wood", 8);
			// The full length of the line follows the text: "Collect 8 wood" is 14 characters, so
			// full scale is 14 character widths plus 0.1, divided by 1.05.
			float fullScale = (14 * TextObjectTMP.CHAR_WIDTH + 0.1f) / 1.05f;
			// The line grows in after completion: 250 in, it is partly drawn and the panel update
			// has not yet fired; 300 later it is at full scale and "updateTasksPanel" has been
			// recorded.
			Game.frames(250);
			Assert.InRange(line.transform.localScale.x, 0.1f * fullScale, 0.95f * fullScale);
			Assert.DoesNotContain("updateTasksPanel", Game.actions);
			Game.frames(300);
			Assert.Equal(fullScale, line.transform.localScale.x, 3);
			Assert.Contains("updateTasksPanel", Game.actions);
		}

		[Fact]
		public void WinPopupFliesInTheStarsWonAndShowsTheTimeAndTheBestTime()
		{
			Level.load();
			LevelWinPopup popup = ((DraculaBootManager)GameContext.getBootManager()).myLevelWinPopup;
			// A stored best time of 95000 is displayed as 01:35 and a level time just over 157500
			// as 02:37, so times are milliseconds and the fraction of a second is dropped.
			GameContext.userProfile.setIntValue("Mina_BEST_TIME_LEVEL_1", 95000);
			Game.framesUntil(() => GameContext.levelManager.getLevelTime() > 157500, 160000);
			set("wood", 8);
			set("stone", 4);
			Game.framesUntil(popup.isActive);
			Assert.Equal("02:37", popup.getChildByName<TextObjectTMP>("YourTimeValue").getText());
			Assert.Equal("01:35", popup.getChildByName<TextObjectTMP>("BestTimeValue").getText());
			// Only the first star flies in here; the second stays hidden.
			Assert.False(popup.getChildByName<MeshAnimatorObject>("Star1").isActive());
			MeshAnimatorObject star0 = popup.getChildByName<MeshAnimatorObject>("Star0");
			Game.framesUntil(() => GameContext.audioManager.getPlayedSounds().Contains("win_star"));
			// When "win_star" plays, the star has reached its resting place at the origin.
			Assert.Equal(Vector3.zero, star0.transform.localPosition);
			Game.frames(1000);
			// A full second later there is still one "win_star", one for the one star shown, and
			// the star has settled at scale 1.
			Assert.Single(GameContext.audioManager.getPlayedSounds(), "win_star");
			Assert.Equal(1f, star0.transform.localScale.x, 3);

			Game.click(popup.getChildByName<NIButtonMesh>("RestartButton"));
			// After Restart, the star's rotation stops: its z angle is the same 500 later.
			float angle = star0.transform.localEulerAngles.z;
			Game.frames(500);
			Assert.Equal(angle, star0.transform.localEulerAngles.z, 3);
		}

		/// <summary>
		/// Level 50 played to its win popup; the action its Next button fires.
		/// </summary>
		private static string next(DraculaBootManager boot)
		{
			// Plays level 50 straight from the boot manager and waits for the click-to-start text
			// before the two clicks on the hut.
			boot.playLevel("50");
			Game.framesUntil(() => Game.named("ClickToStartText") != null);
			Level.click(Level.withRole("workerbase")[0]);
			Level.click(Level.withRole("workerbase")[0]);
			LevelObject level = LevelObject.getLevelObject();
			// Each task completes at once: the variable behind its first sub-condition is set to
			// that sub-condition's target value.
			for (int i = 0; i < level.getTasksCount(); i++)
			{
				ni.game.logic.SubCondition goal = level.getTask(i).getSubCondition(0);
				goal.getCalcVar().setValue(goal.getValue());
			}
			Game.framesUntil(boot.myLevelWinPopup.isActive);
			Assert.True(boot.myLevelWinPopup.isActive());
			// Actions are cleared just before the click, so the result is only what Next fires, or
			// "" when it fires none.
			Game.actions.Clear();
			Game.click(boot.myLevelWinPopup.getChildByName<NIButtonMesh>("NextButton"));
			Assert.False(boot.myLevelWinPopup.isActive());
			return Game.actions.FirstOrDefault() ?? "";
		}

		[Fact]
		public void AfterTheLastRegularLevelNextOpensTheAuthorsOrInTheCollectorEditionTheMenuThenTheExtraMap()
		{
			Game.start();
			DraculaBootManager boot = Game.boot();
			// In the default edition Next fires no action and opens the "authors" window; its back
			// button closes it and only then fires GOTO_MENU.
			Assert.Equal("", next(boot));
			UIWindowBaseObject authors = GameContext.windowManager.getWindows().Single(w => w.getName() == "authors");
			Game.click(Game.named("BackButton"));
			Assert.False(authors.isAlive());
			Assert.Equal("GOTO_MENU", Game.actions.First());

			// The edition and the profile flag stay set for the later calls: in the collector
			// edition Next goes to the menu until "newbie_EXTRA_UNLOCKING_SHOWN" is set, then to
			// the extra map.
			GameConfig2.setEdition("collector");
			Assert.Equal("GOTO_MENU", next(boot));
			GameContext.userProfile.setFlag("newbie_EXTRA_UNLOCKING_SHOWN", true);
			Assert.Equal("GOTO_EXTRA_MAP", next(boot));
		}
	}
}
