/*
 * Abstract base for nodes with an ordered child list, which subclasses read through NodeName();
 * this hides the base name accessor and returns the list itself.
 */
using System.Collections.Generic;
using ni.ai.b3;
using ni.utils.str;
using Emotion;

namespace Agents
{
	public abstract class CompositeNode : BehaviorNode
	{
		private readonly List<BehaviorNode> myNodes;

		protected CompositeNode(string name) : base(name)
		{
			myNodes = new List<BehaviorNode>();
		}

		/// <summary>
		/// The array is copied into a new list. The list overload keeps the caller's list, so later
		/// changes to it show up in this node.
		/// </summary>
		protected CompositeNode(string name, BehaviorNode[] nodes) : base(name)
		{
			myNodes = new List<BehaviorNode>(nodes);
		}

		protected CompositeNode(string name, List<BehaviorNode> nodes) : base(name)
		{
			myNodes = nodes;
		}

		protected new List<BehaviorNode> NodeName()
		{
			return myNodes;
		}

		public void AddChild(BehaviorNode node)
		{
			myNodes.Add(node);
		}

		public void RemoveChild(BehaviorNode o)
		{
			myNodes.Remove(o);
		}
	}
}
