/*
 * Behavior-tree node that waits a fixed duration, given in milliseconds, and then succeeds.
 */
namespace Agents
{
	public class TweenNode : Emotion.BehaviorNode
	{
		private readonly float myDelay;
		
		public TweenNode(int duration, GameConfig.TweenEase easing) : base("TweenNode")
		{
			// Milliseconds to seconds: 500 becomes 0.5.
			myDelay = duration / 1000f;
		}
		
		public override ni.ai.b3.NodeResult Execute(D.Entity entity, Emotion.BehaviorTreeRunner blackboard, ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running)
		{
			Emotion.BehaviorTreeRunner.StackEntry nodeData = blackboard.CurrentStackEntry();
			// As in RandomDelayNode, zero means the deadline has not been set for this run.
			if (nodeData.myFloat == 0)
			{
				nodeData.myFloat = GameConfig.InputBlocker.elapsedTimeTotal(true) + myDelay;
			}

			// Success comes only once the deadline lies strictly in the past; at or before it, the
			// node keeps running.
			if (nodeData.myFloat - GameConfig.InputBlocker.elapsedTimeTotal(true) < 0)
			{
				return ni.ai.b3.NodeResult.Success;
			}
			else
			{
				return ni.ai.b3.NodeResult.Running;
			}
		}
	}
}
