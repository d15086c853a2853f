/*
 * Shared test helpers: one captures console output written during an action, restoring the old
 * writer even when the action throws and turning CRLF into LF; the other builds a behaviour-tree
 * runner with a given root.
 */
using System;
using System.IO;
using Emotion;
using Xunit;

// Time, the console, the shared behaviour-tree table and the scene's colliders are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class Support
	{
		public static string CaptureLog(Action action)
		{
			TextWriter previous = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(previous);
			}
			return log.ToString().Replace("\r\n", "\n");
		}

		public static BehaviorTreeRunner NewRunner(BehaviorNode root)
		{
			BehaviorTreeRunner runner = new BehaviorTreeRunner(new D.Entity(), new Emotion.Environment());
			runner.SetRootTask(root);
			return runner;
		}
	}
}
