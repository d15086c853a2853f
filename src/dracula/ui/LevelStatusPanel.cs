/*
 * Drives the in-level status panel. onCreated finds the time bar and pause button and subscribes
 * to level, pause, darken and trigger events. initialize then binds one ResourceAmountUpdater per
 * resource variable, sizes the time bar from the level's maximum time, and schedules a repeating
 * job that drains the bar as levelTime grows. The workers text is shared state: the updater for
 * the workers variable registers its text object on the panel, and globalWorkersListenerHolder
 * appends a "/total" suffix to it. initialize must run after onCreated, because it uses the time
 * bar found there without a null check.
 */
using System;
using System.Collections.Generic;
using GameConfig;
using b;
using c;
using ni.animation.mesh;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.game.tutorial;
using ni.manuscript.expressions.functions;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui
{
  public class LevelStatusPanel : UIWindowBase
  {
    private static readonly Str str_levelNumberKey = Str.create("%level_number%");
    private static readonly Str strResource = Str.create("resource");
    private static readonly Str strLevelTime = Str.create("levelTime");

    /// <summary>
    /// Suffix for the workers count; empty until globalWorkersListenerHolder stores "/" plus the
    /// new total.
    /// </summary>
    private string globalWorkers = "";
    private List<ResourceAmountUpdater> myListeners = new List<ResourceAmountUpdater>();
    /// <summary>
    /// Holds one pop tween per resource variable name, built on that variable's first change and
    /// replayed on later ones.
    /// </summary>
    private readonly Dictionary<Str, Tween> myResourceTweens = new Dictionary<Str, Tween>();

    private List<CalcVarBase> myVariables;

    private TextObjectTMP myWorkersTextObject;
    private NIProgressbarMesh myTimeProgressBar;
    private Tween myTimeProgressBarBlinkingTween;
    private DraculaLevel myLevel;

    private JobHandle myTimeProgressbarUpdateJob;
    private NIButtonMesh myPauseButton;

    protected override void onCreated()
    {
      base.onCreated();
      myTimeProgressBar = getChildByName<NIProgressbarMesh>("TimeProgressBar");
      clearHoverCollider();
      // Stops draining the time bar once the levelCompleted trigger fires, so the bar freezes at
      // that value.
      GameContext.eventRouter.registerListener<TriggerCompletedEvent>(action =>
      {
        if (action.TRIGGER_ACTION == "levelCompleted")
          cancelTimeProgressbarUpdateJob();
      });

      myPauseButton = getChildByName<NIButtonMesh>("PauseButton");
      // The button is disabled and InLevel cleared only when the boot manager reports that the
      // pause menu opened.
      myPauseButton.addListener(btn =>
      {
        if (GameContext.getBootManager().openPauseMenu())
        {
          myPauseButton.setEnabled(false);
          LevelManager.InLevel = false;
        }
      });

      listenEvents<LevelLoadedEvent>(evt => { myPauseButton.setEnabled(true); });

      // Keeps the button and the InLevel flag in step with the pause window, so both are off while
      // it is open.
      listenEvents<PauseWindowEvent>(evt =>
      {
        myPauseButton.setEnabled(!evt.isOpen);
        LevelManager.InLevel = !evt.isOpen;
      });

      // Undoes the low-time warning by removing the blink tween and restoring the bar's default
      // HSBA.
      listenEvents<LevelUnLoadedEvent>(evt =>
      {
        if (myTimeProgressBarBlinkingTween != null)
          TweenManager.remove(myTimeProgressBarBlinkingTween);

        if (myTimeProgressBar != null)
        {
          myTimeProgressBar.myMeshAnimator.rendererHolder.setHSBA(RendererHolder.DefaultHSBA);
          myTimeProgressBar.myMeshAnimator.rendererHolder.updateShader();
        }
      });

      listenEvents<DarkenEvent>(evt =>
      {
        var levelObject = LevelObject.getLevelObject();
        if (levelObject != null)
          setLevelNumberText(EELevelObject.getLevelTitle(levelObject.getLevelNum()).ToString(), evt.isDarken);
      });
    }

    /// <summary>
    /// Rebuilds the workers text as current workers plus "/" and the total, so 3 workers with a
    /// total of 5 shows "3/5". This needs the workers updater to exist, since myWorkersTextObject
    /// is set only there.
    /// </summary>
    public void globalWorkersListenerHolder(CalcVarBase calcVar, IComparable oldValue,
      IComparable newValue)
    {
      globalWorkers = "/" + newValue;
      myWorkersTextObject.setTextAsIs(GameContext.logicManager.getVariable(SystemStrings.str_workers).getValue() + globalWorkers);
    }

    public void cancelTimeProgressbarUpdateJob()
    {
      if (myTimeProgressbarUpdateJob != null)
        GameContext.gameplayProcessor.removeJob(myTimeProgressbarUpdateJob);
    }

    public void initialize()
    {
      myTimeProgressBar.myMeshAnimator.rendererHolder.setHSBA(new Vector4(0, 0, 0, 1));

      myVariables = GameContext.logicManager.getVariables(strResource);
      for (var i = 0; i < myVariables.Count; i++)
      {
        // Text and icon children are looked up by variable name, and the icon's name carries an
        // "Icon" suffix.
        myListeners.Add(new ResourceAmountUpdater(this, myVariables[i],
          getChildByName<TextObjectTMP>(myVariables[i].getName().String),
          getChildByName<MeshAnimatorObject>(myVariables[i].getName().String + "Icon")));
      }

      myLevel = LevelObject.getLevelObject() as DraculaLevel;
      if (myTimeProgressBar != null && myLevel != null)
      {
        myTimeProgressBar.setMinValue(0);
        // The bar's range is the level's maximum time scaled by 1.1538461, and the bar starts
        // full.
        myTimeProgressBar.setMaxValue(myLevel.getLevelMaxTime() * 1.1538461f);
        myTimeProgressBar.setValue(myTimeProgressBar.getMaxValue(), true);
      }

      // Removing any earlier job first keeps a repeated initialize from running two drain jobs.
      cancelTimeProgressbarUpdateJob();
      if (GameContext.isLevelTimerActive())
      {
        myTimeProgressbarUpdateJob = GameContext.gameplayProcessor.addJob(250, () =>
        {
          if (myLevel != null && myTimeProgressBar != null)
          {
            // The remaining value is the maximum minus the elapsed levelTime, so a maximum of 150
            // and a levelTime of 60 gives 90.
            var newValue = myTimeProgressBar.getMaxValue() -
                           TypeConvert.asFloat(GameContext.logicManager.getVariable(strLevelTime).getValue());
            // At or below about 6.67% of the maximum (10 when the maximum is 150), draining stops
            // and the bar blinks. The blink tween is built once and replayed afterwards.
            if (newValue <= 0.066666f * myTimeProgressBar.getMaxValue())
            {
              cancelTimeProgressbarUpdateJob();
              if (myTimeProgressBarBlinkingTween == null)
              {
                myTimeProgressBarBlinkingTween =
                  new TweenSequence(new Tween[] { TweenFactory.tweenAlpha(myTimeProgressBar.myMeshAnimator, false, 1f, 0f, 1f, null) }, false).play(true);
              }

              myTimeProgressBarBlinkingTween.play();
              TweenManager.add(myTimeProgressBarBlinkingTween);
            }

            // The bar still receives this value on the tick that crosses the threshold.
            myTimeProgressBar.setValue(newValue, false);
          }
        }, "TimeProgressbarUpdateJob", true);
      }


      setLevelNumberText(EELevelObject.getLevelTitle(LevelObject.getLevelObject().getLevelNum()).ToString());
    }

    /// <summary>
    /// Formats the localized level label with the title. One color tag is used when the screen is
    /// darkened, either by the event or by the tutorial's darken mode, and another otherwise.
    /// </summary>
    public void setLevelNumberText(string levelNumber, bool isDarken = false)
    {
      if (isDarken || TutorialManager.isDarkenMode)
        setTextAsIs("LevelNumberText",
          string.Format(GameContext.locale.getText(str_levelNumberKey), "<color=#CFCFCF>" + levelNumber));
      else
        setTextAsIs("LevelNumberText",
          string.Format(GameContext.locale.getText(str_levelNumberKey), "<color=#C1E056>" + levelNumber));
    }

    /// <summary>
    /// Binds one resource variable to its text and icon, and subscribes itself to that variable's
    /// value changes.
    /// </summary>
    private class ResourceAmountUpdater
    {
      private readonly TextObjectTMP myTextObject;
      private readonly Str varName;
      private readonly LevelStatusPanel myPanel;
      private readonly MeshAnimatorObject myIcon;

      public ResourceAmountUpdater(LevelStatusPanel panel, CalcVarBase calcVar, TextObjectTMP textObject,
        MeshAnimatorObject resIcon)
      {
        varName = calcVar.getName();
        myPanel = panel;
        myTextObject = textObject;
        myIcon = resIcon;
        calcVar.addValueListener(varListenerHolder);
        // The initial text uses locale digit grouping when it is enabled, and the raw value string
        // otherwise.
        var formattedValue = GameConfig2.isDigitGroupingUsed()
          ? StringUtils.formatNumber(TypeConvert.asInt(calcVar.getValue()),
            GameContext.locale.getText(DraculaStrings.str_digitGroupingSymbolKey))
          : calcVar.getValue().ToString();
        if (varName == Str.create("workers"))
        {
          myPanel.myWorkersTextObject = myTextObject;
          myTextObject.setTextAsIs(formattedValue + myPanel.globalWorkers);
        }
        else
          myTextObject.setTextAsIs(formattedValue);
      }

      public void varListenerHolder(CalcVarBase calcVar, float oldValue, float newValue)
      {
        if (myTextObject != null)
        {
          // The displayed value is clamped to 0..999, so 1200 shows 999 and -5 shows 0. Only the
          // workers text gets the global suffix.
          var convertedValue = Mathf.Clamp(TypeConvert.asInt(newValue), 0, 999);
          myTextObject.setTextAsIs(StringUtils.formatInt(convertedValue) + (myTextObject == myPanel.myWorkersTextObject ? myPanel.globalWorkers : ""));
        }

        if (myIcon != null)
        {
          Tween tween;
          if (!myPanel.myResourceTweens.ContainsKey(varName))
          {
            tween = TweenFactory.createPopTween(myIcon.transform, false);
            myPanel.myResourceTweens.Add(varName, tween);
          }
          else
          {
            myPanel.myResourceTweens.TryGetValue(varName, out tween);
          }

          // Each change replays the pop tween and re-adds it to the tween manager.
          tween.play();
          TweenManager.add(tween);
        }
      }
    }
  }
}
