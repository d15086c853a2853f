/*
 * Plays a named sequence on the entity's animator, or on the animator of its part named by
 * objName, when the action's conditions hold. The step completes either way.
 */
using b;
using D;
using e;
using ni.animation.mesh;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// Plays the selector, a sequence, on the entity's animator or on its part named objName.
	/// </summary>
	public class SetSelectorByObjName : ActionBase
	{
		private Str myObjName;
		private Str mySelector;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myObjName = json.getStr("objName");
			mySelector = json.getStr("selector");
		}

		public override ActionBase createInstance()
		{
			return new SetSelectorByObjName();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				MeshAnimator animator = entity.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator();
				// An empty objName, or one equal to the animator's own mesh, keeps the entity's
				// animator. Otherwise the part is looked up, and a missing part or one without a
				// MeshAnimator leaves nothing to play.
				if (!Str.isNullOrEmpty(myObjName) && animator.getMesh() != myObjName)
				{
					BaseObject part = animator.getPart(myObjName);
					animator = part == null ? null : part.GetComponent<MeshAnimator>();
				}
				if (animator != null)
				{
					animator.setSequence(mySelector);
				}
			}
			complete();
		}
	}
}
