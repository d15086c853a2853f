using Agents;
using CameraEffects;
using Emotion;
using ni.game.logic;

namespace dracula.ai
{
	/// <summary>
	/// The behaviour trees of the game's characters.
	/// </summary>
	public static class DraculaAI
	{
		/// <summary>
		/// Registers runToWork (at its work the character starts it, works, idles, then goes
		/// back) and pathFollowing (at the end of its path the character runs the blackboard's
		/// actionsAtPlace). A path ends by telling the brain it is at its place.
		/// </summary>
		public static void initAI()
		{
			if (BehaviorTreeStore.Find(SystemStrings.str_runToWork) != null)
			{
				return;
			}
			BehaviorTreeStore.Register(SystemStrings.str_runToWork, new SelectorNode("runToWork", new BehaviorNode[]
			{
				new IfBoolVarNode(SystemStrings.str_atPlace),
				new SetBoolVarNode(SystemStrings.str_atPlace, false),
				new DoActionsFromBlackboardNode(SystemStrings.str_actionsAtPlace),
				new AfterWorkNode(),
				new PlayIdleAnimationNode(),
				new DoActionsFromBlackboardNode(SystemStrings.str_afterWork)
			}));
			BehaviorTreeStore.Register(SystemStrings.str_pathFollowing, new SelectorNode("pathFollowing", new BehaviorNode[]
			{
				new IfBoolVarNode(SystemStrings.str_atPlace),
				new SetBoolVarNode(SystemStrings.str_atPlace, false),
				new DoActionsFromBlackboardNode(SystemStrings.str_actionsAtPlace)
			}));
		}
	}
}
