/*
 * Shows the level-complete popup with up to three animated stars, the player's time and best time
 * while a game is running, and Restart and Next buttons. onCreated looks up the child objects once
 * and records each star's rest position. initialize must then run before each showing: it resets
 * the stars, fills in the times, starts the star animations and chooses what Next does. Every
 * tween and delayed job that initialize creates goes into two lists. cancelJobsAndTweens uses
 * those lists to stop everything, both at the start of initialize and from onHide.
 */
using UnityEngine;
using System.Collections.Generic;
using b;
using c;
using GameConfig;
using ni.core;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using ni.utils.math;
using ni.utils.str;

namespace dracula.ui
{
    public class LevelWinPopup : UIWindowBase
    {
        /// <summary>
        /// Every tween initialize creates for the stars, kept so cancelJobsAndTweens can stop and
        /// destroy them.
        /// </summary>
        private List<Tween> myTweens = new List<Tween>();
        /// <summary>
        /// Delayed jobs that start each star's tweens, removed on cancel so that none fires for a
        /// star that was reset.
        /// </summary>
        private List<JobHandle> myJobs = new List<JobHandle>();
        private TextObjectTMP myYourTimeLabel;
        private MeshAnimatorObject[] myStars = new MeshAnimatorObject[3];
        /// <summary>
        /// Rest positions are read once in onCreated, and every animation starts and ends at them,
        /// so repeated initialize calls do not drift the stars.
        /// </summary>
        private Vector3[] myStarLocalPositions = new Vector3[3];
        private NIButtonMesh myNextButton;
        private NIButtonMesh myRestartButton;

        protected override void onCreated()
        {
            base.onCreated();
            myYourTimeLabel = getChildByName<TextObjectTMP>("YourTimeLabel");

            for (int i = 0; i < myStars.Length; i++)
            {
                myStars[i] = getChildByName<MeshAnimatorObject>("Star" + i);
                myStarLocalPositions[i] = myStars[i].transform.localPosition;
            }

            myRestartButton = getChildByName<NIButtonMesh>("RestartButton");
            // Restart only closes the popup here; initialize enables the button again on the next
            // showing.
            myRestartButton.addListener(btn =>
            {
                hideNow();
                return;
            });
            myNextButton = getChildByName<NIButtonMesh>("NextButton");
        }

