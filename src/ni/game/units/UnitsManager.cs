/*
 * Static helpers that give entities a behavior-tree brain and route them across the level's spot
 * graph. insertBrain adds rotation, path-follow and brain components; setTaskToBrain needs that
 * brain to exist already. The send methods pick the spots nearest the start and goal and run a
 * wave search in which blocked spots cost 10000 instead of 1. They then write the spot positions
 * plus the exact goal into the path-follow checkpoints.
 */
using UnityEngine;

namespace ni.game.units
{
	public static class UnitsManager
	{
		/// <summary>
		/// Shared WaveSearch output buffer, cleared before each search; a result must be read
		/// before the next search clears it.
		/// </summary>
		private static readonly System.Collections.Generic.List<ni.algo.graph.Node<ni.game.spots.SpotNode>> myPathResult =
			new System.Collections.Generic.List<ni.algo.graph.Node<ni.game.spots.SpotNode>>(100);

		public static void insertBrain(D.Entity entity, Emotion.BehaviorNode startBrainTask)
		{
			entity.add<e.RotationComponent>(GameConfig.GameContext.entityEngine.getBag<e.RotationComponent>());
			entity.add<e.PathFollowComponent>(GameConfig.GameContext.entityEngine.getBag<e.PathFollowComponent>());
			e.BrainComponent brainComponent = entity.add<e.BrainComponent>(GameConfig.GameContext.entityEngine.getBag<e.BrainComponent>());
			// Each call builds a new runner with a fresh Environment.
			brainComponent.myBrain = new Emotion.BehaviorTreeRunner(entity, new Emotion.Environment());
			brainComponent.myBrain.SetRootTask(startBrainTask);
		}

		public static void setTaskToBrain(D.Entity entity, Emotion.BehaviorNode startBrainTask)
		{
			entity.getComponent<e.BrainComponent>(e.BrainComponent.index).myBrain.SetRootTask(startBrainTask);
		}
		
		public static void placeEntityAtDot(D.Entity entity, ni.utils.str.Str dotName, D.Entity baseEntity, bool superposePivots = false,
			float offsetX = 0, float offsetY = 0, float offsetZ = 0)
		{
			// Dead entities, and entities without a MeshComponent, are left unchanged.
			if (!entity.isAlive())
			{
				return;
			}
			e.MeshComponent entityTransformData = entity.getComponent<e.MeshComponent>(e.MeshComponent.index);
			if (entityTransformData == null)
			{
				return;
			}

			Vector3 targetPos = e.DotHelper.getDotPosition(baseEntity, dotName);
			entityTransformData.x = targetPos.x + offsetX;
			entityTransformData.y = targetPos.y + offsetY;
			if (superposePivots)
			{
				entityTransformData.z = targetPos.z + offsetZ;
			}
			else
			{
				// Without superposePivots, the entity goes 0.005 below the dot's z; dot z 2.0 with
				// offset 0 gives 1.995.
				entityTransformData.z = targetPos.z - 0.005f + offsetZ;
			}
		}
		
