using System.Collections.Generic;
using D;
using e;
using GameConfig;
using ni.algo.graph;
using ni.events;
using ni.game.based;
using ni.game.logic.features;
using ni.game.spots;
using ni.game.units;
using ni.utils;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.workqueue
{
	/// <summary>
	/// One piece of work asked for by a click: the object, its work, and the base of the worker
	/// that takes it.
	/// </summary>
	public class WorkRequest
	{
		public Entity myTarget;
		public FeatureBase myQueueFeature;
		public ActorWorkFeature myActorWorkFeature;
		public WorkerBaseFeature myBase;
	}

	/// <summary>
	/// The base the workers of a role leave from and come back to, at its dot.
	/// </summary>
	public class WorkerBaseFeature : FeatureBase
	{
		public Entity myWorkerBaseEntity;
		public Str myRole;
		public Str myDot;

		public override void loadFromJson(ni.serialization.JsonSerializer json)
		{
			base.loadFromJson(json);
			myRole = Str.create(json.getString("role", SystemStrings.str_worker.String));
			myDot = json.getStr("dot");
		}

		public override void onBind(Entity entity)
		{
			myWorkerBaseEntity = entity;
			UnitWorkQueue.addWorkerBase(this);
		}

		/// <summary>
		/// The spot path from the first base of the role to the entity, blocked spots costing
		/// 10000; base tells which base it starts from.
		/// </summary>
		public static List<Node<SpotNode>> findPathTo(Entity entity, out WorkerBaseFeature workerBase, Str role, bool fromBase, bool toDot, List<Node<SpotNode>> result)
		{
			List<WorkerBaseFeature> bases = UnitWorkQueue.getWorkerBases(role);
			workerBase = bases == null ? null : bases[0];
			result = result ?? new List<Node<SpotNode>>();
			if (workerBase == null)
			{
				return result;
			}
			ActorWorkFeature work = (ActorWorkFeature)EntityUtils.getGameObjectDescriptor(entity).getFeature(SystemStrings.str_actorWork);
			Graph<SpotNode> graph = ((EELevelObject)LevelObject.getLevelObject()).getSpotGraph();
			SpotNode start = SpotManager.findNearestSpot(DotHelper.getDotPosition(workerBase.myWorkerBaseEntity, fromBase ? workerBase.myDot : null));
			SpotNode finish = SpotManager.findNearestSpot(DotHelper.getDotPosition(entity, toDot && work != null ? work.myDot : null));
			graph.clearNodeStates();
			return WaveSearch<SpotNode>.findPath(graph.getNode(start), graph.getNode(finish), spot => spot.isBlocked() ? 10000 : 1, result);
		}

		public static bool isPassable(List<Node<SpotNode>> path)
		{
			return path.Count > 0 && path.TrueForAll(node => !node.getValue().isBlocked());
		}

		/// <summary>
		/// Marks the blocked spots of the path for a moment, so the player sees what is in the
		/// way.
		/// </summary>
		public static void showImpassablePath(List<Node<SpotNode>> path, WorkerBaseFeature workerBase)
		{
			foreach (Node<SpotNode> node in path)
			{
				if (!node.getValue().isBlocked())
				{
					continue;
				}
				MeshAnimatorObject mark = BaseObject.createObject<MeshAnimatorObject>(LevelObject.getLevelObject());
				mark.setName("impassable");
				mark.setSequence(Str.create("blocked"));
				mark.transform.localPosition = new Vector3(node.getValue().Position.x, node.getValue().Position.y, node.getValue().myLayer);
				GameContext.gameplayProcessor.addJob(2000, () => mark.destroy(), "impassable path");
			}
		}
	}

	/// <summary>
	/// The level's work: clicked objects wait here until a worker of their role is free at a
	/// base; the worker runs to the object, works, and comes back.
	/// </summary>
	public static class UnitWorkQueue
	{
		private static readonly Dictionary<Str, List<WorkerBaseFeature>> myBases = new Dictionary<Str, List<WorkerBaseFeature>>();
		private static readonly Dictionary<Str, int> myWorkersAtBase = new Dictionary<Str, int>();
		private static readonly Dictionary<Str, int> myWorkersTotal = new Dictionary<Str, int>();
		private static readonly List<WorkRequest> myQueue = new List<WorkRequest>();

		public static void clear()
		{
			myBases.Clear();
			myWorkersAtBase.Clear();
			myWorkersTotal.Clear();
			myQueue.Clear();
		}

		public static void addWorkerBase(WorkerBaseFeature workerBase)
		{
			if (!myBases.ContainsKey(workerBase.myRole))
			{
				myBases.Add(workerBase.myRole, new List<WorkerBaseFeature>());
			}
			myBases[workerBase.myRole].Add(workerBase);
		}

		public static List<WorkerBaseFeature> getWorkerBases(Str role)
		{
			List<WorkerBaseFeature> bases;
			return myBases.TryGetValue(role, out bases) ? bases : null;
		}

		/// <summary>
		/// New workers of the role join the level, waiting at its base.
		/// </summary>
		public static void registerWorkersAmount(Str role, int amount)
		{
			setWorkersCount(role, getWorkersAtBaseCount(role) + amount, getWorkersTotalCount(role) + amount);
			process();
		}

		/// <summary>
		/// Workers of the role leave the level from its base.
		/// </summary>
		public static void unRegisterWorkersAmount(Str role, int amount)
		{
			setWorkersCount(role, getWorkersAtBaseCount(role) - amount, getWorkersTotalCount(role) - amount);
		}

		/// <summary>
		/// The workers of the role on the level, at the base or out at work.
		/// </summary>
		public static int getWorkersTotalCount(Str role)
		{
			int count;
			myWorkersTotal.TryGetValue(role, out count);
			return count;
		}

		/// <summary>
		/// Keeps the counts of the role, the workers' in the variables workers.total and workers
		/// (at the base) as well.
		/// </summary>
		private static void setWorkersCount(Str role, int atBase, int total)
		{
			myWorkersAtBase[role] = atBase;
			myWorkersTotal[role] = total;
			if (role == SystemStrings.str_worker)
			{
				GameContext.logicManager.setVariableValue(SystemStrings.str_workersTotal, total);
				GameContext.logicManager.setVariableValue(SystemStrings.str_workers, atBase);
			}
		}

		public static int getWorkersAtBaseCount(Str role)
		{
			int count;
			myWorkersAtBase.TryGetValue(role, out count);
			return count;
		}

		/// <summary>
		/// A click on an object with work: queued when its cost is paid and a worker can reach
		/// it; a second click on a queued object takes it back, and one a worker has taken stays
		/// his alone.
		/// </summary>
		public static void onEntityClick(Entity entity)
		{
			BlackboardComponent blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			FeatureBase queueFeature = EntityUtils.getGameObjectDescriptor(entity).getFeature(SystemStrings.str_queueForWork);
			if (queueFeature == null || blackboard.myBlackboard.hasValue(SystemStrings.str_queueForWork_unbinded) || tryCancelWorkOnItem(entity)
				|| blackboard.myBlackboard.hasValue(SystemStrings.str_acceptedForWork))
			{
				return;
			}
			ActorWorkFeature work = (ActorWorkFeature)EntityUtils.getGameObjectDescriptor(entity).getFeature(SystemStrings.str_actorWork);
			WorkerBaseFeature workerBase;
			bool passable = WorkerBaseFeature.isPassable(WorkerBaseFeature.findPathTo(entity, out workerBase, work.myRole, true, true, null));
			if (!queueFeature.checkClickConditions(entity, passable))
			{
				return;
			}
			queueFeature.payCost();
			blackboard.myBlackboard.setValue(SystemStrings.str_queueForWork, true);
			myQueue.Add(new WorkRequest { myTarget = entity, myQueueFeature = queueFeature, myActorWorkFeature = work, myBase = workerBase });
			GameContext.eventRouter.fireEvent(new CheckMarkEvent(true, false));
			process();
		}

		/// <summary>
		/// Takes back the queued work on the object, giving back its cost; false when no worker
		/// waits to take it.
		/// </summary>
		public static bool tryCancelWorkOnItem(Entity entity)
		{
			WorkRequest request = myQueue.Find(queued => queued.myTarget == entity);
			if (request == null)
			{
				return false;
			}
			myQueue.Remove(request);
			request.myQueueFeature.payCost(-1);
			entity.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.remove(SystemStrings.str_queueForWork);
			GameContext.eventRouter.fireEvent(new CheckMarkEvent(false, true));
			return true;
		}

		/// <summary>
		/// Sends free workers to the work waiting longest.
		/// </summary>
		public static void process()
		{
			foreach (WorkRequest request in myQueue.ToArray())
			{
				if (getWorkersAtBaseCount(request.myActorWorkFeature.myRole) > 0)
				{
					myQueue.Remove(request);
					dispatch(request);
				}
			}
		}

		private static void dispatch(WorkRequest request)
		{
			Str role = request.myActorWorkFeature.myRole;
			setWorkersCount(role, getWorkersAtBaseCount(role) - 1, getWorkersTotalCount(role));
			request.myTarget.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.setValue(SystemStrings.str_acceptedForWork, true);
			Entity worker = GameContext.gameObjectDescriptorManager.createUnit(role);
			JobSpeedComponent job = worker.getComponent<JobSpeedComponent>(JobSpeedComponent.index)
				?? worker.add<JobSpeedComponent>(GameContext.entityEngine.getBag<JobSpeedComponent>());
			job.myWorkRequest = request;
			Entity baseEntity = request.myBase.myWorkerBaseEntity;
			UnitsManager.placeEntityAtDot(worker, request.myBase.myDot, baseEntity, true);
			worker.getComponent<PathFollowComponent>(PathFollowComponent.index).setLastSpot(SpotManager.findNearestSpot(worker.getComponent<MeshComponent>(MeshComponent.index).getPosition()));
			Blackboard blackboard = worker.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard;
			blackboard.setValue(SystemStrings.str_workingProcess, SystemStrings.str_runToWork);
			blackboard.setValue(SystemStrings.str_actionsAtPlace, new b.VoidCallback(() => startWork(worker, request)));
			blackboard.setValue(SystemStrings.str_afterWork, new b.VoidCallback(() => returnToBase(worker, request)));
			UnitsManager.sendCharacterToFollowTarget(worker, request.myTarget, request.myActorWorkFeature.myDot);
		}

		private static void startWork(Entity worker, WorkRequest request)
		{
			Blackboard blackboard = worker.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard;
			request.myActorWorkFeature.doActionsBeforeWorkTarget(request.myTarget, () =>
			{
				blackboard.setValue(SystemStrings.str_workingProcess, SystemStrings.str_working);
				worker.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().setSequence(SystemStrings.str_work0);
				int time = (int)(request.myActorWorkFeature.getTime() * GameContext.getBootManager().getWorkTimeCoeff(request.myTarget));
				worker.getComponent<JobSpeedComponent>(JobSpeedComponent.index).startWork(time, () =>
				{
					showWorkCompletedParticle(request.myTarget);
					request.myTarget.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.setValue(SystemStrings.str_queueForWork_unbinded, true);
					blackboard.setValue(SystemStrings.str_lastWorkedItem, EntityUtils.getGameObjectDescriptor(request.myTarget).getName());
					blackboard.setValue(SystemStrings.str_workingProcess, SystemStrings.str_stopped);
					FeatureBase completed = request.myActorWorkFeature.getWorkCompletedFeature();
					if (completed != null)
					{
						completed.doActions(request.myTarget, null);
					}
				});
			});
		}

		/// <summary>
		/// Plays the boot manager's work-completed particle at the object for a second.
		/// </summary>
		private static void showWorkCompletedParticle(Entity target)
		{
			ni.core.BaseBootManager boot = GameContext.getBootManager();
			if (boot.particleTexture == null)
			{
				return;
			}
			MeshAnimatorObject particle = BaseObject.createObject<MeshAnimatorObject>(LevelObject.getLevelObject());
			particle.setName(boot.particleTexture.String);
			particle.setMesh(boot.particleTexture);
			particle.setSequence(boot.particleSequence);
			particle.transform.position = target.getComponent<MeshComponent>(MeshComponent.index).getMesh().transform.position;
			GameContext.gameplayProcessor.addJob(1000, () => particle.destroy(), "work completed particle");
		}

		private static void returnToBase(Entity worker, WorkRequest request)
		{
			Blackboard blackboard = worker.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard;
			blackboard.setValue(SystemStrings.str_actionsAtPlace, new b.VoidCallback(() => onReturned(worker, request)));
			worker.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().setEndAnimationHook(null);
			worker.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().setSequence(SystemStrings.str_run0);
			UnitsManager.sendCharacterToBase(worker, request.myBase.myWorkerBaseEntity, request.myBase.myDot);
			UnitsManager.setTaskToBrain(worker, Emotion.BehaviorTreeStore.Find(SystemStrings.str_pathFollowing));
		}

		private static void onReturned(Entity worker, WorkRequest request)
		{
			Str role = EntityUtils.getGameObjectDescriptor(worker).getRole();
			b.VoidCallback back = () =>
			{
				worker.destroy();
				GameContext.eventRouter.fireEvent(new WorkerReturnedEvent(role));
				Str workerRole = request.myActorWorkFeature.myRole;
				setWorkersCount(workerRole, getWorkersAtBaseCount(workerRole) + 1, getWorkersTotalCount(workerRole));
				process();
			};
			FeatureBase returned = request.myActorWorkFeature.getReturnedToBaseFeature();
			if (returned != null)
			{
				returned.doActions(worker, () => back());
			}
			else
			{
				back();
			}
		}
	}

	public class CheckMarkEvent : AbstractEvent
	{
		public readonly bool isAdded;
		public readonly bool isCanceled;

		public CheckMarkEvent(bool added, bool canceled)
		{
			isAdded = added;
			isCanceled = canceled;
		}
	}

	/// <summary>
	/// Nothing could be done on a click, because what it needs is missing or out of reach.
	/// </summary>
	public class CantDoActionsEvent : AbstractEvent
	{
		public readonly object myReason;

		public CantDoActionsEvent(object reason)
		{
			myReason = reason;
		}
	}

	public class ResourcesAddedEvent : AbstractEvent
	{
		public readonly List<CalcVarBase> myResources;
		public readonly Vector3 myPosition;

		public ResourcesAddedEvent(List<CalcVarBase> resources, Vector3 position)
		{
			myResources = resources;
			myPosition = position;
		}
	}

	public class WorkersAmountAtBaseChangedEvent : AbstractEvent
	{
		public readonly Str myRole;
		public readonly int myAmount;

		public WorkersAmountAtBaseChangedEvent(Str role, int amount)
		{
			myRole = role;
			myAmount = amount;
		}
	}
}

namespace ni.game.logic
{
	public class WorkerReturnedEvent : ni.events.AbstractEvent
	{
		public readonly ni.utils.str.Str worker;

		public WorkerReturnedEvent(ni.utils.str.Str role)
		{
			worker = role;
		}
	}
}
