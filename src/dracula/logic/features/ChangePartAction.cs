/*
 * A JSON-configured logic action that changes parts of an entity's sequence-based mesh animation.
 * The action finds parts by exact name or by substring, depending on searchFoolName. Each matching
 * part then optionally gets a random FPS, switches to a configured sequence, and is shown or
 * hidden. The completion callback runs whether or not the action's conditions pass.
 */
using System.Collections.Generic;
using b;
using D;
using e;
using ni.animation.mesh;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;

namespace dracula.logic.features
{
	public class ChangePartAction : ActionBase
	{
		private string myPartName;
		/// <summary>
		/// True means a part name must equal myPartName; false means it only has to contain it.
		/// </summary>
		private bool searchFoolName = true;

		private bool isRandomFPS;
		private bool isShow;
		private Str mySequence;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myPartName = json.getString("partName", "");
			mySequence = json.getStr("sequence");
			searchFoolName = json.getBool("searchFoolName", true);
			isRandomFPS = json.getBool("randomFPS", false);
			// Defaults to showing the matched parts when "show" is absent.
			isShow = json.getBool("show", true);
		}

		public override ActionBase createInstance()
		{
			return new ChangePartAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			// When conditions fail, nothing changes, but complete() below still runs so the action
			// chain goes on.
			if (checkAllConditions(entity))
			{
				List<SequencePart> parts = entity.getComponent<SequenceComponent>(SequenceComponent.index).getSequenceDescriptions().getParts();
				if (searchFoolName)
				{
					for (int i = 0; i < parts.Count; i++)
					{
						if (parts[i].mySequenceName == Str.create(myPartName))
						{
							// Each matched part is assumed to be a MeshAnimator; the cast throws
							// otherwise.
							MeshAnimator meshAnimator = (MeshAnimator)parts[i].mySequencePart;
							// The random FPS is applied to mySequence before it is switched in.
							if (isRandomFPS) meshAnimator.setSequenceFPS(mySequence, NIMathUtils.randomNormal(10, 20));
							// An empty or missing sequence leaves the part's current sequence
							// running and only updates its visibility.
							if (!Str.isNullOrEmpty(mySequence)) meshAnimator.setSequence(mySequence, SequenceSwitchType.Normal);
							meshAnimator.setActive(isShow);
						}
					}
				}
				else
				{
					for (int i = 0; i < parts.Count; i++)
					{
						// Substring matching can hit several parts, e.g. "arm" matches both
						// "leftarm" and "rightarm".
						if (parts[i].mySequenceName.ToString().Contains(myPartName))
						{
							MeshAnimator meshAnimator = (MeshAnimator)parts[i].mySequencePart;
							if (isRandomFPS) meshAnimator.setSequenceFPS(mySequence, NIMathUtils.randomNormal(10, 20));
							if (!Str.isNullOrEmpty(mySequence)) meshAnimator.setSequence(mySequence, SequenceSwitchType.Normal);
							meshAnimator.setActive(isShow);
						}
					}
				}
			}
			complete();
		}
	}
}