        public void initialize()
        {
            // Stops the previous run's jobs and tweens first, so a second call does not leave two
            // animations driving the same star.
            cancelJobsAndTweens();
            // Used when no game is running: all three stars are shown and the time label is
            // hidden.
            int starCnt = 3;
            bool isInGame = GameContext.isInGame();
            if (!isInGame)
            {
                myYourTimeLabel.setActive(false);
            }
            else
            {
                myYourTimeLabel.setActive(true);
                // In a game the star count and both times come from the logic manager's level
                // variables; the times are passed through millisecondsToMMSSTimeString.
                starCnt = TypeConvert.asInt(GameContext.logicManager.getVariable(Str.create("lastLevelStars")).getValue());
                setTextAsIs("YourTimeValue", StringUtils
                    .millisecondsToMMSSTimeString(TypeConvert.asInt(GameContext.logicManager.getVariable(Str.create("lastLevelTime")).getValue())));
                setTextAsIs("BestTimeValue", StringUtils
                    .millisecondsToMMSSTimeString(TypeConvert.asInt(GameContext.logicManager.getVariable(Str.create("lastLevelBestTime")).getValue())));
            }
            myNextButton.setEnabled(true);
            myRestartButton.setEnabled(true);
            float delay = 2;
            for (int i = 0; i < 3; i++)
            {
                // Each star, shown or hidden, is first pushed back by 0.1 in z from its rest
                // position; the second half of the x animation puts z back to the rest value.
                myStars[i].transform.localPosition = PositionHelper.setZ(myStarLocalPositions[i], myStarLocalPositions[i].z + 0.1f);
                if (i < starCnt)
                {
                    myStars[i].setActive(true);
                    // These are per-iteration locals, so each closure below works on its own star
                    // and rest position rather than the last loop value.
                    BaseObject star = myStars[i];
                    Vector3 pos0 = myStarLocalPositions[i];
                    // The x sweep goes out to -5 or +5, chosen at random with equal chance, then
                    // comes back to the rest x.
                    float moveOffset = Random.Range(-1f, 1f) < 0 ? -5f : 5f;
                    Tween starTweenX = new TweenSequence(new Tween[] {
                    new FloatTween(1f, pos0.x, moveOffset, EaseFunctions.OutTween, (value) =>
                    {
                        float val = (float)value;
                        star.transform.localPosition = new Vector3(val, star.transform.localPosition.y, pos0.z + 0.1f);
                        // Both the Unity transform and the TransformDataComponent are written on
                        // every step to keep the two in sync; the same pairing repeats in each
                        // tween below.
                        star.TransformDataComponent.setPosition(new Vector3(val, star.TransformDataComponent.y, pos0.z + 0.1f));
                        return;
                    }, false),
                    new FloatTween(1f, moveOffset, pos0.x, EaseCurves.InTween, (value) =>
                    {
                        float val = (float)value;
                        star.transform.localPosition = new Vector3(val, star.transform.localPosition.y, pos0.z);
                        star.TransformDataComponent.setPosition(new Vector3(val, star.TransformDataComponent.y, pos0.z));
                        return;
                    }, false) }, false);
                    myTweens.Add(starTweenX);
                    // The star drops in from above: it rises from 2 to 3 above the rest height,
                    // then falls onto the rest y.
                    Tween starTweenY = new TweenSequence(new Tween[] {
                        new FloatTween(1, pos0.y + 2f, pos0.y + 3, EaseFunctions.OutTween, (value) =>
                        {
                            float val = (float)value;
                            star.transform.localPosition = new Vector3(star.transform.localPosition.x, val, star.transform.localPosition.z);
                            star.TransformDataComponent.setPosition(new Vector3(star.TransformDataComponent.x, val, star.TransformDataComponent.z));
                            return;
                        }, false),
                        new FloatTween(1, pos0.y + 3, pos0.y, EaseCurves.InTween, (value) =>
                        {
                            float val = (float)value;
                            star.transform.localPosition = new Vector3(star.transform.localPosition.x, val, star.transform.localPosition.z);
                            star.TransformDataComponent.setPosition(new Vector3(star.TransformDataComponent.x, val, star.TransformDataComponent.z));
                            return;
                        }, false) }, false);
                    // The landing sound plays once for each shown star, when its fall completes.
                    starTweenY.setCompleteDelegate(new TweenCompleteCallback(() =>
                    {
                        GameContext.audioManager.playSound("win_star", false, 8, false);
                        return;
                    }));
                    myTweens.Add(starTweenY);
                    // Scale goes from 1.12 down to 0.94, pops to 1.64, then returns to 1; the z
                    // scale stays 1 throughout.
                    Tween scaleTween = new TweenSequence(new Tween[] {
                        new FloatTween(2, 1.12f, 0.94f, EaseFunctions.OutTween, (value) =>
                        {
                            float val = (float)value;
                            star.transform.localScale = new Vector3(val, val, 1);
                            star.TransformDataComponent.setScale(val, val);
                            return;
                        }, false),
                        new FloatTween(0.15f, 0.94f, 1.64f, EaseFunctions.OutTween, (value) =>
                        {
                            float val = (float)value;
                            star.transform.localScale = new Vector3(val, val, 1);
                            star.TransformDataComponent.setScale(val, val);
                            return;
                        }, false),
                        new FloatTween(0.15f, 1.64f, 1, EaseCurves.InTween, (value) =>
                        {
                            float val = (float)value;
                            star.transform.localScale = new Vector3(val, val, 1);
                            star.TransformDataComponent.setScale(val, val);
                            return;
                        }, false) }, false);
                    myTweens.Add(scaleTween);
                    // The endless z spin has no natural end, so only cancelJobsAndTweens stops it.
                    FloatTween rotateTween = TweenFactory.tweenRotateZInfLoop(star.transform, 1f, 2.3f);
                    myTweens.Add(rotateTween);
                    // The tweens are added to TweenManager only when this job runs, which staggers
                    // the stars: the delay is i * 2 * 200, giving 0, 400 and 800 for stars 0 to 2.
                    myJobs.Add(GameContext.jobProcessor.addJob((int)((float)(i * delay) * 200), new JobCallback(() =>
                    {
                        TweenManager.add(rotateTween);
                        TweenManager.add(starTweenX);
                        TweenManager.add(starTweenY);
                        TweenManager.add(scaleTween);
                        return;
                    }), "startStarTweenJob" + i.ToString(), false));
                }
                else
                {
                    // Stars past the earned count stay hidden and get no tweens or job.
                    myStars[i].setActive(false);
                }
            }

            setNextButtonAction();
        }

