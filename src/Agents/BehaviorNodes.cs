/*
 * Leaf and decorator nodes for the emotion behavior tree, each returning Success, Failure or
 * Running from Execute. Nodes that span several ticks keep their progress in the runner's current
 * stack entry: myInt as a counter and myFloat as a time deadline. They rely on a freshly cleared
 * entry being zero to mean not started. Several nodes read or write the entity's blackboard,
 * descriptor role and work request components. Decorators either push their child so it gets its
 * own entry, or call it in place so it shares theirs.
 */
using System;
using ni.ai.b3;
using Emotion;
using ni.game.logic;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
using GameConfig;
using b;
using e;
using D;
using ni.game.logic.features;

namespace Agents
{
	/// <summary>
	/// Reports Success whatever its optional child returns, except Running. On Running the child's
	/// pushed entry is left on the stack and Running is returned; otherwise the entry is popped
	/// before Success.
	/// </summary>
	public class AlwaysSuccessNode : BehaviorNode
	{
		private BehaviorNode myContent;

		public AlwaysSuccessNode(BehaviorNode content = null) : base("AlwaysSuccess")
		{
			myContent = content;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			if (myContent != null)
			{
				tree.PushNode(myContent);
				result = myContent.Execute(ai, tree, NodeResult.Running);
				if (result == NodeResult.Running)
				{
					return NodeResult.Running;
				}
				tree.PopNode(myContent);
			}
			return NodeResult.Success;
		}
	}

	/// <summary>
	/// Succeeds for the worker role, or for the hermes role when the blackboard's last worked item
	/// equals the octopus string. Any other role, or hermes without that value, fails.
	/// </summary>
	public class CheckRoleNode : BehaviorNode
	{
		private Str octopus = Str.create("octopus");
		private Str str_hermes = Str.create("hermes");

		public CheckRoleNode() : base("CheckRole")
		{
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			Str role = ai.getComponent<DescriptorComponent>(DescriptorComponent.index).myGameObjectDescriptor.getRole();

			if (role == ni.game.logic.SystemStrings.str_worker)
			{
				return NodeResult.Success;
			}

			if (role == str_hermes)
			{
				BlackboardComponent brain = ai.getComponent<BlackboardComponent>(BlackboardComponent.index);
				// hasValue is checked first, so the cast and comparison run only when the key is
				// present.
				if (brain.myBlackboard.hasValue(SystemStrings.str_lastWorkedItem) && (Str)brain.myBlackboard.getValue(SystemStrings.str_lastWorkedItem) == octopus)
				{
					return NodeResult.Success;
				}
			}

			return NodeResult.Failure;
		}
	}

	/// <summary>
	/// Returns Running on the first myCount calls, bumping the entry's counter each time, then
	/// Success. For example, a count of 3 gives Running, Running, Running, Success, and a count of
	/// zero or less succeeds at once.
	/// </summary>
	public class CounterNode : BehaviorNode
	{
		private int myCount;

		public CounterNode(int count) : base("Counter")
		{
			myCount = count;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			BehaviorTreeRunner.StackEntry entry = tree.CurrentStackEntry();

			if (entry.myInt < myCount)
			{
				entry.myInt = entry.myInt + 1;
				return NodeResult.Running;
			}

			return NodeResult.Success;
		}
	}

	public class DelayNode : BehaviorNode
	{
		private float myDelay;
		private BehaviorNode myNode;

		public DelayNode(int millis, BehaviorNode node = null) : base("Delay")
		{
			// Milliseconds are converted to seconds, so 1500 becomes 1.5.
			myDelay = millis / 1000f;
			myNode = node;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			// The optional child runs in place on this node's stack entry and ends the wait early
			// when it returns Success; any other child result is ignored.
			if (myNode != null && myNode.Execute(ai, tree, result) == NodeResult.Success)
			{
				return NodeResult.Success;
			}

			BehaviorTreeRunner.StackEntry entry = tree.CurrentStackEntry();
			// A zero myFloat marks a fresh entry, so the deadline is set once on the first call as
			// now plus the delay, and later calls only compare against it.
			if(entry.myFloat == 0.0f)
			{
				entry.myFloat = InputBlocker.elapsedTimeTotal(true) + myDelay;
			}
			if (InputBlocker.elapsedTimeTotal(true) < entry.myFloat)
			{
				return NodeResult.Running;
			}
			return NodeResult.Success;
		}
	}

	public class DoActionsFromBlackboardNode : BehaviorNode
	{
		private Str myTag;

		public DoActionsFromBlackboardNode(Str tag) : base("DoActionsFromBlackboard")
		{
			myTag = tag;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			BlackboardComponent brain = ai.getComponent<BlackboardComponent>(BlackboardComponent.index);
			if (brain != null)
			{
				// The blackboard value under myTag is cast to VoidCallback and invoked if present;
				// the node succeeds even with no blackboard or no callback.
				VoidCallback action = (VoidCallback) brain.myBlackboard.getValue(myTag);
				if (action != null)
				{
					action.Invoke();
				}
			}
			return NodeResult.Success;
		}
	}

