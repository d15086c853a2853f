using System;
using System.Collections.Generic;
using App.Events;
using b;
using GameConfig;
using ni.game.based;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.utils.str;
using UnityEngine;

namespace ni.core
{
	/// <summary>
	/// Starts the framework and the game, and holds the game's data. At Unity's start it makes the
	/// managers and the data model, lets the game set itself up, then runs the loading jobs one a
	/// frame, the last of them opening the main menu; each frame it runs the framework.
	/// </summary>
	public class BaseBootManager : BaseObject
	{
		public static readonly Str str_DataWindows_options = Str.create("Data/Windows/options");
		private static readonly ni.serialization.JsonSerializer myAppConfig = ni.serialization.JsonSerializer.createFromTextFile(Str.create("Config/appConfig"), true);
		public static readonly Str str_DataWindows_map = Str.create("Data/Windows/map");
		public static readonly Str str_DataWindows_mapExtra = Str.create("Data/Windows/mapExtra");
		public static readonly Str str_DataWindows_debugMap = Str.create("Data/Windows/debugMap");
		public static readonly Str str_DataWindows_DialogScreen = Str.create("Data/Windows/DialogScreen");

		private static readonly Str str_DataWindows_authors = Str.create("Data/Windows/authors");

		public static readonly Str str_DataWindows_mainMenuStandard = Str.create("Data/Windows/mainMenuStandard");
		public static readonly Str str_DataWindows_mainMenuCollector = Str.create("Data/Windows/mainMenuCollector");
		private static readonly Str str_LevelsPath = Str.create("Data/Levels/level");

		private GameDataModel myGameDataModel = new GameDataModel();
		private readonly List<VoidCallback> myLoadingJobs = new List<VoidCallback>();
		private bool myLoading;

		public void Start()
		{
			startGame();
		}

		public void startGame()
		{
			GameContext.init(this);
			myGameDataModel = createDataModel();
			onProcessDataModel(myGameDataModel);
			onSetupEnumerations();
			GameContext.eventRouter.registerListener<PlayerChangedEvent>(onChangePlayerHandler);
			GameContext.eventRouter.registerListener<LevelLoadedEvent>(onLevelLoadedHandler);
			GameContext.eventRouter.registerListener<LevelUnLoadedEvent>(onLevelUnLoadedHandler);
			GameContext.eventRouter.registerListener<GameplayModeChangedEvent>(onSetGameplayModeHandler);
			GameObjectDescriptorManager.bindHook = bindHandler;
			GameObjectDescriptorManager.unbindHook = unbindHandler;
			onStartBeginProcess();
			GameContext.levelManager.setLevelObjectType(getLevelType());
			onStartEndProcess();
			myLoading = true;
			runNextLoadingJob();
		}

		protected void addLoadingJob(VoidCallback job)
		{
			myLoadingJobs.Add(job);
		}

		private void runNextLoadingJob()
		{
			if (myLoadingJobs.Count == 0)
			{
				myLoading = false;
				return;
			}
			VoidCallback job = myLoadingJobs[0];
			myLoadingJobs.RemoveAt(0);
			GameContext.jobProcessor.addJob(0, () =>
			{
				job();
				runNextLoadingJob();
			}, "loading");
		}

		/// <summary>
		/// Whether the start's loading jobs are still running.
		/// </summary>
		public bool isLoading()
		{
			return myLoading;
		}

		public override void Update()
		{
			GameContext.update(Time.deltaTime);
			base.Update();
		}

		protected virtual GameDataModel createDataModel()
		{
			return new GameDataModel();
		}

		protected virtual void onProcessDataModel(GameDataModel model)
		{
		}

		public virtual void onSetupEnumerations()
		{
		}

		protected virtual void onStartBeginProcess()
		{
		}

		/// <summary>
		/// Queues the loading jobs; by default only the one that opens the main menu.
		/// </summary>
		protected virtual void onStartEndProcess()
		{
			addLoadingJob(started);
		}

		/// <summary>
		/// The end of the start: the main menu of the edition opens.
		/// </summary>
		protected void started()
		{
			GameContext.levelManager.loadLevelOrWindow(GameConfig2.isCollectorEdition() ? str_DataWindows_mainMenuCollector : str_DataWindows_mainMenuStandard);
		}

		protected virtual Type getLevelType()
		{
			return typeof(EELevelObject);
		}

		protected virtual void onChangePlayerHandler(PlayerChangedEvent evt)
		{
		}

		protected virtual void onLevelLoadedHandler(LevelLoadedEvent anEvent)
		{
		}

		protected virtual void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent)
		{
		}

		protected virtual void onSetGameplayModeHandler(GameplayModeChangedEvent evt)
		{
		}

		/// <summary>
		/// Plays the level of that number, an extra one past the regular levels.
		/// </summary>
		public void playLevel(string levelId)
		{
			int levelNum = int.Parse(levelId);
			if (LogicHelper.isExtraMode() != levelNum > GameConfig2.getMaxRegularMaps())
			{
				LogicHelper.setExtraMode(levelNum > GameConfig2.getMaxRegularMaps());
			}
			GameContext.levelManager.loadLevelOrWindow(Str.create(str_LevelsPath.String + levelNum));
		}

