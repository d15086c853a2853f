/*
 * Shows a message with a blinking "click to continue" hint that closes itself on the next mouse
 * click. The click listener is attached only after a 100 ms job, so clicks within that span do not
 * close it. On destroy it stops the hint tween, invokes myClosedDelegate if set and removes the
 * click listener.
 */
using UnityEngine;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.events;
using ni.ui;
using ni.utils;
using GameConfig;
using b;
using c;

namespace dracula.ui
{
    public class AnyClickWindow : UIWindowBase
    {
        /// <summary>
        /// Optional callback, invoked from the destroy handler however the window gets destroyed.
        /// </summary>
        public VoidCallback myClosedDelegate;

		private TextObjectTMP myClickToContinueText;
        private TextObjectTMP myText;

        private Tween myClickToContinueTextTween;

        private IListenerHolder myClickEventListener;

		private const int clickListenerDelayInMilliseconds = 100;
        
		protected override void onCreated()
		{
			base.onCreated();
			
			myText = getChildByName<TextObjectTMP>("TutorialText");
			myClickToContinueText = getChildByName<TextObjectTMP>("ClickToContinueText");
			
			myClickToContinueTextTween = new TweenSequence(
				TweenFactory.tweenAlpha(myClickToContinueText, false, 1f, 0f, 1f, null)
			).play(true);
			
			TweenManager.playTweenNow(myClickToContinueTextTween);

			// Until this job runs, myClickEventListener is still null. That is why the destroy
			// handler checks it before unlistening.
			GameContext.jobProcessor.addJob(clickListenerDelayInMilliseconds, delegate {
				myClickEventListener = listenEvents<MouseClickEvent>(delegate(MouseClickEvent evt) { 
					destroy();
				});
			}, "ClickEventListenerDelayJob");
			
			addDestroyHandler(delegate {
				if (myClickToContinueTextTween != null)
				{
					TweenManager.stopTween(myClickToContinueTextTween);
					myClickToContinueTextTween.destroy(false);
				}
				
				if (myClosedDelegate != null)
                {
				    myClosedDelegate();
                }

			    if (myClickEventListener != null)
			    {
			        myClickEventListener.unlisten();
			    }
			});
		}
        /// <summary>
        /// Does nothing if the template has no "TutorialText" child.
        /// </summary>
        public void setText(string text)
        {
            if (myText != null)
            {
                myText.setText(text);
            }
        }
    }
}
