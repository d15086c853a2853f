/*
 * Drives the extra box window through the test host in Game. Each test starts the framework and
 * the game anew, sets profile values, and opens the window by firing the EXTRA_WINDOW action
 * event. It then reads rows of the slide area by index and clicks the window's buttons by name. A
 * row is only readable once it is visible, so a test scrolls first when it needs a later row. Time
 * passes only through Game.frames, so timed effects are checked by running a set number of
 * milliseconds.
 */
using System;
using System.IO;
using dracula;
using dracula.ui.extra;
using GameConfig;
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.ui;
using ni.ui.std;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ExtraBoxTests
	{
		/// <summary>
		/// Opens the window the way the game does, through the event router, then takes the topmost
		/// ExtraBoxWindow; Game.window uses LastOrDefault, so this is null if nothing opened.
		/// </summary>
		private static ExtraBoxWindow open()
		{
			GameContext.eventRouter.fireEvent(new ActionEvent("EXTRA_WINDOW"));
			return Game.window<ExtraBoxWindow>();
		}

		private static ExtraBoxWindow openTab(string tab)
		{
			ExtraBoxWindow window = open();
			// The saves path is a static field. Setting it after open() and before the tab click
			// sends that tab's downloads into a new GUID folder, so File.Exists never sees a file
			// left by an earlier run.
			ExtraBoxWindow.EXTRA_CONTENT_SAVES_PATH = Path.Combine(Path.GetTempPath(), "program-extra-" + Guid.NewGuid());
			Game.click(window.getChildByName<NIButtonMesh>(tab));
			return window;
		}

		private static BaseObject row(ExtraBoxWindow window, int id)
		{
			// The id is the item's index in the list and is read from the visible item views; row
			// 50 in the relax test is read only after scrolling to it.
			return (BaseObject)window.getChildByName<NISlideAreaNew>("NISlideAreaNew").getContentContainer().getVisibleItemView(id);
		}

		private static string text(BaseObject parent, string name)
		{
			return parent.getChildByName<TextObjectTMP>(name).getText();
		}

		private static void click(BaseObject parent, string name)
		{
			Game.click(parent.getChildByName<BaseObject>(name));
		}

		private static void passLevels(int first, int last)
		{
			for (int level = first; level <= last; level++)
			{
				// Level 1 gets three stars and every later level two, so the list shows both star
				// states; the key carries the player name that boot() creates by default.
				GameContext.userProfile.setIntValue("Mina_STARS_LEVEL_" + level, level == 1 ? 3 : 2);
			}
		}

		private static void scrollTo(float rowTop)
		{
			// Negates the row's top, divides it by 0.5 and sends the result to the mouse wheel: a
			// top of 55 gives -110. One frame then lets the slide area apply it.
			Input.scrollMouseWheel(-rowTop / 0.5f);
			Game.frames(1);
		}

		/// <summary>
		/// Expert mode with levels 1 and 2 passed: the list shows stars and times per level,
		/// unlocks one level past the last passed, and each guide pages only across the reachable
		/// levels.
		/// </summary>
		[Fact]
		public void GuideListShowsTheProgressAndOpensTheGuidesOfTheReachedLevels()
		{
			Game.start();
			Game.boot();
			GameContext.setCurrentGameplayMode(DraculaStrings.str_expert, false);
			passLevels(1, 2);
			// 65000 ms is 65 s, which the row shows as 01:05 under my_time_value beside the fixed
			// 01:37.
			GameContext.userProfile.setIntValue("Mina_BEST_TIME_LEVEL_1", 65000);

			ExtraBoxWindow window = open();

			BaseObject first = row(window, 0);
			Assert.Equal("Level guides", text(window, "subTitle"));
			Assert.Equal("Level 1", text(first, "level_txt"));
			// Star index 2 is the third star: level 1 has three stars, so it is on (idle1), while
			// level 2 with two stars leaves it off (idle0).
			Assert.Equal(Str.create("idle1"), first.getChildByName<MeshAnimatorObject>("star2").myMeshAnimator.getSequence());
			Assert.Equal(Str.create("idle0"), row(window, 1).getChildByName<MeshAnimatorObject>("star2").myMeshAnimator.getSequence());
			Assert.Equal("01:37", text(first, "best_time_value"));
			Assert.Equal("01:05", text(first, "my_time_value"));
			// Row 2 (level 3) is enabled with no stars of its own, as the next level after the
			// last one passed; row 3 (level 4) is disabled and drawn with the lock mesh.
			Assert.True(row(window, 2).getChildByName<NIButtonMesh>("level_btn").isEnabled());
			Assert.False(row(window, 3).getChildByName<NIButtonMesh>("level_btn").isEnabled());
			Assert.Equal(Str.create("d9smextraguidelock"), row(window, 3).getChildByName<NIButtonMesh>("level_btn").myMeshAnimator.getMesh());

			// Clicking a level row replaces the list with that level's guide, so row 0 now holds
			// the guide text, logo and resource icons.
			click(row(window, 1), "level_btn");

			BaseObject guide = row(window, 0);
			Assert.Equal("Guide to level 2", text(window, "subTitle"));
			Assert.Equal("Upgrade the sawmill before the gold mine: the later tasks need planks.", text(guide, "guide_txt"));
			Assert.Equal(Str.create("d9extraguide2"), guide.getChildByName<MeshAnimatorObject>("LevelLogo").myMeshAnimator.getMesh());
			Assert.Equal(Str.create("wood_icon"), guide.getChildByName<MeshAnimatorObject>("resourceIcon0").myMeshAnimator.getMesh());
			Assert.Equal("11", text(guide, "resourceText0"));
			Assert.True(window.getChildByName<NIButtonMesh>("LeftButton").isEnabled());

			// Paging right from level 2 reaches level 3, the last reachable one, so RightButton
			// turns disabled there.
			click(window, "RightButton");
			Assert.Equal("Guide to level 3", text(window, "subTitle"));
			Assert.False(window.getChildByName<NIButtonMesh>("RightButton").isEnabled());

			// The first back leaves the guide for the list; the second closes the window, and 1000
			// ms of frames let the close finish before isAlive is false.
			click(window, "BackButton");
			Assert.Equal("Level 1", text(row(window, 0), "level_txt"));
			click(window, "BackButton");
			Game.frames(1000);
			Assert.False(window.isAlive());
		}

		/// <summary>
		/// Relax mode with levels 1 to 51 passed. Row 50 is a separator with a text label and no
		/// level button, so level 51 is row 51, with no best time. Level 52 is reachable and row 53
		/// (level 53) is locked.
		/// </summary>
		[Fact]
		public void ExtraLevelsFollowTheSeparatorAndTheirGuidesGoRightWhenPassed()
		{
			Game.start();
			Game.boot();
			GameContext.setCurrentGameplayMode(DraculaStrings.str_relax, false);
			passLevels(1, 51);

			ExtraBoxWindow window = open();
			// Fifty rows of 1.1 each put the separator's top at 55.
			scrollTo(50 * 1.1f);

			Assert.True(row(window, 50).getChildByName<TextObjectTMP>("TextLabel").isActive());
			Assert.False(row(window, 50).getChildByName<NIButtonMesh>("level_btn").isActive());
			Assert.Equal("Level 51", text(row(window, 51), "level_txt"));
			Assert.False(row(window, 51).getChildByName<TextObjectTMP>("best_time_value").isActive());
			Assert.False(row(window, 53).getChildByName<NIButtonMesh>("level_btn").isEnabled());

			click(row(window, 51), "level_btn");
			Assert.Equal("Guide to level 51", text(window, "subTitle"));
			Assert.True(window.getChildByName<NIButtonMesh>("RightButton").isEnabled());
			// From guide 51 the right button reaches 52, the last reachable level, and is then
			// disabled.
			click(window, "RightButton");
			Assert.False(window.getChildByName<NIButtonMesh>("RightButton").isEnabled());
		}

		/// <summary>
		/// Checks the default saves path, then downloads art 2 into a temporary folder. The info
		/// bar stays on through 4900 ms and is off by 5100 ms. Fullscreen opens ArtViewWindow and
		/// blocks the extra window's back button until the view closes.
		/// </summary>
		[Fact]
		public void ConceptArtIsSavedAndShownFullscreen()
		{
			Game.start();
			Game.boot();
			ExtraBoxWindow window = open();
			Assert.EndsWith("/My Games/Program Team/Program", ExtraBoxWindow.EXTRA_CONTENT_SAVES_PATH);
			// The first window is destroyed so that openTab opens a fresh one and then swaps in
			// the temporary path.
			window.destroy();
			window = openTab("ConceptArtButton");
			MeshAnimator bar = window.getChildByName<MeshAnimator>("TextBar");
			string saved = ExtraBoxWindow.EXTRA_CONTENT_SAVES_PATH + "/Program Art_2.jpg";

			Assert.Equal("Concept art", text(window, "subTitle"));
			Assert.Equal(Str.create("d9smextraart2"), row(window, 1).getChildByName<MeshAnimatorObject>("icon").myMeshAnimator.getMesh());
			Assert.False(bar.enabled);

			click(row(window, 1), "DownloadButton");
			Assert.True(File.Exists(saved));
			Assert.Equal("The picture is saved to " + saved, text(window, "InfoText"));
			Assert.True(bar.enabled);
			Game.frames(4900);
			Assert.True(bar.enabled);
			Game.frames(200);
			Assert.False(bar.enabled);

			click(row(window, 1), "FullscreenButton");
			ArtViewWindow view = Game.window<ArtViewWindow>();
			Assert.Equal(Str.create("Extra/Textures/ArtBig/en/Art_2"), view.getChildByName<MeshAnimatorObject>("Picture").myMeshAnimator.getMesh());
			Assert.False(window.getBackButtonMesh().isEnabled());
			click(view, "BackButton");
			Assert.False(view.isAlive());
			Assert.True(window.getBackButtonMesh().isEnabled());
		}

		/// <summary>
		/// The menu music plays before the window opens so the test can check it returns. A track
		/// then plays, pauses, seeks by a drag and stops when another starts.
		/// </summary>
		[Fact]
		public void MusicPlaysPausesSeeksAndGivesTheGameMusicBack()
		{
			Game.start();
			Game.boot();
			Str gameMusic = Str.create("theme_menu");
			GameContext.audioManager.playMusic(gameMusic, true, "Extra/Audio/Mp3");
			ExtraBoxWindow window = openTab("MusicButton");
			BaseObject park = row(window, 0);
			NIScrollMesh scroll = park.getChildByName<NIScrollMesh>("TrackScroll");
			Func<float> progress = () => park.getChildByName<NIProgressbarMesh>("scrollProgress").transform.localScale.x;

			Assert.Equal("Park", text(park, "composition_txt"));
			Assert.Equal("01:10", text(park, "trackTime"));

			click(park, "PlayButton");
			Game.frames(3000);
			Assert.Equal(Str.create("park"), GameContext.audioManager.getMusicName());
			// 3000 ms into the 70 s park track, the bar's x scale is near 3/70; the range accepts
			// 2.5 s to 3.1 s of frame-step drift.
			Assert.InRange(progress(), 2.5f / 70, 3.1f / 70);
			Assert.Contains(text(park, "trackTime"), new[] { "00:02", "00:03" });
			Assert.False(park.getChildByName<NIButtonMesh>("PlayButton").isActive());

			click(park, "PauseButton");
			float paused = GameContext.audioManager.getMusicPosition();
			Game.frames(1000);
			Assert.Equal(paused, GameContext.audioManager.getMusicPosition());
			Assert.True(park.getChildByName<NIButtonMesh>("PlayButton").isActive());
			click(park, "PlayButton");
			Assert.InRange(GameContext.audioManager.getMusicPosition(), paused, paused + 0.01f);

			// Takes 7.68 world units as the screen height to turn units into pixels, and puts the
			// mouse at the middle of the scroll measured from the screen centre, so the drag lands
			// at half the track.
			float pixelsPerUnit = Screen.height / 7.68f;
			Input.mousePosition = new Vector3(Screen.width / 2f + (scroll.transform.position.x + scroll.myLength / 2) * pixelsPerUnit, 0f, 0f);
			// Sends the mouse messages straight to the scroll as Game.click does, but with a drag
			// between down and up.
			foreach (string message in new[] { "OnMouseDown", "OnMouseDrag", "OnMouseUp" })
			{
				scroll.gameObject.SendMessage(message);
			}
			Assert.InRange(GameContext.audioManager.getMusicPosition(), 0.49f, 0.51f);
			Assert.InRange(progress(), 0.49f, 0.51f);

			// Starting row 1 resets park: its scroll is back at 0, its time shows the full 01:10
			// and its play button returns.
			click(row(window, 1), "PlayButton");
			Assert.Equal(Str.create("Dracula_Lobby"), GameContext.audioManager.getMusicName());
			Assert.Equal(0f, scroll.getPercentage());
			Assert.Equal("01:10", text(park, "trackTime"));
			Assert.True(park.getChildByName<NIButtonMesh>("PlayButton").isActive());

			click(park, "DownloadButton");
			Assert.True(File.Exists(ExtraBoxWindow.EXTRA_CONTENT_SAVES_PATH + "/Program Park.mp3"));

			// Leaving the music tab gives the game music back. So does destroying the window while
			// a track plays, and the restored music is left playing.
			click(window, "GuideButton");
			Assert.Equal(gameMusic, GameContext.audioManager.getMusicName());
			click(window, "MusicButton");
			click(row(window, 2), "PlayButton");
			window.destroy();
			Assert.Equal(gameMusic, GameContext.audioManager.getMusicName());
			Assert.False(GameContext.audioManager.isMusicStopped());
		}

		/// <summary>
		/// One collected flag is set in the profile. Row 0 stays on idle0, while row 1 shows idle1
		/// with its mesh, name and description.
		/// </summary>
		[Fact]
		public void CollectionShowsTheFoundItems()
		{
			Game.start();
			Game.boot();
			GameContext.userProfile.setIntValue("gnome2_collected", 1);

			ExtraBoxWindow window = openTab("CollectionButton");

			Assert.Equal("Collection", text(window, "subTitle"));
			Assert.Equal(Str.create("idle0"), row(window, 0).getChildByName<MeshAnimatorObject>("icon").myMeshAnimator.getSequence());
			Assert.Equal(Str.create("idle1"), row(window, 1).getChildByName<MeshAnimatorObject>("icon").myMeshAnimator.getSequence());
			Assert.Equal(Str.create("scaryscarecrow"), row(window, 1).getChildByName<MeshAnimatorObject>("icon").myMeshAnimator.getMesh());
			Assert.Equal("Scary scarecrow", text(row(window, 1), "item_name"));
			Assert.Equal("It keeps the crows away, and the guests too.", text(row(window, 1), "item_desc"));
		}

		/// <summary>
		/// After playLevel("7"), the single guide opened with fog picks the guide of the level
		/// being played.
		/// </summary>
		[Fact]
		public void SingleGuideOpensOnTheCurrentLevel()
		{
			Game.start();
			Game.boot().playLevel("7");

			SingleGuideWindow window = GameContext.windowManager.openWindowWithFog<SingleGuideWindow>(Str.create("Data/Windows/extra/SingleGuide"), WindowType.System, TweenFactory.fogScreenTween);

			Assert.Equal("Guide to level 7", text(window, "subTitle"));
			Assert.Equal("Keep one worker on the road repairs while the others gather stone.", text(row(window, 0), "guide_txt"));
			click(window, "BackButton");
			Game.frames(1000);
			Assert.False(window.isAlive());
		}
	}
}
