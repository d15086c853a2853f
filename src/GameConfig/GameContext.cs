using System.Collections.Generic;
using b;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.gameresources;
using ni.ui;
using ni.utils.str;
using User;
using App.Events;

namespace GameConfig
{
	/// <summary>
	/// The static hub of the framework's managers; init creates them all.
	/// </summary>
	public static class GameContext
	{
		public static EventRouter eventRouter;
		public static JobProcessor jobProcessor;
		public static JobProcessor gameplayProcessor;
		public static UserProfile userProfile;
		public static Locale locale;
		public static AudioManager audioManager;
		public static WindowManager windowManager;
		public static ResourceManager resourceManager;
		public static LogicManager logicManager;
		public static D.EntityEngine entityEngine;
		public static GameObjectDescriptorManager gameObjectDescriptorManager;
		public static LevelManager levelManager;
		public static CursorManager cursorManager;
		public static ErrorManager errorManager;
		public const string COMPANY_NAME = "Program Team";
		public const string PRODUCT_NAME = "Program";

		private static readonly List<BaseObject> myObjects = new List<BaseObject>();
		private static readonly List<Str> myGameplayModes = new List<Str>();
		private static readonly List<Str> myTimedGameplayModes = new List<Str>();
		private static Str myCurrentGameplayMode;
		private static BaseBootManager myBootManager;
		private static bool myGameplayPaused;
		private static UnityEngine.Camera myCamera;
		private static BaseObject myFog;
		private static ni.game.briefings.BriefingManager myBriefingManager;

		/// <summary>
		/// Creates the managers; the boot manager that calls it holds the game's data.
		/// </summary>
		public static void init(BaseBootManager bootManager)
		{
			myBootManager = bootManager;
			eventRouter = new EventRouter();
			jobProcessor = new JobProcessor();
			gameplayProcessor = new JobProcessor();
			userProfile = new UserProfile();
			locale = new Locale(GameConfig2.getLanguage().String);
			audioManager = new AudioManager();
			windowManager = new WindowManager();
			resourceManager = new ResourceManager();
			logicManager = new LogicManager();
			entityEngine = new D.EntityEngine();
			gameObjectDescriptorManager = new GameObjectDescriptorManager();
			levelManager = new LevelManager();
			cursorManager = new CursorManager();
			errorManager = new ErrorManager();
			myCamera = null;
			myFog = null;
			myBriefingManager = new ni.game.briefings.BriefingManager();
			LabelRegistry.clear();
			ni.game.logic.workqueue.UnitWorkQueue.clear();
			myObjects.Clear();
			myGameplayModes.Clear();
			myTimedGameplayModes.Clear();
			myCurrentGameplayMode = null;
			myGameplayPaused = false;
			TweenManager.clear();
			ni.manuscript.ManuscriptEngine.init();
			ni.game.tutorial.TutorialManager.init();
			InputBlocker.setBlocked(false);
			EELevelObject.myWaitForFirstClick = false;
			ni.game.briefings.Comics.isActive = false;
			ni.game.briefings.Dialog.isActive = false;
		}

		public static BaseBootManager getBootManager()
		{
			return myBootManager;
		}

		/// <summary>
		/// Whether the game is starting or a level or window is loading.
		/// </summary>
		public static bool isLoading()
		{
			return myBootManager.isLoading() || levelManager.isLoading();
		}

		public static float getLevelTime()
		{
			return levelManager.getLevelTime();
		}

		/// <summary>
		/// The camera the game is seen through, made with the first call.
		/// </summary>
		public static UnityEngine.Camera getCamera()
		{
			if (myCamera == null)
			{
				myCamera = new UnityEngine.GameObject("Main Camera").AddComponent<UnityEngine.Camera>();
			}
			return myCamera;
		}

		/// <summary>
		/// Keeps the object in the layer drawn over the fog screens, so fogged windows do not hide
		/// it.
		/// </summary>
		public static void attachToFog(BaseObject obj)
		{
			if (myFog == null)
			{
				myFog = BaseObject.createObject<BaseObject>();
				myFog.setName("Fog");
			}
			UnityEngine.Vector3 position = obj.transform.localPosition;
			obj.transform.SetParent(myFog.transform, false);
			obj.transform.localPosition = position;
		}

