/*
 * Displays one task as a line of text, with a delimiter mesh and a line mesh stretched across the
 * text to mark completion. onCreated must run before SetTask, because SetTask writes to the text
 * and line objects it builds. SetTask binds the panel to a task, removes its two delegates from
 * any previous task, and keeps the text in step with trigger events that report progress toward
 * the first sub-condition. On a state change the line is shown through a scale tween whose end
 * fires an updateTasksPanel action event.
 */
using System;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic;
using ni.utils.str;
using UnityEngine;
using GameConfig;
using App.Events;
using e;
namespace CameraEffects
{
	public class TaskContainer : DisplayObject
	{
		/// <summary>
		/// Holds one tween-complete callback that asks the tasks panel to update; it is created on
		/// first use and shared by every panel.
		/// </summary>
		[Serializable]
		private sealed class TasksPanelRefresher
		{
            public static TweenCompleteCallback CachedDelegate;
            public static readonly TasksPanelRefresher Instance = new TasksPanelRefresher();
			public TasksPanelRefresher()
			{
			}
            internal void FireUpdate()
            {
                GameContext.eventRouter.fireEvent<ni.game.gameresources.events.ActionEvent>(new ni.game.gameresources.events.ActionEvent("updateTasksPanel"));
            }

		}
        /// <summary>
        /// Built anew for each SetTask call, holding the panel and that call's localized task text
        /// so its callbacks keep using that text.
        /// </summary>
        private sealed class TaskUpdateContext
        {
            public TaskContainer Panel;
            public string localizedTaskText;
            public TaskUpdateContext()
            {
            }
            /// <summary>
            /// Runs when the task state changes: true shows the line and plays its tween, false
            /// hides it, and in both cases the font style follows the flag.
            /// </summary>
            internal void ApplyCompletionState(bool bgtasklineBack)
            {
                if (bgtasklineBack)
                {
                    // The show tween is stored on the line's tween container, so it is built once
                    // per line and replayed on later completions.
                    TweenContainerComponent component = this.Panel.myTaskCompleteLine.getEntity().getComponent<TweenContainerComponent>(TweenContainerComponent.index);
                    Tween tween = component.getTween(SystemStrings.str_show);

                    if (tween == null)
                    {
                        tween = this.Panel.CreateLineTween();
                        component.addTween(SystemStrings.str_show, tween);
                        tween.setCompleteDelegate(TasksPanelRefresher.CachedDelegate ?? (TasksPanelRefresher.CachedDelegate = new TweenCompleteCallback(TasksPanelRefresher.Instance.FireUpdate)));
                    }
                    tween.play();
                    TweenManager.add(tween);
                }
                this.Panel.myTaskCompleteLine.setActive(bgtasklineBack);
                this.Panel.myTaskText.setFontStyle(bgtasklineBack ? TaskContainer.str_TaskCompletedTextFontStyle : TaskContainer.str_TaskTextFontStyle);
            }
        }
		/// <summary>
		/// Bound to trigger events only when the localized text has a {0} slot for progress.
		/// </summary>
		private sealed class TaskTriggerContext
		{
			public string finishVal;
			public TaskUpdateContext Context;
			public TaskTriggerContext()
			{
			}
			internal void OnTriggerEvent(TriggerEvent e)
			{
				// Progress is shown only for an unfinished task whose sub-condition uses >=;
				// current 3 and target 10 fill the template with "3" and "10" before it goes into
				// {0}.
				if (!this.Context.Panel.myTask.isComplete() && e.TRIGGER_SUB_CONDITION.getOp() == ">=")
				{
					int target = ni.utils.math.TypeConvert.asInt(e.TRIGGER_SUB_CONDITION.getValue());
					int current = ni.utils.math.TypeConvert.asInt(e.TRIGGER_SUB_CONDITION.getCalcVar().getValue());
					string arg = string.Format(GameContext.locale.getText(dracula.DraculaStrings.str_taskTemplateKey), ni.utils.str.StringUtils.formatInt(current), ni.utils.str.StringUtils.formatInt(target));
					this.Context.Panel.myTaskText.setTextAsIs(string.Format(this.Context.localizedTaskText, arg));
					this.Context.Panel.UpdateCompleteLinePosition();
					return;
				}
				// Any other case, including a completed task, puts only the target value captured
				// in SetTask into {0}.
				this.Context.Panel.myTaskText.setTextAsIs(string.Format(this.Context.localizedTaskText, this.finishVal));
				this.Context.Panel.UpdateCompleteLinePosition();
			}
		}
		private static readonly Str str_TaskTextFontStyle = Str.create("BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue");
		private static readonly Str str_TaskCompletedTextFontStyle = Str.create("BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue");
		private static readonly Str str_DelimeterResource = Str.create("bgtasckline");
		private static readonly Str str_TaskLineResource = Str.create("tasklinecomplete");
		/// <summary>
		/// The line sits at the same x and y as the text but 0.01 further along z, so the two don't
		/// share a depth.
		/// </summary>
		private static readonly Vector3 taskTextPosition = new Vector3(0.25f, -0.18f, -0.22f);
		private static readonly Vector3 taskLinePosition = new Vector3(0.25f, -0.18f, -0.23f);
		private const float defaultXOffset = 0.5f;
		private TextObjectTMP myTaskText;
		private MeshAnimatorObject myTaskDelimeter;
		private MeshAnimatorObject myTaskCompleteLine;
		/// <summary>
		/// Unscaled mesh width, read before any scaling; the scale factors divide by it to make the
		/// line span the text.
		/// </summary>
		private float myTaskCompleteLineOriginalWidth;
		private float myTaskTextWidth;
		private Task myTask;
		private Task.TriggerEventDelegate myTaskTriggerEventDelegate;
		private Task.OnChangeStateDelegate myTaskOnChangeStateDelegate;
		protected override void onCreated()
		{
			this.myTaskText = createObject<TextObjectTMP>(null, true);
			this.myTaskText.name = "TaskText";
			PositionHelper.setupRect(this.myTaskText.getRectTransform(), 1f);
			// A left pivot makes the text grow to the right from taskTextPosition, which
			// UpdateCompleteLinePosition relies on.
			this.myTaskText.getRectTransform().pivot = new Vector2(0f, 0.5f);
			this.myTaskText.setAlignment(NITextAlignmentOptions.Left);
            this.myTaskText.setFontStyle(TaskContainer.str_TaskTextFontStyle);
			addChild(this.myTaskText, default(Vector3), false);
			this.myTaskText.transform.localPosition = taskTextPosition;
			this.myTaskDelimeter = createObject<MeshAnimatorObject>(null, true);
			this.myTaskDelimeter.setMesh(str_DelimeterResource);
			addChild(this.myTaskDelimeter, default(Vector3), false);
			this.myTaskCompleteLine = createObject<MeshAnimatorObject>(null, true);
			this.myTaskCompleteLine.setMesh(str_TaskLineResource);
			addChild(this.myTaskCompleteLine, default(Vector3), false);
			this.myTaskCompleteLineOriginalWidth = this.myTaskCompleteLine.getAABBSize().x;
			this.myTaskCompleteLine.transform.localPosition = taskLinePosition;
		}
		public void SetTask(Task task)
		{
            TaskUpdateContext context = new TaskUpdateContext();
            context.Panel = this;
			// Delegates are removed from the old task first so it stops writing into this panel.
			if (this.myTask != null)
			{
				this.myTask.removeTriggerEventDelegate(this.myTaskTriggerEventDelegate);
				this.myTask.removeOnChangeStateDelegate(this.myTaskOnChangeStateDelegate);
			}
			this.myTask = task;
			context.localizedTaskText = GameContext.locale.getText(this.myTask.getLocalizedName());
            this.myTaskText.setFontStyle(TaskContainer.str_TaskTextFontStyle);
			if (context.localizedTaskText.Contains("{0}"))
			{
				TaskTriggerContext triggerContext = new TaskTriggerContext();
                triggerContext.Context = context;
				// Only sub-condition 0 is read: its value is the target, and its calc var's value
				// is the current amount.
				triggerContext.finishVal = ni.utils.str.StringUtils.formatAsInt(this.myTask.getSubCondition(0).getValue());
				string arg = ni.utils.str.StringUtils.formatAsInt(this.myTask.getSubCondition(0).getCalcVar().getValue());
				string arg2 = string.Format(GameContext.locale.getText(dracula.DraculaStrings.str_taskTemplateKey), arg, triggerContext.finishVal);
				string text = string.Format(triggerContext.Context.localizedTaskText, arg2);
                this.myTaskText.setTextAsIs(text);
				this.UpdateCompleteLinePosition();
				this.myTaskTriggerEventDelegate = this.myTask.addTriggerEventDelegate(new Task.TriggerEventDelegate(triggerContext.OnTriggerEvent));
			}
			else
			{
                this.myTaskText.setTextAsIs(context.localizedTaskText);
				this.UpdateCompleteLinePosition();
			}
			bool isComplete = this.myTask.isComplete();
			if (isComplete)
			{
				// An already complete task gets the full line at once, without the tween: text
				// width 2.0 and mesh width 0.7 give an x scale of (2.0 + 0.1) / 0.7 = 3.
				this.myTaskCompleteLine.transform.localScale = new Vector3((this.myTaskTextWidth + 0.1f) / this.myTaskCompleteLineOriginalWidth, 1f, 1f);
			}
			this.myTaskCompleteLine.setActive(isComplete);
			this.myTaskText.setFontStyle(isComplete ? str_TaskCompletedTextFontStyle : str_TaskTextFontStyle);
			this.myTaskOnChangeStateDelegate = this.myTask.addOnChangeStateDelegate(new Task.OnChangeStateDelegate(context.ApplyCompletionState));
		}
		/// <summary>
		/// Stores the text width for the scale math and puts the line's centre at the middle of the
		/// text: text x 0.25 and width 2 give line x 1.25, with y and z unchanged.
		/// </summary>
		private void UpdateCompleteLinePosition()
		{
			this.myTaskTextWidth = this.myTaskText.getTextWidth();
			Vector3 localPosition = this.myTaskCompleteLine.transform.localPosition;
			this.myTaskCompleteLine.transform.localPosition = new Vector3(this.myTaskText.transform.localPosition.x + this.myTaskTextWidth / 2f, localPosition.y, localPosition.z);
		}
		private Tween CreateLineTween()
		{
            return new c.FloatTween(0.5f, 0.01f, 1f, new TweenEase(EaseFunctions.OutTween), new c.FloatUpdateCallback(this.OnLineScaleUpdate), true);
		}
		/// <summary>
		/// Text width plus defaultXOffset, so a width of 2 gives 2.5.
		/// </summary>
		public float GetTextEndOffset()
		{
			return defaultXOffset + this.myTaskText.getTextWidth();
		}
		/// <summary>
		/// Tween update: the boxed float multiplies the full-width factor, so 0.5 at text width 2.0
		/// and mesh width 0.7 gives an x scale of 1.5.
		/// </summary>
		private void OnLineScaleUpdate(object e)
		{
			if (this.myTaskCompleteLine != null)
			{
				float scale = (float)e;
				this.myTaskCompleteLine.transform.localScale = new Vector3((this.myTaskTextWidth + 0.1f) / this.myTaskCompleteLineOriginalWidth * scale, 1f, 1f);
			}
		}
	}
}
