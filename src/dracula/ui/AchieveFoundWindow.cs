/*
 * Pops up one unlocked achievement at a time from AchieveManager's show queue. A shared repeating
 * gameplay job polls the queue. When nothing else is shown, input is not blocked and no tutorial
 * is active, it calls showAchieve. showAchieve lays out the name and description, plays a sound,
 * pauses ManuscriptEngine and schedules an automatic cancelShow. cancelShow, reached by that
 * timer, the OK button or a level-completed event, hides the window and resumes script execution.
 * The job handles and the shown flag are static, so every instance shares them.
 */
using UnityEngine;
using ni.utils;
using ni.utils.str;
using ni.utils.math;
using GameConfig;
using b;
using c;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.based.render;
using ni.game.gameresources.events;
using ni.events;
using ni.ui;
using ni.game.achievements;
using ni.manuscript;
using ni.game.tutorial;

namespace dracula.ui
{
	public class AchieveFoundWindow : UIWindowBaseObject
	{
		/// <summary>
		/// Static, so only one queue-polling job exists for all instances. Null means no job is
		/// scheduled.
		/// </summary>
		private static JobHandle myShowQueueJob;
		private static JobHandle myCancelShowAchieveTooltipJob;
		/// <summary>
		/// Blocks the poller from popping the next achievement while one is on screen. showAchieve
		/// sets it, and cancelShow and destroy clear it.
		/// </summary>
		private static bool isWindowShown = false;
		
		private MeshAnimatorObject myAchieveIcon;
		private TextObjectTMP myCollectedAchievesText;
		private TextObjectTMP myAchieveName;
		private TextObjectTMP myAchieveDesc;
		private TextObjectTMP myClickToContinueText;
		/// <summary>
		/// Holds the original text of CollectedAchievesText, read once in onCreated. showAchieve
		/// uses it as a string.Format template each time.
		/// </summary>
		private string myCollectedString;
		
		private Tween myTween1;
		private Tween myTween2;
		
		private NIButtonMesh myOkButton;
		
		private IListenerHolder myActionEventListenerHolder;
		
		public static readonly Str str_ko = Str.create("ko");
		
		public Vector3 myPositionOffset = Vector3.zero;
		
		private Tween myClickToContinueTextTween;
		
		/// <summary>
		/// Gap between name and description. It is used both in the height total and as the
		/// non-Korean description offset.
		/// </summary>
		private const float lineSpacing = 0.01f;

		protected override void onCreated()
		{
			base.onCreated();
						
			myAchieveName = getChildByName<TextObjectTMP>("AchieveName");
			myAchieveDesc = getChildByName<TextObjectTMP>("AchieveDesc");
			
			myAchieveIcon = getChildByName<MeshAnimatorObject>("AchieveIcon");
			
			myCollectedAchievesText = getChildByName<TextObjectTMP>("CollectedAchievesText");
			if (myCollectedAchievesText != null)
			{
				myCollectedString = myCollectedAchievesText.getText();
			}
			
			myClickToContinueText = getChildByName<TextObjectTMP>("ClickToContinueText");
			
			myOkButton = getChildByName<NIButtonMesh>("OkButton");
			if (myOkButton != null)
			{
				myOkButton.addListener(delegate(NIButtonBaseMesh btn) {
					cancelShow();
				});
			}
			
			// Routes game action events to the show job. Gameplay start restarts polling from
			// scratch, "showAchieveWindow" only starts polling if it is not already running, and
			// level completion closes any shown popup.
			myActionEventListenerHolder = GameContext.eventRouter.registerListener<ActionEvent>(delegate(ActionEvent evt) {
				switch (evt.ACTION)
				{
					case "gameplay:started": destroyShowJob(); createShowJob(); break;
					case "showAchieveWindow": createShowJob(); break;
					
					case "levelCompleted":
						// The cancel is deferred through a zero-delay job instead of being called
						// inside the event handler.
						GameContext.jobProcessor.addJob(0, delegate {
							cancelShow();
						}, "CancelShowAchieveFoundWindowJob");
						break;
				}
			});
			
			addDestroyHandler(delegate { 
				if (myTween1 != null)
				{
					myTween1.destroy(false);
				}
				if (myTween2 != null)
				{
					myTween2.destroy(false);
				}
				
				// Unlistening stops events from reaching a destroyed window, and a destroyed window
				// no longer counts as shown.
				myActionEventListenerHolder.unlisten();
				// The flag is static, so without this reset a window destroyed while shown would
				// stop every later achievement from appearing.
				isWindowShown = false;
				
				destroyShowJob();
			});
		}
		
		private void createShowJob()
		{
			// The null check makes repeated "showAchieveWindow" events harmless, because only the
			// first one schedules a poller.
			if (myShowQueueJob == null)
			{
				myShowQueueJob = GameContext.gameplayProcessor.addJob(2500, delegate {
					if (!isWindowShown && !InputBlocker.isBlocked() && !TutorialManager.isTutorialActive())
					{
						// When the queue is empty the poller removes itself. Another
						// "showAchieveWindow" or "gameplay:started" event is then needed to resume
						// polling.
						if (AchieveManager.isShowQueueEmpty())
						{
							destroyShowJob();
						}
						else
						{
							showAchieve(AchieveManager.getAchieveToShow());
						}
					}
				}, "ShowAchievesQueueJob", true);
			}			
		}
		
		private void destroyShowJob()
		{
			GameContext.gameplayProcessor.removeJob(myShowQueueJob);
			myShowQueueJob = null;
		}

