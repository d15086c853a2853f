using b;
using D;
using GameConfig;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// Crafts the recipe of that name when it is available on the level and its ingredients are
	/// there.
	/// </summary>
	public class CheckCraftAction : ActionBase
	{
		private Str myRecipe;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myRecipe = json.getStr("recipe");
		}

		public override ActionBase createInstance()
		{
			return new CheckCraftAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				CraftRecipe recipe = GameContext.gameObjectDescriptorManager.getCraftRecipeByName(myRecipe);
				if (recipe != null)
				{
					recipe.craft(LevelObject.getLevelObject().getLevelNum());
				}
			}
			complete();
		}
	}
}
