/*
 * Drives whole levels through the running game and checks level data, map progress, achievements
 * and the collection window. Each test starts from newGame, which boots the game in expert mode
 * with hints off. The helpers start a level, force every task to its target, and list entities
 * that carry a descriptor. They also gather the change-variables actions that an object runs when
 * its work completes or when a worker returns to base. playFromMap chains levels from the map by
 * clicking a level's button and then the win popup's Next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using D;
using dracula;
using dracula.ui;
using dracula.ui.extra;
using e;
using GameConfig;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils;
using ni.utils.math;
using ni.utils.str;
using Xunit;

namespace Tests
{
	/// <summary>
	/// xUnit builds a new instance for each test and calls Dispose after it, so the reset in
	/// Dispose runs between tests.
	/// </summary>
	public class LevelsTests : IDisposable
	{
		/// <summary>
		/// Booster names looked up on each level as the start value "booster.&lt;name&gt;.amulet".
		/// The first test requires every name to be offered by at least one level, so a name that
		/// no level offers makes it fail.
		/// </summary>
		private static readonly string[] Boosters = { "wood", "stone", "runspeed", "jobspeed", "worker.runspeed", "worker.jobspeed", "worker.add", "levelup", "gather", "produce", "productionspeed" };
		private static readonly Str Queue = SystemStrings.str_queueForWork;
		/// <summary>
		/// Collectibles in the order they are found. Entry i sits on level 6*(i+1), so "sugarskull"
		/// is on level 6 and "ridercard" on level 48, and entry i must also be row i of the
		/// collection window.
		/// </summary>
		private static readonly string[] Collection = { "sugarskull", "scaryscarecrow", "pumpkinlantern", "tombstone", "blackcat", "poisonedapples", "vampirefangbag", "ridercard" };

		/// <summary>
		/// Starts and boots a game, clears the hint checkbox and picks expert mode before any level
		/// runs. It also cancels the achievement-found popup's pending show.
		/// </summary>
		private static DraculaBootManager newGame()
		{
			Game.start();
			DraculaBootManager boot = Game.boot();
			GameContext.userProfile.setBoolValue("CURRENT_HINT_CHECKBOX_STATE", false);
			GameContext.setCurrentGameplayMode(DraculaStrings.str_expert, false);
			Game.window<AchieveFoundWindow>().cancelShow();
			return boot;
		}

		/// <summary>
		/// The found popup's shown state and the edition outlive a game made in this process.
		/// </summary>
		public void Dispose()
		{
			Game.window<AchieveFoundWindow>()?.cancelShow();
			GameConfig2.setEdition("standard");
		}

		/// <summary>
		/// The boot manager takes the level number as a string; Level.start then runs it.
		/// </summary>
		private static void play(DraculaBootManager boot, int levelNum)
		{
			boot.playLevel(levelNum.ToString());
			Level.start();
		}

		/// <summary>
		/// The level on the screen, started, its tasks listening.
		/// </summary>
		private static LevelObject listening()
		{
			Level.start();
			return LevelObject.getLevelObject();
		}

		/// <summary>
		/// Only subcondition 0 of each task is touched: its variable is set to the goal's own
		/// value, so every task reads as met at once.
		/// </summary>
		private static void reachTargets(LevelObject level)
		{
			for (int i = 0; i < level.getTasksCount(); i++)
			{
				SubCondition goal = level.getTask(i).getSubCondition(0);
				goal.getCalcVar().setValue(goal.getValue());
			}
		}

		/// <summary>
		/// The Select reads entities by index only when the sequence is enumerated, so a caller
		/// that runs actions while walking it should take a ToList snapshot first.
		/// </summary>
		private static IEnumerable<Entity> objects()
		{
			EntityList<GameEntity> entities = GameContext.entityEngine.getEntities(GameContext.entityEngine.getFamily(new Type[] { typeof(DescriptorComponent) }).build());
			return Enumerable.Range(0, entities.size()).Select(i => (Entity)entities.get(i));
		}

		private static FeatureBase feature(Entity entity, Str name)
		{
			return EntityUtils.getGameObjectDescriptor(entity).getFeature(name);
		}

		/// <summary>
		/// Looks in the two features that fire after work and after returning to base, skipping a
		/// feature the object lacks, so an object with neither yields an empty sequence.
		/// </summary>
		private static IEnumerable<ActionBase> gains(Entity entity)
		{
			return new[] { SystemStrings.str_workCompleted, SystemStrings.str_returnedToBase }.Select(name => feature(entity, name)).Where(f => f != null)
				.SelectMany(f => f.getActionsByType(SystemStrings.str_changeVariables));
		}

		/// <summary>
		/// Plays the map's levels in turn, each finished at its targets, taking the win popup's Next.
		/// </summary>
		private static void playFromMap(DraculaBootManager boot, int first, int last)
		{
			for (int n = first; n <= last; n++)
			{
				// The level's button must be enabled and the next one still locked, so the map
				// unlocks one level at a time; for the last level the second check is skipped
				// because n < last is false.
				Assert.True(((NIButtonBase)Game.named("Level" + n)).isEnabled());
				Assert.False(n < last && ((NIButtonBase)Game.named("Level" + (n + 1))).isEnabled());
				Game.click(Game.named("Level" + n));
				LevelObject level = listening();
				Assert.Equal(n, level.getLevelNum());
				reachTargets(level);
				Game.framesUntil(() => boot.myLevelWinPopup.isActive());
				// The targets are forced right after the level starts, well within the three-star
				// time, so every level must award 3 stars.
				Assert.True(3 == LogicHelper.getLevelStars(n), "level " + n);
				Game.click(boot.myLevelWinPopup.getChildByName<NIButtonMesh>("NextButton"));
				// Next must lead back to the map; for the last level the wait ends at once and the
				// caller checks where Next went.
				Game.framesUntil(() => n == last || Game.window<DraculaMapWindow>() != null);
			}
		}

		[Fact]
		public void EveryLevelLoadsAndItsObjectsYieldWhatItsTasksNeedAndFinishIt()
		{
			DraculaBootManager boot = newGame();
			int completed = 0;
			GameContext.eventRouter.registerListener<TriggerCompletedEvent>(evt => completed += evt.TRIGGER_ACTION == "levelCompleted" ? 1 : 0);
			HashSet<string> offered = new HashSet<string>();
			for (int n = 1; n <= GameConfig2.getMaxRegularMaps() + GameConfig2.getMaxExtraMaps(); n++)
			{
				boot.playLevel(n.ToString());
				LevelObject level = listening();
				ni.core.LevelData data = boot.getGameDataModel().getLevelData(n);
				Assert.Equal(n, level.getLevelNum());
				// The level holds the three-star time at a thousand times the data value, e.g. 90
				// in the data gives 90000 in the level.
				Assert.Equal(data.ThreeStarsLevelTime * 1000, level.getLevel3StarsTime());
				// There is one task for each of wood, stone, gold and food that the level data
				// sets, so a level setting only wood and gold has two tasks.
				Assert.Equal(new[] { "wood", "stone", "gold", "food" }.Count(name => data.getVariableValue(Str.create(name)) != null), level.getTasksCount());
				offered.UnionWith(Boosters.Where(name => level.getStartValue(Str.create("booster." + name + ".amulet")) != null));

				// Every object giving resources worked once, costs paid, yields what the tasks ask.
				foreach (Entity source in objects().Where(entity => feature(entity, Queue) != null && gains(entity).Any()).ToList())
				{
					feature(source, Queue).payCost();
					feature(source, SystemStrings.str_workCompleted)?.doActions(source, null);
					feature(source, SystemStrings.str_returnedToBase)?.doActions(source, null);
				}
				for (int i = 0; i < level.getTasksCount(); i++)
				{
					SubCondition goal = level.getTask(i).getSubCondition(0);
					// Each task's target must equal the level data's value for the same variable,
					// converted to float.
					Assert.Equal(TypeConvert.asFloat(data.getVariableValue(goal.getCalcVar().getName())), goal.getValue());
					Assert.True(goal.isTrue(), "level " + n + " " + goal.getCalcVar().getName());
				}
				Game.framesUntil(() => completed == n && boot.myLevelWinPopup.isActive(), 15000);
				// The wait's outcome is asserted on its own, with the level number in the message;
				// hiding the popup afterwards clears the way for the next level.
				Assert.True(completed == n && boot.myLevelWinPopup.isActive(), "level " + n);
				boot.myLevelWinPopup.hideNow();
			}
			Assert.Equal(Boosters.Length, offered.Count);
		}

		[Fact]
		public void RegularLevelsOpenOneAfterAnotherFromTheMapAndTheLastLeadsToTheAuthors()
		{
			DraculaBootManager boot = newGame();
			// Enters through the main menu's PlayButton so that the map, not playLevel, opens
			// level 1.
			Game.click(Game.named("PlayButton"));
			Game.framesUntil(() => Game.window<DraculaMapWindow>() != null);

			playFromMap(boot, 1, GameConfig2.getMaxRegularMaps());

			Assert.Contains(GameContext.windowManager.getWindows(), window => window.getName() == "authors");
			Game.boot();
			// After a fresh boot, the listed achievements must still read as completed.
			Assert.All(new[] { 3, 18, 26 }, id => Assert.True(AchieveManager.getAchieve(id).getCompleted()));
		}

		[Fact]
		public void CollectorExtraLevelsOpenOneAfterAnotherFromTheExtraMap()
		{
			DraculaBootManager boot = newGame();
			GameConfig2.setEdition("collector");
			for (int n = 1; n <= GameConfig2.getMaxRegularMaps(); n++)
			{
				// One star on every regular level is written straight to the profile, so the
				// collector edition's extra map is open without playing them.
				GameContext.userProfile.setIntValue("Mina_STARS_LEVEL_" + n, 1);
			}
			GameContext.eventRouter.fireEvent(new ActionEvent("GOTO_EXTRA_MAP"));
			Game.framesUntil(() => Game.window<DraculaMapWindow>() != null);
			// The extra map has no Level50 button, since that belongs to the regular map.
			Assert.Null(Game.named("Level50"));

			playFromMap(boot, GameConfig2.getMaxRegularMaps() + 1, GameConfig2.getMaxRegularMaps() + GameConfig2.getMaxExtraMaps());

			Assert.Contains(GameContext.windowManager.getWindows(), window => window.getName() == "authors");
		}

		/// <summary>
		/// Each row gives a level, the role of the objects to click there, the achievement id they
		/// complete and the name the popup must show.
		/// </summary>
		[Theory]
		[InlineData(27, "mirror", 24, "Mirror Breaker")]
		[InlineData(28, "magictower", 28, "Tower Seeker")]
		[InlineData(33, "berrybush", 19, "Potion of Flight")]
		[InlineData(37, "chest", 22, "Open Sesame")]
		public void LevelObjectsCompleteTheirAchievementAndThePopupShowsIt(int levelNum, string role, int achieve, string name)
		{
			DraculaBootManager boot = newGame();
			play(boot, levelNum);
			Assert.False(AchieveManager.getAchieve(achieve).getCompleted());
			foreach (Entity entity in Level.withRole(role))
			{
				Level.click(entity);
			}
			// Level 33 also needs the first craft button, which must make exactly one potionfly.
			if (levelNum == 33)
			{
				Game.framesUntil(() => Game.named("CraftButton0") != null);
				Game.click(Game.named("CraftButton0"));
				Assert.Equal(1, Level.variable("potionfly"));
			}
			Game.framesUntil(() => (Game.named("AchieveName") as TextObjectTMP)?.getText() == name, 20000);
			Assert.True(AchieveManager.getAchieve(achieve).getCompleted());
			Assert.Equal(name, ((TextObjectTMP)Game.named("AchieveName")).getText());
		}

		[Fact]
		public void FindingTheEightCollectiblesCompletesTheirAchievementAndTheCollectionShowsThem()
		{
			DraculaBootManager boot = newGame();
			for (int i = 0; i < Collection.Length; i++)
			{
				// Checked before each level, including the last, so the achievement must complete
				// only when all eight are found.
				Assert.False(AchieveManager.getAchieve(12).getCompleted());
				play(boot, 6 * (i + 1));
				Entity found = Level.withRole("collectible").Single();
				Assert.Equal(Collection[i], EntityUtils.getGameObjectDescriptor(found).getName().String);
				Level.click(found);
				// The profile key is numbered from 1, so Collection[0] sets gnome1_collected.
				string key = "gnome" + (i + 1) + "_collected";
				Game.framesUntil(() => GameContext.userProfile.getIntValue(key) == 1);
				Assert.Equal(1, GameContext.userProfile.getIntValue(key));
			}
			Assert.True(AchieveManager.getAchieve(12).getCompleted());

			GameContext.eventRouter.fireEvent(new ActionEvent("EXTRA_WINDOW"));
			ExtraBoxWindow box = Game.window<ExtraBoxWindow>();
			Game.click(box.getChildByName<NIButtonMesh>("CollectionButton"));
			IGridLayout rows = box.getChildByName<NISlideAreaNew>("NISlideAreaNew").getContentContainer();
			for (int i = 0; i < Collection.Length; i++)
			{
				// Rows are only reachable once scrolled into view, so the wheel turns at most 20
				// times, 50 frames apart, until row i appears.
				for (int scroll = 0; scroll < 20 && rows.getVisibleItemView(i) == null; scroll++)
				{
					UnityEngine.Input.scrollMouseWheel(-1);
					Game.frames(50);
				}
				MeshAnimatorObject icon = ((BaseObject)rows.getVisibleItemView(i)).getChildByName<MeshAnimatorObject>("icon");
				// Each row's icon shows the collectible's own mesh in its idle1 sequence.
				Assert.Equal(Str.create(Collection[i]), icon.myMeshAnimator.getMesh());
				Assert.Equal(Str.create("idle1"), icon.myMeshAnimator.getSequence());
			}
		}
	}
}
