/*
 * Drives the achievement screens through the game harness. Tests complete achievements by id, then
 * open the list window or let the pop-up window appear. They read texts, icon mesh names and
 * checkbox sequence names back from named children. boot starts and boots the game and returns the
 * found window before any achievement is completed, so a test can watch that one object appear and
 * hide. The tests also cover a save and reboot, the pop-up waiting for input and tutorial, and
 * level completion while the manager listens.
 */
using dracula.ui;
using GameConfig;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.tutorial;
using ni.manuscript;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AchievementTests
	{
		private static AchieveFoundWindow boot()
		{
			Game.start();
			Game.boot();
			return Game.window<AchieveFoundWindow>();
		}

		private static string text(BaseObject parent, string name)
		{
			return parent.getChildByName<TextObjectTMP>(name).getText();
		}

		/// <summary>
		/// Row views exist only for rows scrolled into view, and getVisibleItemView returns null
		/// for the rest. The icon and the tick are compared by the names of their animators' mesh
		/// and sequence.
		/// </summary>
		private static void assertRow(IGridLayout list, int id, string name, string icon, string tick)
		{
			BaseObject row = (BaseObject)list.getVisibleItemView(id);
			Assert.Equal(name, text(row, "achieveName"));
			Assert.Equal(icon, row.getChildByName<MeshAnimatorObject>("achieveLogo").myMeshAnimator.getMesh().String);
			Assert.Equal(tick, row.getChildByName<NICheckboxMesh>("achieveCheckbox").myMeshAnimator.getSequence().String);
		}

		[Fact]
		public void AchievesWindowListsEveryAchievementWithItsState()
		{
			boot();
			AchieveManager.setAchieveCompleted(1, true);
			AchieveManager.setAchieveCompleted(28, true);

			Game.click(Game.named("AchievesButton"));
			AchievesWindow window = Game.window<AchievesWindow>();
			IGridLayout list = window.getChildByName<NISlideAreaNew>("NISlideAreaNew").getContentContainer();

			Assert.Equal("Collected: 2/29", text(window, "CollectedText"));
			// The expected icons follow one pattern: an incomplete row shows achievementsico0, and
			// a completed row with id n shows achievementsico followed by n + 1. So id 1 gives
			// achievementsico2 and id 28 gives achievementsico29.
			assertRow(list, 0, "First Light", "achievementsico0", "unchecked");
			Assert.Equal("Complete the first level.", text((BaseObject)list.getVisibleItemView(0), "achieveDesc"));
			assertRow(list, 1, "Settling In", "achievementsico2", "checked");
			Assert.Null(list.getVisibleItemView(28));

			// Scrolling down and letting 50 frames pass brings the list to its end, so row 0
			// leaves view and rows 27 and 28 come in.
			Input.scrollMouseWheel(-50);
			Game.frames(50);
			Assert.Null(list.getVisibleItemView(0));
			assertRow(list, 28, "Tower Seeker", "achievementsico29", "checked");
			assertRow(list, 27, "Patient One", "achievementsico0", "unchecked");
		}

		[Fact]
		public void CompletedAchievementsShowOneAfterAnotherAndStaySaved()
		{
			AchieveFoundWindow window = boot();
			AchieveManager.setAchieveCompleted(12, true);
			// Completing id 12 a second time adds nothing: the count stays at 2 and 12 is shown
			// only once.
			AchieveManager.setAchieveCompleted(12, true);
			AchieveManager.setAchieveCompleted(3, true);

			// The pop-up is still hidden after 2400 frames and visible by 2600, and it shows
			// achievements in the order they were completed.
			Game.frames(2400);
			Assert.False(window.isActive());
			Game.frames(200);
			Assert.True(window.isActive());
			Assert.Equal("Gnome Friend", text(window, "AchieveName"));
			Assert.Equal("Find all eight garden gnomes.", text(window, "AchieveDesc"));
			Assert.Equal("achievementsico13", window.getChildByName<MeshAnimatorObject>("AchieveIcon").myMeshAnimator.getMesh().String);
			Assert.Equal("Collected: 2/29", text(window, "CollectedAchievesText"));
			Assert.False(ManuscriptEngine.isExecutionAllowed());

			Game.click(window.getChildByName<NIButtonMesh>("OkButton"));
			Assert.False(window.isActive());
			Assert.True(ManuscriptEngine.isExecutionAllowed());

			// The second entry, id 3, appears about the same delay after the first is closed, then
			// hides without a click. No third showing follows.
			Game.frames(2500);
			Assert.Equal("Quick Hands", text(window, "AchieveName"));
			Game.frames(3000);
			Assert.False(window.isActive());
			Game.frames(2600);
			Assert.False(window.isActive());

			GameContext.userProfile.save(false);
			Game.boot();
			Assert.True(AchieveManager.getAchieve(12).getCompleted());
			Assert.Equal(2, AchieveManager.getCompletedAchievesCount());
			Assert.True(AchieveManager.isShowQueueEmpty());
		}

		[Fact]
		public void FoundWindowWaitsForFreeInputAndNoTutorial()
		{
			AchieveFoundWindow window = boot();
			// The pop-up stays hidden while input is blocked and then while a tutorial is active,
			// and it appears only once both are cleared.
			InputBlocker.setBlocked(true);
			AchieveManager.setAchieveCompleted(5, true);

			Game.frames(2600);
			Assert.False(window.isActive());
			InputBlocker.setBlocked(false);
			TutorialManager.setTutorialActive(true);
			Game.frames(2500);
			Assert.False(window.isActive());
			TutorialManager.setTutorialActive(false);
			Game.frames(2500);
			Assert.True(window.isActive());
			Game.click(window.getChildByName<NIButtonMesh>("OkButton"));
		}

		[Fact]
		public void LevelCompletionCompletesItsAchievementsOnlyWhileListening()
		{
			boot();
			// Listening that is stopped before the event completes nothing. Only a levelCompleted
			// fired between startListen(1) and stopListen completes achievement 0, the First Light
			// row. Achievement 1 stays open, and 0 becomes the next to show.
			AchieveManager.startListen(1);
			AchieveManager.stopListen();
			GameContext.eventRouter.fireEvent(new ActionEvent("levelCompleted"));
			Assert.False(AchieveManager.getAchieve(0).getCompleted());

			AchieveManager.startListen(1);
			GameContext.eventRouter.fireEvent(new ActionEvent("levelCompleted"));
			AchieveManager.stopListen();
			Assert.True(AchieveManager.getAchieve(0).getCompleted());
			Assert.False(AchieveManager.getAchieve(1).getCompleted());
			Assert.Same(AchieveManager.getAchieve(0), AchieveManager.getAchieveToShow());
		}
	}
}
