/*
 * Tutorial tooltip box that loads its layout from a window file, fills in text, wires a
 * hide-tutorials checkbox to the user profile, and places itself on screen away from a target
 * point. Callers set the text, target position, target distance and mouse-icon flag before setup,
 * because onSetup reads them once. Placement goes through setBoxPosition(). getOutermostPoint
 * picks the screen corner farthest from the target, the box moves from the target toward that
 * corner by the target distance, and the overload clamps it inside the camera bounds.
 */
using UnityEngine;

namespace ni.game.tutorial
{
	public class BaseTutorialWindow : ni.ui.tooltip.TooltipBase
	{
		protected override ni.game.based.BaseObject getContent()
		{
			ni.ui.UIWindowBaseObject obj = GameConfig.GameContext.windowManager.createAsControl<ni.ui.UIWindowBaseObject>(str_TutorialBoxPath.String);
			obj.loadFromFile(str_TutorialBoxPath);

			return obj;
		}

		private static readonly ni.utils.str.Str str_TutorialBoxPath = ni.utils.str.Str.create("Data/Windows/Tutorial");

		protected string myText;

		protected ni.game.based.text.TextObjectTMP myTutorialText;
		protected Vector3 myOriginalTutorialTextPosition;

		protected ni.game.based.ui.NICheckboxMesh myHideTutorialsCheckbox;
		protected ni.game.based.text.TextObjectTMP myClickToContinueText;
		protected ni.game.based.text.TextObjectTMP myHideTutorialsText;

		private GameConfig.Tween myClickToContinueTextTween;
		
		protected ni.game.based.MeshAnimatorObject myMouseIcon;
		
		protected float myTargetToBoxDistance;
		
		protected ni.animation.mesh.MeshAnimator myTooltipMainWindowAsMeshAnimator;

		protected override void onCreated()
		{
			base.onCreated();

			registerForUpdates();

			// The click-to-continue tween is created in onSetup, but it is removed only here, when
			// the window is destroyed.
			addDestroyHandler(new ni.events.HookHandler(() =>
			{
				GameConfig.TweenManager.remove(myClickToContinueTextTween);
			}));
		}
		
		public void setBoxText(string text)
		{
			myText = text;
		}
		
		public void setTargetDistance(float distance)
		{
			myTargetToBoxDistance = distance;
		}

		protected Vector2 myTargetPosition = Vector2.zero;
		
		public void setTargetPosition(Vector2 position)
		{
			myTargetPosition = position;
		}

		private bool myIsShowMouseIcon = true;

		public void setShowMouseIcon(bool isVisible)
		{
			myIsShowMouseIcon = isVisible;
		}

		protected Vector2 getHideTutorialsCheckboxSize()
		{
			if (myHideTutorialsCheckbox != null)
			{
				return myHideTutorialsCheckbox.calculateMaxAABB().size;
			}

			return Vector2.zero;
		}

		protected override void onSetup(ni.game.based.BaseObject tooltipOwner)
		{
			myTooltipMainWindowAsMeshAnimator = this.getChildByName<ni.animation.mesh.MeshAnimator>("TooltipMainWindow");

			myHideTutorialsCheckbox = this.getChildByName<ni.game.based.ui.NICheckboxMesh>("HideTutorialsCheckbox");
			if (myHideTutorialsCheckbox != null)
			{
				// The profile key stores the opposite of the checkbox: checked means hide
				// tutorials. A stored true therefore shows an unchecked box, and the listener
				// writes the inverse back and saves.
				myHideTutorialsCheckbox.setChecked(!GameConfig.GameContext.userProfile.getBool("CURRENT_HINT_CHECKBOX_STATE", GameConfig.GameConfig2.isHintsShownByDefault()));
				myHideTutorialsCheckbox.addListener((sender) =>
				{
					GameConfig.GameContext.userProfile.setBoolValue("CURRENT_HINT_CHECKBOX_STATE", !myHideTutorialsCheckbox.isChecked());
					GameConfig.GameContext.userProfile.save(false);
				});
				myHideTutorialsCheckbox.addOnHoverEnterDelegate(new b.VoidCallback(() =>
				{
					// While the pointer is over the checkbox, WaitForClick.isWaitingAllowed is
					// cleared; leaving restores it.
					ni.manuscript.expressions.functions.WaitForClick.isWaitingAllowed = false;
				}));
				myHideTutorialsCheckbox.addOnHoverLeaveDelegate(new b.VoidCallback(() =>
				{
					ni.manuscript.expressions.functions.WaitForClick.isWaitingAllowed = true;
				}));

				TutorialManager.addObject(myHideTutorialsCheckbox.getEntity(), false);
			}

			myMouseIcon = this.getChildByName<ni.game.based.MeshAnimatorObject>("MouseIcon");
			if (myMouseIcon != null)
			{
				myMouseIcon.setActive(myIsShowMouseIcon);
			}
			
			myClickToContinueText = this.getChildByName<ni.game.based.text.TextObjectTMP>("ClickToContinueText");
			myHideTutorialsText = this.getChildByName<ni.game.based.text.TextObjectTMP>("HideTutorialsText");
			
			// ClickToContinueText is used without a null check, so the layout must contain it. It
			// is shown only together with the mouse icon.
			myClickToContinueText.setActive(myIsShowMouseIcon);
			if (myIsShowMouseIcon)
			{
				// The tween is built once per window and replayed on later setups.
				if (myClickToContinueTextTween == null)
				{
					myClickToContinueTextTween = new c.TweenSequence(GameConfig.TweenFactory.tweenAlpha(myClickToContinueText, false, 1f, 0f, 1f, null)).play(true);
				}
				GameConfig.TweenManager.playTweenNow(myClickToContinueTextTween);
			}
			
			myTutorialText = this.getChildByName<ni.game.based.text.TextObjectTMP>("TutorialText");
			if (myTutorialText != null)
			{
				// The text's starting position is saved before resizeBox, and resizeBox is called
				// only for non-empty text.
				myOriginalTutorialTextPosition = myTutorialText.transform.localPosition;
				if (!string.IsNullOrEmpty(myText))
				{
					myTutorialText.setText(myText);
					resizeBox();
				}
			}

			setBoxPosition();
			
			if (myTooltipMainWindowAsMeshAnimator != null)
			{
				GameConfig.PositionHelper.alignToPixels(myTooltipMainWindowAsMeshAnimator, myTooltipMainWindowAsMeshAnimator.transform.localPosition);
			}
		}

