/*
 * Runs a condition node, then either the then branch or the else branch. entry.myNode records the
 * phase: null before the condition, the condition while it is pending, and the chosen branch once
 * started. The node reports Success once a branch has finished, whatever that branch returned.
 */
using ni.ai.b3;
using ni.utils.str;
using Agents;
using Emotion;
using D;

namespace CameraEffects
{
	public class IfThenElseNode : CompositeNode
	{
		private BehaviorNode myCondition;
		private BehaviorNode myThen;
		private BehaviorNode myElse;

		public IfThenElseNode(BehaviorNode condition, BehaviorNode then, BehaviorNode els, BehaviorNode decorated = null) : base("IfThenElse")
		{
			myCondition = condition;
			myThen = then;
			myElse = els;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			BehaviorTreeRunner.StackEntry entry = tree.CurrentStackEntry();

			// A finished result with the phase past the condition means a branch completed on an
			// earlier tick, so the node ends here.
			if (result != NodeResult.Running && entry.myNode != myCondition)
			{
				return NodeResult.Success;
			}

			if (entry.myNode == null)
			{
				tree.PushNode(myCondition);
				result = myCondition.Execute(ai, tree, NodeResult.Running);
				entry.myNode = myCondition;
				if (result == NodeResult.Running)
				{
					return NodeResult.Running;
				}

				tree.PopNode(myCondition);
			}

			// Also reached when a pending condition finishes on a later tick, in which case the
			// result passed in is the condition's outcome.
			if (entry.myNode != null)
			{
				if (result == NodeResult.Success)
				{
					tree.PushNode(myThen);
					entry.myNode = myThen;
					result = myThen.Execute(ai, tree, NodeResult.Running);

					if (result == NodeResult.Running)
					{
						return NodeResult.Running;
					}

					tree.PopNode(myThen);
				}
				else
				{
					tree.PushNode(myElse);
					entry.myNode = myElse;
					result = myElse.Execute(ai, tree, NodeResult.Running);

					if (result == NodeResult.Running)
					{
						return NodeResult.Running;
					}

					tree.PopNode(myElse);
				}
			}

			return NodeResult.Success;
		}
	}
}
