using System.Collections.Generic;
using D;
using GameConfig;
using ni.game.based;
using ni.game.tutorial;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// The tutorialBox command: a box with its text, placed at its distance from the object it
	/// points at (the level's object of that role, and number among them), with or without the
	/// mouse icon and an arrow at the object. The object takes clicks under the tutorial's fog
	/// while the box is up; the box stays until the next one or the end of the script.
	/// </summary>
	public class OpenTutorialBox : ManuscriptFunction
	{
		private const float ARROW_GAP = 1.5f;
		private const float ARROW_SWING = 0.5f;
		protected BaseTutorialWindow myMessageWindow;
		private string myText;
		private Str myTarget;
		private int myTargetIndex;
		private float myDistance;
		private bool myShowMouseIcon;
		private bool myShowArrow;

		public OpenTutorialBox() : this("tutorialBox")
		{
		}

		public OpenTutorialBox(string commandName) : base(commandName)
		{
		}

		public override IManuscriptExpression create()
		{
			return new OpenTutorialBox();
		}

		public override void load(JsonSerializer arguments)
		{
			myText = arguments.getString("text", "");
			myTarget = arguments.getStr("target");
			myTargetIndex = (int)arguments.getFloat("targetIndex", 0);
			myDistance = arguments.getFloat("distance", 2f);
			myShowMouseIcon = arguments.getBool("mouse", true);
			myShowArrow = arguments.getBool("arrow", false);
		}

		protected virtual void createMessageBox()
		{
			myMessageWindow = (BaseTutorialWindow)BaseObject.createObject(GameConfig.GameContext.getBootManager().getTutorialWindowClass(), "TutorialBox", null, true);
		}

		protected override void start(Manuscript manuscript)
		{
			createMessageBox();
			BaseTutorialWindow box = myMessageWindow;
			Entity target = findTarget();
			BaseObject targetLook = target == null ? null : target.getComponent<e.MeshComponent>(e.MeshComponent.index).getMesh().GetComponent<BaseObject>();
			Vector2 targetPosition = targetLook == null ? Vector2.zero : (Vector2)targetLook.transform.position;
			box.setBoxText(myText);
			box.setTargetDistance(myDistance);
			box.setTargetPosition(targetPosition);
			box.setShowMouseIcon(myShowMouseIcon);
			TutorialManager.setTutorialBox(box);
			box.setup(targetLook);
			if (target != null)
			{
				TutorialManager.addObject(target, true);
				box.addDestroyHandler(() => TutorialManager.removeObject(target));
				if (myShowArrow)
				{
					createArrow(box, targetPosition);
				}
			}
			manuscript.addCompletedListener(() => box.destroy());
		}

		private Entity findTarget()
		{
			if (myTarget == null)
			{
				return null;
			}
			List<Entity> entities = GameContext.gameObjectDescriptorManager.getEntitiesWithRole(myTarget);
			return myTargetIndex < entities.Count ? entities[myTargetIndex] : null;
		}

		/// <summary>
		/// An arrow between the target and the box, pointing at the target.
		/// </summary>
		private static void createArrow(BaseTutorialWindow box, Vector2 targetPosition)
		{
			Vector2 boxCentre = (Vector2)box.transform.position + new Vector2(box.getWindowWidth() / 2, -box.getWindowHeight() / 2);
			Vector2 towardBox = (boxCentre - targetPosition).sqrMagnitude > 0 ? (boxCentre - targetPosition).normalized : new Vector2(0, 1);
			TutorialArrow arrow = BaseObject.createObject<TutorialArrow>(null);
			arrow.transform.position = targetPosition + towardBox * ARROW_GAP;
			arrow.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-towardBox.y, -towardBox.x) * Mathf.Rad2Deg);
			arrow.setup(ARROW_SWING);
			box.addDestroyHandler(() => arrow.destroy());
		}
	}
}
