using System.Collections.Generic;
using D;
using ni.game.based;
using ni.game.logic.actions;
using ni.serialization;
using ni.utils.str;

namespace dracula.logic.actions
{
	/// <summary>
	/// Icons shown in turn at the entity's dot, each for an equal share of the time: the icons
	/// are sequences of the carousel's mesh.
	/// </summary>
	public class CreateIconsCarouselAction : EffectAction
	{
		private readonly List<Str> myIcons = new List<Str>();

		public CreateIconsCarouselAction() : base("iconsCarousel", 1000)
		{
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			JsonSerializer.Array icons = json.getArray("icons");
			for (int i = 0; icons != null && i < icons.size(); i++)
			{
				myIcons.Add(Str.create(icons.getString(i)));
			}
		}

		public override ActionBase createInstance()
		{
			return new CreateIconsCarouselAction();
		}

		protected override void show(MeshAnimatorObject effect, Entity entity, float progress)
		{
			base.show(effect, entity, progress);
			if (myIcons.Count == 0)
			{
				return;
			}
			Str icon = myIcons[System.Math.Min((int)(progress * myIcons.Count), myIcons.Count - 1)];
			if (effect.myMeshAnimator.getSequence() != icon)
			{
				effect.setSequence(icon);
			}
		}
	}
}
