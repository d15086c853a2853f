using System.Collections.Generic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// The game's logic variables, each of a group, as Config/variables lists them.
	/// </summary>
	public class LogicManager
	{
		private readonly Dictionary<Str, List<CalcVarBase>> myGroups = new Dictionary<Str, List<CalcVarBase>>();

		public LogicManager()
		{
			JsonSerializer.Array variables = JsonSerializer.createFromTextFile(Str.create("Config/variables"), true).getArray("variables");
			for (int i = 0; i < variables.size(); i++)
			{
				Str group = variables.getItem(i).getStr("group");
				if (!myGroups.ContainsKey(group))
				{
					myGroups.Add(group, new List<CalcVarBase>());
				}
				myGroups[group].Add(new CalcVarBase(variables.getItem(i).getStr("name")));
			}
		}

		public List<CalcVarBase> getVariables(Str group)
		{
			List<CalcVarBase> variables;
			return myGroups.TryGetValue(group, out variables) ? variables : new List<CalcVarBase>();
		}
	}
}
