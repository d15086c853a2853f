/*
 * Checks the comics and dialogs around a level: the foreword before level 2, and the start dialog
 * of level 1. It also checks that playing the level again cuts the dialog off, and that the
 * afterword plays before the win popup.
 */
using System;
using dracula;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.briefings;
using ni.utils.str;
using Xunit;

namespace Tests
{
	public class BriefingTests
	{
		/// <summary>
		/// Each page's mesh must show while afterwards is still false. 3050 frames move to the next
		/// page, and 100 more after the last page end the comic and must make afterwards true.
		/// </summary>
		private static void playsComic(Func<bool> afterwards, params string[] pages)
		{
			foreach (string page in pages)
			{
				Assert.Equal(page, ((MeshAnimatorObject)Game.named("Comics")).myMeshAnimator.getMesh().String);
				Assert.False(afterwards());
				Game.frames(3050);
			}
			Game.frames(100);
			Assert.False(Comics.isActive);
			Assert.True(afterwards());
		}

		[Fact]
		public void ALevelsForewordStartDialogAndAfterwordPlayInTurnAndLeavingTheLevelEndsItsDialog()
		{
			Game.start();
			DraculaBootManager boot = Game.boot();
			boot.playLevel("2");
			playsComic(() => EELevelObject.myWaitForFirstClick, "level2_foreword_page1", "level2_foreword_page2");

			boot.playLevel("1");
			Game.frames(1500);
			BaseDialogWindow window = Game.window<BaseDialogWindow>();
			Game.click(window.getChildByName<NIButtonBase>("NextButton"));
			// Playing level 1 again in the middle of the dialog removes that dialog window, and a
			// fresh dialog starts 1200 frames later.
			boot.playLevel("1");
			Game.frames(300);
			Assert.False(window.isAlive());
			Assert.False(Dialog.isActive);
			Assert.Null(Game.named("ClickToStartText"));

			Game.frames(1200);
			window = Game.window<BaseDialogWindow>();
			string[] speakers = { "dracula_portrait", "grafinya_portrait", "dracula_portrait" };
			for (int i = 0; i < speakers.Length; i++)
			{
				Assert.True(Dialog.isActive);
				Assert.Equal(speakers[i], window.getChildByName<MeshAnimatorObject>("Portrait").myMeshAnimator.getMesh().String);
				string text = window.getChildByName<TextObjectTMP>("Text").getText();
				// Each line comes from the locale keys level1_startDialog_1 to
				// level1_startDialog_3, and no % marker may be left unresolved.
				Assert.Equal(GameContext.locale.localize("%level1_startDialog_" + (i + 1) + "%"), text);
				Assert.DoesNotContain("%", text);
				Game.click(window.getChildByName<NIButtonBase>("NextButton"));
			}
			Assert.False(Dialog.isActive);
			Assert.False(window.isAlive());
			Game.frames(300);
			Assert.NotNull(Game.named("ClickToStartText"));

			Level.click(Level.withRole("workerbase")[0]);
			GameContext.logicManager.setVariableValue(Str.create("wood"), 8);
			GameContext.logicManager.setVariableValue(Str.create("stone"), 4);
			// After the worker base click and setting wood to 8 and stone to 4, the test waits for
			// the afterword comic. The win popup becomes active only once the comic ends.
			Game.framesUntil(() => Comics.isActive);
			playsComic(boot.myLevelWinPopup.isActive, "level1_afterword_page1");
		}
	}
}
