/*
 * Behavior-tree node that sets the entity's animation sequence and always returns Success.
 */
namespace Agents
{
	public class SetAnimationNode : Emotion.BehaviorNode
	{
		private ni.utils.str.Str myAnimation;
		private bool myKeyForBlackboard;

		
		public SetAnimationNode(ni.utils.str.Str animation, bool keyForBlackboard = false) : base("SetAnimation")
		{
			myAnimation = animation;
			myKeyForBlackboard = keyForBlackboard;
		}
		
		public override ni.ai.b3.NodeResult Execute(D.Entity entity, Emotion.BehaviorTreeRunner blackboard, ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running)
		{
			e.SequenceComponent meshAnimatorComponent = entity.getComponent<e.SequenceComponent>(e.SequenceComponent.index);
			if (myAnimation != null)
			{
				// With keyForBlackboard set, the constructor's Str is a variable name, and the
				// sequence name comes from that runner string variable. A null variable, or a null
				// Str, falls through to the animator's default sequence.
				if (myKeyForBlackboard)
				{
					string animation = blackboard.GetStringVariable(myAnimation);
					if (animation != null)
					{
						meshAnimatorComponent.getAnimator().setSequence(ni.utils.str.Str.create(animation));
						return ni.ai.b3.NodeResult.Success;
					}
				}
				else
				{
					meshAnimatorComponent.getAnimator().setSequence(myAnimation);
					return ni.ai.b3.NodeResult.Success;
				}
			}
			meshAnimatorComponent.getAnimator().setSequence(meshAnimatorComponent.getAnimator().getDefaultSequence());
			return ni.ai.b3.NodeResult.Success;
		}
	}
}
