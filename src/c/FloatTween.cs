using System.Collections.Generic;
using System.Linq;
using GameConfig;

namespace c
{
	public delegate void FloatUpdateCallback(object value);

	/// <summary>
	/// Moves a value from one number to another, eased (linear without an ease), and hands each
	/// step to its callback.
	/// </summary>
	public class FloatTween : Tween
	{
		private readonly float myDuration;
		private readonly float myFrom;
		private readonly float myTo;
		private readonly TweenEase myEase;
		private readonly FloatUpdateCallback myCallback;

		public FloatTween(float duration, float from, float to, TweenEase ease, FloatUpdateCallback callback)
		{
			myDuration = duration;
			myFrom = from;
			myTo = to;
			myEase = ease;
			myCallback = callback;
		}

		/// <summary>
		/// With correct, a tween stopped before its end puts its target back as at its start.
		/// </summary>
		public FloatTween(float duration, float from, float to, TweenEase ease, FloatUpdateCallback callback, bool correct) : this(duration, from, to, ease, callback)
		{
			setCorrect(correct);
		}

		public override float getDuration()
		{
			return myDuration;
		}

		public override void applyAt(float time)
		{
			float progress = myDuration > 0 ? UnityEngine.Mathf.Clamp01(time / myDuration) : 1f;
			float eased = myEase == null ? progress : myEase(progress);
			myCallback(myFrom + (myTo - myFrom) * eased);
		}
	}

	/// <summary>
	/// Plays its tweens one after another.
	/// </summary>
	public class TweenSequence : Tween
	{
		private readonly List<Tween> myTweens;

		public TweenSequence(params Tween[] tweens)
		{
			myTweens = new List<Tween>(tweens);
		}

		public TweenSequence(Tween[] tweens, bool correct) : this(tweens)
		{
			setCorrect(correct);
		}

		public override float getDuration()
		{
			return myTweens.Sum(t => t.getDuration());
		}

		public override void applyAt(float time)
		{
			foreach (Tween tween in myTweens)
			{
				tween.applyAt(UnityEngine.Mathf.Min(time, tween.getDuration()));
				time -= tween.getDuration();
				if (time < 0)
				{
					return;
				}
			}
		}
	}
}
