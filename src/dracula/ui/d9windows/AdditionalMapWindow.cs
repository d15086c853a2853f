/*
 * Base window for the additional map screens. It finds a "CounterText" child that subclasses fill
 * as "found/total". It pins the back button bottom-left and slides the logo with the screen
 * aspect. On a back press it fires AdditionalMapWindowClosedEvent before the base handling runs.
 */
using GameConfig;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.ui;
using UnityEngine;

namespace dracula.ui.d9windows
{
	public class AdditionalMapWindow : UIWindowBase
	{
		protected TextObjectTMP myCounterText;
		
		protected override void onCreated()
		{
			base.onCreated();
			myCounterText = getChildByName<TextObjectTMP>("CounterText");
		}

		protected override void setBackButtonPosition()
		{
			DraculaUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
		}

		protected override void setLogoPosition()
		{
			if(myLogo != null)
			{
				const float xLeft = 2.58f;
				const float xRight = 3.88f;
				const float scaleDiff = 1.3f;
				
				// Logo offset is interpolated from 2.58 at 4:3 to 3.88 at 16:9 and clamped to that
				// range. An aspect halfway between the two gives 2.58 + 1.3 × 0.5 = 3.23, measured
				// from the camera's left edge.
				float x = Mathf.Clamp(xLeft + scaleDiff * (CameraUtils.getAspect() - CameraUtils.ASPECT_4_BY_3)/(CameraUtils.ASPECT_16_BY_9 - CameraUtils.ASPECT_4_BY_3), xLeft, xRight);
				myLogo.transform.position = PositionHelper.setX(myLogo.transform.position, CameraUtils.getMinX() + x);
			}
		}

		protected override void processBackButtonPress(string buttonAction)
		{
			// The event fires before the base handler, so listeners run while the window still
			// exists.
			GameContext.eventRouter.fireEvent(new AdditionalMapWindowClosedEvent());
			base.processBackButtonPress(buttonAction);
		}
		
		protected virtual void setCounterTextValue(int numerator, int denominator)
		{
			if(myCounterText != null)
			{
				// Produces text like "3/7"; windows without the child skip it silently.
				myCounterText.setTextAsIs(numerator + "/" + denominator);
			}
		}
	}

	public class AdditionalMapWindowClosedEvent : AbstractEvent
	{
		
	}
}
