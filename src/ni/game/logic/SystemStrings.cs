/*
 * Holds, as Str values made once when the class is first used, the names that code and data must
 * spell alike: sequences, logic variables, feature and action types, and a texture path. Other
 * classes look things up by these values, so changing a string here changes which data entries
 * match. For example, GameObjectDescriptor falls back to str_idle0 when a descriptor names no
 * sequence, and ActionFabric files ChangeVariablesAction under str_changeVariables.
 */
using ni.utils.str;

namespace ni.game.logic
{
	/// <summary>
	/// Names the framework and the game share: sequences, variable groups, resource paths.
	/// </summary>
	public static class SystemStrings
	{
		/// <summary>
		/// The sequence a descriptor takes when its data gives none.
		/// </summary>
		public static readonly Str str_idle0 = Str.create("idle0");
		public static readonly Str str_idle1 = Str.create("idle1");
		public static readonly Str str_resource = Str.create("resource");
		/// <summary>
		/// A path of the kind ResourceManager.getAsset passes to Resources.Load, relative to a
		/// Resources folder and without extension.
		/// </summary>
		public static readonly Str str_whitePixelPath = Str.create("Textures/white");
		public static readonly Str str_worker = Str.create("worker");
		public static readonly Str str_workers = Str.create("workers");
		/// <summary>
		/// setLevelValues resets every variable whose name lacks the "global." prefix, so this one
		/// starts each level at 0 unless the level sets it.
		/// </summary>
		public static readonly Str str_workersTotal = Str.create("workers.total");
		public static readonly Str str_levelTime = Str.create("levelTime");
		public static readonly Str str_character = Str.create("character");
		public static readonly Str str_run0 = Str.create("run0");
		public static readonly Str str_work0 = Str.create("work0");
		public static readonly Str str_runToWork = Str.create("runToWork");
		public static readonly Str str_pathFollowing = Str.create("pathFollowing");
		public static readonly Str str_actionsAtPlace = Str.create("actionsAtPlace");
		public static readonly Str str_afterWork = Str.create("afterWork");
		public static readonly Str str_atPlace = Str.create("atPlace");
		public static readonly Str str_workingProcess = Str.create("workingProcess");
		public static readonly Str str_working = Str.create("working");
		public static readonly Str str_stopped = Str.create("stopped");
		public static readonly Str str_lastWorkedItem = Str.create("lastWorkedItem");
		public static readonly Str str_idleCount = Str.create("idleCount");
		public static readonly Str str_queueForWork = Str.create("queueForWork");
		public static readonly Str str_queueForWork_unbinded = Str.create("queueForWork.unbinded");
		public static readonly Str str_acceptedForWork = Str.create("acceptedForWork");
		public static readonly Str str_actorWork = Str.create("actorWork");
		public static readonly Str str_workCompleted = Str.create("workCompleted");
		public static readonly Str str_returnedToBase = Str.create("returnedToBase");
		/// <summary>
		/// Level data of type "changeVariables" makes a ChangeVariablesAction through this key.
		/// </summary>
		public static readonly Str str_changeVariables = Str.create("changeVariables");
		public static readonly Str str_propductionFeature = Str.create("production");
		public static readonly Str str_workerBase = Str.create("workerBase");
		public static readonly Str str_itemProduction = Str.create("itemProduction");
		public static readonly Str str_click = Str.create("click");
		public static readonly Str str_lastMapEntered = Str.create("lastMapEntered");
		public static readonly Str str_lastLevelTime = Str.create("lastLevelTime");
		public static readonly Str str_lastLevelStars = Str.create("lastLevelStars");
		/// <summary>
		/// LogicHelper.writeLevelInfoToProfile stores the kept best time, in milliseconds, under
		/// this name.
		/// </summary>
		public static readonly Str str_lastLevelBestTime = Str.create("lastLevelBestTime");
		public static readonly Str str_levelCompletedDelay = Str.create("levelCompletedDelay");
		public static readonly Str str_Toddy = Str.create("toddy");
		public static readonly Str str_show = Str.create("show");
		public static readonly Str str_EntityUnderConstruction = Str.create("EntityUnderConstruction");
		public static readonly Str str_IsTutorialActive = Str.create("IsTutorialActive");
		public static readonly Str str_tutorial = Str.create("tutorial");
	}
}
