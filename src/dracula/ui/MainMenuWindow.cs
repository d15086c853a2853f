/*
 * Builds the main menu: the play and extra-map play buttons, gameplay-mode selection, options,
 * exit, the player greeting and one shared hover tooltip. onCreated runs setup methods that find
 * child objects by name and attach click and hover delegates. It then listens for gameplay-mode
 * and player changes to refresh the menu. Buttons stay disabled until a user profile exists, and
 * starting play disables them again. setupExtraMapLock shows a lock over the extra-map button; the
 * first time the extra maps are available in a gameplay mode, it plays a tutorial message and then
 * a fade-and-grow unlock animation, recorded by a per-mode profile flag.
 */
using UnityEngine;
using System.Collections.Generic;
using App.Events;
using b;
using c;
using GameConfig;
using ni.animation.mesh;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.tutorial;
using ni.ui;
using ni.utils.str;

namespace dracula.ui
{
    /// <summary>
    /// Factory for MainMenuWindow objects; both flags are passed straight to BaseObjectFabric.
    /// </summary>
    public class MainMenuWindowFabric : BaseObjectFabric<MainMenuWindow>
    {
        public MainMenuWindowFabric() : base(false, true)
        {
        }
    }

    public class MainMenuWindow : UIWindowBase
    {
        /// <summary>
        /// Holds entries for the play buttons, the hover zone and then the play-mode buttons.
        /// lockAllPlayModeButtons pairs the last entries by index with myPlayModeButtonList, which
        /// only holds the mode buttons, so the mode buttons must be added last.
        /// </summary>
        private readonly List<VoidCallback> myHoverEnterDelegateList = new List<VoidCallback>();
        /// <summary>
        /// Holds only the mode buttons that initPlayModeButton found, in call order: newbie,
        /// expert, relax.
        /// </summary>
        private readonly List<NIButtonMesh> myPlayModeButtonList = new List<NIButtonMesh>();

        //buttons
        public static readonly Str str_NewbieModeButtonName = Str.create("NewbieModeButton");
        public static readonly Str str_ExpertModeButtonName = Str.create("ExpertModeButton");
        public static readonly Str str_RelaxModeButtonName = Str.create("RelaxModeButton");
        private NIButtonMesh myExitButton;
        private NIButtonMesh myDebugMapButton;

        private TextObjectTMP myUserName;
        public static readonly Str str_helloPlayerKey = Str.create("%hello_player%");

        private NIButtonMesh myPlayButton;
        private NIButtonMesh myPlayButtonExtra;
        private NIButtonMesh myOptionsButton;
        private MeshAnimatorObject myPlayButtonExtraLocker;

        private TextObjectTMP myGameplayModeText;
        private NIButtonMesh myChangeGameplayModeButton0;
        private NIButtonMesh myChangeGameplayModeButton1;

        /// <summary>
        /// Static, so the first menu creates the tooltip and later menus reuse it; each menu hides
        /// it when created and again when destroyed.
        /// </summary>
        private static BonusButtonInfoPopup myGameplayModesTooltip;
        /// <summary>
        /// True from opening the fog window until the unlock fade ends or the mode changes;
        /// showGameplayModesTooltip does nothing while it is set.
        /// </summary>
        private bool isShowingLockAnimation = false;
        /// <summary>
        /// The locker fade (alpha 1 to 0) and grow (scale 1 to 1.3) of the unlock animation, both
        /// lasting removeLockerTweensDuration; each is null when it does not exist.
        /// </summary>
        private Tween myExtraUnlockingTween1 = null;
        private Tween myExtraUnlockingTween2 = null;
        private const float removeLockerTweensDuration = 3f;
        /// <summary>
        /// Fog window held for the unlock animation; while it is set, setupExtraMapLock starts no
        /// second sequence.
        /// </summary>
        private FogScreen myFogScreen = null;

        /// <summary>
        /// Where hover tooltips appear unless a caller passes another position.
        /// </summary>
        private static Vector3 defaultTooltipPosition = new Vector3(4.3f, 0.17f, 0);

