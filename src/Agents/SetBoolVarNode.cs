/*
 * Behavior-tree node that writes its constructor's boolean to the named runner variable and
 * returns Success on the same tick, so each instance always writes the same pair.
 */
namespace Agents
{
	public class SetBoolVarNode : Emotion.BehaviorNode
	{
		private ni.utils.str.Str myName;
		private bool myValue;


		public SetBoolVarNode(ni.utils.str.Str name, bool value) : base("SetBoolVar")
		{
			myName = name;
			myValue = value;
		}
		
		public override ni.ai.b3.NodeResult Execute(D.Entity entity, Emotion.BehaviorTreeRunner blackboard, ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running)
		{
			blackboard.SetBoolVariable(myName, myValue);
			return ni.ai.b3.NodeResult.Success;
		}
	}
}
