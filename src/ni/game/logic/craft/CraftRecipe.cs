/*
 * A crafting recipe read from JSON: name, type, ingredient and product amounts as logic variables,
 * and the level numbers it may be used on. craft checks the level and the logic manager's
 * hasAmounts for the ingredients, then moves the amounts and fires CraftCompleteEvent. The three
 * event classes below only carry a recipe or a recipe name.
 */
using System.Collections.Generic;
using GameConfig;
using ni.events;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;

namespace ni.game.logic.craft
{
	/// <summary>
	/// Turns its ingredients into its products, on the levels it is available on.
	/// </summary>
	public class CraftRecipe
	{
		private readonly Str myName;
		private readonly Str myType;
		private readonly List<CalcVarBase> myIngredients;
		private readonly List<CalcVarBase> myProducts;
		private readonly List<int> myLevels = new List<int>();
		/// <summary>
		/// Not read from JSON; it starts false and changes only through setIsOpenByUser.
		/// </summary>
		private bool myIsOpenByUser;

		public CraftRecipe(JsonSerializer json)
		{
			myName = json.getStr("name");
			myType = json.getStr("type");
			myIngredients = FeatureBase.readVariables(json.getObject("ingredients"));
			myProducts = FeatureBase.readVariables(json.getObject("products"));
			JsonSerializer.Array levels = json.getArray("levels");
			for (int i = 0; i < levels.size(); i++)
			{
				// Each level is read as a number and cut to an int, so 3.7 becomes level 3.
				myLevels.Add((int)levels.getFloat(i));
			}
		}

		public Str getName()
		{
			return myName;
		}

		public Str getType()
		{
			return myType;
		}

		/// <summary>
		/// Returns the stored list itself, so a caller that changes it changes what craft adds.
		/// </summary>
		public List<CalcVarBase> getCraftProduct()
		{
			return myProducts;
		}

		public bool isAvailable(int levelNum)
		{
			// An empty levels list makes the recipe available on no level.
			return myLevels.Contains(levelNum);
		}

		public bool canBeCompletedCraft()
		{
			return GameContext.logicManager.hasAmounts(myIngredients);
		}

		public void setIsOpenByUser(bool open)
		{
			myIsOpenByUser = open;
		}

		public bool isOpenByUser()
		{
			return myIsOpenByUser;
		}

		/// <summary>
		/// Uses the ingredients and adds the products, when the recipe is available on the level
		/// and its ingredients are there; true when it did.
		/// </summary>
		public bool craft(int levelNum)
		{
			if (!isAvailable(levelNum) || !canBeCompletedCraft())
			{
				return false;
			}
			// The sign -1 subtracts the same ingredient amounts that hasAmounts just accepted.
			GameContext.logicManager.addAmounts(myIngredients, -1);
			GameContext.logicManager.addAmounts(myProducts, 1);
			// Fired after both amount changes, so listeners see the new amounts.
			GameContext.eventRouter.fireEvent(new CraftCompleteEvent(this));
			return true;
		}
	}

	public class CraftCompleteEvent : AbstractEvent
	{
		public readonly CraftRecipe myCraftRecipe;

		public CraftCompleteEvent(CraftRecipe recipe)
		{
			myCraftRecipe = recipe;
		}
	}

	public class CraftRecipeTimeToUseEvent : AbstractEvent
	{
		public readonly CraftRecipe myCraftRecipe;

		public CraftRecipeTimeToUseEvent(CraftRecipe recipe)
		{
			myCraftRecipe = recipe;
		}
	}

	public class CraftRecipeOpenEvent : AbstractEvent
	{
		public readonly string myRecipeName;

		public CraftRecipeOpenEvent(string recipeName)
		{
			myRecipeName = recipeName;
		}
	}
}