		public static int getNumberOfPlayers()
		{
			return userProfile.getNumberOfPlayers();
		}

		public static Str getPlayerByInd(int index)
		{
			return Str.create(userProfile.getPlayerByInd(index));
		}

		public static ni.game.briefings.BriefingManager getBriefingManager()
		{
			return myBriefingManager;
		}

		/// <summary>
		/// One frame of the framework: the mouse click, jobs, then tweens. Gameplay holds while
		/// paused and while the level waits for its first click.
		/// </summary>
		public static void update(float deltaTime)
		{
			if (UnityEngine.Input.GetMouseButtonDown(0))
			{
				eventRouter.fireEvent(new MouseClickEvent());
			}
			jobProcessor.update(deltaTime);
			EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
			if (!myGameplayPaused && (level == null || level.isReadyToStart()))
			{
				gameplayProcessor.update(deltaTime);
				entityEngine.update(deltaTime);
				levelManager.update(deltaTime);
			}
			audioManager.update(deltaTime);
			TweenManager.update(deltaTime);
		}

		/// <summary>
		/// While paused, gameplay jobs, the entity systems and the level time stand still.
		/// </summary>
		public static void setGameplayPaused(bool paused)
		{
			myGameplayPaused = paused;
		}

		public static bool isGameplayPaused()
		{
			return myGameplayPaused;
		}

		/// <summary>
		/// Keeps an object that belongs to no window, such as a shared tooltip.
		/// </summary>
		public static void addObject(BaseObject obj)
		{
			myObjects.Add(obj);
		}

		/// <summary>
		/// Adds a mode; in a mode with a timer, levels are timed against their best times.
		/// </summary>
		public static void registerGameplayMode(Str mode, bool withTimer = true)
		{
			registerGameplayMode(myGameplayModes.Count, mode, withTimer, true);
		}

		/// <summary>
		/// Adds a mode at its place in the list.
		/// </summary>
		public static void registerGameplayMode(int id, Str mode, bool withTimer, bool selectable)
		{
			myGameplayModes.Insert(id, mode);
			if (withTimer)
			{
				myTimedGameplayModes.Add(mode);
			}
			if (myCurrentGameplayMode == null)
			{
				myCurrentGameplayMode = mode;
			}
		}

		/// <summary>
		/// Whether a level is on the screen, not a menu or a map.
		/// </summary>
		public static bool isInGame()
		{
			return LevelObject.getLevelObject() != null;
		}

		public static bool isLevelTimerActive()
		{
			return myTimedGameplayModes.Contains(myCurrentGameplayMode);
		}

		public static Str currentPlayerName()
		{
			return Str.create(userProfile.getName());
		}

		/// <summary>
		/// A logger for the messages of that level, or null when they are not logged.
		/// </summary>
		public static Logger getLogger(LogLevel level)
		{
			return level < GameConfig2.getLogLevel() ? null : new Logger(level);
		}

		/// <summary>
		/// The game being played, the current player's: the start of the profile keys it keeps
		/// apart from the other players'.
		/// </summary>
		public static string getCurGameId()
		{
			return userProfile.getName();
		}

		/// <summary>
		/// The folder of the player's saves.
		/// </summary>
		public static string getSavePath()
		{
			return System.IO.Path.GetDirectoryName(UserProfile.getSaveFile());
		}

		public static Str currentGameplayMode()
		{
			return myCurrentGameplayMode;
		}

		public static int currentUserGameplayMode()
		{
			return myGameplayModes.IndexOf(myCurrentGameplayMode);
		}

		public static Str gameplayModeAt(int index)
		{
			return myGameplayModes[index];
		}

		public static int gameplayModesCount()
		{
			return myGameplayModes.Count;
		}

		public static void setCurrentGameplayMode(Str mode, bool fireEvent)
		{
			myCurrentGameplayMode = mode;
			if (fireEvent)
			{
				eventRouter.fireEvent(new GameplayModeChangedEvent(mode));
			}
		}
	}
}
