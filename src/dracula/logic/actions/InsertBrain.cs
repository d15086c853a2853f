/*
 * When its conditions hold, gives the entity a new brain running the tree registered under the
 * data's tree name. The step then ends at once.
 */
using b;
using D;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.units;
using ni.serialization;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// Gives the entity a new brain running the behaviour tree named tree.
	/// </summary>
	public class InsertBrain : ActionBase
	{
		private Str myTree;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myTree = json.getStr("tree");
		}

		public override ActionBase createInstance()
		{
			return new InsertBrain();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				UnitsManager.insertBrain(entity, Emotion.BehaviorTreeStore.Find(myTree));
			}
			// Completes without waiting for the tree to do anything.
			complete();
		}
	}
}
