/*
 * Named behavior trees are stored in a dictionary and resolved by key. LookupNode looks up the
 * tree for its key on every call, runs it in place on its own stack entry, and fails when nothing
 * is registered.
 */
using System.Collections.Generic;
using ni.ai.b3;
using ni.utils.str;
using Emotion;
using D;

namespace Agents
{
	public class LookupNode : BehaviorNode
	{
		private IBehaviorTreeLookup myLookupTable;
		private Str myKey;

		public LookupNode(IBehaviorTreeLookup lookupTable, Str key) : base("LookupNode")
		{
			myLookupTable = lookupTable;
			myKey = key;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			BehaviorNode node = myLookupTable.FindTree(myKey);
			if (node != null)
			{
				return node.Execute(ai, tree, NodeResult.Running);
			}

			return NodeResult.Failure;
		}
	}

	public class BehaviorTreeLibrary : IBehaviorTreeLookup
	{
		private Dictionary<Str, BehaviorNode> myBTrees = new Dictionary<Str, BehaviorNode>();

		public void AddTree(Str key, BehaviorNode node)
		{
			// Dictionary.Add throws when the key is already registered, so each key can be added
			// only once.
			myBTrees.Add(key, node);
		}

		public BehaviorNode FindTree(Str key)
		{
			BehaviorNode v = null;
			myBTrees.TryGetValue(key, out v);
			return v;
		}
	}
}
