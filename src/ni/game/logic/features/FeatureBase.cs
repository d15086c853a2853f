using System;
using System.Collections.Generic;
using b;
using D;
using e;
using GameConfig;
using ni.events;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.logic.features
{
	/// <summary>
	/// Something an object does: its cost in logic variables and the actions it runs, in order,
	/// on an entity.
	/// </summary>
	public class FeatureBase
	{
		public delegate bool ClickConditionHook(Entity entity, FeatureBase feature, bool allConditionsCheckState);

		/// <summary>
		/// Has the last word on whether a click on an entity may run its feature.
		/// </summary>
		public static ClickConditionHook myClickConditionHook;

		public GameObjectDescriptor myDescriptor;
		public float timerCoeff = 1;
		private Str myName;
		private Str myType;
		private int myTime;
		private List<CalcVarBase> myCost;
		private readonly List<ActionBase> myActions = new List<ActionBase>();

		public virtual void loadFromJson(JsonSerializer json)
		{
			myType = json.getStr("type");
			myName = Str.create(json.getString("name", myType.String));
			myTime = (int)json.getFloat("time", 0);
			myCost = readVariables(json.getObject("cost"));
			JsonSerializer.Array actions = json.getArray("actions");
			for (int i = 0; actions != null && i < actions.size(); i++)
			{
				myActions.Add(ActionFabric.createAction(actions.getItem(i)));
			}
		}

		/// <summary>
		/// Variables named as the keys of the object, each holding its number.
		/// </summary>
		public static List<CalcVarBase> readVariables(JsonSerializer json)
		{
			List<CalcVarBase> variables = new List<CalcVarBase>();
			if (json != null)
			{
				foreach (string name in json.getKeys())
				{
					variables.Add(new CalcVarBase(Str.create(name), json.getFloat(name, 0)));
				}
			}
			return variables;
		}

		/// <summary>
		/// Called when an entity gets the descriptor of this feature.
		/// </summary>
		public virtual void onBind(Entity entity)
		{
		}

		public Str getName()
		{
			return myName;
		}

		public Str getType()
		{
			return myType;
		}

		/// <summary>
		/// How long the feature's work takes, in milliseconds.
		/// </summary>
		public int getTime()
		{
			return myTime;
		}

		public List<CalcVarBase> getCost()
		{
			return myCost;
		}

		public List<ActionBase> getActionsByType(Str type)
		{
			return myActions.FindAll(action => action.getType() == type);
		}

		public ActionBase getActionByType(Str type)
		{
			return myActions.Find(action => action.getType() == type);
		}

		public virtual bool checkConditions(Entity entity)
		{
			return GameContext.logicManager.hasAmounts(myCost);
		}

		/// <summary>
		/// Whether a click may run the feature: its conditions and the caller's own, then the
		/// game's hook.
		/// </summary>
		public bool checkClickConditions(Entity entity, bool otherConditions)
		{
			bool state = checkConditions(entity) && otherConditions;
			return myClickConditionHook == null ? state : myClickConditionHook(entity, this, state);
		}

		public void payCost(float sign = 1)
		{
			GameContext.logicManager.addAmounts(myCost, -sign);
		}

		/// <summary>
		/// Runs the actions one after another, each when the one before completes, then calls
		/// back.
		/// </summary>
		public virtual void doActions(Entity entity, VoidCallback complete)
		{
			doAction(0, entity, complete);
		}

		private void doAction(int index, Entity entity, VoidCallback complete)
		{
			if (index >= myActions.Count)
			{
				if (complete != null)
				{
					complete();
				}
				return;
			}
			myActions[index].process(this, entity, () => doAction(index + 1, entity, complete));
		}

		public static Str timerKey(Str id)
		{
			return Str.create("timer." + id);
		}

		public static TimerTween getTimerTweenForFeature(BlackboardComponent blackboard, Str id)
		{
			return (TimerTween)blackboard.myBlackboard.getValue(timerKey(id));
		}
	}

	public static class FeatureFabric
	{
		public delegate FeatureBase FeatureFabricDelegate();

		private static readonly Dictionary<Str, FeatureFabricDelegate> myFabrics = new Dictionary<Str, FeatureFabricDelegate>
		{
			{ SystemStrings.str_actorWork, () => new ActorWorkFeature() },
			{ SystemStrings.str_propductionFeature, () => new ProductionFeature() },
			{ SystemStrings.str_workerBase, () => new workqueue.WorkerBaseFeature() },
		};

		public static void registerFeatureFabric(Str type, FeatureFabricDelegate fabric)
		{
			myFabrics[type] = fabric;
		}

		public static FeatureBase createFeature(Str type)
		{
			FeatureFabricDelegate fabric;
			return myFabrics.TryGetValue(type, out fabric) ? fabric() : new FeatureBase();
		}
	}

	/// <summary>
	/// The work a character does at an object: at which dot, for how long, done by which role;
	/// the object's own actions run when the worker arrives. The work's other steps are the
	/// object's features named workCompleted (on the object), workCompleted.ROLE (on the
	/// worker) and returnedToBase (when the worker is back).
	/// </summary>
	public class ActorWorkFeature : FeatureBase
	{
		public Str myRole;
		public Str myDot;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myRole = Str.create(json.getString("role", SystemStrings.str_worker.String));
			myDot = json.getStr("dot");
		}

		public FeatureBase getWorkCompletedFeature()
		{
			return myDescriptor.getFeature(SystemStrings.str_workCompleted);
		}

		public FeatureBase getWorkCompletedWorkerFeature(Str role)
		{
			return myDescriptor.getFeature(Str.create(SystemStrings.str_workCompleted + "." + role));
		}

		public FeatureBase getReturnedToBaseFeature()
		{
			return myDescriptor.getFeature(SystemStrings.str_returnedToBase);
		}

		public void doActionsBeforeWorkTarget(Entity entity, VoidCallback complete)
		{
			doActions(entity, complete);
		}
	}

	/// <summary>
	/// Makes resources on a timer while its object lives: every time milliseconds, sped up by
	/// timerCoeff, each resource is produced and the actions run. An object labelled
	/// itemProduction makes them as items: its timer, kept under the item id, starts over after
	/// each item, also when the item is made at once.
	/// </summary>
	public class ProductionFeature : FeatureBase
	{
		public Str myItemProductionId = Str.create("itemProduction");
		public Str myAutoProductionId = Str.create("autoProduction");
		private List<CalcVarBase> myResources;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myResources = readVariables(json.getObject("resources"));
		}

		public override void onBind(Entity entity)
		{
			BlackboardComponent blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			bool item = LabelRegistry.getEntities(SystemStrings.str_itemProduction).Contains(entity);
			TimerTween timer = new TimerTween(getTime(), !item, () => produceResource(entity));
			timer.setSpeedCoeff(timerCoeff);
			blackboard.myBlackboard.setValue(timerKey(item ? myItemProductionId : myAutoProductionId), timer);
		}

		public void produceResource(Entity entity)
		{
			BlackboardComponent blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			TimerTween itemTimer = getTimerTweenForFeature(blackboard, myItemProductionId);
			if (!entity.isAlive())
			{
				(itemTimer ?? getTimerTweenForFeature(blackboard, myAutoProductionId)).stop();
				return;
			}
			foreach (CalcVarBase resource in myResources)
			{
				GameContext.eventRouter.fireEvent(new gameresources.events.ResourceProducedEvent(resource.getName(), resource.getValue()));
			}
			doActions(entity, null);
			if (itemTimer != null)
			{
				itemTimer.restart();
			}
		}
	}

	/// <summary>
	/// The idle animations a character may play after its work.
	/// </summary>
	public static class IdleAnimationFeature
	{
		public class Animation
		{
			public readonly Str name;
			public readonly int idleCount;

			public Animation(Str name, int idleCount)
			{
				this.name = name;
				this.idleCount = idleCount;
			}
		}
	}

	/// <summary>
	/// A gameplay timer: calls back when its time, run faster by its speed, is over, and again
	/// each time when it repeats. It stops with the gameplay jobs.
	/// </summary>
	public class TimerTween
	{
		private readonly float myDuration;
		private readonly bool myRepeat;
		private readonly VoidCallback myCallback;
		private JobHandle myJob;
		private float myElapsed;
		private float mySpeedCoeff = 1;

		public TimerTween(int milliseconds, bool repeat, VoidCallback callback)
		{
			myDuration = milliseconds / 1000f;
			myRepeat = repeat;
			myCallback = callback;
			myJob = GameContext.gameplayProcessor.addJob(0, tick, "timer", true);
		}

		private void tick()
		{
			myElapsed += UnityEngine.Time.deltaTime * mySpeedCoeff;
			if (myElapsed < myDuration)
			{
				return;
			}
			myElapsed -= myDuration;
			if (!myRepeat)
			{
				stop();
			}
			myCallback();
		}

		public void setSpeedCoeff(float coeff)
		{
			mySpeedCoeff = coeff;
		}

		public void stop()
		{
			GameContext.gameplayProcessor.removeJob(myJob);
		}

		/// <summary>
		/// Runs again from the start of its time, whether it was stopped or not.
		/// </summary>
		public void restart()
		{
			stop();
			myElapsed = 0;
			myJob = GameContext.gameplayProcessor.addJob(0, tick, "timer", true);
		}
	}

	public class EntityClickEvent : AbstractEvent
	{
		public readonly Entity myEntity;

		public EntityClickEvent(Entity entity)
		{
			myEntity = entity;
		}
	}

	/// <summary>
	/// A click on an object of the level that its player's characters can act on.
	/// </summary>
	public class HeroClickEvent : AbstractEvent
	{
		public readonly Entity myEntity;

		public HeroClickEvent(Entity entity)
		{
			myEntity = entity;
		}
	}
}