		public static void sendCharacterToBase(D.Entity character, D.Entity target, ni.utils.str.Str targetDot)
		{
			ni.game.based.EELevelObject level = (ni.game.based.EELevelObject) ni.game.based.LevelObject.getLevelObject();
			
			Vector3 pointToTarget = e.DotHelper.getDotPosition(target, targetDot);
			ni.game.spots.SpotNode finishSpot = ni.game.based.SpotManager.findNearestSpot(pointToTarget);

			// The final checkpoint takes the target mesh's z, not the dot's.
			pointToTarget.z = target.getComponent<e.MeshComponent>(e.MeshComponent.index).z;
			e.MeshComponent transformData = character.getComponent<e.MeshComponent>(e.MeshComponent.index);
			e.PathFollowComponent pathFollowComponent = character.getComponent<e.PathFollowComponent>(e.PathFollowComponent.index);

			e.DescriptorComponent objectModelComponent = character.getComponent<e.DescriptorComponent>(e.DescriptorComponent.index);
			// Entities with no descriptor, or whose descriptor ignores spots, skip the graph and
			// get one checkpoint at the target.
			if (objectModelComponent != null && objectModelComponent.myGameObjectDescriptor != null && !objectModelComponent.myGameObjectDescriptor.isIgnoreSpots())
			{
				// The first search starts from the last spot the character was sent to, which may
				// lie behind it.
				ni.game.spots.SpotNode start = pathFollowComponent.getLastSpot();
				ni.algo.graph.Graph<ni.game.spots.SpotNode> graph = level.getSpotGraph();
				graph.clearNodeStates();
				myPathResult.Clear();
				graph.getNode(start);
				System.Collections.Generic.List<ni.algo.graph.Node<ni.game.spots.SpotNode>> tempList =
					ni.algo.graph.WaveSearch<ni.game.spots.SpotNode>.findPath(graph.getNode(start), graph.getNode(finishSpot),
						spot => spot.isBlocked() ? 10000 : 1, myPathResult);
				
				// The node on that path closest to the character's current 2D position becomes the
				// real start, so the character joins the route where it stands. An empty path
				// keeps the last spot as the start.
				float minDist = float.MaxValue;
				ni.algo.graph.Node<ni.game.spots.SpotNode> realStart = graph.getNode(start);
				for (int i = 0; i < tempList.Count; i++)
				{
					ni.algo.graph.Node<ni.game.spots.SpotNode> node = tempList[i];
					Vector2 nodePosition = node.getValue().Position;
					Vector2 characterPosition = transformData.getPosition2D();
					float dist = (nodePosition - characterPosition).sqrMagnitude;
					if (dist < minDist)
					{
						realStart = node;
						minDist = dist;
					}
				}
				
				// The second search clears the same buffer, so the first path has to be fully read
				// above.
				graph.clearNodeStates();
				myPathResult.Clear();
				tempList = ni.algo.graph.WaveSearch<ni.game.spots.SpotNode>.findPath(realStart, graph.getNode(finishSpot), spot => spot.isBlocked() ? 10000 : 1, myPathResult);

				pathFollowComponent.clearPath();
				pathFollowComponent.isFollowing = true;
				
				for (int i = 0; i < tempList.Count; i++)
				{
					ni.algo.graph.Node<ni.game.spots.SpotNode> node = tempList[i];
					Vector2 position = node.getValue().Position;
					// Each spot becomes a checkpoint at its 2D position, with its layer as z.
					pathFollowComponent.myCheckpoints.Add(new Vector3(position.x, position.y, node.getValue().myLayer));
				}
				
				pathFollowComponent.myCheckpoints.Add(pointToTarget);
			}
			else
			{
				pathFollowComponent.clearPath();
				pathFollowComponent.isFollowing = true;
				pathFollowComponent.myCheckpoints.Add(pointToTarget);
			}
			
			// Recording the finish spot lets the next call start from it.
			pathFollowComponent.setLastSpot(finishSpot);
			
			// Listeners receive the character and its target.
			GameConfig.GameContext.eventRouter.fireEvent<SendCharacterToBaseEvent>(new SendCharacterToBaseEvent(character, target));
		}

		public static void sendCharacterToFollowTarget(D.Entity character, D.Entity target, ni.utils.str.Str dotName, ni.game.spots.Dot dot = null)
		{
			Vector3 targetPosition;
			if (dot != null)
			{
				targetPosition = e.DotHelper.addDotOffset(target, dot);
			}
			else
			{
				targetPosition = e.DotHelper.getDotPosition(target, dotName);
			}

			ni.game.spots.SpotNode finishSpot = ni.game.based.SpotManager.findNearestSpot(targetPosition);
			// Here z is the finish spot's layer, unlike in sendCharacterToBase.
			targetPosition.z = finishSpot.myLayer;

			// The start is the spot nearest the current position, not the stored last spot, so one
			// search suffices. This method never checks isIgnoreSpots and fires no event.
			ni.game.spots.SpotNode start = ni.game.based.SpotManager.findNearestSpot(character.getComponent<e.MeshComponent>(e.MeshComponent.index).getPosition());

			ni.game.based.EELevelObject level = (ni.game.based.EELevelObject) ni.game.based.LevelObject.getLevelObject();
			ni.algo.graph.Graph<ni.game.spots.SpotNode> graph = level.getSpotGraph();
			graph.clearNodeStates();
			myPathResult.Clear();
			System.Collections.Generic.List<ni.algo.graph.Node<ni.game.spots.SpotNode>> path =
				ni.algo.graph.WaveSearch<ni.game.spots.SpotNode>.findPath(graph.getNode(start), graph.getNode(finishSpot), spot => spot.isBlocked() ? 10000 : 1, myPathResult);

			e.PathFollowComponent pathFollowComponent = character.getComponent<e.PathFollowComponent>(e.PathFollowComponent.index);
			pathFollowComponent.clearPath();
			pathFollowComponent.isFollowing = true;
			for (int i = 0; i < path.Count; i++)
			{
				ni.algo.graph.Node<ni.game.spots.SpotNode> node = path[i];
				Vector2 position = node.getValue().Position;
				pathFollowComponent.myCheckpoints.Add(new Vector3(position.x, position.y, node.getValue().myLayer));
			}
			
			pathFollowComponent.myCheckpoints.Add(targetPosition);
			pathFollowComponent.setLastSpot(finishSpot);
		}
	}

	/// <summary>
	/// Event fired by sendCharacterToBase with the moving character and the entity it is sent to.
	/// </summary>
	public class SendCharacterToBaseEvent : ni.events.AbstractEvent
	{
		public readonly D.Entity myEntity;
		public readonly D.Entity myTarget;

		
		public SendCharacterToBaseEvent(D.Entity entity, D.Entity target)
		{
			myEntity = entity;
			myTarget = target;
		}
	}
}
