using ni.serialization;
using ni.utils.str;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// A command that starts once, may then wait over frames until isFinished, and cleans up by
	/// finish when it is done or stopped; it can run again when the script comes back to it.
	/// </summary>
	public abstract class ManuscriptFunction : IManuscriptExpression
	{
		private readonly Str myName;
		private bool myRunning;

		protected ManuscriptFunction(string name)
		{
			myName = Str.create(name);
		}

		public abstract IManuscriptExpression create();

		public Str getName()
		{
			return myName;
		}

		public virtual void load(JsonSerializer arguments)
		{
		}

		public bool execute(Manuscript manuscript)
		{
			if (!myRunning)
			{
				myRunning = true;
				start(manuscript);
			}
			if (!isFinished())
			{
				return false;
			}
			stop();
			return true;
		}

		public void stop()
		{
			if (myRunning)
			{
				myRunning = false;
				finish();
			}
		}

		protected abstract void start(Manuscript manuscript);

		protected virtual bool isFinished()
		{
			return true;
		}

		protected virtual void finish()
		{
		}
	}
}
