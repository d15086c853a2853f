using b;
using GameConfig;
using ni.game.based;
using ni.game.based.render;
using ni.game.based.text;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
	/// <summary>
	/// The title of a popup.
	/// </summary>
	public class TitleHolder : BaseObject
	{
		public TextObjectTMP Text;

		protected override void init()
		{
			Text = createObject<TextObjectTMP>(this);
		}

		public void applyAlignment()
		{
			Text.applyAlignment();
		}
	}

	/// <summary>
	/// A tooltip: a title over a background that fits it. showPopup shows it after a delay,
	/// hidePopup hides it at once or after a delay.
	/// </summary>
	public class InfoPopupBase : BaseObject
	{
		protected float myHorizontalIndent = 0.3f;
		protected float myVerticalIndent = 0.3f;
		protected TitleHolder myTitleHolder;
		protected MultilineBack myMultilineBack;
		private Str myBackTexture;
		private int myShowTimeout;
		private int myHideTimeout;
		private float myShowTweenDuration;
		private JobHandle myShowJob;
		private JobHandle myHideJob;

		protected virtual void createControls()
		{
			myMultilineBack = createObject<MultilineBack>(this);
			myMultilineBack.setTexture(myBackTexture);
			myTitleHolder = createObject<TitleHolder>(this);
		}

		protected void initBackInfo(Str texture)
		{
			myBackTexture = texture;
		}

		public void setHorizontalIndent(float indent)
		{
			myHorizontalIndent = indent;
		}

		public void setVerticalIndent(float indent)
		{
			myVerticalIndent = indent;
		}

		public virtual void initialize(int showTimeout, int hideTimeout, float showTweenDuration)
		{
			myShowTimeout = showTimeout;
			myHideTimeout = hideTimeout;
			myShowTweenDuration = showTweenDuration;
			createControls();
			setActive(false);
		}

		public virtual float getWindowWidth()
		{
			return myTitleHolder.Text.getTextWidth() + 2 * myHorizontalIndent;
		}

		/// <summary>
		/// Fits the background around the title, with the indents on each side.
		/// </summary>
		public virtual void layout()
		{
			myTitleHolder.applyAlignment();
			myMultilineBack.setContentSize(myTitleHolder.Text.getTextWidth() + 2 * myHorizontalIndent, myTitleHolder.Text.getTextHeight() + 2 * myVerticalIndent);
			myMultilineBack.applyModifications();
		}

		/// <summary>
		/// Shows the popup at the position after the delay in milliseconds (its own show timeout
		/// when negative), fading it in.
		/// </summary>
		public void showPopup(Vector3 position, int delay)
		{
			showPopup(position, float.NegativeInfinity, float.PositiveInfinity, delay);
		}

		/// <summary>
		/// Shows the popup as the other showPopup does, moved along x so that it stays between
		/// minX and maxX.
		/// </summary>
		public void showPopup(Vector3 position, float minX, float maxX, int delay)
		{
			cancelJobs();
			myShowJob = GameContext.jobProcessor.addJob(delay < 0 ? myShowTimeout : delay, delegate
			{
				layout();
				float halfWidth = getWindowWidth() / 2;
				transform.localPosition = new Vector3(Mathf.Clamp(position.x, minX + halfWidth, Mathf.Max(minX + halfWidth, maxX - halfWidth)), position.y, position.z);
				setActive(true);
				TweenManager.playTweenNow(TweenFactory.tweenAlpha(this, false, 0, 1, myShowTweenDuration, null));
			}, "showPopup");
		}

		/// <summary>
		/// Hides the popup now, or after the delay in milliseconds (its own hide timeout when
		/// negative); a pending show is dropped either way.
		/// </summary>
		public void hidePopup(bool immediately, int delay)
		{
			cancelJobs();
			if (immediately)
			{
				setActive(false);
				return;
			}
			myHideJob = GameContext.jobProcessor.addJob(delay < 0 ? myHideTimeout : delay, delegate
			{
				setActive(false);
			}, "hidePopup");
		}

		private void cancelJobs()
		{
			GameContext.jobProcessor.removeJob(myShowJob);
			GameContext.jobProcessor.removeJob(myHideJob);
		}
	}
}