        /// <summary>
        /// Listeners are cleared first so repeated initialize calls do not stack them. The branches
        /// are checked in order. For example, with collector edition, 10 regular maps and 5 extra
        /// maps: level 15 or more opens the authors window; level 10 goes to the menu until the
        /// unlock flag for this mode is set; levels 10 to 14 go to the extra map; below 10 goes to
        /// the map. Without collector edition, level 10 or more opens the authors window.
        /// </summary>
        private void setNextButtonAction()
        {
            LevelObject levelObj = LevelObject.getLevelObject();
            // With no level object, the Next button keeps whatever listeners and action it already
            // had.
            if (levelObj != null)
            {
                myNextButton.removeAllListeners();
                int levelNum = levelObj.getLevelNum();

                bool hasNext = false;
                if (GameConfig2.isCollectorEdition())
                {
                    hasNext = levelNum >= GameConfig2.getMaxRegularMaps() + GameConfig2.getMaxExtraMaps();
                }
                else
                {
                    hasNext = levelNum >= GameConfig2.getMaxRegularMaps();
                }

                if (hasNext)
                {
                    // No action name is set on this path; the listener hides the popup and opens
                    // the authors window, whose back button goes to the menu.
                    myNextButton.BUTTON_ACTION = string.Empty;
                    myNextButton.addListener(btn =>
                    {
                        hideNow();
                        BaseBootManager.openAuthorsWindow().setBackButtonAction("GOTO_MENU");
                        return;
                    });
                    return;
                }

                if(GameConfig2.isCollectorEdition() && levelNum == GameConfig2.getMaxRegularMaps())
                {
                    // MainMenuWindow sets this per-mode flag when its extra-map unlock animation
                    // starts, so until then Next leads back to the menu, where that unlock is
                    // shown.
                    if (!GameContext.userProfile.isFlagSet(GameContext.currentGameplayMode() + "_EXTRA_UNLOCKING_SHOWN"))
                    {
                        myNextButton.BUTTON_ACTION = "GOTO_MENU";
                        myNextButton.addListener(btn =>
                        {
                            hideNow();
                            return;
                        });
                        return;
                    }
                }

                if (levelNum >= GameConfig2.getMaxRegularMaps())
                {
                    myNextButton.BUTTON_ACTION = "GOTO_EXTRA_MAP";
                    myNextButton.addListener(btn =>
                    {
                        hideNow();
                        return;
                    });
                    return;
                }

                myNextButton.BUTTON_ACTION = "GOTO_MAP";
                myNextButton.addListener(btn =>
                {
                    hideNow();
                    return;
                });
                return;
            }
            return;
        }

        public override void showNow()
        {
            // Opens with fog; the window is registered as a System window inside the callback
            // passed to openWithFog.
            GameContext.windowManager.openWithFog(this, delegate
            {
                GameContext.windowManager.addWindow(this, WindowType.System);
                return;
            }, null);
        }

        protected override void onHide()
        {
            // Stops the star jobs and tweens, including the endless spin, once the popup is
            // hidden.
            cancelJobsAndTweens();
        }

        private void cancelJobsAndTweens()
        {
            // Jobs go first, because a pending job would otherwise add tweens to TweenManager
            // after they are destroyed below.
            for (int i = 0; i < myJobs.Count; i++)
            {
                GameContext.jobProcessor.removeJob(myJobs[i]);
            }
            myJobs.Clear();
            for (int i = 0; i < myTweens.Count; i++)
            {
                if(myTweens[i] != null)
                {
                    myTweens[i].stop(false);
                    myTweens[i].destroy(false);
                }
            }
            myTweens.Clear();
        }
    }
}