		public override float getWindowWidth()
		{
			if (myTooltipMainWindowAsMeshAnimator != null)
			{
				return myTooltipMainWindowAsMeshAnimator.getWindowWidth();
			}

			return base.getWindowWidth();
		}

		public override float getWindowHeight()
		{
			if (myTooltipMainWindowAsMeshAnimator != null)
			{
				return myTooltipMainWindowAsMeshAnimator.getWindowHeight();
			}

			return base.getWindowHeight();
		}

		protected virtual void resizeBox()
		{
		}

		public virtual Vector2 getOutermostPoint(Vector2 target)
		{
			// Candidates are the four camera corners inset by half the window size, where the box
			// centre keeps the box on screen. The farthest by squared distance wins, and ties keep
			// the earlier entry. With camera x -10..10, y -5..5 and a 4 by 2 window, the
			// candidates are (-8,-4), (-8,4), (8,-4), (8,4); for target (0,0) all tie at 80, so
			// (-8,-4) is returned.
			Vector2 size = getWindowSize() / 2;
			Vector2[] availablePositions = new Vector2[4]
			{
			new Vector2(ni.camera.CameraUtils.getMinX() + size.x, ni.camera.CameraUtils.getMinY() + size.y),
			new Vector2(ni.camera.CameraUtils.getMinX() + size.x, ni.camera.CameraUtils.getMaxY() - size.y),
			new Vector2(ni.camera.CameraUtils.getMaxX() - size.x, ni.camera.CameraUtils.getMinY() + size.y),
			new Vector2(ni.camera.CameraUtils.getMaxX() - size.x, ni.camera.CameraUtils.getMaxY() - size.y),
			};
			
			Vector2 result = availablePositions[0];
			
			float maxDist = 0;
			for (int i = 0; i < availablePositions.Length; i++)
			{
				Vector2 availablePos = availablePositions[i];
				float dist = (target - availablePos).sqrMagnitude;
				if (dist > maxDist)
				{
					maxDist = dist;
					result = availablePos;
				}
			}

			return result;
		}

		protected Vector2 getWindowSize()
		{
			if (myTooltipMainWindowAsMeshAnimator != null)
			{
				return myTooltipMainWindowAsMeshAnimator.calculateMaxAABB().size;
			}
			else
			{
				return calculateMaxAABB().size;
			}
		}

		protected void setBoxPosition()
		{
			Vector2 target = myTargetPosition;
			Vector2 posOfBox = getOutermostPoint(target);
				
			Vector2 vectorFromTargetToBox = posOfBox - target;
			// Continuing with distance 3: the direction (-8,-4)/8.94 gives a point near
			// (-2.68,-1.34). A zero distance leaves the point on the target.
			Vector2 pointTargetToBox = target + vectorFromTargetToBox.normalized * myTargetToBoxDistance;
			setBoxPosition(pointTargetToBox.x, pointTargetToBox.y);
		}

		public virtual void setBoxPosition(float x, float y)
		{
			// The incoming point is a centre. Subtracting half the width and adding half the
			// height gives the top-left corner, which is rounded and clamped so the whole box
			// stays inside the camera. From (-2.68,-1.34) with a 4 by 2 box: x -4.68 within
			// -10..6, y -0.34 within -3..5.
			Vector2 size = getWindowSize();

			x = Mathf.Clamp(ni.utils.math.NIMathUtils.roundXdigits(x - size.x / 2, 2), ni.camera.CameraUtils.getMinX(), ni.camera.CameraUtils.getMaxX() - size.x);
			y = Mathf.Clamp(ni.utils.math.NIMathUtils.roundXdigits(y + size.y / 2, 2), ni.camera.CameraUtils.getMinY() + size.y, ni.camera.CameraUtils.getMaxY());
				
			transform.position = new Vector3(x, y, transform.position.z);
		}
	}
}
