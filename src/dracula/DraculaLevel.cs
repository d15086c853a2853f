/*
 * Runs one level of the game. On load it resets the shared speed coefficients and plays the
 * foreword. When the level has no foreword comics, it shows a fog screen and an optional start
 * dialog, then a pulsing "click to continue" text that waits for a hero click before firing
 * "gameplay:started". It tracks which craft recipes the level's entities need, polls each need on
 * a gameplay job, and fires a time-to-use event when a needed product's variable is zero. Boosters
 * are grouped in myBoosterNamesByGroup, and BoosterEvent start and finish calls apply and undo
 * their effects, with one end job per group. Static state such as the fog, the start text, its
 * tween and the task counters is released or reset by destroy handlers registered during loading
 * and deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using b;
using D;
using e;
using Emotion;
using GameConfig;
using ni.animation.mesh;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.briefings;
using ni.game.logic;
using ni.game.logic.features;
using ni.utils.math;
using ni.utils.str;
namespace dracula {
    /// <summary>
    /// Level object whose isReadyToStart answer is myStartGameplay, which stays false while the
    /// start text waits for its first hero click.
    /// </summary>
    public class DraculaLevel : EELevelObject {
        /// <summary>
        /// Indexed by booster group, from 1 to ConfigValues.BoostersCount(), so the array has one
        /// extra slot and slot 0 stays empty because addBooster rejects groups below 1. Each list
        /// is created on the first booster added to its group, so a slot can still be null when
        /// read.
        /// </summary>
        private List<Str>[] myBoosterNamesByGroup = new List<Str>[ConfigValues.BoostersCount() + 1];
        /// <summary>
        /// One pending end job per booster group. A non-null slot means a booster of that group is
        /// running, which isBoosterInProgress reports. onStartBooster replaces the slot, and the
        /// job clears it when it fires.
        /// </summary>
        private JobHandle[] myBoosterEndJobs = new JobHandle[ConfigValues.BoostersCount() + 1];
        /// <summary>
        /// Static, so a single fog object is shared across level instances; addFog creates it only
        /// when the field is null and removeFog destroys it and nulls the field.
        /// </summary>
        private static BaseObject fogScreen = null;
        /// <summary>
        /// Static HeroClickEvent listener registered by showStartLevelText and released either by
        /// the click itself or by the level's destroy handler; null means no click is being waited
        /// for.
        /// </summary>
        private static IListenerHolder myGameplayPauseEventListenerHolder;
        /// <summary>
        /// Static and created once, so later levels reuse the same text object; the destroy handler
        /// only deactivates it.
        /// </summary>
        private static TextObjectTMP myStartLevelText;
        /// <summary>
        /// Pulse tween for the start text, also static and built once by showStartLevelText, then
        /// added to and removed from TweenManager as the text is shown and hidden.
        /// </summary>
        private static Tween myStartLevelTextTween;
        /// <summary>
        /// False while the level waits for the first hero click, true after it; setReadyToStart
        /// lets callers outside set it directly.
        /// </summary>
        private bool myStartGameplay;
        private static MeshAnimator mySpecialSelector;
        private Tween mySpecialSelectorTween;
        /// <summary>
        /// Delayed job that opens the start dialog. The pause-window listener cancels it while a
        /// pause window is open and restarts it on close; it is nulled once it has run.
        /// </summary>
        private JobHandle myStartDialogJob;
        private Dialog myStartDialog;
        private IListenerHolder myPauseWindowListener;
        private IListenerHolder myAddLabelActionEventListenerHolder;
        /// <summary>
        /// Maps an animator name to a string whose leading part, cut at the index
        /// StringUtils.indexOfCapitalLetter returns, names an animator part that onLoaded moves to
        /// a fixed depth; for "work0Up" the part looked up is "work0" when that index is the
        /// position of U.
        /// </summary>
        private static HashMap<Str, Str> myUpCorrectors = initUpCorrectors();
        /// <summary>
        /// Static, and set back to 0 when a level loads, so each level counts its own tasks.
        /// </summary>
        static uint previousCountCompletedTasks = 0;
        /// <summary>
        /// Recomputed from scratch on every TriggerEvent and compared with
        /// previousCountCompletedTasks to decide whether the task-completed sound plays.
        /// </summary>
        static uint currentCountCompletedTasks = 0;
        /// <summary>
        /// Animator names that isBuildingForRepairOrUpgrade accepts; comparison is by Str equality,
        /// not by substring.
        /// </summary>
        static readonly ni.utils.str.Str bloodburgershop = ni.utils.str.Str.create("bloodburgershop");
        static readonly ni.utils.str.Str sawmillshop = ni.utils.str.Str.create("sawmillshop");
        static readonly ni.utils.str.Str quarryshop = ni.utils.str.Str.create("quarryshop");
        static readonly ni.utils.str.Str mineralsmine = ni.utils.str.Str.create("mineralsmine");
        static readonly ni.utils.str.Str mintshop = ni.utils.str.Str.create("mintshop");
        static readonly ni.utils.str.Str laboratory = ni.utils.str.Str.create("laboratory");
        static readonly ni.utils.str.Str houseoffire = ni.utils.str.Str.create("houseoffire");
        static readonly ni.utils.str.Str biobase = ni.utils.str.Str.create("biobase");
        static readonly ni.utils.str.Str frankebase = ni.utils.str.Str.create("frankebase");
        static readonly ni.utils.str.Str masterbase = ni.utils.str.Str.create("masterbase");
        static readonly ni.utils.str.Str sheepmanshouse = ni.utils.str.Str.create("sheepmanshouse");
        /// <summary>
        /// Roles given zero workers at load, next to the worker role whose count comes from a logic
        /// variable.
        /// </summary>
        static readonly ni.utils.str.Str str_grafinya = ni.utils.str.Str.create("grafinya");
        static readonly ni.utils.str.Str str_dog = ni.utils.str.Str.create("dog");
        /// <summary>
        /// Blackboard key that, when present on an entity, makes getQueueForWorkFeature return
        /// null, so that entity stops counting as needing craft recipes.
        /// </summary>
        static readonly ni.utils.str.Str str_queueForWork_unbinded = ni.utils.str.Str.create("queueForWork.unbinded");
        static readonly ni.utils.str.Str kikimora = ni.utils.str.Str.create("kikimora");
        static readonly ni.utils.str.Str bigwitche = ni.utils.str.Str.create("bigwitche");
        static readonly ni.utils.str.Str darkspirit = ni.utils.str.Str.create("darkspirit");
        static readonly ni.utils.str.Str redmonster = ni.utils.str.Str.create("redmonster");
        static readonly ni.utils.str.Str electricstingray = ni.utils.str.Str.create("electricstingray");
        static readonly ni.utils.str.Str followerofdeity = ni.utils.str.Str.create("followerofdeity");
        static readonly ni.utils.str.Str kikimoraVar = ni.utils.str.Str.create("kikimoraKilled");
        static readonly ni.utils.str.Str bigwitcheVar = ni.utils.str.Str.create("bigwitcheKilled");
        static readonly ni.utils.str.Str darkspiritVar = ni.utils.str.Str.create("darkspiritKiled");
        static readonly ni.utils.str.Str redmonsterVar = ni.utils.str.Str.create("redmonsterKilled");
        static readonly ni.utils.str.Str electricstingrayVar = ni.utils.str.Str.create("electricstingrayfix");
        static readonly ni.utils.str.Str followerofdeityVar = ni.utils.str.Str.create("followerofdeitykill");
        /// <summary>
        /// Reset to 1 on each load together with the inherited worker and character coefficients.
        /// </summary>
        public static float myToddyRunSpeedCoeff = 1f;
        /// <summary>
        /// Used both as the registry label of entities the gather booster collects from and as the
        /// label watched in AddLabelActionEvent while that booster runs.
        /// </summary>
        static readonly ni.utils.str.Str str_gatherItem = ni.utils.str.Str.create("gatherItem");
        /// <summary>
        /// Three variable names built from the configured prefix plus "0", "1" and "2"; the wood
        /// amulet start increments each by the configured value and its finish sets each back to
        /// its default.
        /// </summary>
        static readonly ni.utils.str.Str[] str_boosterWoodAmuletVariables = new ni.utils.str.Str[]{ ni.utils.str.Str.create(ConfigValues.BoosterWoodAmuletVariable() + "0"), ni.utils.str.Str.create(ConfigValues.BoosterWoodAmuletVariable() + "1"), ni.utils.str.Str.create(ConfigValues.BoosterWoodAmuletVariable() + "2") };
        /// <summary>
        /// Same three-suffix scheme for the stone amulet, handled by the same start and finish
        /// branches as the wood amulet.
        /// </summary>
        static readonly ni.utils.str.Str[] str_boosterStoneAmuletVariables = new ni.utils.str.Str[]{ ni.utils.str.Str.create(ConfigValues.BoosterStoneAmuletVariable() + "0"), ni.utils.str.Str.create(ConfigValues.BoosterStoneAmuletVariable() + "1"), ni.utils.str.Str.create(ConfigValues.BoosterStoneAmuletVariable() + "2") };
        public static readonly ni.utils.str.Str str_tutorial_ = ni.utils.str.Str.create("tutorial_");
        /// <summary>
        /// Runs once when the class is initialised and fills the static correction table; five
        /// bridge animators share one value, the three web animators and the gate share another,
        /// and the escalator has its own.
        /// </summary>
        static HashMap<Str, Str> initUpCorrectors()
        {
            HashMap<Str, Str> h = new HashMap<Str, Str>();
            mapAdd(
            h,
            "bridge0",
            "idle1Up");
            mapAdd(
            h,
            "bridge1",
            "idle1Up");
            mapAdd(
            h,
            "bridge2",
            "idle1Up");
            mapAdd(
            h,
            "bridge3",
            "idle1Up");
            mapAdd(
            h,
            "bridge4",
            "idle1Up");
            mapAdd(
            h,
            "escalator",
            "work0Up");
            mapAdd(
            h,
            "web0",
            "work1Up");
            mapAdd(
            h,
            "web1",
            "work1Up");
            mapAdd(
            h,
            "web2",
            "work1Up");
            mapAdd(
            h,
            "gate",
            "work1Up");
            return h;
        }

        /// <summary>
        /// Wraps both sides in Str.create so keys match the Str that searchData.getAnimatorName()
        /// returns during the lookup in onLoaded.
        /// </summary>
        private static void mapAdd(HashMap<Str, Str> map, string key, string value) {
            map.put(Str.create(key), Str.create(value));
        }

        public override bool isReadyToStart() {
            return (myStartGameplay);
        }

        public override void setReadyToStart(bool value) {
            myStartGameplay = value;
        }

        /// <summary>
        /// True between showStartLevelText registering the hero-click listener and that listener or
        /// the destroy handler removing it.
        /// </summary>
        public override bool isPauseListenerAlive() {
            return (myGameplayPauseEventListenerHolder != null);
        }

        /// <summary>
        /// The requested sizes are ignored; editor preparation only builds the structure with a
        /// null argument.
        /// </summary>
        public override void prepareForEditor(int xSize, int ySize) {
            prepareStructure(null);
        }

        /// <summary>
        /// Returns true only for one of the eleven shop or base animator names listed in the static
        /// fields; any other name, including null, gives false.
        /// </summary>
        public static bool isBuildingForRepairOrUpgrade(Str animatorName) {
            if (animatorName == bloodburgershop || animatorName == sawmillshop || animatorName == quarryshop || animatorName == mineralsmine || animatorName == mintshop || animatorName == laboratory || animatorName == houseoffire || animatorName == biobase || animatorName == frankebase || animatorName == masterbase || animatorName == sheepmanshouse) {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Returns the entity's queueForWork feature, or null when the blackboard carries the
        /// unbinded key or there is no descriptor. The craft tracking uses a null result as the
        /// sign that the entity no longer takes part in the work queue.
        /// </summary>
        private FeatureBase getQueueForWorkFeature(GameEntity entity) {
            BlackboardComponent blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (blackboard != null && blackboard.myBlackboard.hasValue(str_queueForWork_unbinded)) {
                return (null);
            }

            DescriptorComponent descriptor = entity.getComponent<DescriptorComponent>(DescriptorComponent.index);
            if (descriptor != null) {
                return (descriptor.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork));
            }

            return (null);
        }

        /// <summary>
        /// Takes one off the recipe's total with no lower bound; any total at or below zero makes
        /// isRecipeNeeded return false.
        /// </summary>
        public void reduceRecipeRequirement(ni.game.logic.craft.CraftRecipe recipe) {
            requiredAmountOfCraft.put(recipe, requiredAmountOfCraft.get(recipe) - 1);
        }

        /// <summary>
        /// Recipe to the entities that currently need it; isTimeToUseCraftRecipe walks this list to
        /// find an entity ready to accept the product.
        /// </summary>
        HashMap<ni.game.logic.craft.CraftRecipe, List<GameEntity>> entityRequireCraft = new HashMap<ni.game.logic.craft.CraftRecipe, List<GameEntity>>();
        /// <summary>
        /// Recipe to the summed amount all entities need, minus any uses reported through
        /// reduceRecipeRequirement.
        /// </summary>
        HashMap<ni.game.logic.craft.CraftRecipe, int> requiredAmountOfCraft = new HashMap<ni.game.logic.craft.CraftRecipe, int>();
        /// <summary>
        /// Each entity's own share of a recipe's total, kept so removeEntityRequiredCraft can
        /// subtract exactly what that entity added.
        /// </summary>
        HashMap<(ni.game.logic.craft.CraftRecipe, GameEntity), int> entityRequiredAmountOfCraft = new HashMap<(ni.game.logic.craft.CraftRecipe, GameEntity), int>();
        /// <summary>
        /// One AddLabelActionEvent listener per label, created by applyProductionSpeedBooster the
        /// first time a boost is applied to that label and afterwards only switched with listen and
        /// unlisten.
        /// </summary>
        private readonly HashMap<Str, IListenerHolder> myAddLabelListeners = new HashMap<Str, IListenerHolder>();
        /// <summary>
        /// Per label, the production features whose timerCoeff the booster has set; the
        /// deserialization destroy handler sets them all back to 1 and clears the map.
        /// </summary>
        private readonly HashMap<Str, List<FeatureBase>> myFeaturesUnderBoostProductionSpeed = new HashMap<Str, List<FeatureBase>>();

        /// <summary>
        /// Registers an entity's need for a recipe, creating the recipe's entity list on first use.
        /// </summary>
        private void addEntityRequiredCraft(ni.game.logic.craft.CraftRecipe recipe, GameEntity entity, int amount) {
            List<GameEntity> entitiesList = entityRequireCraft.get(recipe);
            if (entitiesList == null) {
                entitiesList = new List<GameEntity>();
                entityRequireCraft.put(recipe, entitiesList);
            }

            // Amounts from every entity needing the same recipe add up into one total.
            // reduceRecipeRequirement takes 1 off that total per use, and an entity's removal
            // takes off its own amount.
            requiredAmountOfCraft.put(recipe, requiredAmountOfCraft.get(recipe) + amount);
            // Example: entity A added with 3 and entity B with 2 gives a total of 5 and shares 3
            // and 2; removing A later brings the total to 2.
            entityRequiredAmountOfCraft.put((recipe, entity), entityRequiredAmountOfCraft.get((recipe, entity)) + amount);
            entitiesList.Add(entity);
        }

        /// <summary>
        /// Creates an empty list for an unknown recipe, so later lookups find one. The total and
        /// the share are changed only when the entity was actually in the list, so a second call
        /// for the same entity changes nothing.
        /// </summary>
        private void removeEntityRequiredCraft(ni.game.logic.craft.CraftRecipe recipe, GameEntity entity) {
            List<GameEntity> entitiesList = entityRequireCraft.get(recipe);
            if (entitiesList == null) {
                entitiesList = new List<GameEntity>();
                entityRequireCraft.put(recipe, entitiesList);
            }

            if (entitiesList.Remove(entity)) {
                requiredAmountOfCraft.put(recipe, requiredAmountOfCraft.get(recipe) - entityRequiredAmountOfCraft.get((recipe, entity)));
                entityRequiredAmountOfCraft.Remove((recipe, entity));
            }
        }

        /// <summary>
        /// True while the summed requirement for the recipe is positive.
        /// </summary>
        public bool isRecipeNeeded(ni.game.logic.craft.CraftRecipe recipe) {
            return (requiredAmountOfCraft.get(recipe) > 0);
        }

        /// <summary>
        /// In the newbie gameplay mode the three-star time is the base time plus the configured
        /// extra; any other mode uses the base time unchanged.
        /// </summary>
        public override float getLevel3StarsTime() {
            if (GameContext.currentGameplayMode() == DraculaStrings.str_newbie) {
                return (base.getLevel3StarsTime() + ConfigValues.NewbieMode3StarsExtraTime());
            }

            return (base.getLevel3StarsTime());
        }

        /// <summary>
        /// Looks for one entity that can take the recipe's product now. On the first match it fires
        /// CraftRecipeTimeToUseEvent and returns true; it returns false when no entity qualifies or
        /// the recipe has no list. Each call fires at most one event.
        /// </summary>
        public bool isTimeToUseCraftRecipe(ni.game.logic.craft.CraftRecipe recipe) {
            List<GameEntity> entitiesList = entityRequireCraft.get(recipe);
            if (entitiesList == null) {
                return (false);
            }

            // Walks backwards because removeEntityRequiredCraft can remove the current entry from
            // this same list during the loop.
            for (int i = entitiesList.Count - 1; i >= 0; i--) {
                GameEntity entity = entitiesList[i];
                // An entity that has left the work queue is dropped from the requirement here; the
                // check below then fails for it too, because it calls getQueueForWorkFeature
                // again.
                if (getQueueForWorkFeature(entity) == null) {
                    removeEntityRequiredCraft(recipe, entity);
                }

                // The recipe's first product names the logic variable, the same key onLoaded used
                // for recipesMap.
                ni.utils.calc.CalcVarBase recipeVariable = GameContext.logicManager.getVariable(recipe.getCraftProduct()[0].getName());
                BlackboardComponent blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                // The event fires only when the product's variable is exactly zero, the recipe is
                // available on this level number and can be completed, the entity is still queued,
                // and its blackboard has no acceptedForWork value.
                if (TypeConvert.asFloat(recipeVariable.getValue()) == 0f && recipe.isAvailable(getLevelNum()) && recipe.canBeCompletedCraft() && getQueueForWorkFeature(entity) != null && blackboard.myBlackboard.getValue(SystemStrings.str_acceptedForWork) == null) {
                    GameContext.eventRouter.fireEvent(new ni.game.logic.craft.CraftRecipeTimeToUseEvent(recipe));
                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Creates the shared fog screen once; repeated calls while it exists do nothing.
        /// </summary>
        private static void addFog() {
            if (fogScreen == null) {
                fogScreen = GameContext.windowManager.createFogScreen(ni.ui.WindowType.System);
                fogScreen.name = "fog: levelLoaded";
            }
        }

        /// <summary>
        /// Destroys the shared fog and nulls the field, so the next addFog creates a fresh one.
        /// </summary>
        private static void removeFog() {
            if (fogScreen != null) {
                fogScreen.destroy();
                fogScreen = null;
            }
        }

        /// <summary>
        /// Sets up a loaded level. The shared coefficients are reset before base.onLoaded runs. In
        /// edit mode it stops right after that, so no briefing, listeners, boosters, sounds or UI
        /// job are set up.
        /// </summary>
        public override void onLoaded() {
            // These coefficients are static and boosters change them, so without this reset a
            // booster's effect from a previous level would carry into this one.
            EELevelObject.myWorkerRunSpeedCoeff = 1f;
            EELevelObject.myWorkerJobSpeedCoeff = 1f;
            EELevelObject.myCharacterRunSpeedCoeff = 1f;
            EELevelObject.myCharacterJobSpeedCoeff = 1f;
            myToddyRunSpeedCoeff = 1f;
            previousCountCompletedTasks = 0;
            base.onLoaded();
            if (GameConfig2.isEditMode()) {
                return;
            }

            GameContext.logicManager.getVariable(SystemStrings.str_IsTutorialActive).setValue(0);
            // When the foreword ends, a pending briefing-completed delegate takes precedence: it
            // is cleared before it is called, so it runs once, and the normal start sequence is
            // skipped for this load.
            GameContext.getBriefingManager().processForeword(myLevelName, new JobCallback(delegate () {
                        JobCallback cb = GameContext.getBriefingManager().getBriefingCompletedDelegate();
                        if (cb != null) {
                            GameContext.getBriefingManager().setBriefingCompletedDelegate(null);
                            cb();
                            return;
                        }

                        // Input is blocked first; after a 100 delay the job starts achievement
                        // listening for this level number, marks that the first click is awaited
                        // and starts task listening.
                        InputBlocker.setBlocked(true);
                        GameContext.jobProcessor.addJob(
                        100, new JobCallback(delegate () {
                            ni.game.achievements.AchieveManager.startListen(getLevelNum());
                            EELevelObject.myWaitForFirstClick = true;
                            startTasksListening();
                        }),
                        "gameplay:started", false);
                    }));
            // On destroy, achievement listening stops and the achievement time resets;
            // achievements and the user profile are saved only when the level is not completed.
            addDestroyHandler(new HookHandler(delegate () {
                        ni.game.achievements.AchieveManager.stopListen();
                        dracula.logic.features.WorkCompletedFeature.resetAchieveTime();
                        if (!isCompleted()) {
                            ni.game.achievements.AchieveManager.save("achieve");
                            GameContext.userProfile.save(false);
                        }
                    }), null);
            // Keys each recipe by its first product's name so feature cost variables can be
            // matched to recipes by name; a later recipe with the same product name replaces an
            // earlier one.
            HashMap<Str, ni.game.logic.craft.CraftRecipe> recipesMap = new HashMap<Str, ni.game.logic.craft.CraftRecipe>();
            List<ni.game.logic.craft.CraftRecipe> recipes = GameContext.gameObjectDescriptorManager.getCraftRecipes();
            for (int i = 0; i < recipes.Count; i++) {
                ni.game.logic.craft.CraftRecipe recipe = recipes[i];
                recipesMap.put(recipe.getCraftProduct()[0].getName(), recipe);
            }

            // Only entities that have both a SequenceComponent and a SearchDataComponent are
            // visited.
            EntityList<GameEntity> entities = GameContext.entityEngine.getEntities(GameContext.entityEngine.getFamily(new Type[]{ typeof(SequenceComponent), typeof(SearchDataComponent) }).build());
            for (int i = 0; i < entities.size(); i++) {
                GameEntity entity = entities.get(i);
                SearchDataComponent searchData = entity.getComponent<SearchDataComponent>(SearchDataComponent.index);
                SequenceComponent mac = entity.getComponent<SequenceComponent>(SequenceComponent.index);
                if (mac != null) {
                    // Lookup by animator name; animators without an entry give a null or empty
                    // result and skip the correction.
                    Str up = myUpCorrectors.get(searchData.getAnimatorName());
                    if (!Str.isNullOrEmpty(up)) {
                        int endOfRoleIndex = StringUtils.indexOfCapitalLetter(up.String, 0);
                        BaseObject part = mac.getAnimator().getPart(Str.create(up.String.Substring(0, endOfRoleIndex)));
                        if (part != null) {
                            // Keeps the part's x and y and sets its z to the GridgroundLayer z
                            // minus 69; the move runs in a zero-delay job rather than during this
                            // loop.
                            GameContext.jobProcessor.addJob(
                            0, new JobCallback(delegate () {
                                        Vector3 position = part.transform.position;
                                        part.transform.position = new Vector3(position.x, position.y, GridgroundLayer.transform.position.z - 69f);
                                    }), "up correction");
                        }
                    }

                    // Registers this entity's craft needs; a null feature, for an entity outside
                    // the work queue, registers nothing.
                    getCraftRequirementsFromFeature(getQueueForWorkFeature(entity), recipesMap, entity, mac);
                }
            }

            // The fog, pause handling and start dialog apply only when the level has no foreword
            // comics; otherwise none of this is set up here.
            if (ni.game.briefings.Comics.getForewordComics(myLevelName) == null) {
                addFog();
                ni.game.tutorial.TutorialManager.openFogScreen();
                // Captured by the pause listener to remember whether the tutorial fog was open
                // when a pause window opened, so closing the window reopens it only in that case.
                bool wasTutorialFogScreen = true;
                // While a pause window is open the pending start-dialog job is cancelled and the
                // tutorial fog closed; on close the job is restarted only if it was cancelled, and
                // the fog reopened if it had been open.
                myPauseWindowListener = GameContext.eventRouter.registerListener<ni.ui.PauseWindowEvent>((ni.ui.PauseWindowEvent evt) => {
                    if (evt.isOpen) {
                        if (myStartDialogJob != null && !myStartDialogJob.myCancelled) {
                            GameContext.jobProcessor.cancelJob(myStartDialogJob);
                        }

                        wasTutorialFogScreen = ni.game.tutorial.TutorialManager.isFogScreenOpened();
                        if (wasTutorialFogScreen) {
                            ni.game.tutorial.TutorialManager.closeFogScreen();
                        }
                    } else {
                        if (myStartDialogJob != null && myStartDialogJob.myCancelled) {
                            GameContext.jobProcessor.restartJob(myStartDialogJob);
                        }

                        if (wasTutorialFogScreen && !ni.game.tutorial.TutorialManager.isFogScreenOpened()) {
                            ni.game.tutorial.TutorialManager.openFogScreen();
                        }
                    }
                });
                // May be null when the level defines no "startDialog"; the delayed job then skips
                // straight to the start text.
                myStartDialog = ni.game.briefings.Dialog.getDialog(myLevelName, Str.create("startDialog"));
                // After a 1200 delay the job cancels its own handle and nulls it, so a later pause
                // close no longer restarts it. It then either plays the dialog with
                // onStartDialogCompleted as callback, or removes the pause listener, closes the
                // fog and shows the start text.
                myStartDialogJob = GameContext.jobProcessor.addJob(
                1200, new JobCallback(delegate () {
                        GameContext.jobProcessor.cancelJob(myStartDialogJob);
                        myStartDialogJob = null;
                        if (myStartDialog != null) {
                            GameContext.getBriefingManager().processDialog(myStartDialog, new JobCallback(onStartDialogCompleted));
                        } else {
                            if (myPauseWindowListener != null) {
                                myPauseWindowListener.unlisten();
                            }

                            ni.game.tutorial.TutorialManager.closeFogScreen();
                            showStartLevelText();
                        }
                    }), "DialogStarterJob");
            }

            // Each produced resource increments the logic variable of the same name by the
            // produced amount; resources with no such variable are ignored.
            listenEvents<ni.game.gameresources.events.ResourceProducedEvent>((ni.game.gameresources.events.ResourceProducedEvent evt) => {
                ni.utils.calc.CalcVarBase variable = GameContext.logicManager.tryGetVariable(evt.RESOURCE_NAME);
                if (variable != null) {
                    variable.inc(evt.AMOUNT);
                }

                return;
            });
            // Only manuscripts whose type is tutorial get the after-command hook that can skip
            // them when hints are off.
            for (int i = 0; i < myScripts.Count; i++) {
                ni.manuscript.Manuscript sceneStory = myScripts[i];
                if (sceneStory.getType() == SystemStrings.str_tutorial) {
                    sceneStory.addAfterCommandExecuteDelegate(afterTutorialCommandExecuteHolder);
                }
            }

            // Releases the static pieces that outlive this instance: the start text is hidden, its
            // tween removed, the gather listener, the start dialog job and the hero-click listener
            // dropped, and an unfinished start dialog finished.
            addDestroyHandler(new HookHandler(delegate () {
                        if (myStartLevelText != null) {
                            myStartLevelText.setActive(false);
                        }

                        TweenManager.remove(myStartLevelTextTween);
                        if (myAddLabelActionEventListenerHolder != null) {
                            myAddLabelActionEventListenerHolder.unlisten();
                            myAddLabelActionEventListenerHolder = null;
                        }

                        GameContext.jobProcessor.cancelJob(myStartDialogJob);
                        myStartDialogJob = null;
                        if (myStartDialog != null && !myStartDialog.myIsFinished) {
                            myStartDialog.finish();
                        }

                        if (myGameplayPauseEventListenerHolder != null) {
                            myGameplayPauseEventListenerHolder.unlisten();
                            myGameplayPauseEventListenerHolder = null;
                        }
                    }), null);
            // The worker role factory builds an entity from the configured worker animator in the
            // run0 sequence, gives it the runToWork behaviour tree and sets run0 on its animator
            // again.
            GameContext.gameObjectDescriptorManager.registerRoleFabric(
            SystemStrings.str_worker, delegate () {
                    Entity result = createEntityForAnimator(ConfigValues.WorkerMAName(), SystemStrings.str_run0);
                    ni.game.units.UnitsManager.insertBrain(result, BehaviorTreeStore.Find(SystemStrings.str_runToWork));
                    result.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().setSequence(SystemStrings.str_run0);
                    return result;
                });
            // The worker count comes from the worker variable's value cast to int; grafinya and
            // dog are registered with zero workers.
            ni.utils.calc.CalcVarBase workersAmount = GameContext.logicManager.getVariable(SystemStrings.str_worker);
            ni.game.logic.workqueue.UnitWorkQueue.registerWorkersAmount(SystemStrings.str_worker, (int)workersAmount.getValue());
            ni.game.logic.workqueue.UnitWorkQueue.registerWorkersAmount(str_grafinya, 0);
            ni.game.logic.workqueue.UnitWorkQueue.registerWorkersAmount(str_dog, 0);
            // Dispatches booster start and finish to onStartBooster and onFinishBooster; the end
            // job scheduled by onStartBooster fires the finish event that arrives here.
            listenEvents<ni.game.gameresources.events.BoosterEvent>((ni.game.gameresources.events.BoosterEvent evt) => {
                if (evt.isStarted) {
                    onStartBooster(evt.boosterName);
                } else {
                    onFinishBooster(evt.boosterName);
                }

                return;
            });
            // Puts the booster's name into the group carried by the event; addBooster ignores
            // groups outside the valid range.
            listenEvents<ni.game.gameresources.events.BoosterAddEvent>((ni.game.gameresources.events.BoosterAddEvent evt) => {
                addBooster(evt.boosterName, evt.group);
                return;
            });
            // In a zero-delay gameplay job, the click tween stored under the click key is stopped
            // and rewound, or created and stored on first click, then added to TweenManager;
            // entities without a TweenContainerComponent get no tween.
            listenEvents<ni.game.logic.features.EntityClickEvent>((ni.game.logic.features.EntityClickEvent evt) => {
                GameContext.gameplayProcessor.addJob(0, new JobCallback(() => {
                        TweenContainerComponent containerTweens = evt.myEntity.getComponent<TweenContainerComponent>(TweenContainerComponent.index);
                        if (containerTweens != null) {
                            Tween actionTween = containerTweens.getTween(SystemStrings.str_click);
                            if (actionTween != null) {
                                actionTween.stop(false);
                            } else {
                                actionTween = TweenFactory.createClickTween((GameEntity)evt.myEntity, true);
                                containerTweens.addTween(SystemStrings.str_click, actionTween);
                            }

                            actionTween.rewind();
                            TweenManager.add(actionTween);
                        }
                    }), "EntityClickEvent");
            });
            // Boosters whose start value is set for this level are placed into groups before any
            // booster events arrive.
            loadBoostersFromStartData();
            // Level 33 while achievement 19 exists and is not completed: the first completed craft
            // that yields potionfly increments a global counter once. The holder is declared
            // before assignment so the lambda can unlisten itself.
            if (getLevelNum() == 33 && ni.game.achievements.AchieveManager.getAchieve(19) != null && !ni.game.achievements.AchieveManager.getAchieve(19).getCompleted()) {
                IListenerHolder listenerHolder = null;
                listenerHolder = listenEvents<ni.game.logic.craft.CraftCompleteEvent>((ni.game.logic.craft.CraftCompleteEvent evt) => {
                    List<ni.utils.calc.CalcVarBase> products = evt.myCraftRecipe.getCraftProduct();
                    for (int i = 0; i < products.Count; i++) {
                        if (products[i].getName() == DraculaStrings.str_potionfly) {
                            GameContext.logicManager.getVariable(Str.create("global.craftPotionFlyAtLevel33.incremented.counter")).inc(1);
                            listenerHolder.unlisten();
                            return;
                        }
                    }

                    return;
                });
            }

            // Level 37 while achievement 22 is open: the first variable change whose first
            // variable is chestOpened increments a global counter, and the listener then removes
            // itself.
            if (getLevelNum() == 37 && ni.game.achievements.AchieveManager.getAchieve(22) != null && !ni.game.achievements.AchieveManager.getAchieve(22).getCompleted()) {
                IListenerHolder listenerHolder = null;
                listenerHolder = listenEvents<ni.game.logic.actions.ChangeVariablesActionEvent>((ni.game.logic.actions.ChangeVariablesActionEvent evt) => {
                    List<ni.utils.calc.CalcVarBase> variables = evt.action.getVariables();
                    if (variables != null && variables.Count > 0 && variables[0].getName() == DraculaStrings.str_chestOpened) {
                        GameContext.logicManager.getVariable(Str.create("global.chestOpenedAtLevel37.incremented.counter")).inc(1);
                        listenerHolder.unlisten();
                        return;
                    }

                    return;
                });
            }

            // Level 27 while achievement 24 is open: mirror-destroyed changes are counted in a
            // local captured by the lambda, so the count starts at 0 on each load; on the third
            // one the global counter is incremented and the listener removed.
            if (getLevelNum() == 27 && ni.game.achievements.AchieveManager.getAchieve(24) != null && !ni.game.achievements.AchieveManager.getAchieve(24).getCompleted()) {
                int mirrorsDestroyedAtLevel27 = 0;
                IListenerHolder listenerHolder = null;
                listenerHolder = listenEvents<ni.game.logic.actions.ChangeVariablesActionEvent>((ni.game.logic.actions.ChangeVariablesActionEvent evt) => {
                    List<ni.utils.calc.CalcVarBase> variables = evt.action.getVariables();
                    if (variables != null && variables.Count > 0 && variables[0].getName() == DraculaStrings.str_mirrorDestroyed) {
                        if (++mirrorsDestroyedAtLevel27 >= 3) {
                            GameContext.logicManager.getVariable(Str.create("global.allMagicMirrorsDestroyedAtLevel27.incremented.counter")).inc(1);
                            listenerHolder.unlisten();
                        }
                    }

                    return;
                });
            }

            // Level 28 while achievement 28 is open: the first variable change whose first
            // variable is the searched-magictower name increments a global counter and unlistens.
            if (getLevelNum() == 28 && ni.game.achievements.AchieveManager.getAchieve(28) != null && !ni.game.achievements.AchieveManager.getAchieve(28).getCompleted()) {
                IListenerHolder listenerHolder = null;
                listenerHolder = listenEvents<ni.game.logic.actions.ChangeVariablesActionEvent>((ni.game.logic.actions.ChangeVariablesActionEvent evt) => {
                    List<ni.utils.calc.CalcVarBase> variables = evt.action.getVariables();
                    if (variables != null && variables.Count > 0 && variables[0].getName() == DraculaStrings.str_searched_magictower) {
                        GameContext.logicManager.getVariable(Str.create("global.magictowerSearchedAtLevel28.incremented.counter")).inc(1);
                        listenerHolder.unlisten();
                    }

                    return;
                });
            }

            // Recounts completed tasks on every trigger and plays the sound only when the count
            // grew. Example: previous 2 and now 3 plays it; a later recount of 3 stays silent.
            listenEvents<ni.game.logic.TriggerEvent>((ni.game.logic.TriggerEvent evt) => {
                currentCountCompletedTasks = 0;
                for (int i = 0; i < getTasksCount(); i++) {
                    if (getTask(i).isComplete()) {
                        currentCountCompletedTasks++;
                    }
                }

                if (currentCountCompletedTasks > previousCountCompletedTasks) {
                    GameContext.audioManager.playSound("task_completed", false, 8, false);
                }

                previousCountCompletedTasks = currentCountCompletedTasks;
                return;
            });
            // Plays the activation sound only for a starting booster found in some group, as
            // getBoosterGroup returns 0 for a name in none.
            listenEvents<ni.game.gameresources.events.BoosterEvent>((ni.game.gameresources.events.BoosterEvent evt) => {
                if (evt.isStarted && getBoosterGroup(evt.boosterName) > 0) {
                    GameContext.audioManager.playSound("booster_activated", false, 8, false);
                }

                return;
            });
            // Maps the returned worker's name to its sound key, several of which differ from the
            // name; names not listed play nothing.
            listenEvents<WorkerReturnedEvent>((WorkerReturnedEvent evt) => {
                switch (evt.worker.String) {
                case "worker":
                    GameContext.audioManager.playSound("worker", false, 3);
                    break;
                case "master":
                    GameContext.audioManager.playSound("master", false, 3);
                    break;
                case "botanist":
                    GameContext.audioManager.playSound("botanist", false, 3);
                    break;
                case "franky":
                    GameContext.audioManager.playSound("frenky", false, 3);
                    break;
                case "dracula2":
                    GameContext.audioManager.playSound("dracula", false, 3);
                    break;
                case "toddy":
                    GameContext.audioManager.playSound("men1", false, 3);
                    break;
                case "dog":
                    GameContext.audioManager.playSound("dog_happily_barking", false, 3);
                    break;
                }

                return;
            });
            // Added and cancelled are checked separately, so an event with both flags set plays
            // both sounds.
            listenEvents<ni.game.logic.workqueue.CheckMarkEvent>((ni.game.logic.workqueue.CheckMarkEvent evt) => {
                if (evt.isAdded) {
                    GameContext.audioManager.playSound("queue_add", false, 8, false);
                }

                if (evt.isCanceled) {
                    GameContext.audioManager.playSound("queue_remove", false, 8, false);
                }

                return;
            });
            listenEvents<ni.game.logic.workqueue.CantDoActionsEvent>((ni.game.logic.workqueue.CantDoActionsEvent evt) => {
                GameContext.audioManager.playSound("path_blocked", false, 8, false);
                return;
            });
            // Starts the level's looping ambient sounds after all listeners are in place.
            addRepeatingSounds();
            // Initialises and shows the main level UI in a zero-delay job, if the boot manager
            // holds a window.
            GameContext.jobProcessor.addJob(
            0, new JobCallback(() => {
                        if (DraculaBootManager.myLevelMainUIWindow != null) {
                            DraculaBootManager.myLevelMainUIWindow.initialize();
                            DraculaBootManager.myLevelMainUIWindow.showUI(true);
                        }
                    }), "ShowLevelUIJob");
        }

        /// <summary>
        /// Tries each of the eleven boosters by name; only those with a start value on this level
        /// are added.
        /// </summary>
        private void loadBoostersFromStartData() {
            tryAddBooster(DraculaStrings.str_booster_wood_amulet);
            tryAddBooster(DraculaStrings.str_booster_stone_amulet);
            tryAddBooster(DraculaStrings.str_booster_runspeed_amulet);
            tryAddBooster(DraculaStrings.str_booster_jobspeed_amulet);
            tryAddBooster(DraculaStrings.str_booster_worker_runspeed_amulet);
            tryAddBooster(DraculaStrings.str_booster_worker_jobspeed_amulet);
            tryAddBooster(DraculaStrings.str_booster_worker_add_amulet);
            tryAddBooster(DraculaStrings.str_booster_levelup_amulet);
            tryAddBooster(DraculaStrings.str_booster_gather_amulet);
            tryAddBooster(DraculaStrings.str_booster_produce_amulet);
            tryAddBooster(DraculaStrings.str_booster_productionspeed_amulet);
        }

        /// <summary>
        /// The start value, converted to int, is used as the booster's group; a missing start value
        /// adds nothing.
        /// </summary>
        private void tryAddBooster(ni.utils.str.Str name) {
            IComparable startValue = getStartValue(name);
            if (startValue != null) {
                addBooster(name, TypeConvert.asInt(startValue));
            }
        }

        /// <summary> Зацикленные звуки уровня в начале игры </summary>
        protected void addRepeatingSounds() {
            // Each entry's target is the count of entities with its role, or failing that with its
            // label. A positive SpecialValue replaces the count, and the sound job is cancelled
            // once the entry's variable reaches the target.
            List<LevelSoundData> repeatingLevelSounds = GameContext.getBriefingManager().getGameDataModel().getRepeatingLevelSounds();
            for (int i = 0; i < repeatingLevelSounds.Count; i++) {
                var levelSound = repeatingLevelSounds[i];

                Str role = levelSound.Role;
                List<Entity> entities;
                int targetValueForVariable;

                if (!Str.isNullOrEmpty(role)) {
                    entities = GameContext.gameObjectDescriptorManager.getEntitiesWithRole(role);
                    targetValueForVariable = entities.Count;
                } else if (!Str.isNullOrEmpty(levelSound.Label)) {
                    entities = LabelRegistry.getEntities(levelSound.Label);
                    targetValueForVariable = entities.Count;
                } else {
                    // Entries naming neither a role nor a label are logged in debug mode and
                    // skipped either way.
                    GameConfig.Logger log2 = GameContext.getLogger(LogLevel.debug);
                    if (log2 != null) {
                        log2.log("red", "Не указана role или label для звука");
                        continue;
                    }
                    continue;
                }

                // An entry whose role or label matches no entities starts no sound at all, even if
                // SpecialValue is set.
                if (targetValueForVariable == 0) continue;

                // Example: four entities with SpecialValue 2 gives a target of 2, so the sound
                // stops once the variable reaches 2 rather than 4.
                if (levelSound.SpecialValue > 0) {
                    targetValueForVariable = levelSound.SpecialValue;
                }

                if (targetValueForVariable <= 0) continue;
                // Copied into a local for the listener below, which captures this value.
                int finalTargetValueForVariable = targetValueForVariable;

                // The job's delay comes from NIMathUtils.randomNormal between the entry's MinTime
                // and MaxTime, and it is added to the gameplay processor with its last argument
                // true.
                JobHandle soundJob = GameContext.gameplayProcessor.addJob(
                NIMathUtils.randomNormal(levelSound.MinTime, levelSound.MaxTime), new JobCallback(() => {
                        GameContext.audioManager.playSound(levelSound.SoundKey.String, false, 0);
                    }), "soundOnLvl", true);
                ni.utils.calc.CalcVarBase variable = GameContext.logicManager.getVariable(levelSound.VariableName);
                // Example: with target 3, a change of the variable from 2 to 3 cancels the sound
                // job; values compare after conversion to int.
                ulong soundListenerId = variable.addValueListener(new ni.utils.calc.CalcVarBase.SetValueListener((ni.utils.calc.CalcVarBase calcVar, float oldValue, float newValue) => {
                            if (TypeConvert.asInt(newValue) >= finalTargetValueForVariable) {
                                GameContext.gameplayProcessor.cancelJob(soundJob);
                            }

                            return;
                        }));
                // The sound ends with the level as well.
                addDestroyHandler(new HookHandler(delegate () {
                            variable.removeValueListener(soundListenerId);
                            GameContext.gameplayProcessor.cancelJob(soundJob);
                        }), null);
            }
        }

        ///<summary>Добавить бутстер в менеджер по группам на уровне</summary>
        ///
        ///<param name="name">Имя бустера в системе</param>
        ///<param name="group">Группа бустера</param>
        private void addBooster(ni.utils.str.Str name, int group) {
            // Only groups 1 to BoostersCount() are accepted, and a name already present in the
            // group is not added twice. The same name may sit in several groups, and
            // getBoosterGroup then reports the lowest one.
            if (group >= 1 && group <= ConfigValues.BoostersCount()) {
                if (myBoosterNamesByGroup[group] == null) {
                    myBoosterNamesByGroup[group] = new List<Str>();
                }

                if (!myBoosterNamesByGroup[group].Contains(name)) {
                    myBoosterNamesByGroup[group].Add(name);
                }
            }
        }

        /// <summary> Получить список рецептов, в которых нуждаются сущности при выполнении объекта работы </summary>
        private void getCraftRequirementsFromFeature(ni.game.logic.features.FeatureBase featureBase, HashMap<Str, ni.game.logic.craft.CraftRecipe> recipesMap, GameEntity entity, SequenceComponent mac) {
            // For each cost variable of the feature that names a recipe's product, the entity
            // needs the larger of its configured craft limit and the cost value. Example: cost 1
            // and a craftLimit tag of 2 give 2; a trader gives at least 3.
            if (featureBase != null) {
                List<ni.utils.calc.CalcVarBase> list = featureBase.getCost();
                for (int i = 0; i < list.Count; i++) {
                    JobHandle job;
                    ni.utils.calc.CalcVarBase variable = list[i];
                    ni.game.logic.craft.CraftRecipe recipe = recipesMap.get(variable.getName());
                    if (recipe != null) {
                        addEntityRequiredCraft(recipe, entity, Math.Max(getRequiredCraftRecipesAmount(entity, recipe.getName()), TypeConvert.asInt(variable.getValue())));
                        job = null;
                        // The polling job runs every 2500 plus a random 250 to 749. It is first
                        // set to null so the lambda can refer to its own handle, and it cancels
                        // itself and drops the requirement once the entity leaves the work queue.
                        job = GameContext.gameplayProcessor.addJob(2500 + UnityEngine.Random.Range(250, 750), new JobCallback(() => {
                            if (getQueueForWorkFeature(entity) == null) {
                                removeEntityRequiredCraft(recipe, entity);
                                GameContext.gameplayProcessor.cancelJob(job);
                                return;
                            }

                            isTimeToUseCraftRecipe(recipe);
                        }), "check craft access", true);
                        // When the entity's animator is destroyed the requirement is dropped and
                        // the polling job cancelled.
                        mac.getAnimator().addDestroyHandler(new HookHandler(delegate () {
                                    removeEntityRequiredCraft(recipe, entity);
                                    GameContext.gameplayProcessor.cancelJob(job);
                                }), null);
                    }
                }
            }
        }

        /// <summary>
        /// Traders, whose role starts with "trader", need 3. Otherwise the ';'-separated
        /// construction tags are searched for one of the form craftLimit_&lt;recipe
        /// name&gt;_&lt;number&gt;, and the first match with a parsable number wins; with no match
        /// the result is 0.
        /// </summary>
        private int getRequiredCraftRecipesAmount(GameEntity entity, Str recipeName) {
            DescriptorComponent descriptor = entity.getComponent<DescriptorComponent>(DescriptorComponent.index);
            if (descriptor != null && descriptor.myGameObjectDescriptor.getRole().String.StartsWith("trader")) {
                return (3);
            }

            ConstructionComponent constructionComponent = entity.getComponent<ConstructionComponent>(ConstructionComponent.index);
            if (constructionComponent != null) {
                string[] tags = constructionComponent.myTags.Split(';');
                for (int i = 0; i < tags.Length; i++) {
                    string[] matches = tags[i].Split('_');
                    int amount = 0;
                    // Example: the tags "craftLimit_x_2;other" give 2 for a recipe named x; a tag
                    // whose number fails to parse is passed over.
                    if (matches[0] == "craftLimit" && matches[1] == recipeName.String && NIMathUtils.TryParse(matches[2], out amount)) {
                        return (amount);
                    }
                }
            }

            return (0);
        }

        /// <summary>
        /// Runs when the start dialog ends: the pause handling is removed, the dialog job dropped
        /// and the fog closed; the start text follows after a 250 delay only if the dialog reports
        /// itself finished.
        /// </summary>
        private void onStartDialogCompleted() {
            if (myPauseWindowListener != null) {
                myPauseWindowListener.unlisten();
            }

            GameContext.jobProcessor.cancelJob(myStartDialogJob);
            myStartDialogJob = null;
            ni.game.tutorial.TutorialManager.closeFogScreen();
            if (myStartDialog != null && myStartDialog.myIsFinished) {
                GameContext.jobProcessor.addJob(
                250, new JobCallback(() => {
                        showStartLevelText();
                    }), "createStartLevelText");
            }
        }

        /// <summary>
        /// Removes the shared fog and creates the static text and its pulse tween once. The text is
        /// shown and myStartGameplay set to false only while the first click is awaited, and a
        /// single hero-click listener is registered to end that wait.
        /// </summary>
        private void showStartLevelText() {
            removeFog();
            if (myStartLevelText == null) {
                myStartLevelText = createObject<TextObjectTMP>(null, true);
                myStartLevelText.name = "ClickToStartText";
                PositionHelper.setupRect(myStartLevelText.getRectTransform(), 1f);
                myStartLevelText.setAlignment(NITextAlignmentOptions.Center);
                myStartLevelText.setFontStyle(Str.create("BrushtypeSemiboldNormalWhite38_OutlineBlack"));
                myStartLevelText.setText("%click_to_continue%", "");
                GameContext.addObject(myStartLevelText);
                // Places the centred text at fixed coordinates below the screen centre and in
                // front along z.
                myStartLevelText.transform.localPosition = new Vector3(0, -3.14f, 310f);
                // Destroying the text object also destroys its pulse tween.
                myStartLevelText.addDestroyHandler(new HookHandler(delegate () {
                            if (myStartLevelTextTween != null) {
                                myStartLevelTextTween.destroy(false);
                            }
                        }), null);
            }

            if (myStartLevelTextTween == null) {
                myStartLevelTextTween = TweenFactory.createPulseTween(myStartLevelText.transform, false, 1f, 1.2f, 1f);
            }

            if (EELevelObject.myWaitForFirstClick) {
                myStartLevelText.setActive(true);
                TweenManager.add(myStartLevelTextTween);
                myStartGameplay = false;
            }

            // The null check stops repeated calls from stacking listeners. A click counts only
            // when input is not blocked and gameplay has not started; it hides the text, fires
            // "gameplay:started" and removes the listener.
            if (myGameplayPauseEventListenerHolder == null) {
                myGameplayPauseEventListenerHolder = GameContext.eventRouter.registerListener<HeroClickEvent>((HeroClickEvent evt) => {
                            if (!InputBlocker.isBlocked() && !myStartGameplay) {
                                myStartLevelText.setActive(false);
                                TweenManager.remove(myStartLevelTextTween);
                                myStartGameplay = true;
                                GameContext.eventRouter.fireEvent(new ni.game.gameresources.events.ActionEvent("gameplay:started"));
                                myGameplayPauseEventListenerHolder.unlisten();
                                myGameplayPauseEventListenerHolder = null;
                            }

                            return;
                        });
            }
        }

        private void afterTutorialCommandExecuteHolder(ni.manuscript.Manuscript manuscript, ni.manuscript.expressions.IManuscriptExpression manuscriptExpression) {
            // When hints are turned off, the manuscript is retyped before tutorial-type scripts
            // are disabled, which keeps this one running. It is then sent to the command before
            // the end-tutorial label, or ended if no such label lies ahead. Its type is restored
            // once it completes; until then the retyped script runs its commands from the label
            // on without being sent again.
            if (manuscript.getType() == SystemStrings.str_tutorial && !GameContext.userProfile.getBool("CURRENT_HINT_CHECKBOX_STATE", true)) {
                manuscript.setType(str_tutorial_);
                ni.manuscript.ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, false);
                int endTutorialLabelIndex = manuscript.getLibraryEndTutorialCommandFirstIndex();
                // Example: with the end label at index 10 and the current command 4, the current
                // command becomes 9; a negative index or a current command of 10 or more ends the
                // script instead.
                if (endTutorialLabelIndex >= 0 && manuscript.getCurrentCommand() < endTutorialLabelIndex) {
                    manuscript.setCurrentCommand(endTutorialLabelIndex - 1);
                } else {
                    manuscript.endOfScript();
                }

                manuscript.addCompletedListener(new VoidCallback(delegate () {
                            manuscript.setType(SystemStrings.str_tutorial);
                            GameContext.logicManager.getVariable(SystemStrings.str_IsTutorialActive).setValue(0);
                        }));
            }
        }

        /// <summary>
        /// Applies a starting booster's effect by name and then schedules its end for boosters in a
        /// group. A name found in no group gets its effect but no end job, so nothing here finishes
        /// it later.
        /// </summary>
        private void onStartBooster(Str boosterName) {
            if (boosterName == DraculaStrings.str_booster_wood_amulet) {
                // Each of the three wood amulet variables that exists is incremented by the
                // configured amount; onFinishBooster sets them back to their defaults.
                for (int i = 0; i < str_boosterWoodAmuletVariables.Length; i++) {
                    ni.utils.calc.CalcVarBase variable = GameContext.logicManager.getVariable(str_boosterWoodAmuletVariables[i]);
                    if (variable != null) {
                        variable.inc(ConfigValues.BoosterWoodAmuletIncValue());
                    }
                }
            } else {
                if (boosterName == DraculaStrings.str_booster_stone_amulet) {
                    for (int i = 0; i < str_boosterStoneAmuletVariables.Length; i++) {
                        ni.utils.calc.CalcVarBase variable = GameContext.logicManager.getVariable(str_boosterStoneAmuletVariables[i]);
                        if (variable != null) {
                            variable.inc(ConfigValues.BoosterStoneAmuletIncValue());
                        }
                    }
                }                 else {
                    if (boosterName == DraculaStrings.str_booster_runspeed_amulet) {
                        EELevelObject.myCharacterRunSpeedCoeff = ConfigValues.BoosterRunspeedAmulet();
                    }                     else {
                        if (boosterName == DraculaStrings.str_booster_jobspeed_amulet) {
                            EELevelObject.myCharacterJobSpeedCoeff = ConfigValues.BoosterJobspeedAmulet();
                        }                         else {
                            if (boosterName == DraculaStrings.str_booster_worker_runspeed_amulet) {
                                EELevelObject.myWorkerRunSpeedCoeff = ConfigValues.BoosterWorkerRunspeedAmulet();
                            }                             else {
                                if (boosterName == DraculaStrings.str_booster_worker_jobspeed_amulet) {
                                    EELevelObject.myWorkerJobSpeedCoeff = ConfigValues.BoosterWorkerJobspeedAmulet();
                                }                                 else {
                                    if (boosterName == DraculaStrings.str_booster_worker_add_amulet) {
                                        // Registers the configured extra workers and announces the
                                        // new count of workers at base.
                                        ni.game.logic.workqueue.UnitWorkQueue.registerWorkersAmount(SystemStrings.str_worker, ConfigValues.BoosterWorkerAddAmulet());
                                        GameContext.eventRouter.fireEvent(new ni.game.logic.workqueue.WorkersAmountAtBaseChangedEvent(SystemStrings.str_worker, ni.game.logic.workqueue.UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker)));
                                    }                                     else {
                                        if (boosterName == DraculaStrings.str_booster_levelup_amulet) {
                                            // Levelling up happens once at start; onFinishBooster
                                            // has nothing to undo for it.
                                            levelUpBuildings();
                                        }                                         else {
                                            if (boosterName == DraculaStrings.str_booster_gather_amulet) {
                                                // Collects from every gather-labelled entity at
                                                // once, then keeps collecting from entities labelled
                                                // later while the booster runs; the null check stops
                                                // a second start from registering a second listener.
                                                if (myAddLabelActionEventListenerHolder == null) {
                                                    gatherItems();
                                                    myAddLabelActionEventListenerHolder = GameContext.eventRouter.registerListener<ni.game.logic.actions.AddLabelActionEvent>((ni.game.logic.actions.AddLabelActionEvent evn) => {
                                                                if (evn.label == str_gatherItem) {
                                                                    // Gathering from a newly labelled entity is deferred
                                                                    // to a zero-delay job rather than done inside the
                                                                    // event.
                                                                    GameContext.jobProcessor.addJob(
                                                                    0, new JobCallback(() => {
                                                                                gatherItem(evn.entity);
                                                                            }), "GatherItemJob");
                                                                }

                                                                return;
                                                            });
                                                }
                                            }                                             else {
                                                if (boosterName == DraculaStrings.str_booster_produce_amulet) {
                                                    // Production finishes once at start and has no
                                                    // finish counterpart.
                                                    itemProductionBuildings();
                                                }                                                 else {
                                                    if (boosterName == DraculaStrings.str_booster_productionspeed_amulet) {
                                                        // Speeds up production timers of entities labelled
                                                        // for item production; the finish branch calls the
                                                        // same method with coefficient 1.
                                                        applyProductionSpeedBooster(ConfigValues.BoosterProductionSpeedAmulet(), SystemStrings.str_itemProduction);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Starting a booster in a group that already has a running end job cancels that job,
            // so the countdown restarts from the full duration rather than adding to the old one.
            int groupIndex = getBoosterGroup(boosterName);
            if (groupIndex >= 1) {
                if (myBoosterEndJobs[groupIndex] != null) {
                    GameContext.gameplayProcessor.cancelJob(myBoosterEndJobs[groupIndex]);
                    myBoosterEndJobs[groupIndex] = null;
                }

                // A duration of zero or less, as returned for unknown names, schedules no end job,
                // and the group slot stays null.
                int timeToEnd = getBoosterTimeInMilliseconds(boosterName);
                if (timeToEnd > 0) {
                    // When the time is up the job clears its group slot and fires a
                    // booster-finished event, which the BoosterEvent listener routes to
                    // onFinishBooster. groupIndex is captured from this call.
                    myBoosterEndJobs[groupIndex] = GameContext.gameplayProcessor.addJob(
                    timeToEnd, new JobCallback(() => {
                                if (myBoosterEndJobs[groupIndex] != null) {
                                    GameContext.gameplayProcessor.cancelJob(myBoosterEndJobs[groupIndex]);
                                    myBoosterEndJobs[groupIndex] = null;
                                }

                                GameContext.eventRouter.fireEvent(new ni.game.gameresources.events.BoosterEvent(boosterName, false, true));
                            }), "WaitForBoosterEndJob");
                }
            }
        }

        /// <summary>
        /// Undoes a booster's effect by name: variables go back to their defaults, speed
        /// coefficients to 1, added workers are unregistered, the gather listener is removed and
        /// production speed set back to 1. Levelup and produce boosters take no action here.
        /// </summary>
        private void onFinishBooster(Str boosterName) {
            if (boosterName == DraculaStrings.str_booster_wood_amulet) {
                for (int i = 0; i < str_boosterWoodAmuletVariables.Length; i++) {
                    ni.utils.calc.CalcVarBase variable = GameContext.logicManager.getVariable(str_boosterWoodAmuletVariables[i]);
                    if (variable != null) {
                        variable.setDefaultValue();
                    }
                }
            } else {
                if (boosterName == DraculaStrings.str_booster_stone_amulet) {
                    for (int i = 0; i < str_boosterStoneAmuletVariables.Length; i++) {
                        ni.utils.calc.CalcVarBase variable = GameContext.logicManager.getVariable(str_boosterStoneAmuletVariables[i]);
                        if (variable != null) {
                            variable.setDefaultValue();
                        }
                    }
                }                 else {
                    if (boosterName == DraculaStrings.str_booster_runspeed_amulet) {
                        EELevelObject.myCharacterRunSpeedCoeff = 1f;
                    }                     else {
                        if (boosterName == DraculaStrings.str_booster_jobspeed_amulet) {
                            EELevelObject.myCharacterJobSpeedCoeff = 1f;
                        }                         else {
                            if (boosterName == DraculaStrings.str_booster_worker_runspeed_amulet) {
                                EELevelObject.myWorkerRunSpeedCoeff = 1f;
                            }                             else {
                                if (boosterName == DraculaStrings.str_booster_worker_jobspeed_amulet) {
                                    EELevelObject.myWorkerJobSpeedCoeff = 1f;
                                }                                 else {
                                    if (boosterName == DraculaStrings.str_booster_worker_add_amulet) {
                                        ni.game.logic.workqueue.UnitWorkQueue.unRegisterWorkersAmount(SystemStrings.str_worker, ConfigValues.BoosterWorkerAddAmulet());
                                        GameContext.eventRouter.fireEvent(new ni.game.logic.workqueue.WorkersAmountAtBaseChangedEvent(SystemStrings.str_worker, ni.game.logic.workqueue.UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker)));
                                    }                                     else {
                                        if (boosterName != DraculaStrings.str_booster_levelup_amulet) {
                                            if (boosterName == DraculaStrings.str_booster_gather_amulet) {
                                                if (myAddLabelActionEventListenerHolder != null) {
                                                    myAddLabelActionEventListenerHolder.unlisten();
                                                    myAddLabelActionEventListenerHolder = null;
                                                }
                                            }                                             else {
                                                if (boosterName == DraculaStrings.str_booster_productionspeed_amulet) {
                                                    applyProductionSpeedBooster(1f, SystemStrings.str_itemProduction);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each entity labelled levelUpBoost whose actorWork feature has a completed feature,
        /// any queued work on it is cancelled and the completed actions run at once.
        /// </summary>
        private void levelUpBuildings() {
            List<Entity> buildings = LabelRegistry.getEntities(Str.create("levelUpBoost"));
            for (int i = buildings.Count - 1; i >= 0; i--) {
                Entity building = buildings[i];
                ActorWorkFeature work = (ActorWorkFeature)building.getComponent<DescriptorComponent>(DescriptorComponent.index).myGameObjectDescriptor.getFeature(SystemStrings.str_actorWork);
                if (work != null) {
                    FeatureBase completedFeature = work.getWorkCompletedFeature();
                    if (completedFeature != null) {
                        ni.game.logic.workqueue.UnitWorkQueue.tryCancelWorkOnItem(building);
                        completedFeature.doActions(building, null);
                    }
                }
            }
        }

        /// <summary>
        /// Only labelled buildings whose production timer tween exists are affected; that timer is
        /// stopped and the resource produced immediately.
        /// </summary>
        private void itemProductionBuildings() {
            List<Entity> buildings = LabelRegistry.getEntities(SystemStrings.str_itemProduction);
            for (int i = buildings.Count - 1; i >= 0; i--) {
                Entity building = buildings[i];
                BlackboardComponent blackboard = building.getComponent<BlackboardComponent>(BlackboardComponent.index);
                ProductionFeature production = (ProductionFeature)building.getComponent<DescriptorComponent>(DescriptorComponent.index).myGameObjectDescriptor.getFeature(SystemStrings.str_propductionFeature);
                TimerTween tween = production != null ? FeatureBase.getTimerTweenForFeature(blackboard, production.myItemProductionId) : null;
                if (production != null && tween != null) {
                    tween.stop();
                    production.produceResource(building);
                }
            }
        }

        /// <summary>
        /// Runs gatherItem on every entity currently registered under the gather label.
        /// </summary>
        private void gatherItems() {
            List<Entity> buildings = LabelRegistry.getEntities(str_gatherItem);
            for (int i = buildings.Count - 1; i >= 0; i--) {
                gatherItem(buildings[i]);
            }
        }

        /// <summary>
        /// An entity qualifies when its descriptor's role is bound to it and its blackboard exists
        /// without the under-construction value; any missing piece gives false.
        /// </summary>
        private bool checkTarget(Entity entity) {
            DescriptorComponent descriptor = entity.getComponent<DescriptorComponent>(DescriptorComponent.index);
            if (descriptor != null && descriptor.myGameObjectDescriptor != null && GameContext.gameObjectDescriptorManager.isEntityBindedToRole(descriptor.myGameObjectDescriptor.getRole(), entity)) {
                BlackboardComponent blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                if (blackboard != null && blackboard.myBlackboard.getValue(SystemStrings.str_EntityUnderConstruction) == null) {
                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Goes through an entity's work cycle at once: queued work is cancelled, the before-work,
        /// work-completed and returned-to-base actions run in that order, and a ResourcesAddedEvent
        /// reports the returned variables at the first worker base's mesh position.
        /// </summary>
        private void gatherItem(Entity entity) {
            if (checkTarget(entity)) {
                DescriptorComponent descriptor = entity.getComponent<DescriptorComponent>(DescriptorComponent.index);
                if (descriptor != null) {
                    FeatureBase feature = descriptor.myGameObjectDescriptor.getFeature(SystemStrings.str_actorWork);
                    if (feature != null) {
                        ni.game.logic.workqueue.UnitWorkQueue.tryCancelWorkOnItem(entity);
                        ((ActorWorkFeature)feature).doActionsBeforeWorkTarget(entity, null);
                    }

                    feature = descriptor.myGameObjectDescriptor.getFeature(SystemStrings.str_workCompleted);
                    if (feature != null) {
                        feature.doActions(entity, null);
                    }

                    feature = descriptor.myGameObjectDescriptor.getFeature(SystemStrings.str_returnedToBase);
                    if (feature != null) {
                        feature.doActions(entity, null);
                        ni.game.logic.actions.ActionBase action = feature.getActionByType(SystemStrings.str_changeVariables);
                        if (action != null) {
                            List<ni.utils.calc.CalcVarBase> vars = ((ni.game.logic.actions.ChangeVariablesAction)action).myVariables;
                            if (vars.Count > 0) {
                                // The event is fired only when the returned-to-base feature has a
                                // change-variables action with at least one variable and a worker
                                // base exists.
                                List<ni.game.logic.workqueue.WorkerBaseFeature> bases = ni.game.logic.workqueue.UnitWorkQueue.getWorkerBases(SystemStrings.str_worker);
                                if (bases != null && bases.Count > 0) {
                                    Vector3 pos = bases[0].myWorkerBaseEntity.getComponent<MeshComponent>(MeshComponent.index).getMesh().transform.position;
                                    GameContext.eventRouter.fireEvent(new ni.game.logic.workqueue.ResourcesAddedEvent(vars, pos));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the production timers' speed and records the feature in the label's list once, so
        /// the later timerCoeff loop covers it.
        /// </summary>
        private void applyProductionSpeedEffect(Entity entity, float coeff, Str label, List<FeatureBase> featuresUnderBoost) {
            DescriptorComponent descriptor = entity.getComponent<DescriptorComponent>(DescriptorComponent.index);
            if (descriptor != null) {
                FeatureBase feature = descriptor.myGameObjectDescriptor.getFeature(SystemStrings.str_propductionFeature);
                if (feature != null) {
                    updateCoeffForRemainingTime(coeff, entity, feature);
                    if (!featuresUnderBoost.Contains(feature)) {
                        featuresUnderBoost.Add(feature);
                    }
                }
            }
        }

        /// <summary>
        /// Both the item production and the auto production timer tweens get the new speed; a
        /// missing blackboard or tween is skipped.
        /// </summary>
        private static void updateCoeffForRemainingTime(float coeff, Entity entity, FeatureBase feature) {
            BlackboardComponent blackboard = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (blackboard != null) {
                ProductionFeature production = (ProductionFeature)feature;
                TimerTween tween = FeatureBase.getTimerTweenForFeature(blackboard, production.myItemProductionId);
                if (tween != null) {
                    tween.setSpeedCoeff(coeff);
                }

                tween = FeatureBase.getTimerTweenForFeature(blackboard, production.myAutoProductionId);
                if (tween != null) {
                    tween.setSpeedCoeff(coeff);
                }
            }
        }

        /// <summary>
        /// A coefficient of 1 means the boost is off. Every labelled entity gets the bounce effect
        /// and timer speed. While boosted, a per-label listener covers entities labelled later; at
        /// 1 that listener is silenced. All recorded features then get the coefficient, so the
        /// finish call resets them.
        /// </summary>
        private void applyProductionSpeedBooster(float coeff, Str label) {
            List<FeatureBase> featuresUnderBoost = myFeaturesUnderBoostProductionSpeed.get(label);
            if (featuresUnderBoost == null) {
                featuresUnderBoost = new List<FeatureBase>();
                myFeaturesUnderBoostProductionSpeed.put(label, featuresUnderBoost);
            }

            List<Entity> entities = LabelRegistry.getEntities(label);
            for (int i = entities.Count - 1; i >= 0; i--) {
                addBounceScaleEffect(entities[i], coeff, label);
                applyProductionSpeedEffect(entities[i], coeff, label, featuresUnderBoost);
            }

            if (!NIMathUtils.equal(coeff, 1f)) {
                IListenerHolder booster = myAddLabelListeners.get(label);
                if (booster == null) {
                    // Created once per label and later only re-enabled with listen(), so it keeps
                    // the coeff and feature list captured at creation.
                    booster = GameContext.eventRouter.registerListener<ni.game.logic.actions.AddLabelActionEvent>((ni.game.logic.actions.AddLabelActionEvent evt) => {
                                if (evt.label == label) {
                                    addBounceScaleEffect(evt.entity, coeff, label);
                                    FeatureBase feature = evt.entity.getComponent<DescriptorComponent>(DescriptorComponent.index).myGameObjectDescriptor.getFeature(SystemStrings.str_propductionFeature);
                                    // A feature not yet recorded is boosted and added, then the
                                    // coefficient is written to every recorded feature again.
                                    if (!featuresUnderBoost.Contains(feature)) {
                                        applyProductionSpeedEffect(evt.entity, coeff, label, featuresUnderBoost);
                                        for (int i = 0; i < featuresUnderBoost.Count; i++) {
                                            featuresUnderBoost[i].timerCoeff = coeff;
                                        }
                                    }
                                }

                                return;
                            });
                    myAddLabelListeners.put(label, booster);
                }                 else {
                    // Re-enables the listener stored for this label by an earlier boost.
                    booster.listen();
                }
            }             else {
                IListenerHolder booster = myAddLabelListeners.get(label);
                if (booster != null) {
                    booster.unlisten();
                }
            }

            for (int i = 0; i < featuresUnderBoost.Count; i++) {
                featuresUnderBoost[i].timerCoeff = coeff;
            }
        }

        /// <summary>
        /// While boosted, the tween stored under the label is stopped and rewound, or a bounce
        /// tween is created and stored, then played again; at coefficient 1 the label's tween is
        /// destroyed.
        /// </summary>
        private void addBounceScaleEffect(Entity entity, float coeff, Str label) {
            if (!NIMathUtils.equal(coeff, 1f)) {
                TweenContainerComponent containerTweens = entity.getComponent<TweenContainerComponent>(TweenContainerComponent.index);
                if (containerTweens != null) {
                    Tween actionTween = containerTweens.getTween(label);
                    if (actionTween != null) {
                        actionTween.stop(false);
                    }                     else {
                        actionTween = TweenFactory.createBounceTween(entity, true);
                        containerTweens.addTween(label, actionTween);
                    }

                    actionTween.rewind();
                    TweenManager.add(actionTween);
                }
            }             else {
                TweenContainerComponent containerTweens = entity.getComponent<TweenContainerComponent>(TweenContainerComponent.index);
                if (containerTweens != null) {
                    containerTweens.destroyTween(label);
                }
            }
        }

        /// <summary>
        /// Besides the base deserialization, registers the destroy handler that undoes all booster
        /// state of this level.
        /// </summary>
        protected override void _unSerializeImpl(ni.serialization.JsonSerializer serializer, bool callOnCreate) {
            base._unSerializeImpl(serializer, callOnCreate);
            // On destroy, every boosted feature is set back to coefficient 1, all label
            // listeners are silenced and the boosters' end jobs are cancelled, so no boost
            // survives the level.
            addDestroyHandler(new HookHandler(delegate () {
                        for (int i = 0; i < myBoosterEndJobs.Length; i++) {
                            GameContext.gameplayProcessor.cancelJob(myBoosterEndJobs[i]);
                        }

                        foreach (KeyValuePair<Str, List<FeatureBase>> pair in myFeaturesUnderBoostProductionSpeed) {
                            for (int i = 0; i < pair.Value.Count; i++) {
                                pair.Value[i].timerCoeff = 1f;
                            }
                        }

                        // Clearing the map after the reset keeps the next boost from finding
                        // features from this level.
                        myFeaturesUnderBoostProductionSpeed.Clear();
                        foreach (KeyValuePair<Str, IListenerHolder> pair in myAddLabelListeners) {
                            pair.Value.unlisten();
                        }
                    }), null);
        }

        /// <summary>
        /// True while the group's end job is pending; the index is used directly, so it must lie
        /// between 0 and BoostersCount().
        /// </summary>
        public bool isBoosterInProgress(int index) {
            return (myBoosterEndJobs[index] != null);
        }

        /// <summary>
        /// Returns the group's list as stored, which is null for a group that never received a
        /// booster.
        /// </summary>
        public List<Str> getBoosterNamesByGroup(int groupIndex) {
            return (myBoosterNamesByGroup[groupIndex]);
        }

        /// <summary>
        /// Zero for a group that never received a booster, otherwise the number of distinct names
        /// in it.
        /// </summary>
        public int getBoostersAmountInGroup(int groupIndex) {
            List<Str> names = getBoosterNamesByGroup(groupIndex);
            if (names != null) {
                return (names.Count);
            }

            return (0);
        }

        /// <summary>
        /// Removes the name from the lowest group that holds it and stops; copies in higher groups
        /// stay.
        /// </summary>
        public void removeBooster(Str boosterName) {
            for (int group = 1; group <= ConfigValues.BoostersCount(); group++) {
                if (myBoosterNamesByGroup[group] != null && myBoosterNamesByGroup[group].Contains(boosterName)) {
                    myBoosterNamesByGroup[group].Remove(boosterName);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the lowest group holding the name, or 0 when none does; callers use 0 to mean
        /// the booster is not grouped.
        /// </summary>
        public int getBoosterGroup(Str boosterName) {
            for (int group = 1; group <= ConfigValues.BoostersCount(); group++) {
                if (myBoosterNamesByGroup[group] != null && myBoosterNamesByGroup[group].Contains(boosterName)) {
                    return (group);
                }
            }

            return (0);
        }

        /// <summary>
        /// Looks up the configured duration in milliseconds for each of the eleven known boosters;
        /// any other name gives 0, so onStartBooster schedules no end job for it.
        /// </summary>
        public int getBoosterTimeInMilliseconds(Str boosterName) {
            if (boosterName == DraculaStrings.str_booster_wood_amulet) {
                return (ConfigValues.BoosterWoodAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_stone_amulet) {
                return (ConfigValues.BoosterStoneAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_runspeed_amulet) {
                return (ConfigValues.BoosterRunspeedAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_jobspeed_amulet) {
                return (ConfigValues.BoosterJobspeedAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_worker_runspeed_amulet) {
                return (ConfigValues.BoosterWorkerRunspeedAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_worker_jobspeed_amulet) {
                return (ConfigValues.BoosterWorkerJobspeedAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_worker_add_amulet) {
                return (ConfigValues.BoosterWorkerAddAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_levelup_amulet) {
                return (ConfigValues.BoosterLevelupAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_gather_amulet) {
                return (ConfigValues.BoosterGatherAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_produce_amulet) {
                return (ConfigValues.BoosterProduceAmuletTime());
            }

            if (boosterName == DraculaStrings.str_booster_productionspeed_amulet) {
                return (ConfigValues.BoosterProductionspeedAmuletTime());
            }

            return (0);
        }
    }
}