        protected override void onCreated()
        {
            base.onCreated();

            // Without a profile every button is disabled; the PlayerChangedEvent handler enables
            // them once a player exists.
            if (!GameContext.userProfile.isCreated())
            {
                setAllButtonsEnabled(false);
            }

            //fire created event
            GameContext.eventRouter.fireEvent(new ActionEvent("mainMenuWindowCreated"));

            // After a mode change, any unlock tweens still running are dropped and the lock is set
            // up again, because the unlock-shown flag is kept per gameplay mode. An unlock cut
            // short ends as its fade would: tooltips free and the fog window closed.
            listenEvents<GameplayModeChangedEvent>(delegate (GameplayModeChangedEvent evt)
            {
                if (isShowingLockAnimation)
                {
                    isShowingLockAnimation = false;
                    myFogScreen.destroy();
                }
                if(myExtraUnlockingTween1 != null)
                {
                    TweenManager.remove(myExtraUnlockingTween1);
                    myExtraUnlockingTween1.destroy(false);
                    myExtraUnlockingTween1 = null;
                }
                if(myExtraUnlockingTween2 != null)
                {
                    TweenManager.remove(myExtraUnlockingTween2);
                    myExtraUnlockingTween2.destroy(false);
                    myExtraUnlockingTween2 = null;
                }
                setupExtraMapLock();
                if (myGameplayModeText != null)
                {
                    // The label shows the localization key "%" + mode + "_mode%" for the new mode.
                    myGameplayModeText.setText("%" + GameContext.currentGameplayMode().String + "_mode%", string.Empty);
                }
            });

            listenEvents<PlayerChangedEvent>(delegate (PlayerChangedEvent evt)
            {
                // On a player change: show the greeting, enable the buttons and apply that
                // profile's tutorial permissions.
                string name = GameContext.userProfile.getName();
                setUserName(name);
                myUserName.setActive(true);
                // fontSharedMaterial is the TextMeshPro material shared by every text that uses
                // it, so these stencil values reach those texts as well.
                myUserName.getTextMesh().fontSharedMaterial.SetFloat("_Stencil", 0);
                myUserName.getTextMesh().fontSharedMaterial.SetFloat("_StencilComp", 3);
                setAllButtonsEnabled(true);
                LogicHelper.setTutorialsPermissions();
            });

            setupExitButton();
            setupOptionsButton();
            setupDebugMapButton();
            setupUserName();
            setupGameplayModeText();
            setupChangeGameplayModeButtons();
            setupPlayButtons();

            // This hover area is optional; entering it shows the current mode's description key,
            // and leaving it hides the tooltip.
            MeshAnimatorObject gameplayModeHoverZone = getChildByName<MeshAnimatorObject>("GameplayModeHoverZone");
            if (gameplayModeHoverZone != null)
            {
                VoidCallback onHoverEnterDel = delegate
                {
                    showGameplayModesTooltip("%" + GameContext.currentGameplayMode().String + "_mode_desc%");
                };
                gameplayModeHoverZone.addOnHoverEnterDelegate(onHoverEnterDel);
                myHoverEnterDelegateList.Add(onHoverEnterDel);
                gameplayModeHoverZone.addOnHoverLeaveDelegate(delegate ()
                {
                    if (myGameplayModesTooltip != null)
                    {
                        myGameplayModesTooltip.hidePopup(false, -1);
                    }
                });
            }

            // With an existing profile the tutorial permissions are set now; otherwise the
            // player-change handler sets them.
            if (GameContext.userProfile.isCreated())
            {
                LogicHelper.setTutorialsPermissions();
            }

            // Each call adds to myPlayModeButtonList and the hover list only if that child exists,
            // so the two lists stay paired.
            initPlayModeButton("NewbieModeButton", "%newbie_mode_desc%", DraculaStrings.str_newbie);
            initPlayModeButton("ExpertModeButton", "%expert_mode_desc%", DraculaStrings.str_expert);
            initPlayModeButton("RelaxModeButton", "%relax_mode_desc%", DraculaStrings.str_relax);

            // Created only when no earlier menu made one, then initialized with the map info popup
            // show and hide timeouts and added to the game context.
            if (myGameplayModesTooltip == null)
            {
                myGameplayModesTooltip = BaseObject.createObject<BonusButtonInfoPopup>(null, true);
                myGameplayModesTooltip.initialize(ConfigValues.MapInfoPopupShowTimeout(),
                    ConfigValues.MapInfoPopupHideTimeout(), 0.25f);
                GameContext.addObject(myGameplayModesTooltip);
            }
            // Hides any tooltip left over from a previous menu.
            myGameplayModesTooltip.hidePopup(true, -1);
            addDestroyHandler(delegate ()
            {
                myGameplayModesTooltip.hidePopup(true, -1);
            }, null);

            myPlayButtonExtraLocker = getChildByName<MeshAnimatorObject>("PlayButtonExtraLocker");
            // Runs after setupPlayButtons because it enables or disables myPlayButtonExtra.
            setupExtraMapLock();
        }

