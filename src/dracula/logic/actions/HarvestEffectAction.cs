/*
 * A harvest effect standing at the entity's dot for one second, unless the data gives another
 * time.
 */
using ni.game.logic.actions;

namespace dracula.logic.actions
{
	public class HarvestEffectAction : EffectAction
	{
		public HarvestEffectAction() : base("harvestEffect", 1000)
		{
		}

		public override ActionBase createInstance()
		{
			return new HarvestEffectAction();
		}
	}
}
