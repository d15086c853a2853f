using System.Collections.Generic;
using b;
using ni.events;
using ni.game.based.fx;
using UnityEngine;

namespace GameConfig
{
	public delegate void TweenCompleteCallback();

	/// <summary>
	/// A change over time, driven by the frame clock through TweenManager. A new tween is ready
	/// to play from its start; a looping one starts over when it ends.
	/// </summary>
	public abstract class Tween
	{
		private float myElapsed;
		private bool myLoop;
		private bool myPlaying = true;
		private bool myCorrect;
		private TweenCompleteCallback myCompleteDelegate;

		public abstract float getDuration();

		/// <summary>
		/// Shows the tween as it is the given seconds after its start.
		/// </summary>
		public abstract void applyAt(float time);

		public Tween play()
		{
			myElapsed = 0;
			myPlaying = true;
			applyAt(0);
			return this;
		}

		public Tween play(bool loop)
		{
			myLoop = loop;
			return play();
		}

		public bool isPlaying()
		{
			return myPlaying;
		}

		/// <summary>
		/// Back to its start, ready to play again.
		/// </summary>
		public void rewind()
		{
			play();
		}

		public void setCorrect(bool correct)
		{
			myCorrect = correct;
		}

		public void setCompleteDelegate(TweenCompleteCallback callback)
		{
			myCompleteDelegate = callback;
		}

		/// <summary>
		/// Stops where it is, or at its end when complete is asked for.
		/// </summary>
		public void stop(bool complete)
		{
			myPlaying = false;
			if (complete)
			{
				applyAt(getDuration());
			}
			else if (myCorrect)
			{
				applyAt(0);
			}
		}

		public void destroy(bool complete)
		{
			stop(complete);
			myCompleteDelegate = null;
		}

		/// <summary>
		/// Moves the tween on; true when it has ended.
		/// </summary>
		public bool update(float deltaTime)
		{
			if (!myPlaying)
			{
				return true;
			}
			myElapsed += deltaTime;
			float duration = getDuration();
			if (myElapsed < duration)
			{
				applyAt(myElapsed);
				return false;
			}
			if (myLoop && duration > 0)
			{
				myElapsed %= duration;
				applyAt(myElapsed);
				return false;
			}
			applyAt(duration);
			myPlaying = false;
			if (myCompleteDelegate != null)
			{
				myCompleteDelegate();
			}
			return true;
		}
	}

	public static class TweenManager
	{
		private static readonly List<Tween> myTweens = new List<Tween>();

		public static void add(Tween tween)
		{
			if (!myTweens.Contains(tween))
			{
				myTweens.Add(tween);
			}
		}

		public static void remove(Tween tween)
		{
			myTweens.Remove(tween);
		}

		public static Tween playTweenNow(Tween tween)
		{
			tween.play();
			add(tween);
			return tween;
		}

		public static void stopTween(Tween tween)
		{
			tween.stop(false);
			remove(tween);
		}

		public static void clear()
		{
			myTweens.Clear();
		}

		public static void update(float deltaTime)
		{
			foreach (Tween tween in myTweens.ToArray())
			{
				if (myTweens.Contains(tween) && tween.update(deltaTime))
				{
					myTweens.Remove(tween);
				}
			}
		}
	}

	public static class TweenFactory
	{
		/// <summary>
		/// Fades the target from one alpha to another; reversed, the other way round.
		/// </summary>
		public static Tween tweenAlpha(IAlphable target, bool reverse, float from, float to, float duration, TweenCompleteCallback onComplete)
		{
			Tween tween = new c.FloatTween(duration, reverse ? to : from, reverse ? from : to, null, value => target.setAlpha((float)value));
			tween.setCompleteDelegate(onComplete);
			return tween;
		}

		/// <summary>
		/// A short fade in (fade out when reversed), as windows and hovered buttons show.
		/// </summary>
		public static Tween animateAlpha(IAlphable target, bool reverse)
		{
			return tweenAlpha(target, reverse, 0f, 1f, 0.3f, null);
		}

		/// <summary>
		/// The fade of a window shown over the fog screen.
		/// </summary>
		public static Tween fogScreenTween(IAlphable target, bool reverse)
		{
			return tweenAlpha(target, reverse, 0f, 1f, 0.5f, null);
		}

