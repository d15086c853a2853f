using b;
using D;
using GameConfig;
using ni.game.logic.features;

namespace dracula.logic.features
{
	/// <summary>
	/// The actions run on an object when a worker has finished its work there. For the
	/// achievements on the pace of work it keeps the level time, in milliseconds, at which the
	/// last work of the level was finished, -1 until one is; the level resets it when it ends.
	/// </summary>
	public class WorkCompletedFeature : FeatureBase
	{
		private static float ourAchieveTime = -1;

		public static void resetAchieveTime()
		{
			ourAchieveTime = -1;
		}

		public override void doActions(Entity entity, VoidCallback complete)
		{
			ourAchieveTime = GameContext.levelManager.getLevelTime();
			base.doActions(entity, complete);
		}
	}
}
