using b;
using GameConfig;
using ni.game.based;
using ni.game.based.ui;
using ni.game.logic.craft;
using ni.utils.str;

namespace dracula.ui
{
	/// <summary>
	/// A HUD button that crafts its recipe on the level, enabled while the ingredients are there;
	/// it blinks for a while to point at itself.
	/// </summary>
	public class CraftButton : NIButtonMesh
	{
		private CraftRecipe myCraftRecipe;
		private Tween myBlinkTween;
		private JobHandle myBlinkEndJob;

		protected override void onCreated()
		{
			base.onCreated();
			addListener(button =>
			{
				stopBlinking();
				myCraftRecipe.craft(LevelObject.getLevelObject().getLevelNum());
			});
			addDestroyHandler(stopBlinking);
		}

		public void setCraftRecipe(CraftRecipe recipe)
		{
			myCraftRecipe = recipe;
		}

		public CraftRecipe getCraftRecipe()
		{
			return myCraftRecipe;
		}

		public Str getCraftRecipeType()
		{
			return myCraftRecipe == null ? null : myCraftRecipe.getType();
		}

		/// <summary>
		/// Blinks for the time the config gives, from now.
		/// </summary>
		public void startBlinking()
		{
			stopBlinking();
			myBlinkTween = TweenManager.playTweenNow(TweenFactory.createTween(myMeshAnimator, false));
			myBlinkEndJob = GameContext.jobProcessor.addJob(ConfigValues.TimeToBlinkCraftButton(), stopBlinking, "CraftButtonBlinkJob");
		}

		public void stopBlinking()
		{
			if (myBlinkTween != null)
			{
				TweenManager.stopTween(myBlinkTween);
				myBlinkTween = null;
			}
			GameContext.jobProcessor.removeJob(myBlinkEndJob);
			myBlinkEndJob = null;
		}

		protected override void onUpdateEvent()
		{
			bool canCraft = myCraftRecipe != null && myCraftRecipe.canBeCompletedCraft();
			if (isEnabled() != canCraft)
			{
				setEnabled(canCraft);
			}
		}
	}
}