        /// <summary>
        /// Resets the locker, then takes one of three paths. If the extra maps are unavailable, the
        /// locker stays on and the extra button is disabled. If this mode's flag is already set, or
        /// debug config skips the animation, the locker is removed and the button is enabled.
        /// Otherwise the fog window and a tutorial message open, and the unlock animation starts
        /// when that message window closes.
        /// </summary>
        private void setupExtraMapLock()
        {
            if (myPlayButtonExtraLocker != null)
            {
                myPlayButtonExtraLocker.setActive(true);
                // Undoes the scale and alpha that an earlier unlock animation left, since this
                // method runs again after each mode change.
                myPlayButtonExtraLocker.transform.localScale = new Vector3(1, 1, 1);
                myPlayButtonExtraLocker.setAlpha(1f);
                if (LogicHelper.isExtraModeAvailable())
                {
                    // The flag name includes the current mode, so each gameplay mode shows the
                    // unlock once.
                    if (!GameContext.userProfile.isFlagSet(GameContext.currentGameplayMode()?.ToString() + "_EXTRA_UNLOCKING_SHOWN"))
                    {
                        // In debug builds, skipExtraUnlockingAnimation jumps straight to the
                        // unlocked state below.
                        if (!GameConfig2.isDebug() || !GameConfig2.skipExtraUnlockingAnimation())
                        {
                            if(myFogScreen == null)
                            {
                                myFogScreen = GameContext.windowManager.openWindow<FogScreen>(
                                    Str.create("Data/Windows/FogScreen"),
                                                 WindowType.Popup, null, false);
                                BaseObject fogObject = myFogScreen.getChildByName<BaseObject>("FogSprite");
                                if (fogObject != null)
                                {
                                    fogObject.setActive(false);
                                }
                            }
                            else
                            {
                                // A fog window is already held, so an unlock sequence is under
                                // way; the locker stays shown and nothing more is set up.
                                return;
                            }
                            isShowingLockAnimation = true;
                            // Runs when the tutorial message window closes: starts both locker
                            // tweens, creating each only once, then records and saves the flag.
                            VoidCallback delegateTutor = delegate
                            {
                                if(myExtraUnlockingTween1 == null)
                                {
                                    myExtraUnlockingTween1 = TweenFactory.tweenAlpha(myPlayButtonExtraLocker, false, 1, 0, removeLockerTweensDuration, null);
                                    myExtraUnlockingTween1.setCompleteDelegate(delegate
                                    {
                                        // On completion the lock mode ends, the fog closes, the
                                        // locker hides, the extra button is enabled with its hover
                                        // alpha animation, and the scale tween is stopped if it
                                        // still runs.
                                        isShowingLockAnimation = false;
                                        myFogScreen.destroy();
                                        myPlayButtonExtraLocker.setActive(false);
                                        if (myPlayButtonExtra != null)
                                        {
                                            MeshAnimator playButtonExtraMeshAnimator = myPlayButtonExtra.myMeshAnimator;
                                            myPlayButtonExtra.setEnabled(true);
                                            //for hover-animations
                                            Tween tween = TweenFactory.animateAlpha(playButtonExtraMeshAnimator, false);
                                            TweenManager.add(tween);
                                            // Nothing else owns the hover tween, so the extra
                                            // button's destroy handler stops it while its mesh
                                            // animator is still alive.
                                            myPlayButtonExtra.addDestroyHandler(delegate ()
                                            {
                                                if (playButtonExtraMeshAnimator.isAlive())
                                                {
                                                    tween.stop(false);
                                                    tween.destroy(false);
                                                }
                                            }, null);
                                        }

                                        //play scale tween
                                        if (myExtraUnlockingTween2 != null)
                                        {
                                            TweenManager.remove(myExtraUnlockingTween2);
                                            myExtraUnlockingTween2.stop(false);
                                            myExtraUnlockingTween2.destroy(false);
                                            myExtraUnlockingTween2 = null;
                                        }
                                    });
                                    // If the window is destroyed mid-animation, both tweens are
                                    // removed and destroyed.
                                    addDestroyHandler(delegate ()
                                    {
                                        if (myExtraUnlockingTween1 != null)
                                        {
                                            TweenManager.remove(myExtraUnlockingTween1);
                                            myExtraUnlockingTween1.destroy(false);
                                            myExtraUnlockingTween1 = null;
                                        }
                                        if (myExtraUnlockingTween2 != null)
                                        {
                                            TweenManager.remove(myExtraUnlockingTween2);
                                            myExtraUnlockingTween2.destroy(false);
                                            myExtraUnlockingTween2 = null;
                                        }
                                    }, null);
                                }
                                myExtraUnlockingTween1.play();
                                TweenManager.add(myExtraUnlockingTween1);
                                //-----------
                                if(myExtraUnlockingTween2 == null)
                                {
                                    myExtraUnlockingTween2 = TweenFactory.tweenScale(myPlayButtonExtraLocker.transform, 1f, 1.3f, false,
                                        removeLockerTweensDuration);
                                    addDestroyHandler(delegate ()
                                    {
                                        if (myExtraUnlockingTween2 != null)
                                        {
                                            TweenManager.remove(myExtraUnlockingTween2);
                                            myExtraUnlockingTween2.destroy(false);
                                            myExtraUnlockingTween2 = null;
                                        }
                                    }, null);
                                }
                                myExtraUnlockingTween2.play();
                                TweenManager.add(myExtraUnlockingTween2);
                                //--------
                                GameContext.userProfile.setFlag(GameContext.currentGameplayMode()?.ToString() + "_EXTRA_UNLOCKING_SHOWN", true);
                                GameContext.userProfile.save(false);
                            };
                            // Message window opened over the menu; its closed delegate starts the
                            // unlock.
                            AnyClickWindow tutorialSurrogateCanvas = GameContext.windowManager.openWindow<AnyClickWindow>(
                                Str.create("Data/Windows/TutorialSurrogate"),
                                                 WindowType.System, null, false);
                            tutorialSurrogateCanvas.setText("%tutorial_map_0_3%");
                            tutorialSurrogateCanvas.myClosedDelegate = delegateTutor;
                            return;
                        }
                    }
                    // Reached when the extra maps are available and the unlock was already seen or
                    // is skipped.
                    myPlayButtonExtra.setEnabled(true);
                    myPlayButtonExtraLocker.setActive(false);
                    return;
                }
                else
                {
                    if (myPlayButtonExtra != null)
                    {
                        myPlayButtonExtra.setEnabled(false);
                    }
                    return;
                }
            }
        }