	/// <summary>
	/// Steps a blackboard state held under workingProcess. When it holds the stopped marker, the
	/// node switches it to the running marker and starts the role's work-completed feature, whose
	/// callback later writes the complete marker. It keeps returning Running until the value is
	/// complete or null.
	/// </summary>
	public class AfterWorkNode : BehaviorNode
	{
		private static readonly Str str_workerActionsRunning = Str.create("workerActionsRunning");
		public static readonly Str str_workerActionsComplete = Str.create("workerActionsComplete");

		public AfterWorkNode() : base("AfterWork")
		{
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			BlackboardComponent brain = ai.getComponent<BlackboardComponent>(BlackboardComponent.index);
			if (brain.myBlackboard.getValue(SystemStrings.str_workingProcess) == SystemStrings.str_stopped)
			{
				brain.myBlackboard.setValue(SystemStrings.str_workingProcess, str_workerActionsRunning);

				ActorWorkFeature f = ai.getComponent<JobSpeedComponent>(JobSpeedComponent.index).myWorkRequest.myActorWorkFeature;

				Str role = ai.getComponent<DescriptorComponent>(DescriptorComponent.index).myGameObjectDescriptor.getRole();

				FeatureBase s = f.getWorkCompletedWorkerFeature(role);
				if (s != null)
				{
					// If doActions calls back before returning, the check below already sees the
					// complete marker and the node succeeds in the same tick.
					s.doActions(ai, new VoidCallback(() => { brain.myBlackboard.setValue(SystemStrings.str_workingProcess, str_workerActionsComplete); }));
				}
				else
				{
					// With no feature for this role, the complete marker is written directly, so
					// later ticks also succeed.
					brain.myBlackboard.setValue(SystemStrings.str_workingProcess, str_workerActionsComplete);
					return NodeResult.Success;
				}
			}

			if(brain.myBlackboard.getValue(SystemStrings.str_workingProcess) == null || brain.myBlackboard.getValue(SystemStrings.str_workingProcess) == str_workerActionsComplete)
			{
				return NodeResult.Success;
			}

			return NodeResult.Running;
		}
	}

	public class EmptyNode : BehaviorNode
	{
		public EmptyNode() : base("EmptyNode")
		{
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			return NodeResult.Success;
		}
	}

	public class IfBoolVarNode : BehaviorNode
	{
		private Str myName;

		public IfBoolVarNode(Str name) : base("IfBoolVar")
		{
			myName = name;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			// Succeeds only when the runner's bool variable set contains myName.
			if (tree.HasBoolVariable(myName))
			{
				return NodeResult.Success;
			}
			return NodeResult.Failure;
		}
	}

	/// <summary>
	/// Turns the entity toward a fixed heading of 3π/2 radians in steps of π/8, one step each time
	/// its delay expires, and clamps so it never overshoots. It succeeds once the heading matches.
	/// </summary>
	public class LookAtUserNode : BehaviorNode
	{
		private readonly float myDelay;
		private const float DirectionAtUser = 3 * (float) Math.PI / 2;
		private const float cameraAngle = (float)(Math.PI / 8);
		
		public LookAtUserNode(int millis) : base("LookAtUserNode")
		{
			myDelay = millis / 1000f;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			BehaviorTreeRunner.StackEntry entry = tree.CurrentStackEntry();
			// The first call only arms the deadline; the check below then returns Running until
			// the delay has fully passed.
			if (NIMathUtils.zero(entry.myFloat))
			{
				entry.myFloat = InputBlocker.elapsedTimeTotal(true) + myDelay;
			}

			if (entry.myFloat - InputBlocker.elapsedTimeTotal(true) >= 0)
			{
				return NodeResult.Running;
			}

			RotationComponent r = ai.getComponent<RotationComponent>(RotationComponent.index);
			float direction = r.getDirection();

			// Negative headings are shifted by 2π into the positive range before being compared
			// with 3π/2.
			if (direction < 0)
			{
				direction += 2 * (float)Math.PI;
			}

			if (NIMathUtils.equal(DirectionAtUser, direction))
			{
				return NodeResult.Success;
			}

			// Example: a heading of 4.0 steps up to about 4.39. The next step would reach about
			// 4.79, so it is clamped to 3π/2, about 4.71, and the following expiry returns
			// Success.
			if (DirectionAtUser - direction > 0)
			{
				direction += cameraAngle;
				if (direction > DirectionAtUser)
				{
					direction = DirectionAtUser;
				}
			}
			else
			{
				direction -= cameraAngle;
				if (direction < DirectionAtUser)
				{
					direction = DirectionAtUser;
				}
			}
			r.setDirection(direction);

			//time into future
			entry.myFloat = InputBlocker.elapsedTimeTotal(true) + myDelay;
			return NodeResult.Running;
		}
	}

	/// <summary>
	/// Swaps the child's Success and Failure, while Running passes through unchanged; the child
	/// runs in place on this node's stack entry.
	/// </summary>
	public class NegationNode : BehaviorNode
	{
		private BehaviorNode myNode;

		public NegationNode(BehaviorNode node) : base("NegationDecorator")
		{
			myNode = node;
		}

		public override NodeResult Execute(Entity ai, BehaviorTreeRunner tree, NodeResult result = NodeResult.Running)
		{
			NodeResult r = myNode.Execute(ai, tree, NodeResult.Running);
			if (r == NodeResult.Success)
			{
				return NodeResult.Failure;
			}
			if (r == NodeResult.Failure)
			{
				return NodeResult.Success;
			}

			return r;
		}
	}
}
