/*
 * Actions are made from level data by their "type": ActionFabric keeps one prototype per type,
 * asks it for a new instance and loads that from the JSON, so the prototype itself keeps no state.
 * ChangeVariablesAction adds its amounts to the logic variables when its conditions hold. Its
 * event and AddLabelActionEvent go through GameContext.eventRouter.
 */
using System.Collections.Generic;
using b;
using D;
using GameConfig;
using ni.events;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.logic.actions
{
	/// <summary>
	/// One step a feature runs on an entity, made from the level data by its type. process must
	/// call complete when the step is over, so that the feature goes on.
	/// </summary>
	public class ActionBase
	{
		private Str myType;
		private readonly List<SubCondition> myConditions = new List<SubCondition>();

		public virtual void loadFromJson(JsonSerializer json)
		{
			myType = json.getStr("type");
			JsonSerializer.Array conditions = json.getArray("conditions");
			for (int i = 0; conditions != null && i < conditions.size(); i++)
			{
				myConditions.Add(new SubCondition(conditions.getItem(i)));
			}
		}

		/// <summary>
		/// Each subclass overrides this; without it the fabric would make a plain ActionBase whose
		/// process does nothing.
		/// </summary>
		public virtual ActionBase createInstance()
		{
			return new ActionBase();
		}

		public Str getType()
		{
			return myType;
		}

		/// <summary>
		/// Does nothing and does not call complete, so an action that leaves this as it is never
		/// lets its feature go on.
		/// </summary>
		public virtual void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
		}

		/// <summary>
		/// The conditions read only logic variables; an empty list counts as holding.
		/// </summary>
		protected bool checkAllConditions(Entity entity)
		{
			return myConditions.TrueForAll(condition => condition.isTrue());
		}
	}

	public static class ActionFabric
	{
		private static readonly Dictionary<Str, ActionBase> myActions = new Dictionary<Str, ActionBase>
		{
			{ SystemStrings.str_changeVariables, new ChangeVariablesAction() },
			{ Str.create("setProfileValue"), new SetProfileValueAction() },
		};

		public static void registerAction(Str type, ActionBase action)
		{
			// Registering a type again replaces its prototype.
			myActions[type] = action;
		}

		public static ActionBase createAction(JsonSerializer json)
		{
			// A type with no registered prototype throws KeyNotFoundException from the dictionary
			// indexer.
			ActionBase action = myActions[json.getStr("type")].createInstance();
			action.loadFromJson(json);
			return action;
		}
	}

	/// <summary>
	/// Adds to each logic variable it names the number it gives, when its conditions hold.
	/// </summary>
	public class ChangeVariablesAction : ActionBase
	{
		public List<CalcVarBase> myVariables;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myVariables = FeatureBase.readVariables(json.getObject("variables"));
		}

		public override ActionBase createInstance()
		{
			return new ChangeVariablesAction();
		}

		public List<CalcVarBase> getVariables()
		{
			return myVariables;
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				// With sign 1 each amount is added: an entry named wood with value 3 takes wood
				// from 2 to 5.
				GameContext.logicManager.addAmounts(myVariables, 1);
				GameContext.eventRouter.fireEvent(new ChangeVariablesActionEvent(this));
			}
			// Called whether or not the conditions held, so the feature goes on in both cases.
			complete();
		}
	}

	public class ChangeVariablesActionEvent : AbstractEvent
	{
		public readonly ChangeVariablesAction action;

		public ChangeVariablesActionEvent(ChangeVariablesAction action)
		{
			this.action = action;
		}
	}

	public class AddLabelActionEvent : AbstractEvent
	{
		public readonly Str label;
		public readonly Entity entity;

		public AddLabelActionEvent(Str label, Entity entity)
		{
			this.label = label;
			this.entity = entity;
		}
	}
}