        private void setupPlayButtons()
        {
			myPlayButton = getChildByName<NIButtonMesh>("PlayButton");
			if (myPlayButton != null)
            {
                myPlayButton.addListener(btn =>
                {
                    // Starting play hides the tooltip at once, leaves extra mode and disables all
                    // buttons, so a second action cannot start.
                    myGameplayModesTooltip.hidePopup(true, -1);
                    LogicHelper.setExtraMode(false);
                    setAllButtonsEnabled(false);
                });

                VoidCallback onHoverEnterDel = delegate ()
                {
					showGameplayModesTooltip("%play_button_desc%");
                };
                myPlayButton.addOnHoverEnterDelegate(onHoverEnterDel);
                myHoverEnterDelegateList.Add(onHoverEnterDel);

                myPlayButton.addOnHoverLeaveDelegate(delegate ()
                {
					myGameplayModesTooltip.hidePopup(false, -1);
                });
            }

			myPlayButtonExtra = getChildByName<NIButtonMesh>("PlayButtonExtra");
			if (myPlayButtonExtra != null)
			{
                myPlayButtonExtra.addListener(btn =>
                {
                    // Availability is checked again at click time; when the extra maps are
                    // unavailable the click does nothing.
                    if (LogicHelper.isExtraModeAvailable())
                    {
                        myGameplayModesTooltip.hidePopup(true, -1);
                        LogicHelper.setExtraMode(true);
                        setAllButtonsEnabled(false);
                        GameContext.eventRouter.fireEvent(new ActionEvent("GOTO_EXTRA_MAP_FROM_LOBBY"));
                    }
                });

                VoidCallback onHoverEnterDel = delegate ()
                {
                    // The hover text depends on availability at hover time, so the locked button
                    // explains its lock instead.
                    if (LogicHelper.isExtraModeAvailable())
                    {
                        showGameplayModesTooltip("%play_button_extra_desc%");
                    }
                    else
                    {
                        showGameplayModesTooltip("%collector_lock_desc%");
                    }
                };
                myPlayButtonExtra.addOnHoverEnterDelegate(onHoverEnterDel);
                myHoverEnterDelegateList.Add(onHoverEnterDel);

                myPlayButtonExtra.addOnHoverLeaveDelegate(delegate ()
                {
                    myGameplayModesTooltip.hidePopup(false, -1);
                });
            }
        }

