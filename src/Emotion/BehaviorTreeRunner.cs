/*
 * Runs one entity's behavior tree as an explicit call stack of StackEntry objects, one per active
 * node. A node that returns Running is therefore resumed on the next tick instead of restarted
 * from the root. Each run first resumes the top entry and feeds every finished result to the entry
 * below; the root is pushed and executed only when the stack starts empty. Entries are recycled
 * through a static pool, and BehaviorTreeStore exposes one global library of named trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ni.utils.debug;
using UnityEngine;
using ni.utils.str;
using Object = UnityEngine.Object;

namespace Emotion
{
	public static class BehaviorTreeStore
	{
		public static void Register(Str identity, BehaviorNode node)
		{
			myLookupTable.AddTree(identity, node);
		}

		public static BehaviorNode Find(Str key)
		{
			return myLookupTable.FindTree(key);
		}

		public static Agents.BehaviorTreeLibrary myLookupTable = new Agents.BehaviorTreeLibrary();
	}

	public class BehaviorTreeRunner
	{
		private readonly Stack<StackEntry> myCallStack = new Stack<StackEntry>();
		private readonly HashSet<Str> myBoolVariables = new HashSet<Str>();
		private readonly Dictionary<Str,float> myFloatsVariables = new Dictionary<Str, float>();
		private readonly Dictionary<Str,string> myStringsVariables = new Dictionary<Str, string>();
		private readonly global::D.Entity myEntity;
		private readonly Environment myEnvironment;
		private BehaviorNode myRootTask;
		private SignalHandler mySignalDelegate;
		private StackEntry myCurrentStackEntry;
		private bool myRootTaskValid = true;
		private bool myWillReset;

		public BehaviorTreeRunner(global::D.Entity entity, Environment environment)
		{
			myEntity = entity;
			myEnvironment = environment;
		}

		public void SetSignalHandler(SignalHandler signalDelegate)
		{
			mySignalDelegate = signalDelegate;
		}

		public void RaiseSignal(string name)
		{
			if (mySignalDelegate != null)
			{
				mySignalDelegate.Invoke(name);
			}
		}

		public BehaviorNode RootTask()
		{
			return myRootTask;
		}

		public void SetRootTask(BehaviorNode rootTask)
		{
			ni.utils.debug.Guard.NullArgument(rootTask, "rootTask");
			// Swapping the root marks it invalid, so the resume loop stops and the finished root
			// is not popped. The flagged reset then clears the old stack on the next run.
			myWillReset = true;
			myRootTask = rootTask;
			myRootTaskValid = false;
		}

		// Pushes a new entry to the call stack.
		public void PushNode(BehaviorNode node)
		{
			StackEntry entry;
			// A pooled entry is cleared before reuse because nodes treat zero and null fields as
			// not started.
			if (myFreeStackEntries.Count == 0)
			{
				entry = new StackEntry();
			}
			else
			{
				entry = myFreeStackEntries.Pop();
				entry.Clear();
			}
			entry.node = node;
			myCallStack.Push(entry);
			myCurrentStackEntry = entry;
		}

		// Pops the top entry from the stack.
		public StackEntry PopNode(BehaviorNode node)
		{
			// Pops the top entry regardless of the node argument and returns it to the pool.
			StackEntry entry = myCallStack.Pop();
			myFreeStackEntries.Push(entry);
			if (myCallStack.Count > 0)
			{
				myCurrentStackEntry = myCallStack.Peek();
			}
			else
			{
				myCurrentStackEntry = null;
			}
			return entry;
		}

		// Returns the entry at the top of the call stack
		public StackEntry CurrentStackEntry()
		{
			return myCurrentStackEntry;
		}

		// The tick method called on the root node.
		public ni.ai.b3.NodeResult Tick()
		{
			myRootTaskValid = true;
			BehaviorNode started = myRootTask;
			ni.ai.b3.NodeResult r = RunCallStack();

			// If a node changed the root during this run, the remaining stack belongs to the old
			// tree and is discarded.
			if (started != myRootTask)
			{
				myCallStack.Clear();
			}

			return r;
		}

		// Resumes from the top of the call stack
		public ni.ai.b3.NodeResult RunCallStack()
		{
			if (myWillReset)
			{
				myCallStack.Clear();
				myWillReset = false;
			}

			ni.ai.b3.NodeResult result = ni.ai.b3.NodeResult.Running;

			// Remembers whether this call resumed work, so that even if the stack unwinds
			// completely, the root is not restarted until the next tick.
			bool hasStack = myCallStack.Count > 0;
			// Tick from the last node
			while (myCallStack.Count > 0 && myRootTaskValid)
			{
				myCurrentStackEntry = myCallStack.Peek();
				// The first call passes Running; each later iteration passes the result of the
				// entry just popped. For example, a finished delay under a sequence is popped and
				// the sequence is then called with Success.
				result = myCurrentStackEntry.node.Execute(myEntity, this, result);
				if (result == ni.ai.b3.NodeResult.Running)
				{
					return ni.ai.b3.NodeResult.Running;
				}
				else
				{
					myCallStack.Pop();

					if (myCallStack.Count > 0)
					{
						myCurrentStackEntry = myCallStack.Peek();
					}
					else
					{
						myCurrentStackEntry = null;
					}
				}
			}

			if (hasStack)
			{
				return ni.ai.b3.NodeResult.Running;
			}

			// Start from the root
			PushNode(myRootTask);
			ni.ai.b3.NodeResult r = myRootTask.Execute(myEntity, this, ni.ai.b3.NodeResult.Running);
			if (r != ni.ai.b3.NodeResult.Running && myRootTaskValid)
			{
				PopNode(myRootTask);
			}
			return r;
		}

		public IEntity Entity()
		{
			return myEntity;
		}

		public Environment Environment()
		{
			return myEnvironment;
		}

		public virtual void Reset()
		{
			myWillReset = true;
			// Variables are cleared at once, but the stack only on the next RunCallStack.
			myBoolVariables.Clear();
			myFloatsVariables.Clear();
			myStringsVariables.Clear();
		}

		public void SetBoolVariable(Str key, bool value)
		{
			// Bool variables are stored as set membership: true adds the key and false removes it.
			if (value)
			{
				myBoolVariables.Add(key);
			}
			else
			{
				myBoolVariables.Remove(key);
			}
		}

		public bool HasBoolVariable(Str key)
		{
			return myBoolVariables.Contains(key);
		}

		public void SetFloatVariable(Str key, float value)
		{
			myFloatsVariables[key] = value;
		}

		public float GetFloatVariable(Str key)
		{
			float v;
			// A missing key yields 0 here and null from GetStringVariable.
			myFloatsVariables.TryGetValue(key, out v);
			return v;
		}

		public void SetStringVariable(Str key, string value)
		{
			myStringsVariables[key] = value;
		}

		public string GetStringVariable(Str key)
		{
			string v;
			myStringsVariables.TryGetValue(key, out v);
			return v;
		}

		public delegate void SignalHandler(string signalName);

		/// <summary>
		/// Per-node scratch state. myNodes and myInt hold a composite's children and index, or a
		/// counter; myFloat holds a deadline, myNode a branch marker, and node the owner being
		/// executed.
		/// </summary>
		public class StackEntry
		{
			public List<BehaviorNode> myNodes;
			public int myInt;
			public float myFloat;
			public BehaviorNode myNode;
			public BehaviorNode node;

			public void Clear()
			{
				myNodes = null;
				myInt = 0;
				myFloat = 0;
				myNode = null;
				node = null;
			}
		}

		/// <summary>
		/// Static, so the pool of spare entries is shared across every runner instance.
		/// </summary>
		private static readonly Stack<StackEntry> myFreeStackEntries = new Stack<StackEntry>();
	}
}
