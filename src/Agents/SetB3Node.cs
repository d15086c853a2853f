/*
 * Behavior-tree node that swaps the runner's root task for a tree looked up by name, then
 * succeeds.
 */
namespace Agents
{
	public class SetB3Node : Emotion.BehaviorNode
	{
		private ni.ai.b3.IBehaviorTreeLookup myTable;
		private ni.utils.str.Str myB3Name;

		
		public SetB3Node(ni.ai.b3.IBehaviorTreeLookup table, ni.utils.str.Str b3Name) : base("SetB3")
		{
			myTable = table;
			myB3Name = b3Name;
		}
		
		public override ni.ai.b3.NodeResult Execute(D.Entity entity, Emotion.BehaviorTreeRunner blackboard, ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running)
		{
			Emotion.BehaviorNode action = myTable.FindTree(myB3Name);
			// Guard receives the lookup result, with a message naming the tree, before that result
			// becomes the root.
			ni.utils.debug.Guard.NullLocalVariable(action, "Cannot find B3: " + myB3Name);
			blackboard.SetRootTask(action);

			return ni.ai.b3.NodeResult.Success;
		}
	}
}
