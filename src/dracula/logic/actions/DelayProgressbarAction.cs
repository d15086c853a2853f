using D;
using ni.game.based;
using ni.game.logic.actions;
using UnityEngine;

namespace dracula.logic.actions
{
	/// <summary>
	/// A delay shown as a progress bar at the entity's dot that fills over the time; the time
	/// the data does not give is the one the action was made with.
	/// </summary>
	public class DelayProgressbarAction : EffectAction
	{
		private readonly int myDefaultTime;

		public DelayProgressbarAction(int defaultTime) : base("progressbar", defaultTime)
		{
			myDefaultTime = defaultTime;
		}

		public override ActionBase createInstance()
		{
			return new DelayProgressbarAction(myDefaultTime);
		}

		protected override void show(MeshAnimatorObject effect, Entity entity, float progress)
		{
			base.show(effect, entity, progress);
			effect.transform.localScale = new Vector3(progress, 1, 1);
		}
	}
}
