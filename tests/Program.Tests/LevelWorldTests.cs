/*
 * Level drives level 1 for the tests: load starts the game, registers listeners that append chosen
 * event types to the shared events list, and plays through the menu, the map and the start dialog
 * to the first click; the other helpers find entities by role or position, click them, read
 * variables, test blinking and filter recorded events by type. LevelWorldTests uses it to check
 * loading and unloading, a worker's path, work and return, the work queue, the units manager,
 * birds, behaviour-tree nodes, and feature actions built from JSON.
 */
using System.Collections.Generic;
using System.Linq;
using D;
using dracula;
using e;
using GameConfig;
using ni.game.based;
using ni.game.briefings;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.units;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Plays level 1 as a player does, and records what it fires.
	/// </summary>
	static class Level
	{
		/// <summary>
		/// Shared across tests: load empties it before registering its listeners, so it holds the
		/// events since the latest load, and a test may clear it again to count only later events.
		/// </summary>
		public static readonly List<object> events = new List<object>();

		/// <summary>
		/// Level 1 played as the host plays it: the game started through its boot manager, from
		/// the menu (in the relax mode when asked) through the map and the start dialog to the
		/// first click, on the workers' hut; with the hints off its tutorial ends at once.
		/// </summary>
		public static DraculaLevel load(bool hints = false, bool relax = false)
		{
			Game.start();
			Game.boot();
			// The hint state is stored before the level is played, so the tutorial reads it on
			// start.
			GameContext.userProfile.setBoolValue("CURRENT_HINT_CHECKBOX_STATE", hints);
			events.Clear();
			// Listeners are registered before the level is opened, so its LevelLoadedEvent is
			// captured.
			GameContext.eventRouter.registerListener<LevelLoadedEvent>(evt => events.Add(evt));
			GameContext.eventRouter.registerListener<LevelUnLoadedEvent>(evt => events.Add(evt));
			GameContext.eventRouter.registerListener<CheckMarkEvent>(evt => events.Add(evt));
			GameContext.eventRouter.registerListener<CantDoActionsEvent>(evt => events.Add(evt));
			GameContext.eventRouter.registerListener<WorkerReturnedEvent>(evt => events.Add(evt));
			GameContext.eventRouter.registerListener<TriggerCompletedEvent>(evt => events.Add(evt));
			GameContext.eventRouter.registerListener<ResourceProducedEvent>(evt => events.Add(evt));
			GameContext.eventRouter.registerListener<SendCharacterToBaseEvent>(evt => events.Add(evt));
			GameContext.eventRouter.registerListener<CraftRecipeTimeToUseEvent>(evt => events.Add(evt));
			if (relax)
			{
				Game.click(Game.named("RelaxModeButton"));
			}
			Game.click(Game.named("PlayButton"));
			// Gives the map 7000 after Play before its level button is clicked.
			Game.frames(7000);
			Game.click(Game.named("Level1"));
			start();
			return (DraculaLevel)LevelObject.getLevelObject();
		}

		/// <summary>
		/// Past the level's start dialog or foreword, the click that starts it: on the workers'
		/// hut once it asks for one, or anywhere once the foreword has ended. Input blocked at the
		/// start takes one click of its own.
		/// </summary>
		public static void start()
		{
			// Whether the level has a foreword is read once from its name and decides which start
			// signals are awaited below.
			EELevelObject level = (EELevelObject)LevelObject.getLevelObject();
			bool foreword = Comics.getForewordComics(level.myLevelName) != null;
			// Waits for a start dialog, the click-to-start text or, with a foreword, the level
			// waiting for its first click.
			Game.framesUntil(() => Dialog.isActive || Game.named("ClickToStartText") != null || foreword && EELevelObject.myWaitForFirstClick);
			// Clicks Next while the dialog stays open, at most 10 times, so a dialog that stays
			// open cannot keep the loop going.
			for (int line = 0; line < 10 && Dialog.isActive; line++)
			{
				Game.click(Game.named("NextButton"));
			}
			// Without a foreword this waits for the click-to-start text; with one it passes at
			// once.
			Game.framesUntil(() => foreword || Game.named("ClickToStartText") != null);
			// At most two clicks on the hut, stopping once the level is ready: one may be taken by
			// input blocked at the start.
			for (int i = 0; i < 2 && !level.isReadyToStart(); i++)
			{
				click(withRole("workerbase").Single());
			}
		}

		public static List<Entity> withRole(string role)
		{
			return GameContext.gameObjectDescriptorManager.getEntitiesWithRole(Str.create(role));
		}

		public static Entity at(string role, float x, float y)
		{
			// Positions are compared exactly, so callers pass whole-grid coordinates; First throws
			// when no entity of the role stands there.
			return withRole(role).First(entity => position(entity) == new Vector2(x, y));
		}

		public static Vector2 position(Entity entity)
		{
			return entity.getComponent<MeshComponent>(MeshComponent.index).getPosition2D();
		}

		public static void click(Entity entity)
		{
			// Clicks the BaseObject on the entity's mesh, as a player's tap on its look.
			Game.click(entity.getComponent<MeshComponent>(MeshComponent.index).getMesh().GetComponent<BaseObject>());
		}

		/// <summary>
		/// Whether the look's brightness changes over a tenth of a second, as it does while it blinks.
		/// </summary>
		public static bool blinking(MeshAnimatorObject look)
		{
			// The third component of the material's "_HSBA" colour is read as brightness.
			System.Func<float> brightness = () => look.myMeshAnimator.rendererHolder.material.GetColor("_HSBA").b;
			float before = brightness();
			Game.frames(100);
			// Any change counts as blinking; a blink that shows the same value again after 100
			// reads as not blinking.
			return brightness() != before;
		}

		public static float variable(string name)
		{
			return GameContext.logicManager.getVariable(Str.create(name)).getValue();
		}

		public static List<T> fired<T>()
		{
			// Keeps firing order, so Last and Single refer to the order events were fired in.
			return events.OfType<T>().ToList();
		}
	}

	public class LevelWorldTests
	{
		[Fact]
		public void LevelLoadsItsDataAndLeavingDestroysWhatItMade()
		{
			// Level 1's data: level 1, a 3-star time of 157000, a runspeed amulet start value of 2
			// and none for the gather amulet, two workers, two tasks, one load event, four trees,
			// and 10 entity objects in the scene.
			LevelObject level = Level.load();

			Assert.Equal(1, level.getLevelNum());
			Assert.Equal(157000, level.getLevel3StarsTime());
			Assert.Equal(2, level.getStartValue(Str.create("booster.runspeed.amulet")));
			Assert.Null(level.getStartValue(Str.create("booster.gather.amulet")));
			Assert.Equal(2, Level.variable("worker"));
			Assert.Equal(2, level.getTasksCount());
			Assert.Single(Level.fired<LevelLoadedEvent>());
			Assert.Equal(4, Level.withRole("tree").Count);
			// The tree at (9,-3) has mesh z 10 and an animator named "tree" with a "leaves" part.
			Entity tree = Level.at("tree", 9, -3);
			Assert.Equal(10, tree.getComponent<MeshComponent>(MeshComponent.index).z);
			Assert.Equal("tree", tree.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().name);
			Assert.NotNull(tree.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().getPart(Str.create("leaves")));
			Assert.Single(LabelRegistry.getEntities(SystemStrings.str_itemProduction));
			Assert.Equal(10, Object.FindObjectsOfType<EntityObject>().Length);

			// Unloading kills the entities, removes their objects, fires one unload event and
			// empties the label registry.
			GameContext.levelManager.unload();

			Assert.False(tree.isAlive());
			Assert.Empty(Level.withRole("tree"));
			Assert.Empty(Object.FindObjectsOfType<EntityObject>());
			Assert.Single(Level.fired<LevelUnLoadedEvent>());
			Assert.Empty(LabelRegistry.getEntities(SystemStrings.str_itemProduction));
		}

		[Fact]
		public void WorkerRunsAroundBlockedSpotWorksAndBringsTheResourceBack()
		{
			Level.load();
			Entity tree = Level.at("tree", 1, 3);

			// Clicking a tree adds a check mark and sends one worker, leaving one at the base.
			Level.click(tree);

			Assert.True(Level.fired<CheckMarkEvent>().Single().isAdded);
			Entity worker = Level.withRole("worker").Single();
			Assert.Equal(1, UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker));
			// The path avoids (0,0), passes (4,2) and ends at (0,3), one left of the tree at
			// (1,3); checkpoints carry z 10.
			List<Vector3> path = worker.getComponent<PathFollowComponent>(PathFollowComponent.index).myCheckpoints.ToList();
			Assert.DoesNotContain(new Vector3(0, 0, 10), path);
			Assert.Contains(new Vector3(4, 2, 10), path);
			Assert.Equal(new Vector3(0, 3, 10), path.Last());

			// Waits up to 11500 for the worker's blackboard to read working; the cast compares by
			// reference.
			Game.framesUntil(() => worker.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.getValue(SystemStrings.str_workingProcess) == (object)SystemStrings.str_working, 11500);
			Assert.Equal(new Vector2(0, 3), Level.position(worker));
			Assert.Equal(SystemStrings.str_working, worker.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.getValue(SystemStrings.str_workingProcess));
			Assert.Equal(Str.create("work0"), worker.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().getSequence());
			// Doubles the worker's job speed through its delegate.
			worker.getComponent<JobSpeedComponent>(JobSpeedComponent.index).myJobSpeedCoeff = () => 2;
			Game.frames(1600);
			// At double speed, 1600 later the tree's leaves are hidden, the worker is on "work6",
			// wood still equals the count of produced events, and the "star0" effect sits at the
			// tree.
			Assert.False(tree.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().getPart(Str.create("leaves")).GetComponent<ni.animation.mesh.MeshAnimator>().isActive());
			Assert.Equal(Str.create("work6"), worker.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().getSequence());
			Assert.Equal(0, Level.variable("wood") - Level.fired<ResourceProducedEvent>().Count);
			BaseObject particle = Game.named("star0");
			Assert.Equal(new Vector3(1, 3, 10), particle.transform.position);
			Assert.Equal(SystemStrings.str_idle0, ((MeshAnimatorObject)particle).myMeshAnimator.getSequence());

			// After 15000 the worker is gone and "star0" with it; wood now exceeds the count of
			// produced events by 3, one return was fired, and both workers are at the base.
			Game.frames(15000);
			Assert.False(worker.isAlive());
			Assert.Null(Game.named("star0"));
			Assert.Equal(3, Level.variable("wood") - Level.fired<ResourceProducedEvent>().Count);
			Assert.Equal(SystemStrings.str_worker, Level.fired<WorkerReturnedEvent>().Single().worker);
			Assert.Equal(2, UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker));

			// A second click on the same tree adds no check mark.
			Level.click(tree);
			Assert.Single(Level.fired<CheckMarkEvent>());
		}

		[Fact]
		public void QueueWaitsForFreeWorkersChecksCostsAndPaths()
		{
			Level.load();
			// The rock at (1,-3) is refused with no wood, without an impassable mark; with 3 wood
			// the same rock is accepted later.
			Level.click(Level.at("rock", 1, -3));
			Assert.Single(Level.fired<CantDoActionsEvent>());
			Assert.DoesNotContain(Object.FindObjectsOfType<MeshAnimatorObject>(), mark => mark.name == "impassable");

			GameContext.logicManager.setVariableValue(Str.create("wood"), 3);
			// The rock at (1,6) is refused for its path: an impassable mark appears on it and no
			// wood is spent.
			Level.click(Level.at("rock", 1, 6));
			Assert.Equal(2, Level.fired<CantDoActionsEvent>().Count);
			MeshAnimatorObject mark = Object.FindObjectsOfType<MeshAnimatorObject>().Single(obj => obj.name == "impassable");
			Assert.Equal(new Vector3(0, 0, 10), mark.transform.localPosition);
			Assert.Equal(3, Level.variable("wood"));

			// The three accepted orders spend 2 wood.
			Level.click(Level.at("rock", 1, -3));
			Level.click(Level.at("rock", 5, -3));
			Level.click(Level.at("tree", 9, -3));
			Assert.Equal(1, Level.variable("wood"));
			// Only two workers exist, yet three check marks are added: the third order waits in
			// the queue.
			Assert.Equal(2, Level.withRole("worker").Count);
			Assert.Equal(3, Level.fired<CheckMarkEvent>().Count(evt => evt.isAdded));

			// A second click cancels the waiting order and a third adds it again.
			Level.click(Level.at("tree", 9, -3));
			Assert.True(Level.fired<CheckMarkEvent>().Last().isCanceled);
			Level.click(Level.at("tree", 9, -3));
			Assert.Equal(4, Level.fired<CheckMarkEvent>().Count(evt => evt.isAdded));

			// After 25000, stone is 4, two workers are back and the mark is gone; 15000 later the
			// queued tree is done, with three returns in all.
			Game.frames(25000);
			Assert.Equal(4, Level.variable("stone"));
			Assert.Equal(2, Level.fired<WorkerReturnedEvent>().Count);
			Assert.DoesNotContain(Object.FindObjectsOfType<MeshAnimatorObject>(), obj => obj.name == "impassable");
			Game.frames(15000);
			Assert.Equal(4, Level.variable("wood") - Level.fired<ResourceProducedEvent>().Count);
			Assert.Equal(3, Level.fired<WorkerReturnedEvent>().Count);
		}

		[Fact]
		public void UnitsManagerPlacesBrainsAndSendsCharactersAlongSpots()
		{
			Level.load();
			Entity workerBase = Level.withRole("workerbase").Single();
			Entity worker = EELevelObject.createEntityForDescriptor(SystemStrings.str_worker);
			// setTaskToBrain keeps the runner made by insertBrain and only swaps its root task.
			UnitsManager.insertBrain(worker, Emotion.BehaviorTreeStore.Find(SystemStrings.str_runToWork));
			Emotion.BehaviorTreeRunner brain = worker.getComponent<e.BrainComponent>(e.BrainComponent.index).myBrain;
			UnitsManager.setTaskToBrain(worker, Emotion.BehaviorTreeStore.Find(SystemStrings.str_pathFollowing));
			Assert.Same(brain, worker.getComponent<e.BrainComponent>(e.BrainComponent.index).myBrain);
			Assert.Same(Emotion.BehaviorTreeStore.Find(SystemStrings.str_pathFollowing), brain.RootTask());

			// Placed at the base's "door" dot, the worker stands at (-8,-4) with z 9.995.
			UnitsManager.placeEntityAtDot(worker, Str.create("door"), workerBase);
			Assert.Equal(new Vector3(-8, -4, 9.995f), worker.getComponent<MeshComponent>(MeshComponent.index).getPosition());
			worker.getComponent<MeshComponent>(MeshComponent.index).setPosition(new Vector3(1, 3, 10));
			// Sets the worker's last spot to the one nearest (4,-3).
			worker.getComponent<PathFollowComponent>(PathFollowComponent.index).setLastSpot(SpotManager.findNearestSpot(new Vector3(4, -3, 0)));

			// The path runs along y=-3 from 0 to -8, then down to the door at (-8,-4); the last
			// spot becomes (-8,-3).
			UnitsManager.sendCharacterToBase(worker, workerBase, Str.create("door"));
			Assert.Same(worker, Level.fired<SendCharacterToBaseEvent>().Single().myEntity);
			PathFollowComponent path = worker.getComponent<PathFollowComponent>(PathFollowComponent.index);
			Assert.Equal(new[] { new Vector3(0, -3, 10), new Vector3(-4, -3, 10), new Vector3(-8, -3, 10), new Vector3(-8, -4, 10) }, path.myCheckpoints);
			Assert.Equal(new Vector2(-8, -3), path.getLastSpot().Position);
			bool back = false;
			// The callback stored under actionsAtPlace runs on arrival; the flag shows that it
			// ran.
			worker.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.setValue(SystemStrings.str_actionsAtPlace, new b.VoidCallback(() => back = true));
			Game.frames(12000);
			Assert.True(back);
			Assert.False(path.isFollowing);

			// The "side" dot (0,3) from the tree at (9,-3) gives a last checkpoint of (9,0): -3 +
			// 3 = 0.
			UnitsManager.sendCharacterToFollowTarget(worker, Level.at("tree", 9, -3), null, new ni.game.spots.Dot(Str.create("side"), 0, 3));
			Assert.Equal(new Vector3(9, 0, 10), path.myCheckpoints.Last());

			// A bird made from an animator alone gets one checkpoint, the door itself, with no
			// spots between.
			Entity bird = EELevelObject.createEntityForAnimator(Str.create("bird"), Str.create("fly"));
			UnitsManager.insertBrain(bird, Emotion.BehaviorTreeStore.Find(SystemStrings.str_pathFollowing));
			UnitsManager.sendCharacterToBase(bird, workerBase, Str.create("door"));
			Assert.Equal(new[] { new Vector3(-8, -4, 10) }, bird.getComponent<PathFollowComponent>(PathFollowComponent.index).myCheckpoints);
		}

		[Fact]
		public void BirdsCrossTheScreenHideOnArrivalAndAreReused()
		{
			Level.load();
			BirdsHolder birds = new BirdsHolder();
			birds.setup(Str.create("bird"), Str.create("fly"), 5, 1000, 2000, 40, 0.5f, 1f);
			birds.activate();

			// Polls in steps of 16, for up to 2100, until a bird object appears.
			for (int time = 0; time < 2100 && !Object.FindObjectsOfType<EntityObject>().Any(obj => obj.name == "bird"); time += 16)
			{
				Game.frames(16);
			}
			// One bird, under BirdsHolder, following a path on "fly", heading to one checkpoint at
			// |x| 15 or |y| 8 with z 5, scaled between 0.5 and 1.
			EntityObject look = Object.FindObjectsOfType<EntityObject>().Single(obj => obj.name == "bird");
			Assert.Equal("BirdsHolder", look.transform.parent.name);
			Entity bird = look.myEntity;
			Assert.True(bird.getComponent<PathFollowComponent>(PathFollowComponent.index).isFollowing);
			Assert.Equal(Str.create("fly"), look.myMeshAnimator.getSequence());
			Vector3 to = bird.getComponent<PathFollowComponent>(PathFollowComponent.index).myCheckpoints.Single();
			Assert.True(System.Math.Abs(to.x) == 15 || System.Math.Abs(to.y) == 8);
			Assert.Equal(5, to.z);
			Assert.InRange(look.transform.localScale.x, 0.5f, 1f);

			// 900 later it is hidden on arrival; when a bird shows again it is the same object,
			// and it is still the only bird object.
			Game.frames(900);
			Assert.False(look.myMeshAnimator.isActive());
			for (int time = 0; time < 2100 && !look.myMeshAnimator.isActive(); time += 16)
			{
				Game.frames(16);
			}
			Assert.Single(Object.FindObjectsOfType<EntityObject>(), obj => obj.name == "bird");
			Assert.True(look.myMeshAnimator.isActive());

			// Deactivating hides the bird at once, and it does not come back within 3000.
			birds.deactivate();
			Assert.False(look.myMeshAnimator.isActive());
			Game.frames(3000);
			Assert.False(look.myMeshAnimator.isActive());
		}

		[Fact]
		public void BrainNodesActOnTheLevelsEntities()
		{
			Level.load();
			Entity worker = EELevelObject.createEntityForDescriptor(SystemStrings.str_worker);
			// The test reads the direction from the rotation component added here.
			worker.add<RotationComponent>(GameContext.entityEngine.getBag<RotationComponent>());
			Str animation = Str.create("animation");
			Emotion.BehaviorTreeRunner runner = new Emotion.BehaviorTreeRunner(worker, new Emotion.Environment());
			runner.SetRootTask(new CameraEffects.SelectorNode("test", new Emotion.BehaviorNode[]
			{
				new Agents.CheckRoleNode(),
				new Agents.AlwaysSuccessNode(new Agents.NegationNode(new Agents.EmptyNode())),
				new Agents.CounterNode(2),
				new Agents.NegationNode(new Agents.IfBoolVarNode(animation)),
				new Agents.SetAnimationNode(animation, true),
				new Agents.DelayNode(500),
				new Agents.LookAtUserNode(100),
				new Agents.SetAnimationNode(Str.create("work5"))
			}));
			ni.animation.mesh.MeshAnimator animator = worker.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator();
			// Starts from a sequence none of the nodes sets, so any change is seen.
			animator.setSequence(Str.create("other"));

			// Three ticks all return Running and leave the animator on "run0".
			for (int tick = 0; tick < 3; tick++)
			{
				Assert.Equal(ni.ai.b3.NodeResult.Running, runner.Tick());
			}
			Assert.Equal(SystemStrings.str_run0, animator.getSequence());
			// After 0.4 seconds, short of the DelayNode's 500, the tree is still running.
			Time.advance(0.4f);
			Assert.Equal(ni.ai.b3.NodeResult.Running, runner.Tick());
			// Steps 0.2 seconds a tick, at most 20 ticks, until "work5" is set; the worker then
			// faces 3π/2.
			for (int tick = 0; tick < 20 && animator.getSequence() != Str.create("work5"); tick++)
			{
				Time.advance(0.2f);
				runner.Tick();
			}
			Assert.Equal(Str.create("work5"), animator.getSequence());
			Assert.Equal(3 * Mathf.PI / 2, worker.getComponent<RotationComponent>(RotationComponent.index).getDirection(), 3);

			// CheckRoleNode fails on the "hermes" entity until its blackboard's last worked item
			// is "octopus".
			Entity hermes = EELevelObject.createEntityForAnimator(Str.create("hermes"), SystemStrings.str_idle0);
			hermes.add<DescriptorComponent>(GameContext.entityEngine.getBag<DescriptorComponent>()).myGameObjectDescriptor =
				new GameObjectDescriptor(ni.serialization.JsonSerializer.createFromString("{\"name\": \"hermes\"}"));
			Emotion.BehaviorTreeRunner check = new Emotion.BehaviorTreeRunner(hermes, new Emotion.Environment());
			check.SetRootTask(new Agents.CheckRoleNode());
			Assert.Equal(ni.ai.b3.NodeResult.Failure, check.Tick());
			hermes.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.setValue(SystemStrings.str_lastWorkedItem, Str.create("octopus"));
			Assert.Equal(ni.ai.b3.NodeResult.Success, check.Tick());
		}

		[Fact]
		public void ActionsAndFeaturesNamedInDataDoTheirWork()
		{
			Level.load();
			// After 500 the hut's look is at scale 1.2.
			Game.frames(500);
			Entity workerBase = Level.withRole("workerbase").Single();
			Assert.Equal(1.2f, workerBase.getComponent<MeshComponent>(MeshComponent.index).getMesh().transform.localScale.x, 3);
			Entity tree = Level.at("tree", 9, -3);
			List<ResourcesAddedEvent> added = new List<ResourcesAddedEvent>();
			GameContext.eventRouter.registerListener<ResourcesAddedEvent>(added.Add);
			GameContext.logicManager.setVariableValue(Str.create("wood"), 1);
			FeatureBase feature = new FeatureBase();
			// The actions run in list order on the tree; doActions calls the callback only once
			// the whole chain has finished.
			feature.loadFromJson(ni.serialization.JsonSerializer.createFromString(@"{""type"": ""test"", ""actions"": [
				{""type"": ""setSelectorByName"", ""objName"": ""leaves"", ""selector"": ""autumn""},
				{""type"": ""saveDotPositions"", ""dots"": {""work"": ""workPlace""}},
				{""type"": ""repeater"", ""count"": 2, ""actions"": [{""type"": ""changeVariables"", ""variables"": {""wood"": 1}}]},
				{""type"": ""checkCraft"", ""recipe"": ""plank""},
				{""type"": ""createIconsCarousel"", ""icons"": [""wood"", ""stone""], ""time"": 400},
				{""type"": ""createMovingCloud"", ""dx"": 2, ""time"": 300},
				{""type"": ""throwObject"", ""target"": ""workerbase"", ""targetDot"": ""door"", ""time"": 300},
				{""type"": ""delayProgressbar"", ""time"": 300},
				{""type"": ""fireResourceAddedEvent"", ""variables"": {""wood"": 2}, ""dot"": ""work""},
				{""type"": ""openFailedMenu""},
				{""type"": ""waitEvent"", ""event"": ""workerReturned""},
				{""type"": ""changePart"", ""partName"": ""lea"", ""searchFoolName"": false, ""show"": false},
				{""type"": ""insertBrain"", ""tree"": ""pathFollowing""}]}"));
			bool done = false;
			feature.doActions(tree, () => done = true);

			ni.animation.mesh.MeshAnimator leaves = tree.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().getPart(Str.create("leaves")).GetComponent<ni.animation.mesh.MeshAnimator>();
			// The leaves switch to "autumn", and "workPlace" holds the "work" dot, one left of the
			// tree at (9,-3).
			Assert.Equal(Str.create("autumn"), leaves.getSequence());
			Assert.Equal(new Vector3(8, -3, 10), tree.getComponent<BlackboardComponent>(BlackboardComponent.index).myBlackboard.getValue(Str.create("workPlace")));
			// The repeater adds 1 wood twice, making 3, and checkCraft turns that into one plank,
			// leaving 1.
			Assert.Equal(1, Level.variable("wood"));
			Assert.Equal(1, Level.variable("plank"));
			Assert.Contains(Object.FindObjectsOfType<MeshAnimatorObject>(), effect => effect.name == "iconsCarousel");
			// After 1500 the carousel and thrown object are gone, the ResourcesAddedEvent carries
			// the saved "work" position, and "openFailedMenu" has been recorded.
			Game.frames(1500);
			Assert.DoesNotContain(Object.FindObjectsOfType<MeshAnimatorObject>(), effect => effect.name == "iconsCarousel" || effect.name == "throwObject");
			Assert.Equal(new Vector3(8, -3, 10), added.Single().myPosition);
			Assert.Contains("openFailedMenu", Game.actions);
			// The chain stops at waitEvent until a WorkerReturnedEvent is fired; the rest then
			// runs at once: with searchFoolName false, "lea" hides the "leaves" part, and a brain
			// is inserted.
			Assert.False(done);
			GameContext.eventRouter.fireEvent(new WorkerReturnedEvent(SystemStrings.str_worker));
			Assert.True(done);
			Assert.False(leaves.isActive());
			Assert.NotNull(tree.getComponent<e.BrainComponent>(e.BrainComponent.index));

			FeatureBase bases = new FeatureBase();
			bases.loadFromJson(ni.serialization.JsonSerializer.createFromString(@"{""type"": ""test"", ""actions"": [
				{""type"": ""createBaseOfWorker"", ""descriptor"": ""workerbase"", ""amount"": 2},
				{""type"": ""addActorToBase""},
				{""type"": ""processActionsForObject"", ""role"": ""tree"", ""feature"": ""workCompleted""},
				{""type"": ""sendWorker""}]}"));
			Entity rock = Level.at("rock", 1, -3);
			// No completion callback is passed here.
			bases.doActions(rock, null);
			// A second hut is created, worker bases report four at base, and one worker entity
			// exists.
			Assert.Equal(2, Level.withRole("workerbase").Count);
			Assert.Equal(4, UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker));
			Assert.Single(Level.withRole("worker"));
			// After 6000 two returns are recorded, one check mark was added, the base count is 4
			// again, and the "workCompleted" feature run for every tree has hidden each one's
			// leaves.
			Game.frames(6000);
			Assert.Equal(2, Level.fired<WorkerReturnedEvent>().Count);
			Assert.True(Level.fired<CheckMarkEvent>().Single().isAdded);
			Assert.Equal(4, UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker));
			Assert.All(Level.withRole("tree"), each => Assert.False(each.getComponent<SequenceComponent>(SequenceComponent.index).getAnimator().getPart(Str.create("leaves")).GetComponent<ni.animation.mesh.MeshAnimator>().isActive()));
		}
	}
}
