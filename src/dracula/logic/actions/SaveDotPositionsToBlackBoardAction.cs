/*
 * When its conditions hold, stores the current position of each listed dot of the entity in its
 * blackboard, under the key the data maps that dot to. It then completes.
 */
using System.Collections.Generic;
using b;
using D;
using e;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// Keeps in the entity's blackboard where its dots are: dots maps each dot name to the key
	/// its position is stored under.
	/// </summary>
	public class SaveDotPositionsToBlackBoardAction : ActionBase
	{
		private readonly Dictionary<Str, Str> myDots = new Dictionary<Str, Str>();

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			JsonSerializer dots = json.getObject("dots");
			foreach (string dot in dots == null ? new string[0] : dots.getKeys())
			{
				// The dot's own name is passed as the default key.
				myDots[Str.create(dot)] = Str.create(dots.getString(dot, dot));
			}
		}

		public override ActionBase createInstance()
		{
			return new SaveDotPositionsToBlackBoardAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				Blackboard blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard;
				foreach (KeyValuePair<Str, Str> dot in myDots)
				{
					// Positions are read when the action runs and stored as values, so a dot that
					// moves later leaves the stored position unchanged.
					blackboard.setValue(dot.Value, DotHelper.getDotPosition(entity, dot.Key));
				}
			}
			complete();
		}
	}
}
