/*
 * Boots the game's level system and wires its runtime behaviour. The start phase registers feature
 * and action factories, a click-condition hook, frame-rate settings and AI. It then queues loading
 * jobs that load cursor frames, register gameplay modes, build game logic and the GUI, and finally
 * call started(). Game-logic setup installs event-router listeners that turn named action events
 * into navigation and window opening. Other listeners run the level-completion sequence with
 * fireworks, star scoring and the win popup, and attach speed formulas to characters by role.
 * Long-lived windows, screen-border meshes and the fireworks rocket are created once and then only
 * shown or hidden, and per-player progress is kept in the user profile under keys prefixed with
 * the current player's name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ni.core;
using ni.events;
using ni.camera;

using ni.manuscript;

using ni.game.based;
using ni.game.logic;
using ni.game.logic.features;
using ni.game.logic.actions;
using ni.game.logic.workqueue;
using ni.game.logic.craft;
using ni.game.gameresources.events;
using ni.game.achievements;
using ni.game.tutorial;
using ni.game.briefings;

using ni.ui;

using ni.utils;
using ni.utils.str;
using ni.utils.debug;
using ni.utils.calc;
using ni.utils.mesh;
using ni.utils.material;

using ni.animation;
using ni.animation.mesh;

using GameConfig;
using App.Events;
using User;
using Emotion;
using b;
using c;
using D;
using e;

using inst=dracula.logic.DraculaLogicHelper;

using dracula.ui;
using dracula.logic;
using dracula.logic.actions;
using dracula.logic.features;
using dracula.ai;
using dracula.manuscript;
using dracula.ui.d9windows;
using dracula.ui.extra;

namespace dracula
{
    ///<summary>
    /// This script set up the level system and start it
    ///</summary>
    public class DraculaBootManager : BaseBootManager
    {
        /// <summary>
        /// Window resource paths. Each one opens its window through the window manager. The two
        /// main-menu paths are also compared against UIWindowLoadedEvent.windowPath and used as
        /// keys for window factories, so the same Str instance serves for opening, factory lookup
        /// and recognition.
        /// </summary>
        private static readonly Str str_DataWindows_PauseGameBoxCollector = Str.create("Data/Windows/PauseGameBoxCollector");
        private static readonly Str str_DataWindows_PauseGameBoxStandard = Str.create("Data/Windows/PauseGameBoxStandard");
        private static readonly Str str_DataWindows_achieves = Str.create("Data/Windows/achieves");
        private static readonly Str str_DataWindows_AchieveFound = Str.create("Data/Windows/AchieveFound");
        private static readonly Str str_DataWindows_LevelWinPopup = Str.create("Data/Windows/LevelWinPopup");
        private static readonly Str str_DataWindows_authors = Str.create("Data/Windows/authors");
        private static readonly Str str_DataWindows_changePlayerWindow = Str.create("Data/Windows/changePlayerWindow");
        private static readonly Str str_DataWindows_mainMenuStandard = Str.create("Data/Windows/mainMenuStandard");
        private static readonly Str str_DataWindows_mainMenuCollector = Str.create("Data/Windows/mainMenuCollector");
        private static readonly Str str_DataWindows_infoWindow = Str.create("Data/Windows/infoWindow");
        private static readonly Str str_DataWindows_MessageGodBox = Str.create("Data/Windows/MessageGodBox");

        private static readonly Str str_DataWindows_ExtraBox = Str.create("Data/Windows/extra/ExtraBox");

        private static readonly Str str_DataWindows_StonesWindow = Str.create("Data/Windows/StonesWindow");
        private static readonly Str str_DataWindows_BookWindow = Str.create("Data/Windows/BookWindow");
        private static readonly Str str_DataWindows_DrillWindow = Str.create("Data/Windows/DrillWindow");

        /// <summary>
        /// Static, so it is shared by every boot manager instance. It is created inactive in
        /// initGameLogic, and both UI toggle methods check it for null because they can be called
        /// before that.
        /// </summary>
        public static LevelMainUIWindow myLevelMainUIWindow;

        public LevelWinPopup myLevelWinPopup;
        public LevelMenuPopup myLevelMenuPopup;
        private PauseWindow myPauseWindow;
        private AchieveFoundWindow myAchieveFoundTooltip;
        /// <summary>
        /// The value -1 means no click has happened yet. Update counts idle time only once this is
        /// positive, and the MouseClickEvent listener overwrites it with InputBlocker's total
        /// elapsed time at each click.
        /// </summary>
        private float myLastMouseClickTime = -1;

        /// <summary>
        /// Logic variables incremented here: the first when every level holds three stars
        /// (checkMaxStarsAllLevels), the second by Update for each frame after 15 seconds without a
        /// click.
        /// </summary>
        private static readonly Str strMaxstarAllLevels = Str.create("maxstar.alllevels");
        private static readonly Str str_mouseclickDelay15 = Str.create("mouseclickDelay15");

        /// <summary>
        /// The holder is static and parents all four border pieces. The original width is measured
        /// once from the unscaled left piece and is the baseline for stretching in
        /// updateOuterBordersSizeAndPosition.
        /// </summary>
        private static BaseObject myScreenBordersHolder;
        private MeshAnimator myScreenBorderObjectLeft, myScreenBorderObjectRight;
        private float myScreenBorderObjectOriginalWidth;

        /// <summary>
        /// Static and created only once, guarded by the null check in initGameLogic. startFireworks
        /// and stopAndHideFireworks use both fields without null checks, so they must only run
        /// after initGameLogic.
        /// </summary>
        private static PrefabObject myRocket;
        private static ParticleSystem myRocketParticleSystem;

        public override Str particleTexture { get { return DraculaStrings.str_workCompletedParticleName; } }
        public override Str particleSequence { get { return SystemStrings.str_idle0; } }

        /// <summary>
        /// One purchase flag per shop slot, created with 8 slots. onSetGameplayModeHandler
        /// overwrites every slot from the logic helper, while setShopItemPurchased sets a single
        /// slot to true.
        /// </summary>
        private static readonly FixedSlotArray<bool> myShopItemPurchased = new FixedSlotArray<bool>(8);

        protected override void onProcessDataModel(GameDataModel model)
        {
        }

        protected override GameDataModel createDataModel()
        {
            return new DraculaGameDataModel();
        }

        #region UI Animations, Tweens

        public override void toggleShowUI()
        {
            if (myLevelMainUIWindow != null)
            {
                myLevelMainUIWindow.toggleShowUI();
            }
        }

        public override void showUI(bool isShow)
        {
            if (myLevelMainUIWindow != null)
            {
                // Visibility is forced off while a load is in progress, so showUI(true) during
                // loading still hides the window. onLevelUnLoadedHandler relies on showUI(false),
                // and the level-completed handler on showUI(true).
                myLevelMainUIWindow.showUI(!GameContext.isLoading() && isShow);
            }
        }

        #endregion

        #region Boot manager
        protected override void onStartBeginProcess()
        {
            // Each factory delegate returns a new feature object every time it is invoked, so
            // features created through these names never share state.
            FeatureFabric.registerFeatureFabric(SystemStrings.str_workCompleted, delegate()
            {
                return new WorkCompletedFeature();
            });

            FeatureFabric.registerFeatureFabric(Str.create("changeDisplayParameters"), delegate ()
            {
                return new ChangeDisplayParametersFeature();
            });

            // The hook receives the entity, the feature and the result of the feature's own
            // condition check, and returns that result unless the entity's click actions are
            // disabled. The booster-upgrade-production feature bypasses both steps. For other
            // features, a failed check with at least one worker base present searches a path from
            // a worker base to the entity, displays the impassable route and fires
            // CantDoActionsEvent before the disabled-click test runs.
            FeatureBase.myClickConditionHook = (entity, feature, allConditionsCheckState) =>
            {
                if (feature.getName() != DraculaStrings.str_boosterUpgradeProduction)
                {
                    if (!allConditionsCheckState)
                    {
                        List<Entity> workerBases = GameContext.gameObjectDescriptorManager.getEntitiesWithRole(DraculaStrings.str_workerbase);
                        if (workerBases != null && workerBases.Count != 0)
                        {
                            WorkerBaseFeature workerBase;
                            // C# evaluates arguments left to right, so findPathTo assigns
                            // workerBase through its out parameter before the second argument
                            // reads it.
                            WorkerBaseFeature.showImpassablePath(WorkerBaseFeature.findPathTo(entity, out workerBase, SystemStrings.str_worker, true, true, null), workerBase);
                            GameContext.eventRouter.fireEvent<CantDoActionsEvent>(new CantDoActionsEvent(null));
                        }
                    }
                    if (EntityUtils.isClickActionsDisabled(entity))
                    {
                        return false;
                    }
                }
                return allConditionsCheckState;
            };
            // Each name is the key ActionFabric registers its action under, with one action
            // instance created per name here.
            ActionFabric.registerAction(Str.create("setSelectorByName"), new SetSelectorByObjName());
            ActionFabric.registerAction(Str.create("fireResourceAddedEvent"), new FireResourceAddedEvent());
            ActionFabric.registerAction(Str.create("createBaseOfWorker"), new CreateBaseOfWorker());
            ActionFabric.registerAction(Str.create("insertBrain"), new InsertBrain());
            ActionFabric.registerAction(Str.create("delayProgressbar"), new DelayProgressbarAction(0));
            ActionFabric.registerAction(Str.create("harvestEffect"), new HarvestEffectAction());
            ActionFabric.registerAction(Str.create("createIconsCarousel"), new CreateIconsCarouselAction());
            ActionFabric.registerAction(Str.create("createMovingCloud"), new CreateMovingCloudAction());
            ActionFabric.registerAction(Str.create("repeater"), new RepeaterAction());
            ActionFabric.registerAction(Str.create("checkCraft"), new CheckCraftAction());
            ActionFabric.registerAction(Str.create("addActorToBase"), new AddActorToBase());

            ActionFabric.registerAction(Str.create("processActionsForObject"), new ProcessActionsForObjectAction());
            ActionFabric.registerAction(Str.create("saveDotPositions"), new SaveDotPositionsToBlackBoardAction());

            ActionFabric.registerAction(Str.create("changePart"), new ChangePartAction());

            ActionFabric.registerAction(Str.create("circlesEffect"), new CirclesEffectAction());
            ActionFabric.registerAction(Str.create("openFailedMenu"), new OpenFailedMenuAction());
            ActionFabric.registerAction(Str.create("sendWorker"), new SendWorkerAction());

            ActionFabric.registerAction(Str.create("throwObject"), new ThrowObject());

            ActionFabric.registerAction(Str.create("waitEvent"), new WaitEventAction());

            // When vSync is on (count above 0), Unity drives the frame rate from the display and
            // ignores targetFrameRate, so it is reset to -1, the platform default. The configured
            // frame limit applies only with vSync off.
            QualitySettings.vSyncCount = GameConfig2.getVSyncCount();
            if (GameConfig2.getVSyncCount() == 0)
            {
                Application.targetFrameRate = GameConfig2.getFrameLimit();
            }
            else
            {
                Application.targetFrameRate = -1;
            }

            // AI initialisation runs last in the start-begin phase, after every factory and action
            // above is registered.
            DraculaAI.initAI();
        }

        protected override Type getLevelType()
        {
            return typeof(DraculaLevel);
        }

        protected override void onStartEndProcess()
        {
            // Loading jobs are queued in this order, so cursor frames and gameplay modes are set
            // before initGameLogic, and initGUI and started() follow it. The event listeners
            // further down are registered directly rather than queued.
            addLoadingJob(() =>
            {
                GameContext.cursorManager.readCursorTextures(CursorAnimations.GetCursorFrames());
            });

            addLoadingJob(() =>
            {
                GameContext.registerGameplayMode(0, DraculaStrings.str_newbie, true, true);
                GameContext.registerGameplayMode(1, DraculaStrings.str_expert, true, true);
                GameContext.registerGameplayMode(2, DraculaStrings.str_relax, false, true);
            });

            addLoadingJob(() =>
            {
                initGameLogic();
            });

            addLoadingJob(() =>
            {
                initGUI();
            });

            addLoadingJob(() =>
            {
                started();
            });

            // Every window load starts an unshading tween. Only the two main-menu paths also run
            // profile setup and fading. In edit mode with a configured level index n of 0 or more,
            // the handler fires "PLAY_LEVEL_n", which the ActionEvent listener from initGameLogic
            // sends to playLevel through its prefix branch. For example, level 4 becomes
            // "PLAY_LEVEL_4" and then playLevel("4").
            GameContext.eventRouter.registerListener<UIWindowLoadedEvent>(delegate (UIWindowLoadedEvent evt)
            {
                GameContext.levelManager.createUnshadingTween(0.5f);
                if ((evt.windowPath == str_DataWindows_mainMenuStandard) ||
                    (evt.windowPath == str_DataWindows_mainMenuCollector))
                {
                    onMainMenuLoaded(evt.windowObject);
                    GameContext.levelManager.fadingOn();

                    if (GameConfig2.isEditMode() && GameConfig2.levelToStartImmediately() >= 0)
                    {
                        GameContext.eventRouter.fireEvent<ActionEvent>(new ActionEvent("PLAY_LEVEL_" + GameConfig2.levelToStartImmediately()));
                    }
                }
            });

            GameContext.eventRouter.registerListener<ScreenSizeChangedEvent>(delegate(ScreenSizeChangedEvent evt)
            {
                onChangeScreenSize();
            });

            // The level object type is set here as well as returned by getLevelType, and both name
            // DraculaLevel.
            GameContext.levelManager.setLevelObjectType(typeof(DraculaLevel));
        }
        #endregion

        #region Init methods

        public void initGUI()
        {
            // Selects Unity quality level 0 with applyExpensiveChanges set to true, so changes
            // that Unity treats as expensive are applied as well.
            QualitySettings.SetQualityLevel(0, true);
        }

        public void initGameLogic()
        {
            // These are static hooks on the descriptor manager, so whichever boot manager runs
            // this last owns them for all entity binding and unbinding.
            GameObjectDescriptorManager.bindHook = bindHandler;
            GameObjectDescriptorManager.unbindHook = unbindHandler;

            registerWindowFabrics();
            registerManuscriptFabrics();

            // Central dispatcher for named navigation and window actions. The map cases store the
            // entered map path in the profile so RETURN_TO_MAP can reload it. Any action string
            // not listed reaches the default branch, which handles only the "PLAY_LEVEL_" prefix
            // and otherwise does nothing.
            GameContext.eventRouter.registerListener<ActionEvent>(delegate (ActionEvent evt)
            {
                switch (evt.ACTION)
                {
                    case "REPLAY_LEVEL": replayLevel(); break;
                    case "PLAY_NEXT_LEVEL": playNextLevel(); break;
                    case "REPLAY_LEVEL_WITH_CONFIRMATION":
                        var confirmationWindow = GameContext.windowManager.openWindowWithFog<ConfirmationWindowMesh>(GameConfig2.confirmationWindowPath(), WindowType.System);
                        confirmationWindow.setFirstText("%RESTART_LEVEL?%");
                        confirmationWindow.setActionButtonText("%YES_BTN%");
                        confirmationWindow.setCancelButtonText("%NO_BTN%");
                        // replayLevel runs only through the confirmation window's action delegate,
                        // and this case sets no cancel behaviour.
                        confirmationWindow.setActionDelegate(() => { replayLevel(); });
                        break;
                    case "GOTO_EXTRA_MAP_FROM_LOBBY":
                    case "GOTO_EXTRA_MAP":
                        GameContext.userProfile.setStringValue(SystemStrings.str_lastMapEntered.String, str_DataWindows_mapExtra.String);
                        // The extra-map comics play until the flag is set. The flag is written
                        // inside the briefing callback together with the map load. Edit mode with
                        // ShowComicsAndDialogs turned off skips the briefing. Unlike the
                        // per-player keys elsewhere, this flag key has no player-name prefix.
                        if (GameContext.userProfile.getBool("EXTRA_MAP_COMICS_PLAYED", false) ||
                            (GameConfig2.isEditMode() && 
                             !DebugConfig.getBool("ShowComicsAndDialogs", true)))
                        {
                            GameContext.levelManager.loadLevelOrWindow(str_DataWindows_mapExtra);
                        }
                        else
                        {
                            loadAndRunBriefing(Str.create("MapExtra"), delegate {
                                GameContext.userProfile.setBoolValue("EXTRA_MAP_COMICS_PLAYED", true);
                                GameContext.levelManager.loadLevelOrWindow(str_DataWindows_mapExtra);
                            });
                        }
                        break;
                    case "GOTO_MAP_FROM_LOBBY":
                    case "GOTO_MAP":
                        GameContext.userProfile.setStringValue(SystemStrings.str_lastMapEntered.String, str_DataWindows_map.String);
                        // Same pattern as the extra map: the briefing plays until
                        // MAP_COMICS_PLAYED is written in its callback, which then loads the map,
                        // and the key carries no player-name prefix.
                        if (GameContext.userProfile.getBool("MAP_COMICS_PLAYED", false) || 
                            (GameConfig2.isEditMode() && !DebugConfig.getBool("ShowComicsAndDialogs", true)))
                        {
                            GameContext.levelManager.loadLevelOrWindow(str_DataWindows_map);
                        }
                        else
                        {
                            loadAndRunBriefing(Str.create("Map"), delegate {
                                GameContext.userProfile.setBoolValue("MAP_COMICS_PLAYED", true);
                                GameContext.levelManager.loadLevelOrWindow(str_DataWindows_map);
                            });
                        }
                        break;
                    case "RETURN_TO_MAP":
                        // Reloads whichever map path the GOTO_MAP, GOTO_EXTRA_MAP or
                        // GOTO_DEBUG_MAP cases last stored under lastMapEntered.
                        GameContext.levelManager.loadLevelOrWindow(Str.create(GameContext.userProfile.getStringValue(SystemStrings.str_lastMapEntered.String)));
                        break;
                    case "GOTO_DEBUG_MAP":
                        GameContext.userProfile.setStringValue(SystemStrings.str_lastMapEntered.String, str_DataWindows_debugMap.String);
                        GameContext.levelManager.loadLevelOrWindow(str_DataWindows_debugMap);
                        break;
                    case "GOTO_MENU":
                        if (GameConfig2.isCollectorEdition())
                        {
                            GameContext.levelManager.loadLevelOrWindow(str_DataWindows_mainMenuCollector);
                        }
                        else
                        {
                            GameContext.levelManager.loadLevelOrWindow(str_DataWindows_mainMenuStandard);
                        }
                        break;
                    case "GOTO_ACHIEVES":
                        GameContext.windowManager.openWindowWithFog<AchievesWindow>(str_DataWindows_achieves, WindowType.System, TweenFactory.fogScreenTween);
                        break;
                    case "GOTO_AUTHORS":
                        openAuthorsWindow();
                        break;
                    case "EXTRA_WINDOW":
                        GameContext.windowManager.openWindowWithFog<ExtraBoxWindow>(str_DataWindows_ExtraBox, WindowType.System, TweenFactory.fogScreenTween);
                        break;
                    case "CHANGE_PLAYER":
                        openChangePlayerWindow();
                        break;
                    case "ADD_GLOBAL_RESOURCE":
                        addGlobalResource();
                        break;
                    case "GOTO_STONESWINDOW":
                        GameContext.windowManager.openWindowWithShadingTween<StonesWindow>(DraculaBootManager.str_DataWindows_StonesWindow, WindowType.Popup);
                        break;
                    case "GOTO_BOOKWINDOW":
                        GameContext.windowManager.openWindowWithShadingTween<BookWindow>(DraculaBootManager.str_DataWindows_BookWindow, WindowType.Popup);
                        break;
                    case "GOTO_DRILLWINDOW":
                        GameContext.windowManager.openWindowWithShadingTween<DrillWindow>(DraculaBootManager.str_DataWindows_DrillWindow, WindowType.Popup);
                        break;
                    case "gnome_collected": checkGnomes(); break;
                    default:
                        // An IndexOf result of 0 means the action starts with the prefix, and
                        // everything after the prefix is passed on as text. For example,
                        // "PLAY_LEVEL_12" calls playLevel("12").
                        if (evt.ACTION.IndexOf("PLAY_LEVEL_") == 0)
                        {
                            playLevel(evt.ACTION.Substring("PLAY_LEVEL_".Length));
                        }
                        break;
                }
            });
            
            // Created inactive and parented under the boot manager's transform, then shown only
            // through showUI or toggleShowUI.
            myLevelMainUIWindow = createObject<LevelMainUIWindow>();
            myLevelMainUIWindow.setActive(false);
            myLevelMainUIWindow.transform.parent = transform;

            // The rocket is a static prefab object built once and attached to the fog layer. It
            // starts inactive with its particle system stopped, so it emits nothing until
            // startFireworks calls Play.
            if (myRocket == null)
            {
                myRocket = createObject<PrefabObject>();
                myRocket.setFromResource(Str.create("Prefabs/Rocket"));
                GameContext.attachToFog(myRocket);
                myRocket.transform.localPosition = new Vector3(0, -5f, 510f);

                myRocket.setActive(false);

                myRocketParticleSystem = myRocket.getPrefabInstance().GetComponent<ParticleSystem>();
                myRocketParticleSystem.Stop();
            }

            // The persistent windows below are opened once with their final argument set to false
            // and hidden immediately. The rest of this class only shows or hides them. An active
            // achievement tooltip also blocks the pause menu in isCanOpenPauseMenu.
            myAchieveFoundTooltip = GameContext.windowManager.openWindow<AchieveFoundWindow>(str_DataWindows_AchieveFound, WindowType.SystemTopNoModal, null, false);
            myAchieveFoundTooltip.myPositionOffset = new Vector3(0.29f, ConfigValues.AchieveTooltipOffsetY(), -1f);
            myAchieveFoundTooltip.hideNow();
            GameContext.attachToFog(myAchieveFoundTooltip);
            
            myLevelMenuPopup = GameContext.windowManager.openWindow<LevelMenuPopup>(Str.create("Data/Windows/LevelMenuPopup"), WindowType.HUD, null, false);
            myLevelMenuPopup.hideNow();

            createOuterBorders();
            // The borders are re-shown on every extra-mode change unless a load is in progress.
            GameContext.eventRouter.registerListener<ExtraModeChangedEvent>(delegate (ExtraModeChangedEvent evt)
            {
                setOuterBordersVisible(!GameContext.isLoading());
            });

            myLevelWinPopup = GameContext.windowManager.openWindow<LevelWinPopup>(str_DataWindows_LevelWinPopup, WindowType.System, null, false);
            myLevelWinPopup.hideNow();
            GameContext.attachToFog(myLevelWinPopup);

            if (GameConfig2.isCollectorEdition())
            {
                myPauseWindow = GameContext.windowManager.openWindow<DraculaPauseWindow>(str_DataWindows_PauseGameBoxCollector, WindowType.System, null, false);
            }
            else
            {
                myPauseWindow = GameContext.windowManager.openWindow<DraculaPauseWindow>(str_DataWindows_PauseGameBoxStandard, WindowType.System, null, false);
            }

            myPauseWindow.hideNow();
            GameContext.attachToFog(myPauseWindow);

            // The variable is looked up once and captured. Each click increments it and records
            // the click time that Update measures idle time from.
            CalcVarBase mouseClickVar = GameContext.logicManager.getVariable(Str.create("mouseclick"));
            GameContext.eventRouter.registerListener<MouseClickEvent>(delegate (MouseClickEvent action)
            {
                mouseClickVar.inc();
                myLastMouseClickTime = InputBlocker.elapsedTimeTotal(true);
            });

            // Declared outside the listener, so a single variable is shared by every
            // levelCompleted trigger this listener handles. The completion job destroys whatever
            // fog screen the variable holds when that job runs.
            BaseObject fogScreen = null;
            GameContext.eventRouter.registerListener<TriggerCompletedEvent>(delegate (TriggerCompletedEvent action)
            {
                switch (action.TRIGGER_ACTION)
                {
                    // myParameter is cast to String here and unboxed to int for achieveCompleted.
                    // A parameter of any other runtime type throws InvalidCastException.
                    case "craft.open":
                        GameContext.gameObjectDescriptorManager.getCraftRecipeByName(Str.create((String)action.myParameter)).setIsOpenByUser(true);
                        GameContext.eventRouter.fireEvent<CraftRecipeOpenEvent>(new CraftRecipeOpenEvent((String)action.myParameter));
                        
                        GameContext.audioManager.playSound("craft_add", false, 8, false);
                        break;
                    case "achieveCompleted":
                        AchieveManager.setAchieveCompleted((int)action.myParameter, true);
                        break;
                    case "levelCompleted":
                    {
                        // Level completion runs in this order: a top fog screen, the level marked
                        // completed, a three-star check, an ActionEvent, then a delayed fireworks
                        // job and a delayed win-popup job.
                        fogScreen = GameContext.windowManager.createFogScreen(WindowType.SystemTop);
                        fogScreen.name = "fog: levelCompleted";
                        LevelObject levelObject = LevelObject.getLevelObject();
                        Guard.NullLocalVariable(levelObject, "levelObject");
                        levelObject.setCompleted(true);
                        int levelTime = 0;
                        int levelNum = levelObject.getLevelNum();
                        // A negative level number skips timing, the star check and the fireworks
                        // body, but the fog, completion flag, ActionEvent and win popup still
                        // happen. Without an active level timer the time stays 0.
                        if (levelNum >= 0)
                        {
                            if (GameContext.isLevelTimerActive())
                            {
                                levelTime = (int)GameContext.getLevelTime();
                            }
                            checkMaxStarsAllLevels(levelNum, levelTime, levelObject);
                        }
                        GameContext.eventRouter.fireEvent<ActionEvent>(new ActionEvent("levelCompleted"));

                        // The timeout is in milliseconds, and fireworks start 7000 ms before the
                        // popup. If it returns 10000, fireworks start at 3000 and the popup at
                        // 10000. If it returns 5000, the fireworks value is -2000 and is clamped
                        // to 0. A negative timeout is clamped to 0, so both jobs start without
                        // delay.
                        int levelCompletedTimeOut = calculateLevelCompletedTimeOut();
                        int fireworksTimeOut = levelCompletedTimeOut - 7000;
                        if (fireworksTimeOut < 0)
                        {
                            fireworksTimeOut = 0;
                        }
                        if (levelCompletedTimeOut < 0)
                        {
                            levelCompletedTimeOut = 0;
                        }

                        // The level time is read again because the job runs later. Stars are
                        // computed from that time, and the profile key is the player name followed
                        // by "_STARS_LEVEL_" and the number, for example "_STARS_LEVEL_3" for
                        // level 3. The stored value only rises, so a slower replay never lowers a
                        // saved star count.
                        JobHandle runFirework = GameContext.jobProcessor.addJob(fireworksTimeOut, delegate
                        {
                            if (levelNum >= 0)
                            {
                                startFireworks(true);
                                // Two sound bursts, the second scheduled 3000 ms after the first,
                                // while the particle system loops.
                                playFireworksSound(0);
                                playFireworksSound(3000);
                                if (GameContext.isLevelTimerActive())
                                {
                                    levelTime = (int)GameContext.getLevelTime();
                                }
                                Str playerName = GameContext.currentPlayerName();
                                GameContext.logicManager.setVariableValue(SystemStrings.str_lastLevelTime, levelTime);
                                int stars = DraculaLogicHelper.getLevelStarsAmount(levelTime, levelObject);
                                GameContext.logicManager.setVariableValue(SystemStrings.str_lastLevelStars, stars);
                                string starsKey = playerName?.ToString() + "_STARS_LEVEL_" + levelNum;
                                if (stars > GameContext.userProfile.getIntValue(starsKey))
                                {
                                    GameContext.userProfile.setIntValue(starsKey, stars);
                                }
                                LogicHelper.writeLevelInfoToProfile(playerName, levelNum, levelTime);
                            }
                        }, "levelCompleted");

                        showUI(true);

                        // This job runs on gameplayProcessor while the fireworks job runs on
                        // jobProcessor. Input is blocked before the fog and fireworks are removed.
                        // The afterword for the level's window name runs first, and its callback
                        // stops achievement listening, shows the win popup and replaces all audio
                        // with the win sound.
                        JobHandle jobLevelCompleted = GameContext.gameplayProcessor.addJob(levelCompletedTimeOut, delegate
                        {
                            InputBlocker.setBlocked(true);
                            if (fogScreen != null)
                            {
                                fogScreen.destroy();
                            }
                            stopAndHideFireworks();
                            processAfterword(levelObject.getWindowName(), delegate
                            {
                                AchieveManager.stopListen();
                                myLevelWinPopup.initialize();
                                myLevelWinPopup.show();
                                GameContext.audioManager.stopMusic(false);
                                GameContext.audioManager.stopAllSounds();
                                GameContext.audioManager.playSound("win_window", false, 8, false);
                            });
                        }, "LevelCompletedJob");

                        // If the level object is destroyed before the delays expire, both pending
                        // jobs are removed from their processors, so they never act on a torn-down
                        // level.
                        levelObject.addDestroyHandler(delegate
                        {
                            GameContext.gameplayProcessor.removeJob(jobLevelCompleted);
                            GameContext.jobProcessor.removeJob(runFirework);
                        }, null);
                        break;
                    }
                }
            });

            GameContext.eventRouter.registerListener<ResourceSetEvent>(delegate (ResourceSetEvent evt)
            {
                // Only variables that already exist are updated. A resource with no matching logic
                // variable is ignored, not created.
                CalcVarBase var = GameContext.logicManager.tryGetVariable(evt.RESOURCE_NAME);
                if (var != null)
                {
                    var.setValue(evt.AMOUNT);
                }
            });

            // An existing component is reused and a missing one is added from the entity engine's
            // bag, so running the handler again on an entity adds no duplicates. The speed
            // delegates read the static coefficients on every call, so later coefficient changes
            // take effect without re-running the handler. A worker runs at WorkerSpeed × character
            // run coefficient × worker run coefficient, for example 2 × 1.5 × 1 = 3.
            GameContext.gameObjectDescriptorManager.registerRoleTypeHandler(SystemStrings.str_character, delegate (Entity character, Str role)
            {
                JobSpeedComponent jobLogic = character.getComponent<JobSpeedComponent>(JobSpeedComponent.index) ?? character.add<JobSpeedComponent>(GameContext.entityEngine.getBag<JobSpeedComponent>());
                ValueComponent runLogic = character.getComponent<ValueComponent>(ValueComponent.index) ?? character.add<ValueComponent>(GameContext.entityEngine.getBag<ValueComponent>());

                if (role == SystemStrings.str_worker)
                {
                    runLogic.getValue = delegate
                    {
                        return ConfigValues.WorkerSpeed() * EELevelObject.myCharacterRunSpeedCoeff * EELevelObject.myWorkerRunSpeedCoeff;
                    };
                    jobLogic.myJobSpeedCoeff = delegate
                    {
                        return EELevelObject.myCharacterJobSpeedCoeff * EELevelObject.myWorkerJobSpeedCoeff;
                    };
                    return;
                }

                runLogic.getValue = delegate
                {
                    return getRunSpeedByRole(role);
                };
                jobLogic.myJobSpeedCoeff = delegate
                {
                    return EELevelObject.myCharacterJobSpeedCoeff;
                };
            });

            // The "people" role uses the plain character speed and job coefficients for every
            // entity, with no role-specific branch.
            GameContext.gameObjectDescriptorManager.registerRoleTypeHandler(Str.create("people"), delegate (Entity character, Str role)
            {
                var jobLogic = character.getComponent<JobSpeedComponent>(JobSpeedComponent.index) ?? character.add<JobSpeedComponent>(GameContext.entityEngine.getBag<JobSpeedComponent>());
                var runLogic = character.getComponent<ValueComponent>(ValueComponent.index) ?? character.add<ValueComponent>(GameContext.entityEngine.getBag<ValueComponent>());

                runLogic.getValue = delegate
                {
                    return ConfigValues.CharacterSpeed() * EELevelObject.myCharacterRunSpeedCoeff;
                };
                jobLogic.myJobSpeedCoeff = delegate
                {
                    return EELevelObject.myCharacterJobSpeedCoeff;
                };
            });
        }

        /// <summary>
        /// Walks from the last level down to level 1, reading each stored star count. The level
        /// just finished counts as three stars when its time is strictly below its three-star time,
        /// even if fewer are stored, because the fireworks job has not yet written the new stars.
        /// The walk stops at the first level below three stars, and the variable is incremented
        /// only when the walk reaches 0. For example, with 5 levels, finishing level 5 fast while
        /// levels 1–4 hold 3 stars runs the counter to 0 and increments it. If level 2 holds 2
        /// stars, the walk stops at 2.
        /// </summary>
        private static void checkMaxStarsAllLevels(int levelNum, int levelTime, LevelObject levelObject)
        {
            int resLevelNum = GameConfig2.getLevelsCount();
            Str playerName = GameContext.currentPlayerName();

            for (; resLevelNum>0; resLevelNum--)
            {
                int starsCount = GameContext.userProfile.getIntValue(playerName.String + "_STARS_LEVEL_" + resLevelNum);

                if(resLevelNum == levelNum && levelTime < levelObject.getLevel3StarsTime())
                {
                    starsCount = 3;
                }
                if (starsCount < 3)
                {
                    break;
                }
            }

            if(resLevelNum == 0)
            {
                GameContext.logicManager.getVariable(strMaxstarAllLevels).inc();
            }
        }

        /// <summary>
        /// Runs on the "gnome_collected" action. Achievement 12 is completed only if it exists, is
        /// not yet complete, and all eight profile counters gnome1_collected to gnome8_collected
        /// are at least 1. The first counter found below 1 is logged as an error and the method
        /// returns.
        /// </summary>
        private void checkGnomes()
        {
            int achieveNum = 12;
            
            if (AchieveManager.getAchieve(achieveNum) != null && !AchieveManager.getAchieve(achieveNum).getCompleted())
            {
                UserProfile userProfile = GameContext.userProfile;
                if (userProfile.getIntValue("gnome1_collected") < 1)
                {
                    Debug.LogError("gnome1_collected");
                    return;
                }
                if (userProfile.getIntValue("gnome2_collected") < 1)
                {
                    Debug.LogError("gnome2_collected");
                    return;
                }
                if (userProfile.getIntValue("gnome3_collected") < 1)
                {
                    Debug.LogError("gnome3_collected");
                    return;
                }
                if (userProfile.getIntValue("gnome4_collected") < 1)
                {
                    Debug.LogError("gnome4_collected");
                    return;
                }
                if (userProfile.getIntValue("gnome5_collected") < 1)
                {
                    Debug.LogError("gnome5_collected");
                    return;
                }
                if (userProfile.getIntValue("gnome6_collected") < 1)
                {
                    Debug.LogError("gnome6_collected");
                    return;
                }
                if (userProfile.getIntValue("gnome7_collected") < 1)
                {
                    Debug.LogError("gnome7_collected");
                    return;
                }
                if (userProfile.getIntValue("gnome8_collected") < 1)
                {
                    Debug.LogError("gnome8_collected");
                    return;
                }
                AchieveManager.setAchieveCompleted(achieveNum, true);
            }
        }
        
        /// <summary>
        /// The delay variable is in whole seconds. The elapsed whole seconds between two
        /// consecutive reads of realtimeSinceStartup are subtracted, and the result is scaled by
        /// MILLISECONDS_IN_SECOND. For example, a delay of 8 yields 8 × MILLISECONDS_IN_SECOND.
        /// </summary>
        private int calculateLevelCompletedTimeOut()
        {
            int autoCompleteDelay = GameContext.logicManager.getVariableValueAsInt(SystemStrings.str_levelCompletedDelay);
            float timeBefore = Time.realtimeSinceStartup;

            int usedDelay = (int) (Time.realtimeSinceStartup - timeBefore);
            return (autoCompleteDelay - usedDelay) * ZUtils.MILLISECONDS_IN_SECOND;
        }

        #endregion

        #region Pause menu

        public override bool openPauseMenu()
        {
            // Returns false with no side effects when a blocking condition holds. Otherwise it
            // shows the pause window and reports true.
            if (isCanOpenPauseMenu())
            {
                // The tutorial script state is stored before disabling it, so closing the pause
                // window can restore it.
                OptionsWindow.lastTutorialScriptsState = ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial);
                if (OptionsWindow.lastTutorialScriptsState)
                {
                    ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, false);
                }

                myPauseWindow.showNow();
                return true;
            }
            return false;
        }

        private bool isCanOpenPauseMenu()
        {
            // The pause menu opens only when the window exists, input is not blocked, no tutorial,
            // comics or dialog is active, and no achievement tooltip is showing.
            return myPauseWindow != null && 
                   !InputBlocker.isBlocked() && 
                   !TutorialManager.isTutorialActive() && 
                   !Comics.isActive && 
                   !Dialog.isActive && 
                   (myAchieveFoundTooltip == null || !myAchieveFoundTooltip.isActive());
        }

        #endregion
        
        /// <summary>
        /// Toddy runs at ToddySpeed × character run coefficient × DraculaLevel's Toddy coefficient.
        /// Every role other than worker and Toddy falls back to CharacterSpeed × character run
        /// coefficient.
        /// </summary>
        private float getRunSpeedByRole(Str role)
        {
            if (role == SystemStrings.str_worker)
            {
                return ConfigValues.WorkerSpeed() * EELevelObject.myWorkerRunSpeedCoeff; 
            }

            if (role == SystemStrings.str_Toddy)
            {
                return ConfigValues.ToddySpeed() * EELevelObject.myCharacterRunSpeedCoeff * DraculaLevel.myToddyRunSpeedCoeff;
            }

            return ConfigValues.CharacterSpeed() * EELevelObject.myCharacterRunSpeedCoeff; 
        }
        
        /// <summary>
        /// loop is set on the main module before Play, so the burst either repeats or plays once.
        /// The rocket is activated after the particle system starts.
        /// </summary>
        public static void startFireworks(bool loop = false)
        {
            var mainModule = myRocketParticleSystem.main;
            mainModule.loop = loop;
            myRocketParticleSystem.Play();
            myRocket.setActive(true);
        }

        public static void stopAndHideFireworks()
        {
            myRocketParticleSystem.Stop();
            myRocket.setActive(false);
        }

        public void playFireworksSound(int delay)
        {
            // Each call schedules four sounds at offsets 0, 1500, 2250 and 2500 ms from the given
            // delay. The level-completed calls with 0 and 3000 therefore produce sounds at 0,
            // 1500, 2250, 2500, 3000, 4500, 5250 and 5500 ms after the fireworks job.
            GameContext.jobProcessor.addJob(delay, delegate
            {
                GameContext.audioManager.playSound("Fireworks 1", false, 8, false);
            }
            , "FireLaunch");

            GameContext.jobProcessor.addJob(delay + 1500, delegate
            {
                GameContext.audioManager.playSound("Fireworks 2", false, 8, false);
            }
            , "FireBoom1");

            GameContext.jobProcessor.addJob(delay + 2250, delegate
            {
                GameContext.audioManager.playSound("Fireworks 2", false, 8, false);
            }
            , "FireBoom2");

            GameContext.jobProcessor.addJob(delay + 2500, delegate
            {
                GameContext.audioManager.playSound("Fireworks 3", false, 8, false);
            }
            , "FireAfter");
        }

        private void createOuterBorders()
        {
            // The holder is attached to the fog layer and parents every border piece, so
            // setOuterBordersVisible switches them all at once.
            myScreenBordersHolder = createObject<BaseObject>();
            myScreenBordersHolder.name = "ScreenBordersHolder";
            GameContext.attachToFog(myScreenBordersHolder);

            BaseObject screenBorderObjectTop = createObject<BaseObject>();
            screenBorderObjectTop.name = "screenBorderObjectTop";
            // The top and bottom planes are 25.6 × 7.4 units each and are placed at y = +12.8 and
            // y = -12.8 relative to the holder.
            MeshUtils.createPlaneMesh(screenBorderObjectTop, 25.6f, 7.4f);
            screenBorderObjectTop.initializeRendererHolder();
            myScreenBordersHolder.addChild(screenBorderObjectTop, new Vector3(0, 12.8f, 0));
            screenBorderObjectTop.rendererHolder.allocMaterial("top", MaterialUtils.shaderHSBA);
            screenBorderObjectTop.rendererHolder.setHSBA(new Vector4(0, 0, -100, 1));
            screenBorderObjectTop.rendererHolder.updateShader();

            BaseObject screenBorderObjectBottom = createObject<BaseObject>();
            screenBorderObjectBottom.name = "screenBorderObjectBottom";
            MeshUtils.createPlaneMesh(screenBorderObjectBottom, 25.6f, 7.4f);
            myScreenBordersHolder.addChild(screenBorderObjectBottom, new Vector3(0, -12.8f, 0));
            screenBorderObjectBottom.initializeRendererHolder();
            screenBorderObjectBottom.rendererHolder.allocMaterial("bottom", MaterialUtils.shaderHSBA);
            screenBorderObjectBottom.rendererHolder.setHSBA(new Vector4(0, 0, -100, 1));
            screenBorderObjectBottom.rendererHolder.updateShader();

            // The left border is an animated mesh frozen on frame 0 of its idle sequence. Its
            // width is measured before any scaling and kept as the stretching baseline. It sits at
            // the camera's minimum x plus its own minimum bound.
            myScreenBorderObjectLeft = AnimatorRegistry.createFromResource<MeshAnimator>(Str.create("earleft"));
            myScreenBorderObjectLeft.setSequence(SystemStrings.str_idle0);
            myScreenBorderObjectLeft.setFrame(0);
            myScreenBorderObjectLeft.registerForUpdates();
            myScreenBorderObjectLeft.name = "screenBorderObjectLeft";
            MeshComponent leftEarthquakeBoundsLogic = myScreenBorderObjectLeft.getEntity().getComponent<MeshComponent>(MeshComponent.index);
            myScreenBorderObjectOriginalWidth = myScreenBorderObjectLeft.getBoundsMaxX(leftEarthquakeBoundsLogic) - myScreenBorderObjectLeft.getBoundsMinX(leftEarthquakeBoundsLogic);
            myScreenBordersHolder.addChild(myScreenBorderObjectLeft, new Vector3(CameraUtils.getMinX() + myScreenBorderObjectLeft.getBoundsMinX(leftEarthquakeBoundsLogic), 0, 0));

            // The right border loads the same "earleft" resource and is mirrored with scaleX = -1.
            // It sits at the camera's maximum x plus its maximum bound.
            myScreenBorderObjectRight = AnimatorRegistry.createFromResource<MeshAnimator>(Str.create("earleft"));
            myScreenBorderObjectRight.setSequence(SystemStrings.str_idle0);
            myScreenBorderObjectRight.setFrame(0);
            myScreenBorderObjectRight.registerForUpdates();
            myScreenBorderObjectRight.name = "screenBorderObjectRight";
            MeshComponent rightEarthquakeBoundsLogic = myScreenBorderObjectRight.getEntity().getComponent<MeshComponent>(MeshComponent.index);
            rightEarthquakeBoundsLogic.setScaleX(-1);
            rightEarthquakeBoundsLogic.makeDirty();
            myScreenBordersHolder.addChild(myScreenBorderObjectRight, new Vector3(CameraUtils.getMaxX() + myScreenBorderObjectRight.getBoundsMaxX(rightEarthquakeBoundsLogic), 0, 0));

            updateOuterBordersSizeAndPosition();
        }

        private void updateOuterBordersSizeAndPosition()
        {
            // The margin width is the distance from CameraUtils.getMaxX() to the right-top point's
            // x. When the margin is wider than the original width, both pieces stretch to fill it:
            // an original width of 2 and a margin of 3 give scaleX 1.5 on the left and -1.5 on the
            // right. Otherwise the scales return to 1 and -1.
            float screenWidthInUnits = CameraUtils.getRightTopPoint().x - CameraUtils.getMaxX();
            if (myScreenBorderObjectLeft != null)
            {
                MeshComponent leftEarthquakeBoundsLogic = myScreenBorderObjectLeft.getEntity().getComponent<MeshComponent>(MeshComponent.index);
                if (screenWidthInUnits > myScreenBorderObjectOriginalWidth)
                {
                    leftEarthquakeBoundsLogic.setScaleX(screenWidthInUnits / myScreenBorderObjectOriginalWidth);
                }
                else
                {
                    leftEarthquakeBoundsLogic.setScaleX(1);
                }
                // x is recomputed after scaling because the bounds change with scale, and
                // makeDirty applies the new scale and position.
                leftEarthquakeBoundsLogic.x = CameraUtils.getMinX() + myScreenBorderObjectLeft.getBoundsMinX(leftEarthquakeBoundsLogic);
                leftEarthquakeBoundsLogic.makeDirty();
            }
            if (myScreenBorderObjectRight != null)
            {
                MeshComponent rightEarthquakeBoundsLogic = myScreenBorderObjectRight.getEntity().getComponent<MeshComponent>(MeshComponent.index);
                if (screenWidthInUnits > myScreenBorderObjectOriginalWidth)
                {
                    rightEarthquakeBoundsLogic.setScaleX(-screenWidthInUnits / myScreenBorderObjectOriginalWidth);
                }
                else
                {
                    rightEarthquakeBoundsLogic.setScaleX(-1);
                }
                rightEarthquakeBoundsLogic.x = CameraUtils.getMaxX() + myScreenBorderObjectRight.getBoundsMaxX(rightEarthquakeBoundsLogic);
                rightEarthquakeBoundsLogic.makeDirty();
            }
        }

        public void setOuterBordersVisible(bool isVisible)
        {
            // Does nothing until createOuterBorders has created the holder.
            if (myScreenBordersHolder != null)
            {
                myScreenBordersHolder.setActive(isVisible);
            }
        }

        public static void openChangePlayerWindow()
        {
            GameContext.windowManager.openWindowWithFog<DraculaChangePlayerWindow>(str_DataWindows_changePlayerWindow, WindowType.System);
        }

        /// <summary>
        /// Sets, not adds, 500 shop points for each non-empty player name. It runs on the
        /// "ADD_GLOBAL_RESOURCE" action.
        /// </summary>
        public override void addGlobalResource()
        {
            for (int i = 0; i < GameContext.getNumberOfPlayers(); i++)
            {
                Str playerName = GameContext.getPlayerByInd(i);
                if (!Str.isNullOrEmpty(playerName))
                {
                    GameContext.userProfile.setIntValue(playerName?.ToString() + "_SHOP_POINTS", 500);
                }
            }
        }

        public override Type getTutorialWindowClass()
        {
            return typeof(DraculaTutorialWindow);
        }

        #region Window, manuscript register

        private void registerWindowFabrics()
        {
            // Both main-menu variants share MainMenuWindowFabric, and the regular, extra and debug
            // maps share DraculaMapWindowFabric.
            GameContext.windowManager.registerWindowFabric(str_DataWindows_mainMenuStandard, new MainMenuWindowFabric());
            GameContext.windowManager.registerWindowFabric(str_DataWindows_mainMenuCollector, new MainMenuWindowFabric());
            GameContext.windowManager.registerWindowFabric(str_DataWindows_map, new DraculaMapWindowFabric());
            GameContext.windowManager.registerWindowFabric(str_DataWindows_mapExtra, new DraculaMapWindowFabric());
            GameContext.windowManager.registerWindowFabric(str_DataWindows_debugMap, new DraculaMapWindowFabric());
            GameContext.windowManager.registerWindowFabric(str_DataWindows_MessageGodBox, new GodBoxMessageWindowFabric());
        }

        private void registerManuscriptFabrics()
        {
            Manuscript.addFactoryClass(new OpenFaceTutorialBox());
        }

        #endregion
        
        public override void onSetupEnumerations()
        {
        }

        #region Update

        public override void Update()
        {
            base.Update();
            // While enabled and not loading, the camera is re-adjusted every frame for aspect
            // ratios between 21:9 and 4:3.
            if (GameConfig2.cameraAdjust21_9() && !GameContext.isLoading())
            {
                CameraUtils.adjustBetween_21x9_And_4x3(GameContext.getCamera(), 5.4f);
            }

            // The counter increments once per frame for as long as more than 15 seconds have
            // passed since the last click, until a new click moves the reference time. For
            // example, 20 idle seconds at 60 fps increment it for about the last 5 seconds,
            // roughly 300 times.
            if (myLastMouseClickTime > 0 && InputBlocker.elapsedTimeTotal(true) - myLastMouseClickTime  > 15f)
            {
                GameContext.logicManager.getVariable(str_mouseclickDelay15).inc();
            }
        }

        #endregion

        protected override void onChangePlayerHandler(PlayerChangedEvent evt)
        {
            base.onChangePlayerHandler(evt);

            // Achievements are reloaded for the new player. A load failure is registered with the
            // error manager instead of propagating, and reset still runs afterwards.
            try
            {
                AchieveManager.loadConfig("achieve");
            }
            catch (Exception lException)
            {
                GameContext.errorManager.registerException(lException, "");
            }

            AchieveManager.reset("achieve");
        }

        private void onChangeScreenSize()
        {
            updateOuterBordersSizeAndPosition();
        }

        private void onMainMenuLoaded(UIWindowBaseObject windowObject)
        {
            // When profiles already exist, the save file is deployed. If that throws, the profile
            // switches to no-profile mode and an info window opens. Its close callback defers the
            // player change and name update to a zero-delay job, and the early return skips the
            // camera filter on that path.
            if (!GameContext.userProfile.createProfilesIfNotExist())
            {
                try
                {
                    GameContext.userProfile.deploySaveFile();
                }
                catch (Exception)
                {
                    GameContext.userProfile.switchToNoProfileMode();

                    InfoWindow infoWindow = GameContext.windowManager.openWindowWithFog<InfoWindow>(str_DataWindows_infoWindow, WindowType.System);
                    infoWindow.setInfoText("%USER_PROFILES_INFO_FILE_ERROR%");
                    infoWindow.setClosedDelegate(delegate()
                    {
                        GameContext.jobProcessor.addJob(0, delegate ()
                        {
                            tryToChangePlayer(GameContext.userProfile.getLastPlayerName(), null);
                            ((MainMenuWindow) windowObject).setUserName(GameContext.userProfile.getCurrentPlayerName());
                        }, "SetOrCreatePlayerJob");
                    });

                    return;
                }
            }
            // The normal path changes to the last player, shows that name in the main menu, then
            // loads the camera filter if needed. The cast assumes the loaded window is a
            // MainMenuWindow.
            tryToChangePlayer(GameContext.userProfile.getLastPlayerName(), null);
            ((MainMenuWindow)windowObject).setUserName(GameContext.userProfile.getCurrentPlayerName());

            loadCameraFilterIfNecessary();
        }
        
        protected override void onLevelLoadedHandler(LevelLoadedEvent anEvent)
        {
            base.onLevelLoadedHandler(anEvent);

            // Outside loading, the profile records the level number as the last played level,
            // under extra-mode or normal keys with the player-name prefix. Its completed flag is
            // reset to false.
            if (!GameContext.isLoading())
            {
                int levelNum = anEvent.levelObject.getLevelNum();

                if (LogicHelper.isExtraMode())
                {
                    GameContext.userProfile.setIntValue(GameContext.currentPlayerName()?.ToString() + "_LAST_PLAYED_EXTRA_LEVEL", levelNum);
                    GameContext.userProfile.setBoolValue(GameContext.currentPlayerName()?.ToString() + "_WAS_LAST_PLAYED_EXTRA_LEVEL_COMPLETED", false);
                }
                else
                {
                    GameContext.userProfile.setIntValue(GameContext.currentPlayerName()?.ToString() + "_LAST_PLAYED_LEVEL", levelNum);
                    GameContext.userProfile.setBoolValue(GameContext.currentPlayerName()?.ToString() + "_WAS_LAST_PLAYED_LEVEL_COMPLETED", false);
                }

                GameContext.levelManager.createUnshadingTween(0.5f);
            }
        }

        protected override void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent)
        {
            base.onLevelUnLoadedHandler(anEvent);

            showUI(false);
        }

        public override int getIntSourceConstant(string key)
        {
            // All four source-constant getters forward the key straight to ConfigValues.
            return ConfigValues.GetInt(key);
        }

        public override float getFloatSourceConstant(string key)
        {
            return ConfigValues.GetFloat(key);
        }

        public override bool getBoolSourceConstant(string key)
        {
            return ConfigValues.GetBool(key);
        }

        public override Str getStrSourceConstant(string key)
        {
            return ConfigValues.GetString(key);
        }

        public override BaseDialogWindow createDialogWindow()
        {
            // Dialogs open as popups on a light fog, using a tween from TweenFactory.
            return GameContext.windowManager.openWindowWithFog<DraculaDialogWindow>(str_DataWindows_DialogScreen, WindowType.Popup, TweenFactory.lightFogScreenTween);
        }

        public override float getWorkTimeCoeff(Entity targetEntity)
        {
            // Returns 1 for every entity, so work time is never scaled by target.
            return 1f;
        }

        /// <summary>
        /// Sets only the given slot. The array was created with 8 slots, so indexes are expected to
        /// be 0 to 7.
        /// </summary>
        public static void setShopItemPurchased(int index)
        {
            myShopItemPurchased.setBit(index, true);
        }

        protected override void onSetGameplayModeHandler(GameplayModeChangedEvent evt)
        {
            // On every gameplay-mode change, every slot is overwritten with the helper's current
            // purchase state, which discards flags set earlier through setShopItemPurchased.
            for (int shopItemInd = 0; shopItemInd < myShopItemPurchased.size(); shopItemInd++)
            {
                myShopItemPurchased.setBit(shopItemInd, inst.isShopItemPurchased(shopItemInd));
            }
        }
    }
}
