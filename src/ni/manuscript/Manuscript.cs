using System.Collections.Generic;
using b;
using ni.manuscript.expressions;
using ni.manuscript.expressions.functions;
using ni.serialization;
using ni.utils.str;

namespace ni.manuscript
{
	public delegate void AfterCommandExecuteDelegate(Manuscript manuscript, IManuscriptExpression command);

	/// <summary>
	/// A level's script: a type and commands run one after another. A command is made from its
	/// data, by the instance registered for its name, when the script first reaches it; one that
	/// takes frames holds the script until it is done. The current command is the one running,
	/// or the one just done while the after-command delegates run; the script goes on with the
	/// command after it.
	/// </summary>
	public class Manuscript
	{
		public const string COMMAND_KEY = "command";
		public static readonly Str str_endTutorial = Str.create("endTutorial");
		private static readonly Dictionary<Str, IManuscriptExpression> ourFactories = new Dictionary<Str, IManuscriptExpression>();

		private Str myType;
		private readonly List<JsonSerializer> myCommandData = new List<JsonSerializer>();
		private readonly IManuscriptExpression[] myCommands;
		private int myCurrentCommand;
		private IManuscriptExpression myRunningCommand;
		private bool myCompleted;
		private readonly List<AfterCommandExecuteDelegate> myAfterCommandDelegates = new List<AfterCommandExecuteDelegate>();
		private readonly List<VoidCallback> myCompletedListeners = new List<VoidCallback>();

		static Manuscript()
		{
			addFactoryClass(new OpenTutorialBox());
			addFactoryClass(new WaitForClick());
			addFactoryClass(new TutorialFog());
			addFactoryClass(new Label());
		}

		public Manuscript(JsonSerializer json)
		{
			myType = json.getStr("type") ?? Str.Empty;
			JsonSerializer.Array commands = json.getArray("commands");
			for (int i = 0; commands != null && i < commands.size(); i++)
			{
				myCommandData.Add(commands.getItem(i));
			}
			myCommands = new IManuscriptExpression[myCommandData.Count];
		}

		/// <summary>
		/// Registers a kind of command under its name; scripts make theirs from it.
		/// </summary>
		public static void addFactoryClass(IManuscriptExpression command)
		{
			ourFactories[command.getName()] = command;
		}

		public Str getType()
		{
			return myType;
		}

		public void setType(Str type)
		{
			myType = type;
		}

		public int getCommandsCount()
		{
			return myCommands.Length;
		}

		public int getCurrentCommand()
		{
			return myCurrentCommand;
		}

		/// <summary>
		/// Leaves the running command, if any, for that one.
		/// </summary>
		public void setCurrentCommand(int index)
		{
			if (myRunningCommand != null)
			{
				myRunningCommand.stop();
				myRunningCommand = null;
			}
			myCurrentCommand = index;
		}

		/// <summary>
		/// Sends the script to its end: it completes instead of going on.
		/// </summary>
		public void endOfScript()
		{
			setCurrentCommand(myCommands.Length);
		}

		public bool isCompleted()
		{
			return myCompleted;
		}

		/// <summary>
		/// The index of the script's endTutorial label, where what a tutorial teaches ends; -1
		/// when it has none.
		/// </summary>
		public int getLibraryEndTutorialCommandFirstIndex()
		{
			return myCommandData.FindIndex(command => Label.isLabel(command, str_endTutorial));
		}

		public void addAfterCommandExecuteDelegate(AfterCommandExecuteDelegate afterCommandDelegate)
		{
			myAfterCommandDelegates.Add(afterCommandDelegate);
		}

		public void addCompletedListener(VoidCallback listener)
		{
			myCompletedListeners.Add(listener);
		}

		/// <summary>
		/// Runs the script on while its type is enabled: command after command, until one is
		/// still going or the script completes.
		/// </summary>
		public void execute()
		{
			while (!myCompleted && ManuscriptEngine.isEnabledScriptsForType(myType))
			{
				if (myCurrentCommand < 0 || myCurrentCommand >= myCommands.Length)
				{
					complete();
					return;
				}
				IManuscriptExpression command = getCommand(myCurrentCommand);
				if (command != null)
				{
					myRunningCommand = command;
					if (!command.execute(this))
					{
						return;
					}
					myRunningCommand = null;
					foreach (AfterCommandExecuteDelegate afterCommandDelegate in myAfterCommandDelegates.ToArray())
					{
						afterCommandDelegate(this, command);
					}
				}
				myCurrentCommand++;
			}
		}

		/// <summary>
		/// Ends the running command, as when the level the script belongs to is left.
		/// </summary>
		public void stop()
		{
			setCurrentCommand(myCurrentCommand);
		}

		/// <summary>
		/// The end of the script: the tutorial box and fog it may have left go with it, then its
		/// completed listeners run.
		/// </summary>
		private void complete()
		{
			myCompleted = true;
			ni.game.tutorial.TutorialManager.setTutorialBox(null);
			ni.game.tutorial.TutorialManager.closeFogScreen();
			foreach (VoidCallback listener in myCompletedListeners.ToArray())
			{
				listener();
			}
		}

		private IManuscriptExpression getCommand(int index)
		{
			if (myCommands[index] == null)
			{
				IManuscriptExpression factory;
				if (!ourFactories.TryGetValue(myCommandData[index].getStr(COMMAND_KEY) ?? Str.Empty, out factory))
				{
					UnityEngine.Debug.LogError("Unknown script command: " + myCommandData[index]);
					return null;
				}
				myCommands[index] = factory.create();
				myCommands[index].load(myCommandData[index]);
			}
			return myCommands[index];
		}
	}
}
