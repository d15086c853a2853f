/*
 * Runs its list of actions in order and repeats the whole list count times. Each action starts
 * from the callback of the one before, and the step completes after the last.
 */
using System.Collections.Generic;
using b;
using D;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;

namespace dracula.logic.actions
{
	/// <summary>
	/// Runs its actions in order, count times over, each when the one before completes.
	/// </summary>
	public class RepeaterAction : ActionBase
	{
		private int myCount;
		private readonly List<ActionBase> myActions = new List<ActionBase>();

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myCount = (int)json.getFloat("count", 1);
			JsonSerializer.Array actions = json.getArray("actions");
			for (int i = 0; actions != null && i < actions.size(); i++)
			{
				myActions.Add(ActionFabric.createAction(actions.getItem(i)));
			}
		}

		public override ActionBase createInstance()
		{
			return new RepeaterAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (!checkAllConditions(entity))
			{
				complete();
				return;
			}
			run(0, feature, entity, complete);
		}

		private void run(int step, FeatureBase feature, Entity entity, VoidCallback complete)
		{
			// Steps count across every pass: count 2 with three actions gives steps 0 to 5, and
			// step 4 runs the second action. With no actions, or a count of 0 or less, the step
			// completes at once.
			if (step >= myCount * myActions.Count)
			{
				complete();
				return;
			}
			myActions[step % myActions.Count].process(feature, entity, () => run(step + 1, feature, entity, complete));
		}
	}
}