		public void replayLevel()
		{
			playLevel(LevelObject.getLevelObject().getLevelNum().ToString());
		}

		public void playNextLevel()
		{
			playLevel((LevelObject.getLevelObject().getLevelNum() + 1).ToString());
		}

		/// <summary>
		/// Makes the player of that name the current one and calls back; with no name, as on the
		/// first start, the player is asked for one.
		/// </summary>
		public void tryToChangePlayer(string name, VoidCallback callback)
		{
			if (!GameContext.userProfile.changePlayer(name))
			{
				GameContext.eventRouter.fireEvent(new ActionEvent("CHANGE_PLAYER"));
				return;
			}
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Puts on the camera the effect the product settings name, if they name one and the
		/// camera has none yet.
		/// </summary>
		public void loadCameraFilterIfNecessary()
		{
			Type filter = GameConfig2.getCameraFilter();
			if (filter != null && !Array.Exists(GameContext.getCamera().GetComponents<Component>(), component => filter.IsInstanceOfType(component)))
			{
				GameContext.getCamera().gameObject.AddComponent(filter);
			}
		}

		/// <summary>
		/// An entity got its descriptor: its features start.
		/// </summary>
		public void bindHandler(D.Entity entity, GameObjectDescriptor descriptor)
		{
			foreach (ni.game.logic.features.FeatureBase feature in descriptor.getFeatures())
			{
				feature.onBind(entity);
			}
		}

		/// <summary>
		/// An entity lost its descriptor: it leaves the labels it carried.
		/// </summary>
		public void unbindHandler(D.Entity entity, GameObjectDescriptor descriptor)
		{
			LabelRegistry.removeEntity(entity);
		}

		/// <summary>
		/// How much longer than its own time the work on the entity takes.
		/// </summary>
		public virtual float getWorkTimeCoeff(D.Entity targetEntity)
		{
			return 1f;
		}

		public virtual Type getTutorialWindowClass()
		{
			return typeof(ni.game.tutorial.BaseTutorialWindow);
		}

		/// <summary>
		/// Gives the resources that are kept across levels, as a cheat does.
		/// </summary>
		public virtual void addGlobalResource()
		{
		}

		/// <summary>
		/// The game's tuning values by name, for the level data and scripts.
		/// </summary>
		public virtual int getIntSourceConstant(string key)
		{
			return (int)myAppConfig.getFloat(key, 0);
		}

		public virtual float getFloatSourceConstant(string key)
		{
			return myAppConfig.getFloat(key, 0);
		}

		public virtual bool getBoolSourceConstant(string key)
		{
			return myAppConfig.getBool(key, false);
		}

		public virtual Str getStrSourceConstant(string key)
		{
			return myAppConfig.getStr(key);
		}

		/// <summary>
		/// The particle art played where work is completed.
		/// </summary>
		public virtual Str particleTexture
		{
			get { return null; }
		}

		public virtual Str particleSequence
		{
			get { return SystemStrings.str_idle0; }
		}

		public GameDataModel getGameDataModel()
		{
			return myGameDataModel;
		}

		/// <summary>
		/// Plays the comic over the game, then calls back.
		/// </summary>
		public void processComics(ni.game.briefings.Comics comics, b.JobCallback callback)
		{
			comics.play(this, callback);
		}

		/// <summary>
		/// Plays the briefing of that name (as the map's, before the map opens), then calls back.
		/// </summary>
		public void loadAndRunBriefing(Str name, b.JobCallback callback)
		{
			GameConfig.GameContext.getBriefingManager().processForeword(name, callback);
		}

		public void processAfterword(Str level, b.JobCallback callback)
		{
			GameConfig.GameContext.getBriefingManager().processAfterword(level, callback);
		}

		/// <summary>
		/// Opens a new dialog window over a light fog.
		/// </summary>
		public virtual ni.game.briefings.BaseDialogWindow createDialogWindow()
		{
			return GameConfig.GameContext.windowManager.openWindowWithFog<ni.game.briefings.BaseDialogWindow>(str_DataWindows_DialogScreen, ni.ui.WindowType.Popup, GameConfig.TweenFactory.lightFogScreenTween);
		}

		/// <summary>
		/// Opens the authors over a fog; its back button closes it.
		/// </summary>
		public static ni.ui.UIWindowBase openAuthorsWindow()
		{
			return GameConfig.GameContext.windowManager.openWindowWithFog<ni.ui.UIWindowBase>(str_DataWindows_authors, ni.ui.WindowType.System, GameConfig.TweenFactory.fogScreenTween);
		}

		/// <summary>
		/// Shows or hides the level's HUD, if the game has one.
		/// </summary>
		public virtual void showUI(bool isShow)
		{
		}

		public virtual void toggleShowUI()
		{
		}

		/// <summary>
		/// Opens the pause menu when the game allows it now; true when it opened.
		/// </summary>
		public virtual bool openPauseMenu()
		{
			return false;
		}

		public static void quit()
		{
			Application.Quit();
		}
	}
}
