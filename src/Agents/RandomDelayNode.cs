/*
 * Behavior-tree node that waits a random time, or succeeds early if its optional child node
 * succeeds.
 */
namespace Agents
{
	public class RandomDelayNode : Emotion.BehaviorNode
	{
		private int myDelay;
		private int myDiff;
		private Emotion.BehaviorNode myNode;
		
		
		public RandomDelayNode(int delay, int diff, Emotion.BehaviorNode node = null) : base("Delay")
		{
			myDelay = delay;
			myDiff = diff;
			myNode = node;
		}
		
		public override ni.ai.b3.NodeResult Execute(D.Entity entity, Emotion.BehaviorTreeRunner blackboard, ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running)
		{
			// The child, when given, runs on every tick before the timer check and can end the
			// wait.
			if (myNode != null && myNode.Execute(entity, blackboard, result) == ni.ai.b3.NodeResult.Success)
			{
				return ni.ai.b3.NodeResult.Success;
			}

			Emotion.BehaviorTreeRunner.StackEntry nodeData = blackboard.CurrentStackEntry();
			// Zero in the runner's stack entry means no deadline yet. The first tick stores now
			// plus a delay drawn between delay-diff and delay+diff milliseconds; 2000 and 500 give
			// 1.5 to 2.5 seconds.
			if (nodeData.myFloat == 0)
			{
				float delay = ni.utils.math.NIMathUtils.randomNormal(myDelay - myDiff, myDelay + myDiff) / 1000f;
				nodeData.myFloat = GameConfig.InputBlocker.elapsedTimeTotal(true) + delay;
			}

			if (GameConfig.InputBlocker.elapsedTimeTotal(true) < nodeData.myFloat)
			{
				return ni.ai.b3.NodeResult.Running;
			}

			return ni.ai.b3.NodeResult.Success;
		}
	}
}
