/*
 * Behavior-tree node that plays one idle animation on a worker after its work actions finish,
 * tracking progress through the entity's blackboard working-process value. The first tick that
 * sees the work-complete marker switches the value to a running marker, schedules the animation
 * through a one-shot callback, and counts animation ends in a separate blackboard counter. When
 * the counter reaches the animation's idle count, the value becomes a complete marker. The next
 * tick removes it and returns Success; every other tick returns Running.
 */
namespace Agents
{
	public class PlayIdleAnimationNode : Emotion.BehaviorNode
	{
		private static readonly ni.utils.str.Str str_workerAnimationRunning = ni.utils.str.Str.create("workerAnimationRunning");
		private static readonly ni.utils.str.Str str_workerAnimationComplete = ni.utils.str.Str.create("workerAnimationComplete ");
		public static readonly ni.utils.str.Str str_hermes = ni.utils.str.Str.create("hermes");

		
		/// <summary>
		/// Animation tables per role; the role check in Execute picks an entry from one of them
		/// with randomNormal over the table's length.
		/// </summary>
		private static readonly ni.game.logic.features.IdleAnimationFeature.Animation[] idleAnimationsWorker = new ni.game.logic.features.IdleAnimationFeature.Animation[1]
		{
			new ni.game.logic.features.IdleAnimationFeature.Animation(ni.utils.str.Str.create("work6"), 3)
		};
		
		private static readonly ni.game.logic.features.IdleAnimationFeature.Animation[] idleAnimationsHermes = new ni.game.logic.features.IdleAnimationFeature.Animation[1]
		{
			new ni.game.logic.features.IdleAnimationFeature.Animation(ni.utils.str.Str.create("work0"), 1)
		};
		

		public PlayIdleAnimationNode() : base("SetAnimation")
		{
		}
		
		public override ni.ai.b3.NodeResult Execute(D.Entity entity, Emotion.BehaviorTreeRunner blackboard, ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running)
		{
			e.BlackboardComponent entityBlackboardComponent = entity.getComponent<e.BlackboardComponent>(e.BlackboardComponent.index);
			// Only the hand-off value written after the work actions starts the animation. This
			// branch overwrites it with the running marker at once, so it runs only once per work
			// cycle.
			if (entityBlackboardComponent.myBlackboard.getValue(ni.game.logic.SystemStrings.str_workingProcess) == AfterWorkNode.str_workerActionsComplete)
			{
				e.SequenceComponent meshAnimatorComponent;
				e.BoosterEffect deltaTimeUpdaterComponent;
				ni.game.logic.features.IdleAnimationFeature.Animation idle;

				entityBlackboardComponent.myBlackboard.setValue(ni.game.logic.SystemStrings.str_workingProcess, str_workerAnimationRunning);
				meshAnimatorComponent = entity.getComponent<e.SequenceComponent>(e.SequenceComponent.index);
				deltaTimeUpdaterComponent = entity.getComponent<e.BoosterEffect>(e.BoosterEffect.index);
				ni.utils.str.Str role = entity.getComponent<e.DescriptorComponent>(e.DescriptorComponent.index).myGameObjectDescriptor.getRole();
				idle = null;
				if (role == ni.game.logic.SystemStrings.str_worker)
				{
					int index = ni.utils.math.NIMathUtils.randomNormal(0, idleAnimationsWorker.Length);
					idle = idleAnimationsWorker[index];
				}
				else if (role == str_hermes)
				{
					int index = ni.utils.math.NIMathUtils.randomNormal(0, idleAnimationsHermes.Length);
					idle = idleAnimationsHermes[index];
				}
				else
				{
					// For any other role, idle stays null and only this error is logged.
					UnityEngine.Debug.LogError("wrong role in node PlayIdleAnimation: " + role);
				}
				// The booster callback sets the camera, starts the sequence and plays the sound,
				// then removes itself as its last step, so it runs once.
				deltaTimeUpdaterComponent.setCallback(
					new b.VoidCallback(() =>
					{
						ni.utils.EntityUtils.setCamera(entity, 6);
						meshAnimatorComponent.getAnimator().setSequence(idle.name);
						GameConfig.GameContext.audioManager.playSound("worker_happy", false, 3);
						deltaTimeUpdaterComponent.removeCallback();
					}));

				// The counter starts at 0 and the end-animation hook adds one per finished play.
				// With an idle count of 3, the ends at counts 1 and 2 store the count, and the
				// third writes the complete marker and drops the counter.
				entityBlackboardComponent.myBlackboard.setValue(ni.game.logic.SystemStrings.str_idleCount, 0);
				meshAnimatorComponent.getAnimator().setEndAnimationHook(new b.VoidCallback(() =>
				{
					int idleCount = (int) entityBlackboardComponent.myBlackboard.getValue(ni.game.logic.SystemStrings.str_idleCount);
					idleCount++;
					if (idleCount >= idle.idleCount)
					{
						entityBlackboardComponent.myBlackboard.setValue(ni.game.logic.SystemStrings.str_workingProcess, str_workerAnimationComplete);
						entityBlackboardComponent.myBlackboard.remove(ni.game.logic.SystemStrings.str_idleCount);
					}
					else
					{
						entityBlackboardComponent.myBlackboard.setValue(ni.game.logic.SystemStrings.str_idleCount, idleCount);
					}
				}));
			}

			// A missing value also counts as done, so the node succeeds when entered with no
			// process set. Removing the key leaves the blackboard ready for the next cycle.
			if (entityBlackboardComponent.myBlackboard.getValue(ni.game.logic.SystemStrings.str_workingProcess) == null || entityBlackboardComponent.myBlackboard.getValue(ni.game.logic.SystemStrings.str_workingProcess) == str_workerAnimationComplete)
			{
				entityBlackboardComponent.myBlackboard.remove(ni.game.logic.SystemStrings.str_workingProcess);
				return ni.ai.b3.NodeResult.Success;
			}

			return ni.ai.b3.NodeResult.Running;
		}
	}
}
