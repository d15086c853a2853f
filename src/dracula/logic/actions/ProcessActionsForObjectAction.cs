/*
 * Runs the named feature's actions on each entity of a role, one entity at a time. Each next
 * entity starts only when the previous one's actions call back. The step completes after the last
 * entity, or at once when none qualify.
 */
using System.Collections.Generic;
using b;
using D;
using GameConfig;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// Runs the feature of that name on each entity of the role that has it, one after another;
	/// the step ends when the last one's actions do.
	/// </summary>
	public class ProcessActionsForObjectAction : ActionBase
	{
		private Str myRole;
		private Str myFeature;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myRole = json.getStr("role");
			myFeature = json.getStr("feature");
		}

		public override ActionBase createInstance()
		{
			return new ProcessActionsForObjectAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (!checkAllConditions(entity))
			{
				complete();
				return;
			}
			// The entities are copied up front, so the walk covers the role as it stood when the
			// step began.
			run(new List<Entity>(GameContext.gameObjectDescriptorManager.getEntitiesWithRole(myRole)), 0, complete);
		}

		private void run(List<Entity> targets, int index, VoidCallback complete)
		{
			if (index >= targets.Count)
			{
				complete();
				return;
			}
			GameObjectDescriptor descriptor = EntityUtils.getGameObjectDescriptor(targets[index]);
			FeatureBase target = descriptor == null ? null : descriptor.getFeature(myFeature);
			// An entity with no descriptor, or whose descriptor lacks that feature, is skipped
			// straight to the next.
			if (target == null)
			{
				run(targets, index + 1, complete);
				return;
			}
			target.doActions(targets[index], () => run(targets, index + 1, complete));
		}
	}
}
