/*
 * Behavior node outcomes, and a lookup returning a tree's node by key.
 */
using ni.utils.str;

namespace ni.ai.b3
{
	public enum NodeResult
	{
		Success,
		Failure,
		Running
	}

	public interface IBehaviorTreeLookup
	{
		Emotion.BehaviorNode FindTree(Str key);
	}
}
