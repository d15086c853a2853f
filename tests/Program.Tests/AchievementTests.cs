using dracula.ui;
using GameConfig;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.tutorial;
using ni.manuscript;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AchievementTests
	{
		private static void startAsAnn()
		{
			Game.start();
			GameContext.userProfile.setCurrentPlayer("Ann");
			AchieveManager.loadConfig("achieve");
			AchieveManager.reset("achieve");
		}

		private static AchieveFoundWindow openFoundWindow()
		{
			AchieveFoundWindow window = GameContext.windowManager.openWindow<AchieveFoundWindow>(Str.create("Data/Windows/AchieveFound"), WindowType.SystemTopNoModal, null, false);
			window.hideNow();
			return window;
		}

		private static string text(BaseObject parent, string name)
		{
			return parent.getChildByName<TextObjectTMP>(name).getText();
		}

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
			startAsAnn();
			AchieveManager.setAchieveCompleted(1, true);
			AchieveManager.setAchieveCompleted(28, true);

			AchievesWindow window = GameContext.windowManager.openWindowWithFog<AchievesWindow>(Str.create("Data/Windows/achieves"), WindowType.System, TweenFactory.fogScreenTween);
			IGridLayout list = window.getChildByName<NISlideAreaNew>("NISlideAreaNew").getContentContainer();

			Assert.Equal("Collected: 2/29", text(window, "CollectedText"));
			assertRow(list, 0, "First Light", "achievementsico0", "unchecked");
			Assert.Equal("Complete the first level.", text((BaseObject)list.getVisibleItemView(0), "achieveDesc"));
			assertRow(list, 1, "Settling In", "achievementsico2", "checked");
			Assert.Null(list.getVisibleItemView(28));

			Input.scrollMouseWheel(-50);
			Game.frames(50);
			Assert.Null(list.getVisibleItemView(0));
			assertRow(list, 28, "Tower Seeker", "achievementsico29", "checked");
			assertRow(list, 27, "Patient One", "achievementsico0", "unchecked");
		}

		[Fact]
		public void CompletedAchievementsShowOneAfterAnotherAndStaySaved()
		{
			startAsAnn();
			AchieveFoundWindow window = openFoundWindow();
			AchieveManager.setAchieveCompleted(12, true);
			AchieveManager.setAchieveCompleted(12, true);
			AchieveManager.setAchieveCompleted(3, true);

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

			Game.frames(2500);
			Assert.Equal("Quick Hands", text(window, "AchieveName"));
			Game.frames(3000);
			Assert.False(window.isActive());
			Game.frames(2600);
			Assert.False(window.isActive());
			window.destroy();

			AchieveManager.save("achieve");
			GameContext.userProfile.save(false);
			Game.restart();
			AchieveManager.loadConfig("achieve");
			AchieveManager.reset("achieve");
			Assert.True(AchieveManager.getAchieve(12).getCompleted());
			Assert.Equal(2, AchieveManager.getCompletedAchievesCount());
			Assert.True(AchieveManager.isShowQueueEmpty());
		}

		[Fact]
		public void FoundWindowWaitsForFreeInputAndNoTutorial()
		{
			startAsAnn();
			AchieveFoundWindow window = openFoundWindow();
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
			window.destroy();
		}

		[Fact]
		public void LevelCompletionCompletesItsAchievementsOnlyWhileListening()
		{
			startAsAnn();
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
			Assert.Null(AchieveManager.getAchieve(29));
		}
	}
}
