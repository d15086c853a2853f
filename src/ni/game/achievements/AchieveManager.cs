using System.Collections.Generic;
using System.Linq;
using GameConfig;
using ni.events;
using ni.game.gameresources.events;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.achievements
{
	public class Achieve
	{
		private readonly string myNameKey;
		private readonly string myDescriptionKey;
		private readonly Str myIcon;
		internal readonly int myId;
		/// <summary>
		/// The level whose completion completes the achievement, or 0 for none.
		/// </summary>
		internal readonly int myLevel;
		/// <summary>
		/// The logic variable whose reaching the target completes the achievement on a level, or
		/// null for none.
		/// </summary>
		internal readonly Str myVariable;
		internal readonly float myTarget;
		internal bool myCompleted;

		internal Achieve(JsonSerializer json)
		{
			myId = (int)json.getFloat("id", -1);
			myNameKey = json.getString("name", "");
			myDescriptionKey = json.getString("description", "");
			myIcon = json.getStr("icon");
			myLevel = (int)json.getFloat("level", 0);
			myVariable = json.getStr("variable");
			myTarget = json.getFloat("target", 1);
		}

		public string getNameKey()
		{
			return myNameKey;
		}

		public string getDescriptionKey()
		{
			return myDescriptionKey;
		}

		public Str getIcon()
		{
			return myIcon;
		}

		public bool getCompleted()
		{
			return myCompleted;
		}
	}

	/// <summary>
	/// The achievements of Config/&lt;name&gt; and the current player's progress, kept in the profile
	/// under that name. Newly completed ones wait in a queue until the game shows them.
	/// </summary>
	public static class AchieveManager
	{
		private static readonly Dictionary<int, Achieve> myAchieves = new Dictionary<int, Achieve>();
		private static readonly Queue<Achieve> myShowQueue = new Queue<Achieve>();
		private static IListenerHolder myLevelListener;
		private static string myName;
		private static readonly List<KeyValuePair<CalcVarBase, ulong>> myVariableListeners = new List<KeyValuePair<CalcVarBase, ulong>>();

		public static void loadConfig(string name)
		{
			myName = name;
			myAchieves.Clear();
			JsonSerializer.Array list = JsonSerializer.createFromTextFile(Str.create("Config/" + name), true).getArray("achieves");
			for (int i = 0; i < list.size(); i++)
			{
				Achieve achieve = new Achieve(list.getItem(i));
				myAchieves[achieve.myId] = achieve;
			}
		}

		/// <summary>
		/// Takes the current player's progress from the profile and empties the show queue.
		/// </summary>
		public static void reset(string name)
		{
			myShowQueue.Clear();
			string saved = GameContext.userProfile.getStringValue(name) ?? "";
			List<string> completed = saved.Split(',').ToList();
			foreach (Achieve achieve in myAchieves.Values)
			{
				achieve.myCompleted = completed.Contains(achieve.myId.ToString());
			}
		}

		public static void save(string name)
		{
			GameContext.userProfile.setStringValue(name, string.Join(",", myAchieves.Values.Where(a => a.myCompleted).Select(a => a.myId)));
		}

		/// <summary>
		/// While listening on a level, its completion completes the achievements of that level, and
		/// a variable reaching its target the achievement of that variable.
		/// </summary>
		public static void startListen(int levelNum)
		{
			stopListen();
			myLevelListener = GameContext.eventRouter.registerListener<ActionEvent>(delegate(ActionEvent evt)
			{
				if (evt.ACTION == "levelCompleted")
				{
					foreach (Achieve achieve in myAchieves.Values.Where(a => a.myLevel == levelNum).ToList())
					{
						setAchieveCompleted(achieve.myId, true);
					}
				}
			});
			foreach (Achieve achieve in myAchieves.Values.Where(a => a.myVariable != null))
			{
				Achieve watched = achieve;
				CalcVarBase variable = GameContext.logicManager.getVariable(watched.myVariable);
				myVariableListeners.Add(new KeyValuePair<CalcVarBase, ulong>(variable, variable.addValueListener((calcVar, oldValue, newValue) =>
				{
					if (newValue >= watched.myTarget)
					{
						setAchieveCompleted(watched.myId, true);
					}
				})));
			}
		}

		public static void stopListen()
		{
			if (myLevelListener != null)
			{
				myLevelListener.unlisten();
				myLevelListener = null;
			}
			foreach (KeyValuePair<CalcVarBase, ulong> listener in myVariableListeners)
			{
				listener.Key.removeValueListener(listener.Value);
			}
			myVariableListeners.Clear();
		}

		/// <summary>
		/// A newly completed achievement is kept in the player's progress, queued for showing, and
		/// the game is told to show it.
		/// </summary>
		public static void setAchieveCompleted(int id, bool completed)
		{
			Achieve achieve = getAchieve(id);
			if (achieve == null || achieve.myCompleted == completed)
			{
				return;
			}
			achieve.myCompleted = completed;
			if (completed)
			{
				if (GameContext.userProfile.isCreated())
				{
					save(myName);
				}
				myShowQueue.Enqueue(achieve);
				GameContext.eventRouter.fireEvent(new ActionEvent("showAchieveWindow"));
			}
		}

		public static Achieve getAchieve(int id)
		{
			Achieve achieve;
			return myAchieves.TryGetValue(id, out achieve) ? achieve : null;
		}

		public static int getAchievesCount()
		{
			return myAchieves.Count;
		}

		public static int getCompletedAchievesCount()
		{
			return myAchieves.Values.Count(a => a.myCompleted);
		}

		public static bool isShowQueueEmpty()
		{
			return myShowQueue.Count == 0;
		}

		public static Achieve getAchieveToShow()
		{
			return myShowQueue.Dequeue();
		}
	}
}
