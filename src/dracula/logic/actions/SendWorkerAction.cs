using b;
using D;
using e;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;

namespace dracula.logic.actions
{
	/// <summary>
	/// Queues the entity's work as a click on it would, unless it is queued already; a worker
	/// goes to it when one is free.
	/// </summary>
	public class SendWorkerAction : ActionBase
	{
		public override ActionBase createInstance()
		{
			return new SendWorkerAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity) && !entity.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.hasValue(SystemStrings.str_queueForWork))
			{
				UnitWorkQueue.onEntityClick(entity);
			}
			complete();
		}
	}
}