		protected override void onShow()
		{
			// Starts at 0.6 scale and 0.3 toward the camera in Z so the pop-in tween below begins
			// from a shrunken state.
			transform.localScale = new Vector3(0.6f, 0.6f, transform.localScale.z);
			
			PositionHelper.setTransformLocalZPosition(transform, -0.3f);
			
			// Tweens are built on the first show and replayed afterward. The scale sequence
			// overshoots from 0.6 to 1.06, then settles back to 1.
			if (myTween1 == null)
			{
                myTween1 = new TweenSequence(
					new FloatTween(0.5f, 0.6f, 1.06f, EaseFunctions.OutTween, delegate(object value) {
						float v = (float)value;
                        transform.localScale = new Vector3(v, v, transform.localScale.z);
                    }),
                    new FloatTween(0.1f, 1.06f, 1f, EaseCurves.InTween, delegate(object value) {
						float v = (float)value;
                        transform.localScale = new Vector3(v, v, transform.localScale.z);
                    })					
				);
			}
			
			myTween1.play();
			TweenManager.playTweenNow(myTween1);
			
			if (myTween2 == null)
			{				
				// Slides the window up from 0.3 below myPositionOffset to the offset itself.
				// Changes to myPositionOffset take effect on the next show.
				myTween2 = new FloatTween(0.5f, -0.3f, 0f, null, delegate(object value) {
					transform.localPosition = new Vector3(myPositionOffset.x, myPositionOffset.y + (float)value, myPositionOffset.z);
				});
			}

			myTween2.play();
			TweenManager.playTweenNow(myTween2);
			
			if (myClickToContinueText != null)
			{
				// The blinking "click to continue" tween is created once with play(true) and is
				// only re-kicked on later shows.
				if (myClickToContinueTextTween == null)
				{
					myClickToContinueTextTween = new TweenSequence(
						TweenFactory.tweenAlpha(myClickToContinueText, false, 1f, 0f, 1f, null)
					).play(true);
				}
				
				TweenManager.playTweenNow(myClickToContinueTextTween);
			}
		}
		
		protected override void onHide()
		{
			if (myTween1 != null)
			{
				TweenManager.stopTween(myTween1);
			}
			if (myTween2 != null)
			{
				TweenManager.stopTween(myTween2);
			}
			
			if (myClickToContinueTextTween != null)
			{
				TweenManager.stopTween(myClickToContinueTextTween);
			}
			
			if (myOkButton != null)
			{
				// Re-enables the OK button so the next show starts with a clickable button.
				myOkButton.setEnabled(true);
			}
		}
			
		public void showAchieve(Achieve achieve)
		{			
			// Script execution stays paused while the popup is up. Only cancelShow turns it back
			// on.
			ManuscriptEngine.allowExecution(false);
			
			myAchieveName.setText(achieve.getNameKey());
			myAchieveDesc.setText(achieve.getDescriptionKey());
			
			float achieveNameHeight = myAchieveName.getTextHeight();
			
			// Korean text gets a 0.05 gap under the name instead of lineSpacing. totalHeight below
			// still uses lineSpacing either way.
			if (GameConfig2.getLanguage() == str_ko)
			{
				myAchieveDesc.transform.localPosition = new Vector3(0, -achieveNameHeight - 0.05f, -0.01f);
			}
			else
			{
				myAchieveDesc.transform.localPosition = new Vector3(0, -achieveNameHeight - lineSpacing, -0.01f);
			}
			
			float achieveDescHeight = myAchieveDesc.getTextHeight();
			
			float totalHeight = achieveNameHeight + lineSpacing + achieveDescHeight;

			Vector3 p = myAchieveName.transform.localPosition;
			
			// Centers the text block vertically, capped at 0.7. Example: name 0.2 and description
			// 0.3 give a total of 0.51 and a half of 0.255 (0.26 after the two-digit call). The
			// result is about 0.41, well under the cap.
			myAchieveName.transform.localPosition = new Vector3(p.x, Mathf.Min(0.7f, 0.15f + NIMathUtils.roundXdigits((totalHeight) / 2, 2)), p.z);
			
			if (myCollectedAchievesText != null)
			{
				// Example: with 5 of 20 done, a template such as "Collected {0}" becomes
				// "Collected 5/20".
				myCollectedAchievesText.setTextAsIs(string.Format(myCollectedString, AchieveManager.getCompletedAchievesCount().ToString() + "/" + AchieveManager.getAchievesCount().ToString()));
			}
			
			if (myAchieveIcon != null)
			{
				myAchieveIcon.setMesh(achieve.getIcon());
			}
			
			GameContext.audioManager.playSound("achiev_recieved", false, 8, false);
			
			showNow();
			isWindowShown = true;
			
			// Replaces any earlier auto-close timer so a previous popup's timeout cannot close
			// this one early.
			if (myCancelShowAchieveTooltipJob != null)
			{
				GameContext.jobProcessor.removeJob(myCancelShowAchieveTooltipJob);
			}
			
			myCancelShowAchieveTooltipJob = GameContext.jobProcessor.addJob(ConfigValues.TimeToShowAchieveFoundPopup(), delegate {
				cancelShow();
			}, "CancelShowAchieveTooltipJob");
		}
		
		public void cancelShow()
		{
			// The guard makes repeated calls, for example from both the timer and the OK button,
			// do the unblocking and script resume only once.
			if (isWindowShown)
			{				
				if (myCancelShowAchieveTooltipJob != null)
				{
					GameContext.jobProcessor.removeJob(myCancelShowAchieveTooltipJob);
					myCancelShowAchieveTooltipJob = null;
				}
				
				hideNow();
				isWindowShown = false;
				
				InputBlocker.setBlocked(false);

				ManuscriptEngine.allowExecution(true);
			}
		}
	}
}
