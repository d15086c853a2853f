/*
 * Runs its child a fixed number of times, counting finished runs in the stack entry's myInt, and
 * succeeds when the count is reached. A count of -1 keeps it returning Running.
 */
using ni.ai.b3;
using ni.utils.str;
using Emotion;
using D;

namespace Agents
{
	public class RepeaterNode : BehaviorNode
	{
		private BehaviorNode myContent;
		private int myCount;

		public RepeaterNode(BehaviorNode decorated, int count) : base("Repeater")
		{
			myContent = decorated;
			myCount = count;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			BehaviorTreeRunner.StackEntry entry = tree.CurrentStackEntry();
			// A non-Running result means the runner is resuming after the child finished on an
			// earlier tick. That run is counted here before the next one starts; with a count of
			// 2, the second finished run returns Success.
			if (result != NodeResult.Running && ++entry.myInt == myCount)
			{
				return NodeResult.Success;
			}
			tree.PushNode(myContent);
			NodeResult r = myContent.Execute(ai, tree, NodeResult.Running);

			if (myCount == -1)
			{
				return NodeResult.Running;
			}

			if (r != NodeResult.Running)
			{
				++entry.myInt;
				tree.PopNode(myContent);
			}

			if (entry.myInt == myCount)
			{
				return NodeResult.Success;
			}
			
			return NodeResult.Running;
		}
	}
}
