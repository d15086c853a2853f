/*
 * Abstract base of every tree node: a fixed name plus Execute, which receives the entity, the
 * runner and, on resume, the finished child's result.
 */
using ni.ai.b3;
using ni.utils.str;
using D;

namespace Emotion
{
	public abstract class BehaviorNode
	{
		private readonly string myName;

		protected BehaviorNode(string name)
		{
			myName = name;
		}

		public string NodeName()
		{
			return myName;
		}

		public abstract NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running);
	}
}
