using GameConfig;
using ni.events;
using ni.game.logic.features;
using ni.serialization;
using ni.utils;
using ni.utils.str;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// Holds the script until the player clicks: anywhere, or on an object of the role it names.
	/// Clicks do not count while waiting is not allowed, as while the mouse is over a control of
	/// the tutorial box, nor while the script is switched off or paused.
	/// </summary>
	public class WaitForClick : ManuscriptFunction
	{
		public static bool isWaitingAllowed = true;
		private Str myTarget;
		private Manuscript myManuscript;
		private bool myClicked;
		private IListenerHolder myListener;

		public WaitForClick() : base("waitForClick")
		{
		}

		public override IManuscriptExpression create()
		{
			return new WaitForClick();
		}

		public override void load(JsonSerializer arguments)
		{
			myTarget = arguments.getStr("target");
		}

		protected override void start(Manuscript manuscript)
		{
			myClicked = false;
			myManuscript = manuscript;
			if (myTarget == null)
			{
				myListener = GameContext.eventRouter.registerListener<MouseClickEvent>(evt => myClicked |= isClickCounted());
			}
			else
			{
				myListener = GameContext.eventRouter.registerListener<EntityClickEvent>(evt => myClicked |= isClickCounted() && EntityUtils.getRole(evt.myEntity) == myTarget);
			}
		}

		private bool isClickCounted()
		{
			return isWaitingAllowed && ManuscriptEngine.isExecutionAllowed() && ManuscriptEngine.isEnabledScriptsForType(myManuscript.getType());
		}

		protected override bool isFinished()
		{
			return myClicked;
		}

		protected override void finish()
		{
			myListener.unlisten();
		}
	}
}
