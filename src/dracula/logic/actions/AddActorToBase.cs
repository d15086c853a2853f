using System.Collections.Generic;
using b;
using D;
using e;
using GameConfig;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.units;
using ni.serialization;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// A new character of the role appears at the entity's dot and runs to the first base of its
	/// role, where it joins the base's free workers. The step ends when it has joined; with no
	/// base of the role, nothing happens.
	/// </summary>
	public class AddActorToBase : ActionBase
	{
		private Str myRole;
		private Str myDot;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myRole = Str.create(json.getString("role", SystemStrings.str_worker.String));
			myDot = json.getStr("dot");
		}

		public override ActionBase createInstance()
		{
			return new AddActorToBase();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			List<WorkerBaseFeature> bases = UnitWorkQueue.getWorkerBases(myRole);
			if (!checkAllConditions(entity) || bases == null || bases.Count == 0)
			{
				complete();
				return;
			}
			Entity actor = GameContext.gameObjectDescriptorManager.createUnit(myRole);
			Emotion.BehaviorNode tree = Emotion.BehaviorTreeStore.Find(SystemStrings.str_pathFollowing);
			if (actor.getComponent<e.BrainComponent>(e.BrainComponent.index) == null)
			{
				UnitsManager.insertBrain(actor, tree);
			}
			else
			{
				UnitsManager.setTaskToBrain(actor, tree);
			}
			UnitsManager.placeEntityAtDot(actor, myDot, entity, true);
			actor.getComponent<PathFollowComponent>(PathFollowComponent.index).setLastSpot(SpotManager.findNearestSpot(actor.getComponent<MeshComponent>(MeshComponent.index).getPosition()));
			actor.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().setSequence(SystemStrings.str_run0);
			actor.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.setValue(SystemStrings.str_actionsAtPlace, new VoidCallback(() =>
			{
				actor.destroy();
				GameContext.eventRouter.fireEvent(new WorkerReturnedEvent(myRole));
				UnitWorkQueue.registerWorkersAmount(myRole, 1);
				complete();
			}));
			UnitsManager.sendCharacterToBase(actor, bases[0].myWorkerBaseEntity, bases[0].myDot);
		}
	}
}
