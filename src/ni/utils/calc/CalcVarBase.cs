using System.Collections.Generic;
using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// A named variable of the game's logic: its value, the value it starts from, and the
	/// listeners told of each change.
	/// </summary>
	public class CalcVarBase
	{
		public delegate void SetValueListener(CalcVarBase variable, float oldValue, float newValue);

		private readonly Str myName;
		private float myValue;
		private float myDefaultValue;
		private readonly Dictionary<ulong, SetValueListener> myListeners = new Dictionary<ulong, SetValueListener>();
		private ulong myNextListenerId;

		public CalcVarBase(Str name, float value = 0)
		{
			myName = name;
			myValue = myDefaultValue = value;
		}

		public Str getName()
		{
			return myName;
		}

		public float getValue()
		{
			return myValue;
		}

		public void setValue(float value)
		{
			float old = myValue;
			myValue = value;
			foreach (SetValueListener listener in new List<SetValueListener>(myListeners.Values))
			{
				listener(this, old, value);
			}
		}

		public void inc(float amount = 1)
		{
			setValue(myValue + amount);
		}

		public void setDefaultValue(float value)
		{
			myDefaultValue = value;
		}

		/// <summary>
		/// Puts the value back to the one it started from.
		/// </summary>
		public void setDefaultValue()
		{
			setValue(myDefaultValue);
		}

		public ulong addValueListener(SetValueListener listener)
		{
			myListeners.Add(++myNextListenerId, listener);
			return myNextListenerId;
		}

		public void removeValueListener(ulong id)
		{
			myListeners.Remove(id);
		}
	}
}
