using ni.serialization;
using ni.utils.str;

namespace ni.manuscript.expressions
{
	/// <summary>
	/// A command of a script. One registered instance per name makes the others by create; each
	/// reads its arguments by load, then execute runs it, frame after frame, until it is done.
	/// </summary>
	public interface IManuscriptExpression
	{
		IManuscriptExpression create();

		Str getName();

		void load(JsonSerializer arguments);

		/// <summary>
		/// Starts the command, or goes on with it; true once it is done.
		/// </summary>
		bool execute(Manuscript manuscript);

		/// <summary>
		/// Ends the command before it is done, when the script leaves it.
		/// </summary>
		void stop();
	}
}
