/*
 * Two composite nodes that walk their child list in order and keep the list and current index in
 * the stack entry. That lets a child that returns Running be resumed on later ticks. On resume,
 * the result passed in is the finished child's result, which decides whether to stop or move past
 * it. SequenceNode stops at the first child that succeeds and fails only if every child fails.
 * SelectorNode stops at the first child that fails and succeeds only if every child succeeds.
 */
using ni.ai.b3;
using ni.utils.str;
using D;

namespace CameraEffects
{
	public class SequenceNode : Agents.CompositeNode
	{
		public SequenceNode(string name) : base(name)
		{
		}

		public SequenceNode(string name, Emotion.BehaviorNode[] nodes) : base(name, nodes)
		{
		}

		public SequenceNode(string name, System.Collections.Generic.List<Emotion.BehaviorNode> nodes) : base(name, nodes)
		{
		}

		public override NodeResult Execute(Entity ai, Emotion.BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			Emotion.BehaviorTreeRunner.StackEntry entry = tree.CurrentStackEntry();
			// A null myNodes marks a fresh entry, so the list and index are set only once.
			if (entry.myNodes == null)
			{
				entry.myNodes = NodeName();
				entry.myInt = 0;
			}

			if (result == NodeResult.Success)
			{
				return NodeResult.Success;
			}

			// Example: with children A and B, A returns Running and later finishes with Failure;
			// the index then moves to B and the loop continues there. An empty list returns
			// Failure.
			if (result == NodeResult.Failure)
			{
				++entry.myInt;
			}

			System.Collections.Generic.List<Emotion.BehaviorNode> nodes = entry.myNodes;
			for (int i = entry.myInt; i < nodes.Count; ++i)
			{
				entry.myInt = i;
				Emotion.BehaviorNode node = nodes[i];
				tree.PushNode(node);
				NodeResult r = node.Execute(ai, tree, NodeResult.Running);

				if (r == NodeResult.Running)
				{
					return NodeResult.Running;
				}

				if (r == NodeResult.Success)
				{
					tree.PopNode(node);
					return NodeResult.Success;
				}

				tree.PopNode(node);
			}

			return NodeResult.Failure;
		}
	}

	public class SelectorNode : Agents.CompositeNode
	{
		public SelectorNode(string name) : base(name)
		{
		}

		public SelectorNode(string name, Emotion.BehaviorNode[] nodes) : base(name, nodes)
		{
		}

		public SelectorNode(string name, System.Collections.Generic.List<Emotion.BehaviorNode> nodes) : base(name, nodes)
		{
		}

		public override NodeResult Execute(Entity ai, Emotion.BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			Emotion.BehaviorTreeRunner.StackEntry entry = tree.CurrentStackEntry();
			if (entry.myNodes == null)
			{
				entry.myNodes = NodeName();
				entry.myInt = 0;
			}

			// Mirror of the sequence case: a resumed Success skips past the finished child, and an
			// empty list returns Success.
			if (result == NodeResult.Failure)
			{
				return NodeResult.Failure;
			}

			if (result == NodeResult.Success)
			{
				++entry.myInt;
			}

			System.Collections.Generic.List<Emotion.BehaviorNode> nodes = entry.myNodes;
			for (int i = entry.myInt; i < nodes.Count; ++i)
			{
				entry.myInt = i;
				Emotion.BehaviorNode node = nodes[i];
				tree.PushNode(node);
				NodeResult r = node.Execute(ai, tree, NodeResult.Running);
				if (r == NodeResult.Running)
				{
					return NodeResult.Running;
				}

				if (r == NodeResult.Failure)
				{
					tree.PopNode(node);
					return NodeResult.Failure;
				}

				tree.PopNode(node);
			}

			return NodeResult.Success;
		}
	}
}
