/*
 * Behavior-tree node that raises its fixed signal on the runner and returns Success on the same
 * tick.
 */
namespace Agents
{
	public class SignalActorNode : Emotion.BehaviorNode
	{
		private string mySignal;
		
		public SignalActorNode(string signal) : base("SignalActor")
		{
			mySignal = signal;
		}
		
		public override ni.ai.b3.NodeResult Execute(D.Entity entity, Emotion.BehaviorTreeRunner blackboard, ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running)
		{
			blackboard.RaiseSignal(mySignal);
			return ni.ai.b3.NodeResult.Success;
		}
	}
}
