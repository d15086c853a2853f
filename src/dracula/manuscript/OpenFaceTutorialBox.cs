/*
 * A manuscript expression that opens the tutorial box under the key "faceTutorialBox", creating a
 * FaceTutorialBox window in place of the base message window.
 */
using ni.game.based;
using ni.manuscript.expressions;
using ni.manuscript.expressions.functions;
using ni.ui;

namespace dracula.manuscript
{
	public class OpenFaceTutorialBox : OpenTutorialBox
	{
		public OpenFaceTutorialBox() : base("faceTutorialBox")
		{

		}
		
		public override IManuscriptExpression create()
		{
			return new OpenFaceTutorialBox();
		}

		protected override void createMessageBox()
		{
			myMessageWindow = BaseObject.createObject<dracula.ui.FaceTutorialBox>(null);
		}
	}
}