		/// <summary>
		/// The quicker fade of a popup, such as the dialog window, shown over a light fog.
		/// </summary>
		public static Tween lightFogScreenTween(IAlphable target, bool reverse)
		{
			return tweenAlpha(target, reverse, 0f, 1f, 0.25f, null);
		}

		/// <summary>
		/// A looping pulse of the mesh's brightness, a second long; reversed, it starts bright.
		/// Stopped early, it puts the mesh back at its start.
		/// </summary>
		public static Tween createTween(ni.animation.mesh.MeshAnimator target, bool reverse)
		{
			float from = reverse ? 0.3f : 0f;
			c.FloatUpdateCallback brightness = value =>
			{
				target.rendererHolder.setHSBA(new Vector4(0f, 0f, (float)value, 1f));
				target.rendererHolder.updateShader();
			};
			Tween tween = new c.TweenSequence(new c.FloatTween(0.5f, from, 0.3f - from, null, brightness), new c.FloatTween(0.5f, 0.3f - from, from, null, brightness));
			tween.setCorrect(true);
			return tween.play(true);
		}

		/// <summary>
		/// Turns the target about z by the given turns in each period, for ever.
		/// </summary>
		public static c.FloatTween tweenRotateZInfLoop(Transform target, float turns, float period)
		{
			c.FloatTween tween = new c.FloatTween(period, 0f, turns * 360f, null, value =>
			{
				Vector3 angles = target.localEulerAngles;
				target.localEulerAngles = new Vector3(angles.x, angles.y, (float)value);
			});
			tween.play(true);
			return tween;
		}

		/// <summary>
		/// The squash of a clicked object's look: down and back to its scale in a quarter of a
		/// second. Stopped early, it puts the look back.
		/// </summary>
		public static Tween createClickTween(D.GameEntity entity, bool correct)
		{
			return scaleBounce(entity, 0.9f, 0.25f, correct, false);
		}

		/// <summary>
		/// A looping bounce of an object's look, as a boosted building shows.
		/// </summary>
		public static Tween createBounceTween(D.Entity entity, bool correct)
		{
			return scaleBounce(entity, 1.1f, 0.5f, correct, true);
		}

		/// <summary>
		/// A short pop of the target, up and back to its scale, as a resource's icon shows when
		/// its count changes. Stopped early, it puts the target back.
		/// </summary>
		public static Tween createPopTween(Transform target, bool correct)
		{
			return scaleBounce(target, 1.2f, 0.3f, correct, false);
		}

		private static Tween scaleBounce(D.Entity entity, float scale, float duration, bool correct, bool loop)
		{
			return scaleBounce(entity.getComponent<e.MeshComponent>(e.MeshComponent.index).getMesh().transform, scale, duration, correct, loop);
		}

		private static Tween scaleBounce(Transform target, float scale, float duration, bool correct, bool loop)
		{
			Vector3 original = target.localScale;
			c.FloatUpdateCallback apply = value => target.localScale = new Vector3(original.x * (float)value, original.y * (float)value, original.z);
			Tween tween = new c.TweenSequence(new c.FloatTween(duration / 2, 1f, scale, null, apply), new c.FloatTween(duration / 2, scale, 1f, null, apply));
			tween.setCorrect(correct);
			return tween.play(loop);
		}

		/// <summary>
		/// A looping pulse of the target's scale from one size to another and back, over the
		/// duration; reversed, it starts big.
		/// </summary>
		public static Tween createPulseTween(Transform target, bool reverse, float from, float to, float duration)
		{
			Tween there = tweenScale(target, from, to, reverse, duration / 2);
			Tween back = tweenScale(target, from, to, !reverse, duration / 2);
			return new c.TweenSequence(there, back).play(true);
		}

		public static Tween tweenScale(Transform target, float from, float to, bool reverse, float duration)
		{
			return new c.FloatTween(duration, reverse ? to : from, reverse ? from : to, null, value =>
			{
				float v = (float)value;
				target.localScale = new Vector3(v, v, target.localScale.z);
			});
		}
	}
}
