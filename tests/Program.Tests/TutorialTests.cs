using System.Collections.Generic;
using System.Linq;
using D;
using dracula.manuscript;
using dracula.ui;
using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.game.tutorial;
using ni.manuscript;
using ni.manuscript.expressions.functions;
using ni.serialization;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TutorialTests
	{
		private const string HINTS = "CURRENT_HINT_CHECKBOX_STATE";

		private static EELevelObject start()
		{
			Manuscript.addFactoryClass(new OpenFaceTutorialBox());
			EELevelObject level = (EELevelObject)Level.load();
			GameContext.userProfile.setCurrentPlayer("Tester");
			level.setReadyToStart(true);
			return level;
		}

		private static void clickAnywhere()
		{
			Input.pressMouseButton();
			Game.frames(1);
		}

		private static EntityObject look(string role, int index)
		{
			Entity entity = GameContext.gameObjectDescriptorManager.getEntitiesWithRole(Str.create(role))[index];
			return entity.getComponent<e.MeshComponent>(e.MeshComponent.index).getMesh().GetComponent<EntityObject>();
		}

		[Fact]
		public void ScriptsRunInOrderSwitchOffAndJumpToTheEndTutorialLabel()
		{
			EELevelObject level = start();
			level.myScripts.Clear();
			Manuscript script = new Manuscript(JsonSerializer.createFromString("{\"type\": \"tutorial\", \"commands\": [{\"command\": \"label\", \"name\": \"a\"}, {\"command\": \"waitForClick\"}, {\"command\": \"label\", \"name\": \"b\"}, {\"command\": \"label\", \"name\": \"endTutorial\"}, {\"command\": \"label\", \"name\": \"c\"}]}"));
			level.myScripts.Add(script);
			List<int> done = new List<int>();
			int completed = 0;
			script.addAfterCommandExecuteDelegate((m, command) => done.Add(m.getCurrentCommand()));
			script.addAfterCommandExecuteDelegate((m, command) =>
			{
				if (!GameContext.userProfile.getBool(HINTS, true))
				{
					m.setType(Str.create("tutorial_"));
					ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, false);
					int endTutorialLabelIndex = m.getLibraryEndTutorialCommandFirstIndex();
					if (endTutorialLabelIndex >= 0 && m.getCurrentCommand() < endTutorialLabelIndex)
					{
						m.setCurrentCommand(endTutorialLabelIndex - 1);
					}
					else
					{
						m.endOfScript();
					}
					m.addCompletedListener(() =>
					{
						completed++;
						m.setType(SystemStrings.str_tutorial);
						GameContext.logicManager.getVariable(SystemStrings.str_IsTutorialActive).setValue(0);
					});
				}
			});
			Game.frames(100);
			Assert.Equal(new[] { 0 }, done);
			Assert.True(TutorialManager.isTutorialActive());

			ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, false);
			clickAnywhere();
			ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, true);
			Game.frames(100);
			Assert.Equal(new[] { 0 }, done);

			GameContext.userProfile.setBoolValue(HINTS, false);
			clickAnywhere();
			Assert.Equal(new[] { 0, 1, 3 }, done);
			Assert.True(script.isCompleted());
			Assert.Equal(2, completed);
			Assert.Equal(SystemStrings.str_tutorial, script.getType());
			Assert.False(TutorialManager.isTutorialActive());
			Assert.False(ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial));
		}

		[Fact]
		public void TheTutorialBoxPointsAtItsTargetWithItsControls()
		{
			start();
			Game.frames(100);
			FaceTutorialBox box = (FaceTutorialBox)TutorialManager.getTutorialBox();
			Assert.StartsWith("This is your workers' hut.", box.getChildByName<TextObjectTMP>("TutorialText").getText());
			Vector3 corner = box.transform.position;
			Assert.True(corner.x >= ni.camera.CameraUtils.getMinX() && corner.x + box.getWindowWidth() <= ni.camera.CameraUtils.getMaxX() + 0.01f);
			Assert.True(corner.y <= ni.camera.CameraUtils.getMaxY() && corner.y - box.getWindowHeight() >= ni.camera.CameraUtils.getMinY() - 0.01f);
			Assert.True(box.getChildByName<MeshAnimatorObject>("MouseIcon").isActive());
			TextObjectTMP blink = box.getChildByName<TextObjectTMP>("ClickToContinueText");
			float alpha = blink.getAlpha();
			Game.frames(300);
			Assert.NotEqual(alpha, blink.getAlpha());

			NICheckboxMesh hide = box.getChildByName<NICheckboxMesh>("HideTutorialsCheckbox");
			Assert.False(hide.isChecked());
			Game.click(hide);
			Assert.True(hide.isChecked());
			Assert.False(new User.UserProfile().getBool(HINTS, true));
			Assert.False(WaitForClick.isWaitingAllowed);
			Assert.Same(box, TutorialManager.getTutorialBox());
			Game.click(hide);
			Game.leave(hide);
			Assert.True(WaitForClick.isWaitingAllowed);
			Assert.True(new User.UserProfile().getBool(HINTS, false));

			clickAnywhere();
			Assert.False(box.isAlive());
			alpha = blink.getAlpha();
			FaceTutorialBox treeBox = (FaceTutorialBox)TutorialManager.getTutorialBox();
			Assert.False(treeBox.getChildByName<MeshAnimatorObject>("MouseIcon").isActive());
			Assert.False(treeBox.getChildByName<TextObjectTMP>("ClickToContinueText").isActive());
			TutorialArrow arrow = Object.FindObjectsOfType<TutorialArrow>().Single();
			Vector2 tree = look("tree", 0).transform.position;
			Assert.Equal(1f, Vector3.Dot(arrow.transform.right, (Vector3)(tree - (Vector2)arrow.transform.position).normalized), 3);
			Game.frames(1000);
			Assert.Equal(alpha, blink.getAlpha());
			Assert.Equal(1f, (tree - (Vector2)arrow.transform.position).magnitude, 1);
			Game.frames(1000);
			Assert.Equal(1.5f, (tree - (Vector2)arrow.transform.position).magnitude, 1);

			Game.click(look("tree", 0));
			Assert.False(arrow.isAlive());
			Vector2 rock = look("rock", 0).transform.position;
			box = (FaceTutorialBox)TutorialManager.getTutorialBox();
			Vector2 centre = rock + (box.getOutermostPoint(rock) - rock).normalized * 2.5f;
			Assert.Equal(centre.x - box.getWindowWidth() / 2, box.transform.position.x, 2);
			Assert.Equal(centre.y + box.getWindowHeight() / 2, box.transform.position.y, 2);
		}

		[Fact]
		public void TheTutorialFogOpensWithTheScriptAndClosesAtItsEnd()
		{
			start();
			int fogEvents = 0;
			GameContext.eventRouter.registerListener<TutorialOpenFogScreenEvent>(evt => fogEvents++);
			Assert.False(TutorialManager.isTutorialActive());
			Game.frames(100);
			Assert.Equal(1, fogEvents);
			Assert.True(TutorialManager.isFogScreenOpened());
			Assert.NotNull(Game.window<FogScreen>());
			Assert.True(TutorialManager.isTutorialActive());

			clickAnywhere();
			BaseObject treeBox = TutorialManager.getTutorialBox();
			Game.click(look("tree", 1));
			Game.frames(50);
			Assert.Same(treeBox, TutorialManager.getTutorialBox());
			Game.click(look("tree", 0));
			clickAnywhere();
			clickAnywhere();
			Assert.False(TutorialManager.isFogScreenOpened());
			Assert.Null(Game.window<FogScreen>());
			Assert.False(TutorialManager.isTutorialActive());
			Assert.Null(TutorialManager.getTutorialBox());
		}
	}
}
