using System.Collections.Generic;
using GameConfig;
using ni.game.based;
using ni.game.logic;
using ni.game.tutorial;
using ni.utils.str;

namespace ni.manuscript
{
	/// <summary>
	/// Runs the current level's scripts on every gameplay frame once the level has started. A
	/// popup may pause them all while it is up, and a type of script can be switched off and on.
	/// A tutorial runs while a script of the tutorial type does.
	/// </summary>
	public static class ManuscriptEngine
	{
		private static bool myExecutionAllowed = true;
		private static readonly HashSet<Str> myDisabledTypes = new HashSet<Str>();
		private static LevelObject myLevel;

		/// <summary>
		/// A new start of the game: every type enabled, the engine's job on the gameplay
		/// processor, and the scripts of a level left are stopped.
		/// </summary>
		public static void init()
		{
			myExecutionAllowed = true;
			myDisabledTypes.Clear();
			myLevel = null;
			ni.manuscript.expressions.functions.WaitForClick.isWaitingAllowed = true;
			GameContext.gameplayProcessor.addJob(0, update, "manuscripts", true);
			GameContext.eventRouter.registerListener<LevelUnLoadedEvent>(evt => stopScripts());
		}

		public static void allowExecution(bool allowed)
		{
			myExecutionAllowed = allowed;
		}

		public static bool isExecutionAllowed()
		{
			return myExecutionAllowed;
		}

		public static void enableScriptsForType(Str type, bool enabled)
		{
			if (enabled)
			{
				myDisabledTypes.Remove(type);
			}
			else
			{
				myDisabledTypes.Add(type);
			}
		}

		public static bool isEnabledScriptsForType(Str type)
		{
			return !myDisabledTypes.Contains(type);
		}

		public static void update()
		{
			LevelObject level = LevelObject.getLevelObject();
			EELevelObject startingLevel = level as EELevelObject;
			if (!myExecutionAllowed || level == null || !level.isAlive() || startingLevel != null && !startingLevel.isReadyToStart())
			{
				return;
			}
			myLevel = level;
			foreach (Manuscript script in level.myScripts.ToArray())
			{
				if (script.isCompleted() || !isEnabledScriptsForType(script.getType()))
				{
					continue;
				}
				bool tutorial = script.getType() == SystemStrings.str_tutorial;
				if (tutorial)
				{
					TutorialManager.setTutorialActive(true);
				}
				script.execute();
				if (tutorial && script.isCompleted() && script.getType() == SystemStrings.str_tutorial)
				{
					TutorialManager.setTutorialActive(false);
				}
			}
		}

		private static void stopScripts()
		{
			if (myLevel != null)
			{
				foreach (Manuscript script in myLevel.myScripts)
				{
					script.stop();
				}
				myLevel = null;
			}
		}
	}
}
