/*
 * A leaf node that succeeds on every call without touching the entity or the tree.
 */
using Emotion;
using ni.ai.b3;
using ni.utils.str;
using D;

namespace Agents
{
	public class IdleNode : BehaviorNode
	{
		public IdleNode() : base("IdleNode")
		{
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
		    return NodeResult.Success;
		}
	}
}
