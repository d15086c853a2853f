/*
 * A cloud effect that drifts in a straight line from the entity's dot by dx, dy over the effect's
 * time, one second by default.
 */
using D;
using e;
using ni.game.based;
using ni.game.logic.actions;
using ni.serialization;
using UnityEngine;

namespace dracula.logic.actions
{
	/// <summary>
	/// A cloud that drifts from the entity's dot by dx, dy over its time.
	/// </summary>
	public class CreateMovingCloudAction : EffectAction
	{
		private float myDX;
		private float myDY;

		public CreateMovingCloudAction() : base("movingCloud", 1000)
		{
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myDX = json.getFloat("dx", 0);
			myDY = json.getFloat("dy", 0);
		}

		public override ActionBase createInstance()
		{
			return new CreateMovingCloudAction();
		}

		protected override void show(MeshAnimatorObject effect, Entity entity, float progress)
		{
			Vector3 start = DotHelper.getDotPosition(entity, myDot);
			// The offset grows with progress: dx 100 at progress 0.5 gives 50. Depth stays the
			// dot's, and a missing dx or dy leaves that axis still.
			effect.transform.localPosition = new Vector3(start.x + myDX * progress, start.y + myDY * progress, start.z);
		}
	}
}