        private void setupChangeGameplayModeButtons()
        {
            myChangeGameplayModeButton0 = getChildByName<NIButtonMesh>("ChangeGameplayModeButton0");
            if (myChangeGameplayModeButton0 != null)
            {
                myChangeGameplayModeButton0.addListener(delegate (NIButtonBaseMesh b)
                {
                    // Steps to the previous mode and wraps: with 3 modes, index 0 goes to 2 and
                    // index 2 goes to 1; any index at or below 0 wraps.
                    Str target;
                    int currentModeInd = GameContext.currentUserGameplayMode();
                    if (currentModeInd <= 0)
                    {
                        target = GameContext.gameplayModeAt(GameContext.gameplayModesCount() - 1);
                    }
                    else
                    {
                        target = GameContext.gameplayModeAt(currentModeInd - 1);
                    }
                    GameContext.setCurrentGameplayMode(target, true);
                    if (myGameplayModeText != null)
                    {
                        // The label is set directly here as well as in the
                        // GameplayModeChangedEvent handler.
                        myGameplayModeText.setText("%" + target.String + "_mode%", string.Empty);
                    }
                });
            }

            myChangeGameplayModeButton1 = getChildByName<NIButtonMesh>("ChangeGameplayModeButton1");
            if (myChangeGameplayModeButton1 != null)
            {
                myChangeGameplayModeButton1.addListener(delegate (NIButtonBaseMesh b)
                {
                    // Steps to the next mode and wraps: with 3 modes, index 2 goes to 0 and index
                    // 0 goes to 1.
                    Str target;
                    int currentModeInd = GameContext.currentUserGameplayMode();
                    if (currentModeInd >= GameContext.gameplayModesCount() - 1)
                    {
                        target = GameContext.gameplayModeAt(0);
                    }
                    else
                    {
                        target = GameContext.gameplayModeAt(currentModeInd + 1);
                    }
                    GameContext.setCurrentGameplayMode(target, true);
                    if (myGameplayModeText != null)
                    {
                        myGameplayModeText.setText("%" + target.String + "_mode%", string.Empty);
                    }
                });
            }
        }

        private void setupGameplayModeText()
        {
            myGameplayModeText = getChildByName<TextObjectTMP>("GameplayModeText");
            if (myGameplayModeText != null)
            {
                myGameplayModeText.setText("%" + GameContext.currentGameplayMode() + "_mode%", string.Empty);
            }
        }

        private void setupUserName()
        {
			myUserName = getChildByName<TextObjectTMP>("UserName");
			// The greeting shows only when a profile exists and has a non-empty name; otherwise
			// the label stays hidden until a player change.
			string userName = GameContext.userProfile.isCreated() ? GameContext.userProfile.getName() : string.Empty;
            if (!string.IsNullOrEmpty(userName))
            {
                setUserName(userName);
            }
            else
            {
                myUserName.setActive(false);
            }
        }

        private void setupDebugMapButton()
        {
            myDebugMapButton = getChildByName<NIButtonMesh>("DebugMapButton");
            if (!GameConfig2.isDebug() && myDebugMapButton != null)
            {
                myDebugMapButton.setActive(false);
            }

            if(myDebugMapButton != null)
            {
                myDebugMapButton.setActive(false);
            }
        }

