/*
 * Tutorial arrow mesh, drawn at 0.6 scale, that bounces back and forth along its own right
 * direction.
 */
using UnityEngine;

namespace ni.game.tutorial
{
	public class TutorialArrow : ni.game.based.MeshAnimatorObject
	{
		protected override void onCreated()
		{
			base.onCreated();
			
			setMesh(GameConfig.GameConfig2.tutorialArrowMesh());
			transform.localScale = new Vector3(0.6f, 0.6f, 1f);
		}

		public void setup(float distance)
		{
			// Both tweens compute positions from this saved start, so a move made after setup is
			// overwritten. They go out by distance and back, reading transform.right on each
			// update.
			Vector3 pos = transform.position;
			
			GameConfig.Tween[] tweenCreators = new GameConfig.Tween[2];
			tweenCreators[0] = new c.FloatTween(1f, 0, distance, GameConfig.EaseFunctions.OutTween, value =>
			{
				float dist = (float) value;
				transform.position = pos + transform.right * dist;
			});
			tweenCreators[1] = new c.FloatTween(1f, distance, 0, GameConfig.EaseFunctions.OutTween, value =>
			{
				float dist = (float) value;
				transform.position = pos + transform.right * dist;
			});

			GameConfig.Tween tween1 = GameConfig.TweenManager.playTweenNow(new c.TweenSequence(tweenCreators).play(true));
			
			// Destroying the arrow also destroys its running tween.
			addDestroyHandler(new ni.events.HookHandler(() =>
			{
				tween1.destroy(false);
			}));
		}
	}
}
