/*
 * Evaluates comparisons of logic variables and reacts as their values change. A Trigger adds a
 * value listener to the variable of each of its conditions; each change re-checks all of them and
 * fires TriggerEvent, and a change from failing to holding runs the completion delegate and fires
 * TriggerCompletedEvent. Nothing is watched until startListening is called. A Task owns a
 * reversible Trigger and passes its events and state changes on to its own listener lists.
 * LabelRegistry is a process-wide map from labels to entities, filled as descriptors are bound.
 */
using System.Collections.Generic;
using b;
using GameConfig;
using ni.events;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// A comparison of a logic variable with a target value, such as wood &gt;= 5.
	/// </summary>
	public class SubCondition
	{
		private readonly CalcVarBase myCalcVar;
		private readonly string myOp;
		private readonly float myValue;

		public SubCondition(JsonSerializer json)
		{
			// getVariable makes the variable at 0 when no one has it yet, so every reader of the
			// same name shares one object.
			myCalcVar = GameContext.logicManager.getVariable(json.getStr("variable"));
			myOp = json.getString("op", ">=");
			myValue = json.getFloat("target", 0);
		}

		public CalcVarBase getCalcVar()
		{
			return myCalcVar;
		}

		public string getOp()
		{
			return myOp;
		}

		public float getValue()
		{
			return myValue;
		}

		public bool isTrue()
		{
			float value = myCalcVar.getValue();
			switch (myOp)
			{
				case ">": return value > myValue;
				case "<": return value < myValue;
				case "<=": return value <= myValue;
				case "==": return value == myValue;
				case "!=": return value != myValue;
				// The default also covers unknown op strings, so "=>" acts as ">=".
				default: return value >= myValue;
			}
		}
	}

	/// <summary>
	/// Watches the variables of its conditions: each change fires TriggerEvent, and once all of
	/// them hold it completes, firing TriggerCompletedEvent with its action and parameter. A
	/// reversible trigger, as a task's, goes on watching and is uncompleted when a condition fails
	/// again.
	/// </summary>
	public class Trigger
	{
		public delegate void TriggerEventDelegate(TriggerEvent evt);

		private readonly List<SubCondition> mySubConditions = new List<SubCondition>();
		/// <summary>
		/// Listener ids are in the same order as mySubConditions, so stopListening pairs id i with
		/// condition i.
		/// </summary>
		private readonly List<ulong> myListenerIds = new List<ulong>();
		private readonly string myAction;
		private readonly object myParameter;
		private readonly bool myReversible;
		private bool myCompleted;
		public TriggerEventDelegate myTriggerEventDelegate;
		public VoidCallback myCompletedDelegate;
		public VoidCallback myUncompletedDelegate;

		public Trigger(JsonSerializer json, bool reversible = false)
		{
			myReversible = reversible;
			JsonSerializer.Array conditions = json.getArray("conditions");
			for (int i = 0; conditions != null && i < conditions.size(); i++)
			{
				mySubConditions.Add(new SubCondition(conditions.getItem(i)));
			}
			// With no action, completing fires no TriggerCompletedEvent.
			myAction = json.getString("action", null);
			ni.utils.json.JSONNode parameter = json.getJSONNode("parameter");
			int number;
			if (parameter != null)
			{
				// A parameter whose text is an integer becomes an int, e.g. "3" gives 3; other
				// text, such as "wood", stays a string.
				myParameter = int.TryParse(parameter.Value, out number) ? number : parameter.Value;
			}
		}

		public SubCondition getSubCondition(int index)
		{
			return mySubConditions[index];
		}

		public bool isCompleted()
		{
			return myCompleted;
		}

		public void startListening()
		{
			foreach (SubCondition condition in mySubConditions)
			{
				// Each listener keeps its own condition, so the TriggerEvent names the condition
				// whose variable changed.
				SubCondition watched = condition;
				myListenerIds.Add(condition.getCalcVar().addValueListener((variable, oldValue, newValue) => onChange(watched)));
			}
			// Checked once at start, so conditions that already hold complete the trigger without
			// waiting for a change.
			check();
		}

		public void stopListening()
		{
			for (int i = 0; i < myListenerIds.Count; i++)
			{
				mySubConditions[i].getCalcVar().removeValueListener(myListenerIds[i]);
			}
			// Cleared so that a later startListening starts a new set of pairs.
			myListenerIds.Clear();
		}

		private void onChange(SubCondition condition)
		{
			if (myCompleted && !myReversible)
			{
				return;
			}
			// check runs before the delegate and the event, so their listeners already see the new
			// isCompleted.
			TriggerEvent evt = new TriggerEvent(condition);
			check();
			if (myTriggerEventDelegate != null)
			{
				myTriggerEventDelegate(evt);
			}
			GameContext.eventRouter.fireEvent(evt);
		}

		private void check()
		{
			if (myCompleted && !myReversible)
			{
				return;
			}
			// An empty condition list gives true, so such a trigger completes as soon as it starts
			// listening.
			bool holds = mySubConditions.TrueForAll(condition => condition.isTrue());
			// Only a change of state acts, so the completion delegate runs once for each change
			// from failing to holding.
			if (holds == myCompleted)
			{
				return;
			}
			myCompleted = holds;
			// Only a reversible trigger gets here: a non-reversible one returns early once
			// complete, and one not yet complete matches on false.
			if (!holds)
			{
				if (myUncompletedDelegate != null)
				{
					myUncompletedDelegate();
				}
				return;
			}
			if (!myReversible)
			{
				// A non-reversible trigger drops its listeners once complete; a reversible one
				// keeps watching.
				stopListening();
			}
			if (myCompletedDelegate != null)
			{
				myCompletedDelegate();
			}
			if (myAction != null)
			{
				GameContext.eventRouter.fireEvent(new TriggerCompletedEvent(myAction, myParameter));
			}
		}
	}

	/// <summary>
	/// A goal of the level, shown by its name and done while its conditions hold: it tells its
	/// delegates of each change its trigger sees and of each change of its state.
	/// </summary>
	public class Task
	{
		public delegate void TriggerEventDelegate(TriggerEvent evt);

		public delegate void OnChangeStateDelegate(bool complete);

		private readonly Str myName;
		private readonly Trigger myTrigger;
		private readonly List<TriggerEventDelegate> myTriggerEventDelegates = new List<TriggerEventDelegate>();
		private readonly List<OnChangeStateDelegate> myOnChangeStateDelegates = new List<OnChangeStateDelegate>();

		public Task(JsonSerializer json)
		{
			myName = json.getStr("name");
			myTrigger = new Trigger(json, true);
			myTrigger.myTriggerEventDelegate = evt =>
			{
				// A copy of the list is walked, so a listener can remove itself during the call
				// without breaking the loop.
				foreach (TriggerEventDelegate listener in myTriggerEventDelegates.ToArray())
				{
					listener(evt);
				}
			};
			myTrigger.myCompletedDelegate = () => changeState(true);
			myTrigger.myUncompletedDelegate = () => changeState(false);
		}

		private void changeState(bool complete)
		{
			foreach (OnChangeStateDelegate listener in myOnChangeStateDelegates.ToArray())
			{
				listener(complete);
			}
		}

		/// <summary>
		/// Returns the listener, so the caller can keep it for removeTriggerEventDelegate.
		/// </summary>
		public TriggerEventDelegate addTriggerEventDelegate(TriggerEventDelegate listener)
		{
			myTriggerEventDelegates.Add(listener);
			return listener;
		}

		public void removeTriggerEventDelegate(TriggerEventDelegate listener)
		{
			myTriggerEventDelegates.Remove(listener);
		}

		public OnChangeStateDelegate addOnChangeStateDelegate(OnChangeStateDelegate listener)
		{
			myOnChangeStateDelegates.Add(listener);
			return listener;
		}

		public void removeOnChangeStateDelegate(OnChangeStateDelegate listener)
		{
			myOnChangeStateDelegates.Remove(listener);
		}

		public Str getLocalizedName()
		{
			return myName;
		}

		public Trigger getTrigger()
		{
			return myTrigger;
		}

		public SubCondition getSubCondition(int index)
		{
			return myTrigger.getSubCondition(index);
		}

		/// <summary>
		/// The state changes only after getTrigger().startListening(); the constructor does not
		/// call it.
		/// </summary>
		public bool isComplete()
		{
			return myTrigger.isCompleted();
		}
	}

	public class TriggerEvent : AbstractEvent
	{
		public readonly SubCondition TRIGGER_SUB_CONDITION;

		public TriggerEvent(SubCondition subCondition)
		{
			TRIGGER_SUB_CONDITION = subCondition;
		}
	}

	public class TriggerCompletedEvent : AbstractEvent
	{
		public readonly string TRIGGER_ACTION;
		/// <summary>
		/// An int, a string, or null when the trigger's data gives no parameter.
		/// </summary>
		public readonly object myParameter;

		public TriggerCompletedEvent(string action, object parameter)
		{
			TRIGGER_ACTION = action;
			myParameter = parameter;
		}
	}

	/// <summary>
	/// The entities of the level by the labels they carry.
	/// </summary>
	public static class LabelRegistry
	{
		private static readonly Dictionary<Str, List<D.Entity>> myEntities = new Dictionary<Str, List<D.Entity>>();

		/// <summary>
		/// An unknown label gets an empty list that is kept, so callers hold the live list that
		/// later additions fill.
		/// </summary>
		public static List<D.Entity> getEntities(Str label)
		{
			List<D.Entity> entities;
			if (!myEntities.TryGetValue(label, out entities))
			{
				entities = new List<D.Entity>();
				myEntities.Add(label, entities);
			}
			return entities;
		}

		public static void addLabel(D.Entity entity, Str label)
		{
			// Adding the same label to an entity twice lists it twice.
			getEntities(label).Add(entity);
			GameContext.eventRouter.fireEvent(new actions.AddLabelActionEvent(label, entity));
		}

		public static void clear()
		{
			myEntities.Clear();
		}

		public static void removeEntity(D.Entity entity)
		{
			foreach (List<D.Entity> entities in myEntities.Values)
			{
				entities.Remove(entity);
			}
		}
	}
}
