using D;
using ni.game.based;
using ni.game.logic.actions;
using UnityEngine;

namespace dracula.logic.actions
{
	/// <summary>
	/// Circles that grow from nothing to their full size at the entity's dot.
	/// </summary>
	public class CirclesEffectAction : EffectAction
	{
		public CirclesEffectAction() : base("circlesEffect", 1000)
		{
		}

		public override ActionBase createInstance()
		{
			return new CirclesEffectAction();
		}

		protected override void show(MeshAnimatorObject effect, Entity entity, float progress)
		{
			base.show(effect, entity, progress);
			effect.transform.localScale = new Vector3(progress, progress, 1);
		}
	}
}
