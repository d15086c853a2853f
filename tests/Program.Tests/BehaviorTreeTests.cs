/*
 * Builds behavior trees from composite, decorator and action nodes and steps them with a runner.
 * Each check reads a tick's result and the trace text that tick logged. Time.advance moves the
 * clock between ticks so timed nodes can finish. The runner resumes from its saved call stack, and
 * a null CurrentStackEntry marks a finished pass.
 */
using System;
using System.Collections.Generic;
using Agents;
using CameraEffects;
using Emotion;
using ni.ai.b3;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BehaviorTreeTests
	{
		/// <summary>
		/// A lookup for a key that was never added to an empty library, used by these tests as a
		/// node that fails at once.
		/// </summary>
		private static readonly BehaviorNode Fail = new LookupNode(new BehaviorTreeLibrary(), Str.create("bt-no-such-tree"));

		private static BehaviorNode Selector(params BehaviorNode[] nodes)
		{
			return new SelectorNode("selector", nodes);
		}

		private static BehaviorNode Sequence(params BehaviorNode[] nodes)
		{
			return new SequenceNode("sequence", nodes);
		}

		/// <summary>
		/// Runs one tick, checks its result and returns the log text it produced, one line per
		/// TraceNode that ran.
		/// </summary>
		private static string Tick(BehaviorTreeRunner runner, NodeResult expected)
		{
			return Support.CaptureLog(() => Assert.Equal(expected, runner.Tick()));
		}

		[Fact]
		public void RegisteredTreeRunsOverTicksWithVariablesAndSignals()
		{
			Str key = Str.create("bt-guard");
			Str alarm = Str.create("bt-guard-alarm");
			BehaviorTreeStore.Register(key, Selector(new SetBoolVarNode(alarm, true), new SignalActorNode("shout"),
				new TraceNode("looking"), new TweenNode(500, t => t), new IdleNode()));
			BehaviorTreeRunner runner = Support.NewRunner(BehaviorTreeStore.Find(key));
			List<string> signals = new List<string>();
			runner.SetSignalHandler(signals.Add);
			Time.advance(1f);

			Assert.Equal("looking\n", Tick(runner, NodeResult.Running));
			Assert.True(runner.HasBoolVariable(alarm));
			// Two 0.3 s steps: the first leaves the 500 tween running, and the second carries it
			// past its end.
			Time.advance(0.3f);
			Assert.Equal("", Tick(runner, NodeResult.Running));
			Time.advance(0.3f);
			// The tween ends and the selector finishes its last child; a resumed stack reports Running.
			Assert.Equal("", Tick(runner, NodeResult.Running));
			Assert.Null(runner.CurrentStackEntry());
			Assert.Equal(new[] { "shout" }, signals);

			// With the stack empty, the next tick starts the tree over and traces and signals
			// again. Reset then clears the variables, and a second Register under the same key
			// throws.
			Assert.Equal("looking\n", Tick(runner, NodeResult.Running));
			Assert.Equal(2, signals.Count);
			runner.Reset();
			Assert.False(runner.HasBoolVariable(alarm));
			Assert.Throws<ArgumentException>(() => BehaviorTreeStore.Register(key, new IdleNode()));
		}

		[Fact]
		public void SequenceStopsAtFirstSuccessAndSelectorAtFirstFailure()
		{
			// As documented in CompositeNodes.cs, SequenceNode tries children until one succeeds, SelectorNode
			// runs them until one fails.
			Assert.Equal("s1\n", Tick(Support.NewRunner(Sequence(Fail, new TraceNode("s1"), new TraceNode("s2"))), NodeResult.Success));
			Assert.Equal("", Tick(Support.NewRunner(Sequence(Fail, Fail)), NodeResult.Failure));
			// A sequence with no children fails, and a selector with no children succeeds.
			Assert.Equal("", Tick(Support.NewRunner(Sequence()), NodeResult.Failure));
			Assert.Equal("t1\n", Tick(Support.NewRunner(Selector(new TraceNode("t1"), Fail, new TraceNode("t2"))), NodeResult.Failure));
			Assert.Equal("t1\nt2\n", Tick(Support.NewRunner(Selector(new TraceNode("t1"), new TraceNode("t2"))), NodeResult.Success));
			Assert.Equal("", Tick(Support.NewRunner(Selector()), NodeResult.Success));
		}

		[Fact]
		public void RunnerResumesTheCallStackWhereItStopped()
		{
			// Tick 1 traces a, fails the sequence's first child and starts the 1000 delay. After
			// 0.6 s it still waits. After 1.2 s the delay succeeds, so the sequence stops before
			// never and the selector goes on to b.
			BehaviorTreeRunner runner = Support.NewRunner(Selector(new TraceNode("a"),
				Sequence(Fail, new RandomDelayNode(1000, 0), new TraceNode("never")), new TraceNode("b")));
			Time.advance(1f);

			Assert.Equal("a\n", Tick(runner, NodeResult.Running));
			Time.advance(0.6f);
			Assert.Equal("", Tick(runner, NodeResult.Running));
			Time.advance(0.6f);
			Assert.Equal("b\n", Tick(runner, NodeResult.Running));
			Assert.Null(runner.CurrentStackEntry());

			// Given a third node, the delay succeeds on its first tick.
			Assert.Equal("", Tick(Support.NewRunner(new RandomDelayNode(1000, 0, new IdleNode())), NodeResult.Success));
		}

		[Fact]
		public void IfThenElseEndsWhenItsBranchFinishes()
		{
			BehaviorTreeRunner runner = Support.NewRunner(new IfThenElseNode(new IdleNode(),
				Selector(new TraceNode("then"), new TweenNode(100, t => t)), new TraceNode("else")));
			Time.advance(1f);
			Assert.Equal("then\n", Tick(runner, NodeResult.Running));
			Time.advance(0.2f);
			Assert.Equal("", Tick(runner, NodeResult.Running));
			Assert.Null(runner.CurrentStackEntry());

			Assert.Equal("else\n", Tick(Support.NewRunner(new IfThenElseNode(Fail, new TraceNode("then"), new TraceNode("else"))), NodeResult.Success));
			// A failing then branch still gives Success, and else is not traced.
			Assert.Equal("", Tick(Support.NewRunner(new IfThenElseNode(new IdleNode(), Fail, new TraceNode("else"))), NodeResult.Success));

			// A condition that is still running holds the node in Running, and the branch is
			// chosen only when the condition ends.
			BehaviorTreeRunner slowCondition = Support.NewRunner(new IfThenElseNode(new TweenNode(100, t => t), new TraceNode("then"), new TraceNode("else")));
			Assert.Equal("", Tick(slowCondition, NodeResult.Running));
			Time.advance(0.2f);
			Assert.Equal("then\n", Tick(slowCondition, NodeResult.Running));
		}

		[Fact]
		public void RepeaterCountsCompletedRuns()
		{
			// Each tick of the quick repeater does one pass and reports Running, and after the
			// second pass the stack is empty.
			BehaviorTreeRunner quick = Support.NewRunner(new RepeaterNode(new TraceNode("r"), 2));
			Assert.Equal("r\n", Tick(quick, NodeResult.Running));
			Assert.Equal("r\n", Tick(quick, NodeResult.Running));
			Assert.Null(quick.CurrentStackEntry());

			// A pass counts only when its tween ends. The second trace comes on the tick that ends
			// the first tween, and the repeater ends on the tick that ends the second tween.
			BehaviorTreeRunner slow = Support.NewRunner(new RepeaterNode(Selector(new TraceNode("r"), new TweenNode(100, t => t)), 2));
			Time.advance(1f);
			Assert.Equal("r\n", Tick(slow, NodeResult.Running));
			Time.advance(0.2f);
			Assert.Equal("r\n", Tick(slow, NodeResult.Running));
			Time.advance(0.2f);
			Assert.Equal("", Tick(slow, NodeResult.Running));
			Assert.Null(slow.CurrentStackEntry());
		}

		[Fact]
		public void LookupAndSetB3UseTheLibrary()
		{
			Str second = Str.create("bt-second");
			BehaviorTreeLibrary library = new BehaviorTreeLibrary();
			library.AddTree(second, new TraceNode("second"));
			Assert.Throws<ArgumentException>(() => library.AddTree(second, new IdleNode()));

			// The lookup runs the library tree, then SetB3 makes that tree the runner's root, so
			// the next tick runs that tree alone.
			BehaviorTreeRunner runner = Support.NewRunner(Selector(new LookupNode(library, second), new SetB3Node(library, second)));
			Assert.Equal("second\n", Tick(runner, NodeResult.Success));
			Assert.Same(library.FindTree(second), runner.RootTask());
			Assert.Equal("second\n", Tick(runner, NodeResult.Success));

			BehaviorTreeRunner broken = Support.NewRunner(new SetB3Node(library, Str.create("bt-missing")));
			// SetB3 for a key that is not in the library throws on the tick.
			Assert.Throws<NullReferenceException>(() => broken.Tick());
		}
	}
}
