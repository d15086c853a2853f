using System.Collections.Generic;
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
		private static string comicsPage()
		{
			return GameContext.getBootManager().getChildByName<MeshAnimatorObject>("Comics").myMeshAnimator.getMesh().String;
		}

		private static void playsComic(string[] pages, List<string> done, string name)
		{
			foreach (string page in pages)
			{
				Assert.True(Comics.isActive);
				Assert.Equal(page, comicsPage());
				Assert.DoesNotContain(name, done);
				Game.frames(3050);
			}
			Assert.False(Comics.isActive);
			Assert.Equal(name, done[done.Count - 1]);
		}

		[Fact]
		public void ForewordDialogAndAfterwordOfLevel1ThenTheMapBriefings()
		{
			LevelObject level = Level.load();
			BriefingManager briefings = GameContext.getBriefingManager();
			List<string> done = new List<string>();

			briefings.processForeword(level.myLevelName, () => done.Add("no foreword"));
			Assert.Equal(new[] { "no foreword" }, done);
			Assert.False(Comics.isActive);

			briefings.processForeword(Str.create("level2"), () => done.Add("foreword"));
			playsComic(new[] { "level2_foreword_page1", "level2_foreword_page2" }, done, "foreword");

			Assert.Null(Dialog.getDialog(level.myLevelName, Str.create("noSuchDialog")));
			Dialog dialog = Dialog.getDialog(level.myLevelName, Str.create("startDialog"));
			briefings.processDialog(dialog, () => done.Add("dialog"));
			BaseDialogWindow window = Game.window<BaseDialogWindow>();
			string[] speakers = { "dracula_portrait", "grafinya_portrait", "dracula_portrait" };
			for (int i = 0; i < speakers.Length; i++)
			{
				Assert.True(Dialog.isActive);
				Assert.False(dialog.myIsFinished);
				Assert.Equal(speakers[i], window.getChildByName<MeshAnimatorObject>("Portrait").myMeshAnimator.getMesh().String);
				string text = window.getChildByName<TextObjectTMP>("Text").getText();
				Assert.Equal(GameContext.locale.localize("%level1_startDialog_" + (i + 1) + "%"), text);
				Assert.DoesNotContain("%", text);
				Assert.DoesNotContain("dialog", done);
				Game.click(window.getChildByName<NIButtonBase>("NextButton"));
			}
			Assert.True(dialog.myIsFinished);
			Assert.False(Dialog.isActive);
			Assert.False(window.isAlive());
			Assert.Equal("dialog", done[done.Count - 1]);

			GameContext.getBootManager().processAfterword(level.getWindowName(), () => done.Add("afterword"));
			playsComic(new[] { "level1_afterword_page1" }, done, "afterword");

			GameContext.getBootManager().loadAndRunBriefing(Str.create("Map"), () => done.Add("Map"));
			playsComic(new[] { "map_comics_page1", "map_comics_page2" }, done, "Map");
			GameContext.getBootManager().loadAndRunBriefing(Str.create("MapExtra"), () => done.Add("MapExtra"));
			playsComic(new[] { "mapextra_comics_page1", "mapextra_comics_page2" }, done, "MapExtra");
		}

		[Fact]
		public void FinishingADialogMidwayClosesItWithoutCallingBack()
		{
			LevelObject level = Level.load();
			bool calledBack = false;
			Dialog dialog = Dialog.getDialog(level.myLevelName, Str.create("startDialog"));
			GameContext.getBriefingManager().processDialog(dialog, () => calledBack = true);
			BaseDialogWindow window = Game.window<BaseDialogWindow>();
			Game.click(window.getChildByName<NIButtonBase>("NextButton"));

			dialog.finish();

			Assert.True(dialog.myIsFinished);
			Assert.False(Dialog.isActive);
			Assert.False(window.isAlive());
			Assert.False(calledBack);
		}
	}
}
