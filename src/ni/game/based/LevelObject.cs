using System;
using System.Collections.Generic;
using D;
using e;
using GameConfig;
using ni.algo.graph;
using ni.game.logic;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based
{
	/// <summary>
	/// The level being played, made from its data file: its values, tasks and triggers. The one
	/// created last is the current one.
	/// </summary>
	public class LevelObject : BaseObject
	{
		private static LevelObject ourLevelObject;
		private int myLevelNum;
		public Str myLevelName;
		private Str myWindowName;
		private readonly Dictionary<Str, IComparable> myStartValues = new Dictionary<Str, IComparable>();
		private readonly List<Task> myTasks = new List<Task>();
		private readonly List<Trigger> myTriggers = new List<Trigger>();
		public readonly List<ni.manuscript.Manuscript> myScripts = new List<ni.manuscript.Manuscript>();
		private readonly int[] myStarTimes = new int[3];
		private bool myCompleted;
		public BaseObject GridgroundLayer;

		protected override void init()
		{
			base.init();
			ourLevelObject = this;
		}

		public static LevelObject getLevelObject()
		{
			return ourLevelObject;
		}

		public int getLevelNum()
		{
			return myLevelNum;
		}

		public Str getWindowName()
		{
			return myWindowName;
		}

		/// <summary>
		/// Reads the level from its data: what it is, its values, tasks, triggers and scripts.
		/// </summary>
		protected virtual void _unSerializeImpl(JsonSerializer json, bool isEditor)
		{
			myLevelNum = (int)json.getFloat("number", 0);
			myLevelName = json.getStr("name");
			myWindowName = Str.create(json.getString("window", myLevelName.String));
			JsonSerializer.Array starTimes = json.getArray("starTimes");
			for (int i = 0; i < myStarTimes.Length; i++)
			{
				myStarTimes[i] = (int)starTimes.getFloat(i);
			}
			JsonSerializer startValues = json.getObject("startValues");
			foreach (string name in startValues == null ? new string[0] : startValues.getKeys())
			{
				myStartValues.Add(Str.create(name), (int)startValues.getFloat(name, 0));
			}
			Dictionary<Str, float> variables = new Dictionary<Str, float>();
			JsonSerializer values = json.getObject("variables");
			foreach (string name in values == null ? new string[0] : values.getKeys())
			{
				variables.Add(Str.create(name), values.getFloat(name, 0));
			}
			GameContext.logicManager.setLevelValues(variables);
			prepareStructure(json);
			JsonSerializer.Array tasks = json.getArray("tasks");
			for (int i = 0; tasks != null && i < tasks.size(); i++)
			{
				myTasks.Add(new Task(tasks.getItem(i)));
			}
			JsonSerializer.Array triggers = json.getArray("triggers");
			for (int i = 0; triggers != null && i < triggers.size(); i++)
			{
				myTriggers.Add(new Trigger(triggers.getItem(i)));
			}
			JsonSerializer.Array scripts = json.getArray("scripts");
			for (int i = 0; scripts != null && i < scripts.size(); i++)
			{
				myScripts.Add(new ni.manuscript.Manuscript(scripts.getItem(i)));
			}
		}

		/// <summary>
		/// Builds what the level stands on from its data: the ground, at its depth; with no data,
		/// an empty ground at depth 0.
		/// </summary>
		protected virtual void prepareStructure(JsonSerializer json)
		{
			GridgroundLayer = createObject<BaseObject>(this);
			GridgroundLayer.setName("GridgroundLayer");
			GridgroundLayer.transform.localPosition = new Vector3(0, 0, json == null ? 0 : json.getFloat("groundLayer", 0));
		}

		public virtual void prepareForEditor(int xSize, int ySize)
		{
		}

		public void load(JsonSerializer json)
		{
			_unSerializeImpl(json, false);
		}

		/// <summary>
		/// Called once the level is made from its data.
		/// </summary>
		public virtual void onLoaded()
		{
		}

		public IComparable getStartValue(Str name)
		{
			IComparable value;
			myStartValues.TryGetValue(name, out value);
			return value;
		}

		public int getTasksCount()
		{
			return myTasks.Count;
		}

		public Task getTask(int index)
		{
			return myTasks[index];
		}

		/// <summary>
		/// Puts the tasks not complete yet before the complete ones, each in its order.
		/// </summary>
		public void sortTasks()
		{
			List<Task> complete = myTasks.FindAll(task => task.isComplete());
			myTasks.RemoveAll(task => task.isComplete());
			myTasks.AddRange(complete);
		}

		/// <summary>
		/// From now on the tasks and triggers follow the variables.
		/// </summary>
		public void startTasksListening()
		{
			foreach (Task task in myTasks)
			{
				task.getTrigger().startListening();
			}
			foreach (Trigger trigger in myTriggers)
			{
				trigger.startListening();
			}
		}

		public override void destroy()
		{
			foreach (Task task in myTasks)
			{
				task.getTrigger().stopListening();
			}
			foreach (Trigger trigger in myTriggers)
			{
				trigger.stopListening();
			}
			base.destroy();
		}

		public bool isCompleted()
		{
			return myCompleted;
		}

		public void setCompleted(bool completed)
		{
			myCompleted = completed;
		}

		/// <summary>
		/// The times, in milliseconds, to finish under for three, two and one stars.
		/// </summary>
		public virtual float getLevel3StarsTime()
		{
			return myStarTimes[0];
		}

		public float getLevel2StarsTime()
		{
			return myStarTimes[1];
		}

		public float getLevel1StarsTime()
		{
			return myStarTimes[2];
		}

		/// <summary>
		/// The time the level gives, in milliseconds: past it, it earns no star.
		/// </summary>
		public float getLevelMaxTime()
		{
			return getLevel1StarsTime();
		}
	}

	/// <summary>
	/// A level of objects that characters walk among along its spots.
	/// </summary>
	public class EELevelObject : LevelObject
	{
		public static float myWorkerRunSpeedCoeff = 1;
		public static float myWorkerJobSpeedCoeff = 1;
		public static float myCharacterRunSpeedCoeff = 1;
		public static float myCharacterJobSpeedCoeff = 1;

		/// <summary>
		/// Whether the level waits for the player's first click to start.
		/// </summary>
		public static bool myWaitForFirstClick;

		private readonly Graph<SpotNode> mySpotGraph = new Graph<SpotNode>();
		private bool myReadyToStart;

		/// <summary>
		/// A level waiting for the first click keeps input blocked until that click, and starts on
		/// it unless the click is a dialog's or the level waits for a click on itself.
		/// </summary>
		protected override void init()
		{
			base.init();
			listenEvents<ni.events.MouseClickEvent>(evt =>
			{
				if (myWaitForFirstClick && InputBlocker.isBlocked())
				{
					myWaitForFirstClick = false;
					InputBlocker.setBlocked(false);
					if (!ni.game.briefings.Dialog.isActive && !isPauseListenerAlive())
					{
						setReadyToStart(true);
					}
				}
			});
		}

		/// <summary>
		/// A level's number as the player sees it.
		/// </summary>
		public static string getLevelTitle(int levelNum)
		{
			return LevelNumbers.GetLevelNumberName(levelNum);
		}

		/// <summary>
		/// The ground, the spots with their links, and the objects placed by descriptor at a
		/// position or a spot, their looks named after their animators or as the data names them.
		/// </summary>
		protected override void prepareStructure(JsonSerializer json)
		{
			base.prepareStructure(json);
			if (json == null)
			{
				return;
			}
			float ground = json.getFloat("groundLayer", 0);
			List<SpotNode> spots = new List<SpotNode>();
			JsonSerializer.Array spotData = json.getArray("spots");
			for (int i = 0; i < spotData.size(); i++)
			{
				JsonSerializer item = spotData.getItem(i);
				SpotNode spot = new SpotNode(new Vector2(item.getFloat("x", 0), item.getFloat("y", 0)), item.getFloat("layer", ground));
				spot.setBlocked(item.getBool("blocked", false));
				spots.Add(spot);
				mySpotGraph.addNode(spot);
			}
			JsonSerializer.Array links = json.getArray("links");
			for (int i = 0; i < links.size(); i++)
			{
				string[] ends = links.getString(i).Split('-');
				mySpotGraph.link(spots[int.Parse(ends[0])], spots[int.Parse(ends[1])]);
			}
			JsonSerializer.Array objects = json.getArray("objects");
			for (int i = 0; i < objects.size(); i++)
			{
				JsonSerializer item = objects.getItem(i);
				Entity entity = createEntityForDescriptor(item.getStr("descriptor"));
				int spot = (int)item.getFloat("spot", -1);
				Vector3 position = spot < 0 ? new Vector3(item.getFloat("x", 0), item.getFloat("y", 0), ground)
					: new Vector3(spots[spot].Position.x, spots[spot].Position.y, spots[spot].myLayer);
				entity.getComponent<MeshComponent>(MeshComponent.index).setPosition(position);
				if (item.getStr("name") != null)
				{
					entity.getComponent<MeshComponent>(MeshComponent.index).getMesh().name = item.getString("name", null);
				}
			}
		}

		public Graph<SpotNode> getSpotGraph()
		{
			return mySpotGraph;
		}

		public virtual bool isReadyToStart()
		{
			return myReadyToStart;
		}

		/// <summary>
		/// Whether the level still waits for the player's first click to start.
		/// </summary>
		public virtual bool isPauseListenerAlive()
		{
			return false;
		}

		public virtual void setReadyToStart(bool ready)
		{
			myReadyToStart = ready;
		}

		/// <summary>
		/// A new entity shown by an animator of that name, playing the sequence: with its
		/// transform, look, blackboard and what its brain and systems use.
		/// </summary>
		public static Entity createEntityForAnimator(Str animator, Str sequence)
		{
			GameEntity entity = GameContext.entityEngine.createEntity();
			EntityObject look = createObject<EntityObject>(getLevelObject());
			look.setName(animator.String);
			look.myEntity = entity;
			look.setMesh(animator);
			look.myMeshAnimator.setDefaultSequence(sequence);
			entity.add<MeshComponent>(GameContext.entityEngine.getBag<MeshComponent>()).setMesh(look.myMeshAnimator);
			entity.add<SequenceComponent>(GameContext.entityEngine.getBag<SequenceComponent>()).myAnimator = look.myMeshAnimator;
			entity.add<SearchDataComponent>(GameContext.entityEngine.getBag<SearchDataComponent>()).myAnimatorName = animator;
			entity.add<BlackboardComponent>(GameContext.entityEngine.getBag<BlackboardComponent>());
			entity.add<BoosterEffect>(GameContext.entityEngine.getBag<BoosterEffect>());
			entity.add<TweenContainerComponent>(GameContext.entityEngine.getBag<TweenContainerComponent>());
			entity.add<ConstructionComponent>(GameContext.entityEngine.getBag<ConstructionComponent>());
			return entity;
		}

		/// <summary>
		/// A new entity of the descriptor of that name, with the parts of its look, bound to it.
		/// </summary>
		public static Entity createEntityForDescriptor(Str name)
		{
			GameObjectDescriptor descriptor = GameContext.gameObjectDescriptorManager.createDescriptor(name);
			Entity entity = createEntityForAnimator(descriptor.getAnimator(), descriptor.getSequence());
			foreach (Str part in descriptor.getParts())
			{
				entity.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().addPart(part);
			}
			entity.getComponent<ConstructionComponent>(ConstructionComponent.index).myTags = descriptor.getTags();
			GameContext.gameObjectDescriptorManager.bind(entity, descriptor);
			return entity;
		}
	}

	/// <summary>
	/// The look of an entity: a click on it is a click on the entity.
	/// </summary>
	public class EntityObject : MeshAnimatorObject
	{
		public Entity myEntity;

		public override Entity getEntity()
		{
			return myEntity;
		}

		public void OnMouseUpAsButton()
		{
			if (!myEntity.isAlive() || !ni.game.tutorial.TutorialManager.isObjectAllowed(myEntity))
			{
				return;
			}
			GameContext.eventRouter.fireEvent(new logic.features.EntityClickEvent(myEntity));
			GameContext.eventRouter.fireEvent(new logic.features.HeroClickEvent(myEntity));
			if (ni.utils.EntityUtils.getGameObjectDescriptor(myEntity) != null)
			{
				logic.workqueue.UnitWorkQueue.onEntityClick(myEntity);
			}
		}
	}

	public class LevelLoadedEvent : ni.events.AbstractEvent
	{
		public readonly LevelObject levelObject;

		public LevelLoadedEvent(LevelObject level)
		{
			levelObject = level;
		}
	}

	public class LevelUnLoadedEvent : ni.events.AbstractEvent
	{
	}

	/// <summary>
	/// One scene at a time: a window, or a level made as the registered level type from its data
	/// file. It counts the level's time, in milliseconds, while gameplay runs.
	/// </summary>
	public class LevelManager
	{
		private static readonly string WindowsPath = "Data/Windows/";
		private Type myLevelObjectType = typeof(EELevelObject);
		private LevelObject myLevel;
		private ni.ui.UIWindowBaseObject myWindow;
		private bool myLoading;
		private float myLevelTime;
		private bool myFading;
		private ni.game.tutorial.FogScreen myShade;

		/// <summary>
		/// Whether the player plays a level now: not while a menu such as the pause covers it.
		/// </summary>
		public static bool InLevel { get; set; }

		public void setLevelObjectType(Type type)
		{
			myLevelObjectType = type;
		}

		public bool isLoading()
		{
			return myLoading;
		}

		public float getLevelTime()
		{
			return myLevelTime;
		}

		/// <summary>
		/// From now on the screen is shaded while a level or window loads, until an unshading
		/// tween clears it.
		/// </summary>
		public void fadingOn()
		{
			myFading = true;
		}

		/// <summary>
		/// Fades out over the seconds the shade of the last load, if it is still up, and removes
		/// it.
		/// </summary>
		public void createUnshadingTween(float seconds)
		{
			if (myShade == null)
			{
				return;
			}
			ni.game.tutorial.FogScreen shade = myShade;
			myShade = null;
			TweenManager.add(TweenFactory.tweenAlpha(shade, false, 1f, 0f, seconds, () => shade.destroy()));
		}

		/// <summary>
		/// Puts the level or window of that name on the screen, in place of the one there; a new
		/// scene starts with input free.
		/// </summary>
		public void loadLevelOrWindow(Str name)
		{
			myLoading = true;
			InputBlocker.setBlocked(false);
			if (myFading && myShade == null)
			{
				myShade = GameContext.windowManager.createFogScreen(ni.ui.WindowType.SystemTop);
			}
			unload();
			if (name.String.StartsWith(WindowsPath))
			{
				myWindow = GameContext.windowManager.openWindow<ni.ui.UIWindowBaseObject>(name, ni.ui.WindowType.HUD, null, false);
				myLoading = false;
				return;
			}
			myLevel = (LevelObject)BaseObject.createObject(myLevelObjectType, name.String, null, true);
			myLevel.load(JsonSerializer.createFromTextFile(name, true));
			setLevelTime(0);
			InLevel = true;
			myLevel.onLoaded();
			myLoading = false;
			GameContext.eventRouter.fireEvent(new LevelLoadedEvent(myLevel));
		}

		/// <summary>
		/// Ends the window or level on the screen; a level takes with it all it made.
		/// </summary>
		public void unload()
		{
			if (myWindow != null)
			{
				myWindow.destroy();
				myWindow = null;
			}
			if (myLevel == null)
			{
				return;
			}
			GameContext.entityEngine.clear();
			logic.workqueue.UnitWorkQueue.clear();
			myLevel.destroy();
			myLevel = null;
			InLevel = false;
			GameContext.eventRouter.fireEvent(new LevelUnLoadedEvent());
		}

		public void update(float deltaTime)
		{
			if (myLevel != null)
			{
				setLevelTime(myLevelTime + deltaTime * 1000);
			}
		}

		/// <summary>
		/// The level's time, kept in the variable levelTime as well for what follows it.
		/// </summary>
		private void setLevelTime(float time)
		{
			myLevelTime = time;
			GameContext.logicManager.setVariableValue(SystemStrings.str_levelTime, time);
		}
	}
}
