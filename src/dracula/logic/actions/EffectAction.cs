using b;
using D;
using e;
using GameConfig;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace dracula.logic.actions
{
	/// <summary>
	/// A visual effect at an entity: a placeholder object named after the effect, with the mesh
	/// and sequence of the data, shown at one of the entity's dots for the effect's time in
	/// milliseconds and then destroyed. The step ends with the effect, or at once when the data
	/// says not to wait for it.
	/// </summary>
	public abstract class EffectAction : ActionBase
	{
		private readonly string myName;
		private readonly int myDefaultTime;
		private Str myMesh;
		private Str mySequence;
		private int myTime;
		private bool isWait;
		protected Str myDot;

		protected EffectAction(string name, int defaultTime)
		{
			myName = name;
			myDefaultTime = defaultTime;
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myMesh = Str.create(json.getString("mesh", myName));
			mySequence = Str.create(json.getString("sequence", SystemStrings.str_idle0.String));
			myTime = (int)json.getFloat("time", myDefaultTime);
			myDot = json.getStr("dot");
			isWait = json.getBool("wait", true);
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (!checkAllConditions(entity))
			{
				complete();
				return;
			}
			MeshAnimatorObject effect = BaseObject.createObject<MeshAnimatorObject>(LevelObject.getLevelObject());
			effect.setName(myName);
			effect.setMesh(myMesh);
			effect.setSequence(mySequence);
			show(effect, entity, 0);
			float elapsed = 0;
			JobHandle job = null;
			job = GameContext.gameplayProcessor.addJob(0, () =>
			{
				elapsed += Time.deltaTime * 1000;
				float progress = myTime > 0 ? Mathf.Clamp01(elapsed / myTime) : 1;
				if (progress < 1 && effect.isAlive())
				{
					show(effect, entity, progress);
					return;
				}
				GameContext.gameplayProcessor.removeJob(job);
				effect.destroy();
				if (isWait)
				{
					complete();
				}
			}, myName, true);
			if (!isWait)
			{
				complete();
			}
		}

		/// <summary>
		/// Shows the effect as it is at that part of its time, from 0 to 1: by default standing
		/// at the entity's dot.
		/// </summary>
		protected virtual void show(MeshAnimatorObject effect, Entity entity, float progress)
		{
			effect.transform.localPosition = DotHelper.getDotPosition(entity, myDot);
		}
	}
}
