/*
 * Places a thrown effect on the straight line from the entity's dot to the targetDot of the
 * nearest entity with the target role, at the share of the way that progress gives. With no target
 * role or no such entity, the effect stays at the start.
 */
using D;
using e;
using GameConfig;
using ni.game.based;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace dracula.logic.actions
{
	/// <summary>
	/// An object thrown from the entity's dot to the targetDot of the nearest entity of the
	/// target role, flying there over its time.
	/// </summary>
	public class ThrowObject : EffectAction
	{
		private Str myTarget;
		private Str myTargetDot;

		public ThrowObject() : base("throwObject", 1000)
		{
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myTarget = json.getStr("target");
			myTargetDot = json.getStr("targetDot");
		}

		public override ActionBase createInstance()
		{
			return new ThrowObject();
		}

		protected override void show(MeshAnimatorObject effect, Entity entity, float progress)
		{
			Vector3 start = DotHelper.getDotPosition(entity, myDot);
			Entity target = findTarget(start);
			// The target is looked up again on every call. Going from (0,0) to (4,2) with progress
			// 0.5 puts the effect at (2,1).
			effect.transform.localPosition = target == null ? start : start + (DotHelper.getDotPosition(target, myTargetDot) - start) * progress;
		}

		private Entity findTarget(Vector3 from)
		{
			if (Str.isNullOrEmpty(myTarget))
			{
				return null;
			}
			Entity nearest = null;
			float nearestDistance = float.MaxValue;
			foreach (Entity candidate in GameContext.gameObjectDescriptorManager.getEntitiesWithRole(myTarget))
			{
				// Squared distances order candidates the same way distances would, without a
				// square root. The strict comparison keeps the first candidate on a tie.
				float distance = (DotHelper.getDotPosition(candidate, null) - from).sqrMagnitude;
				if (distance < nearestDistance)
				{
					nearest = candidate;
					nearestDistance = distance;
				}
			}
			return nearest;
		}
	}
}
