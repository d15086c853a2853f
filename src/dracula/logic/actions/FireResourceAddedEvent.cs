using System.Collections.Generic;
using b;
using D;
using e;
using GameConfig;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// Tells that the resources given were added, from the entity's dot; the variables themselves
	/// are left as they are.
	/// </summary>
	public class FireResourceAddedEvent : ActionBase
	{
		private List<CalcVarBase> myVariables;
		private Str myDot;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myVariables = FeatureBase.readVariables(json.getObject("variables"));
			myDot = json.getStr("dot");
		}

		public override ActionBase createInstance()
		{
			return new FireResourceAddedEvent();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				GameContext.eventRouter.fireEvent(new ResourcesAddedEvent(myVariables, DotHelper.getDotPosition(entity, myDot)));
			}
			complete();
		}
	}
}
