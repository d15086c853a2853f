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
		private static readonly string GlobalPrefix = "global.";
		private readonly Dictionary<Str, List<CalcVarBase>> myGroups = new Dictionary<Str, List<CalcVarBase>>();
		private readonly Dictionary<Str, CalcVarBase> myVariables = new Dictionary<Str, CalcVarBase>();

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
				myGroups[group].Add(getVariable(variables.getItem(i).getStr("name")));
			}
		}

		public List<CalcVarBase> getVariables(Str group)
		{
			List<CalcVarBase> variables;
			return myGroups.TryGetValue(group, out variables) ? variables : new List<CalcVarBase>();
		}
	
		/// <summary>
		/// The variable of that name, made at 0 when there is none yet.
		/// </summary>
		public CalcVarBase getVariable(Str name)
		{
			CalcVarBase variable = tryGetVariable(name);
			if (variable == null)
			{
				variable = new CalcVarBase(name);
				myVariables.Add(name, variable);
			}
			return variable;
		}

		public CalcVarBase tryGetVariable(Str name)
		{
			CalcVarBase variable;
			myVariables.TryGetValue(name, out variable);
			return variable;
		}

		/// <summary>
		/// Whether each variable named in the list holds at least the amount given there.
		/// </summary>
		public bool hasAmounts(List<CalcVarBase> amounts)
		{
			return amounts.TrueForAll(amount => getVariable(amount.getName()).getValue() >= amount.getValue());
		}

		/// <summary>
		/// Adds to each variable named in the list the amount given there, times the sign.
		/// </summary>
		public void addAmounts(List<CalcVarBase> amounts, float sign)
		{
			foreach (CalcVarBase amount in amounts)
			{
				getVariable(amount.getName()).inc(sign * amount.getValue());
			}
		}

		public void setVariableValue(Str name, float value)
		{
			getVariable(name).setValue(value);
		}

		public int getVariableValueAsInt(Str name)
		{
			return (int)getVariable(name).getValue();
		}

		/// <summary>
		/// A level starts from its own values: every variable but the global ones goes back to 0,
		/// then takes the value the level gives it.
		/// </summary>
		public void setLevelValues(Dictionary<Str, float> values)
		{
			foreach (CalcVarBase variable in new List<CalcVarBase>(myVariables.Values))
			{
				if (!variable.getName().String.StartsWith(GlobalPrefix))
				{
					variable.setDefaultValue(0);
					variable.setDefaultValue();
				}
			}
			foreach (KeyValuePair<Str, float> value in values)
			{
				getVariable(value.Key).setDefaultValue(value.Value);
				getVariable(value.Key).setDefaultValue();
			}
		}
	}
}
