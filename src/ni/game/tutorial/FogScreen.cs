/*
 * Window that forces its local z back to 10 on each update event.
 */
namespace ni.game.tutorial
{
	public class FogScreen : ni.ui.UIWindowBaseObject
	{
		protected override void onUpdateEvent()
		{
			base.onUpdateEvent();
			GameConfig.PositionHelper.setTransformLocalZPosition(this.transform, 10);
		}
	}
}