        private void setupOptionsButton()
        {
            myOptionsButton = getChildByName<NIButtonMesh>("OptionsButton");
            myOptionsButton.addListener(delegate (NIButtonBaseMesh evt)
            {
                GameContext.windowManager.openWindowWithFog<OptionsWindow>(BaseBootManager.str_DataWindows_options,
                WindowType.System, TweenFactory.animateAlpha);
            });
        }

        private void setupExitButton()
        {
            myExitButton = getChildByName<NIButtonMesh>("ExitButton");
            myExitButton.addListener(delegate (NIButtonBaseMesh btn)
            {
                // The game quits only from the confirmation window's action delegate.
                ConfirmationWindowMesh confirmationWindow = GameContext.windowManager.openWindowWithFog<ConfirmationWindowMesh>(
                    GameConfig2.confirmationWindowPath(), WindowType.System, null);
                confirmationWindow.setFirstText("%EXIT_GAME?%");
                confirmationWindow.setActionButtonText("%YES_BTN%");
                confirmationWindow.setCancelButtonText("%NO_BTN%");
                confirmationWindow.setActionDelegate(delegate ()
                {
                    BaseBootManager.quit();
                });
            });
        }

        /// <summary>
        /// Applies one enabled state to each NIButtonMesh child that forEachChildren visits,
        /// covering the play, mode, options and exit buttons alike.
        /// </summary>
        private void setAllButtonsEnabled(bool isEnabled)
        {
            forEachChildren<NIButtonMesh>(delegate (BaseObject child) 
            {
                ((NIButtonMesh)child).setEnabled(isEnabled);
                return true;
            }, true);
        }

        /// <summary>
        /// buttonText is a localization key shown as the tooltip on hover; gameplayMode is the mode
        /// the click selects.
        /// </summary>
        private void initPlayModeButton(string buttonName, string buttonText, Str gameplayMode)
        {
            NIButtonMesh playModeButton = getChildByName<NIButtonMesh>(buttonName);
            if (playModeButton != null)
            {
                playModeButton.addListener(btn =>
                {
                    myGameplayModesTooltip.hidePopup(true, -1);
                    GameContext.setCurrentGameplayMode(gameplayMode, true);
                    // After a mode is picked, every mode button is disabled and loses its hover
                    // tooltip.
                    lockAllPlayModeButtons();
                });

                VoidCallback onHoverEnterDel = delegate ()
                {
                    showGameplayModesTooltip(buttonText);
                };
                playModeButton.addOnHoverEnterDelegate(onHoverEnterDel);
                myHoverEnterDelegateList.Add(onHoverEnterDel);

                playModeButton.addOnHoverLeaveDelegate(delegate ()
                {
                    myGameplayModesTooltip.hidePopup(false, -1);
                });

                myPlayModeButtonList.Add(playModeButton);
            }
        }

        private void showGameplayModesTooltip(string text)
        {
            showGameplayModesTooltip(text, defaultTooltipPosition);
        }

        /// <summary>
        /// The tooltip is hidden first, so the new text replaces the old one rather than adding to
        /// an open popup.
        /// </summary>
        private void showGameplayModesTooltip(string text, Vector3 position)
        {
            if(isShowingLockAnimation)
            {
                return;
            }
            myGameplayModesTooltip.hidePopup(true, -1);
            myGameplayModesTooltip.setTexts(text);
            myGameplayModesTooltip.showPopup(position, 100);
        }

        private void lockAllPlayModeButtons()
        {
            for (int i = 0; i < myPlayModeButtonList.Count; i++)
            {
                // For example, the play button, extra button, hover zone and three mode buttons
                // give six delegates, so mode buttons 0 to 2 use delegates 3 to 5.
                myPlayModeButtonList[i].removeOnHoverEnterDelegate(myHoverEnterDelegateList[myHoverEnterDelegateList.Count - myPlayModeButtonList.Count + i]);
                myPlayModeButtonList[i].setEnabled(false);

            }
        }

        public void setUserName(string name)
        {
            // The localized greeting is used as a format string, with the name, prefixed by a
            // white colour tag, as argument 0.
            myUserName.setTextAsIs(string.Format(GameContext.locale.getText(str_helloPlayerKey), 
                "<color=#FFFFFF>" + name));
        }

        protected override void setLogoPosition()
        {
            DraculaUIHelper.setLogoPosition(getLogo());
        }
    }
}
