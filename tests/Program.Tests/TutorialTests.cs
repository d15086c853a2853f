/*
 * Plays a hinted level through its tutorial with simulated clicks and frame steps. The first test
 * follows the boxes in turn, the fog, the arrow aimed at the tree and the rule that only the right
 * tree moves things on. The second ticks the hide checkbox and checks that the script ends and the
 * tutorial closes.
 */
using System.Collections.Generic;
using System.Linq;
using dracula.ui;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.game.tutorial;
using ni.manuscript;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TutorialTests
	{
		/// <summary>
		/// One frame after the press lets the game handle the click.
		/// </summary>
		private static void clickAnywhere()
		{
			Input.pressMouseButton();
			Game.frames(1);
		}

		[Fact]
		public void TheTutorialShowsItsBoxesInTurnUnderItsFogAndPointsItsArrowAtTheTarget()
		{
			Level.load(hints: true);
			FaceTutorialBox box = (FaceTutorialBox)TutorialManager.getTutorialBox();
			Assert.NotNull(Game.window<FogScreen>());
			Assert.StartsWith("This is your workers' hut.", box.getChildByName<TextObjectTMP>("TutorialText").getText());
			Vector3 corner = box.transform.position;
			// The box's position is its top-left corner, so it spreads right and down from there
			// and must fit inside the camera bounds, with 0.01 of slack.
			Assert.True(corner.x >= CameraUtils.getMinX() && corner.x + box.getWindowWidth() <= CameraUtils.getMaxX() + 0.01f);
			Assert.True(corner.y <= CameraUtils.getMaxY() && corner.y - box.getWindowHeight() >= CameraUtils.getMinY() - 0.01f);
			Assert.True(box.getChildByName<MeshAnimatorObject>("MouseIcon").isActive());
			TextObjectTMP blink = box.getChildByName<TextObjectTMP>("ClickToContinueText");
			float alpha = blink.getAlpha();
			// After 300 frames the click-to-continue text has changed alpha, so it blinks.
			Game.frames(300);
			Assert.NotEqual(alpha, blink.getAlpha());

			clickAnywhere();
			Assert.False(box.isAlive());
			// The first box is gone now, so this text's alpha must stay the same over the frames
			// below.
			alpha = blink.getAlpha();
			box = (FaceTutorialBox)TutorialManager.getTutorialBox();
			// The new box waits for a click on the target, so it has neither mouse icon nor
			// continue text.
			Assert.False(box.getChildByName<MeshAnimatorObject>("MouseIcon").isActive());
			Assert.False(box.getChildByName<TextObjectTMP>("ClickToContinueText").isActive());
			TutorialArrow arrow = Object.FindObjectsOfType<TutorialArrow>().Single();
			Vector2 tree = Level.position(Level.withRole("tree")[0]);
			// A dot product of 1 means the arrow's right axis points straight at the tree.
			Assert.Equal(1f, Vector3.Dot(arrow.transform.right, (Vector3)(tree - (Vector2)arrow.transform.position).normalized), 3);
			Game.frames(1000);
			Assert.Equal(alpha, blink.getAlpha());
			Assert.Equal(1f, (tree - (Vector2)arrow.transform.position).magnitude, 1);
			Game.frames(1000);
			Assert.Equal(1.5f, (tree - (Vector2)arrow.transform.position).magnitude, 1);
			// A click on the other tree leaves the same box showing.
			Level.click(Level.withRole("tree")[1]);
			Game.frames(50);
			Assert.Same(box, TutorialManager.getTutorialBox());

			Level.click(Level.withRole("tree")[0]);
			Assert.False(arrow.isAlive());
			Vector2 rock = Level.position(Level.withRole("rock")[0]);
			box = (FaceTutorialBox)TutorialManager.getTutorialBox();
			// The box is centred 2.5 from the rock, towards its outermost point; its corner sits
			// half a width left of that centre and half a height above it.
			Vector2 centre = rock + (box.getOutermostPoint(rock) - rock).normalized * 2.5f;
			Assert.Equal(centre.x - box.getWindowWidth() / 2, box.transform.position.x, 2);
			Assert.Equal(centre.y + box.getWindowHeight() / 2, box.transform.position.y, 2);
			clickAnywhere();
			clickAnywhere();
			Assert.Null(Game.window<FogScreen>());
			Assert.False(TutorialManager.isTutorialActive());
			Assert.Null(TutorialManager.getTutorialBox());
		}

		[Fact]
		public void HidingTheTutorialsRunsTheTutorialOnFromItsEndLabel()
		{
			Manuscript script = Level.load(hints: true).myScripts.Single();
			List<int> done = new List<int>();
			// After each command runs, the index of the current command is recorded.
			script.addAfterCommandExecuteDelegate((manuscript, command) => done.Add(manuscript.getCurrentCommand()));
			Assert.True(TutorialManager.isTutorialActive());
			BaseObject box = TutorialManager.getTutorialBox();
			NICheckboxMesh hide = box.getChildByName<NICheckboxMesh>("HideTutorialsCheckbox");
			Assert.False(hide.isChecked());
			Game.click(hide);
			Assert.True(hide.isChecked());
			// Ticking the box stores false in the user profile under this key.
			Assert.False(new User.UserProfile().getBool("CURRENT_HINT_CHECKBOX_STATE", true));
			Assert.Same(box, TutorialManager.getTutorialBox());
			Game.leave(hide);
			clickAnywhere();

			// After the hide, only commands 8, 9 and 10 run, and they complete the script.
			Assert.Equal(new[] { 8, 9, 10 }, done);
			Assert.True(script.isCompleted());
			Assert.Equal(SystemStrings.str_tutorial, script.getType());
			// Scripts of the tutorial type are switched off once it ends.
			Assert.False(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));
			Assert.False(TutorialManager.isTutorialActive());
			Assert.Null(TutorialManager.getTutorialBox());
			Assert.False(TutorialManager.isFogScreenOpened());
		}
	}
}
