using ni.utils.str;

namespace ni.utils.calc
{
	/// <summary>
	/// A named variable of the game's logic.
	/// </summary>
	public class CalcVarBase
	{
		private readonly Str myName;

		public CalcVarBase(Str name)
		{
			myName = name;
		}

		public Str getName()
		{
			return myName;
		}
	}
}
