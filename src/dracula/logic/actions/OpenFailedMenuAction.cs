using b;
using D;
using GameConfig;
using ni.game.gameresources.events;
using ni.game.logic.actions;
using ni.game.logic.features;

namespace dracula.logic.actions
{
	/// <summary>
	/// Asks for the menu of a failed level, by the action event openFailedMenu.
	/// </summary>
	public class OpenFailedMenuAction : ActionBase
	{
		public override ActionBase createInstance()
		{
			return new OpenFailedMenuAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				GameContext.eventRouter.fireEvent(new ActionEvent("openFailedMenu"));
			}
			complete();
		}
	}
}
