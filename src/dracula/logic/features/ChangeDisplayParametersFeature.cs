using D;
using e;
using ni.game.based;
using ni.game.logic.features;
using ni.serialization;

namespace dracula.logic.features
{
	/// <summary>
	/// Changes how its object is shown when the object gets it: its scale on each axis (a
	/// negative one mirrors it) and its transparency.
	/// </summary>
	public class ChangeDisplayParametersFeature : FeatureBase
	{
		private float myScaleX;
		private float myScaleY;
		private float myAlpha;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myScaleX = json.getFloat("scaleX", 1);
			myScaleY = json.getFloat("scaleY", 1);
			myAlpha = json.getFloat("alpha", 1);
		}

		public override void onBind(Entity entity)
		{
			MeshComponent transform = entity.getComponent<MeshComponent>(MeshComponent.index);
			transform.setScale(myScaleX, myScaleY);
			transform.getMesh().GetComponent<BaseObject>().setAlpha(myAlpha);
		}
	}
}
