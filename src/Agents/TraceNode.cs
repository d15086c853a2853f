/*
 * Behavior-tree node that writes its fixed text to the Unity log on each tick and then returns
 * Success.
 */
namespace Agents
{
	public class TraceNode : Emotion.BehaviorNode
	{
		private readonly string myText;
		
		
		public TraceNode(string text) : base("TraceNode")
		{
			myText = text;
		}
		
		public override ni.ai.b3.NodeResult Execute(D.Entity entity, Emotion.BehaviorTreeRunner blackboard, ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running)
		{
			UnityEngine.Debug.Log(myText);
			return ni.ai.b3.NodeResult.Success;
		}
	}
}
