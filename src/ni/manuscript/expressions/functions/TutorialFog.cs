/*
 * A script command that opens or closes the tutorial fog in start and reports itself done in the
 * same frame, because it keeps the base class's isFinished.
 */
using ni.game.tutorial;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// Opens the tutorial's fog over the level, or closes it.
	/// </summary>
	public class TutorialFog : ManuscriptFunction
	{
		private bool myOpen;

		public TutorialFog() : base("tutorialFog")
		{
		}

		public override IManuscriptExpression create()
		{
			return new TutorialFog();
		}

		public override void load(JsonSerializer arguments)
		{
			// A missing open argument, or one that does not parse as a boolean, opens the fog.
			myOpen = arguments.getBool("open", true);
		}

		protected override void start(Manuscript manuscript)
		{
			if (myOpen)
			{
				TutorialManager.openFogScreen();
			}
			else
			{
				TutorialManager.closeFogScreen();
			}
		}
	}
}
