/*
 * Shared string keys made once as static readonly Str values for the game's lookups. Some values
 * are percent-wrapped placeholder tokens, and the others are plain or dotted names. Field names do
 * not always match their values, so search by the quoted text when tracing where a key is used.
 */
using UnityEngine;

using ni.utils;
using ni.utils.str;

using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.game.based.fx;
using User;

using ni.events;
using ni.game.based.render;
using ni.ui;
			
namespace dracula
{
	/// <summary>
	/// Every member is a static readonly field, so each Str is created once when the class is first
	/// used and is never reassigned.
	/// </summary>
	public static class DraculaStrings
	{
		/// <summary>
		/// The percent signs mark this value as a placeholder token, like the seconds and task
		/// template keys below.
		/// </summary>
		public static readonly Str str_digitGroupingSymbolKey = Str.create("%digit_grouping_symbol%");
		

		/// <summary>
		/// These three sit together as one group: newbie, expert and relax.
		/// </summary>
		public static readonly Str str_newbie = Str.create("newbie");
		public static readonly Str str_expert = Str.create("expert");
		public static readonly Str str_relax = Str.create("relax");
		public static readonly Str str_boosterUpgradeProduction = Str.create("boosterUpgradeProduction");

		public static readonly Str str_item = Str.create("item");
		public static readonly Str str_building = Str.create("building");

		public static readonly Str str_gold = Str.create("gold");
		public static readonly Str str_food = Str.create("food");
		public static readonly Str str_wood = Str.create("wood");
		
		public static readonly Str str_money = Str.create("money");
		
		public static readonly Str str_bone = Str.create("bone");
		
		public static readonly Str str_fuel = Str.create("fuel");
		
		public static readonly Str str_stone = Str.create("stone");
		
		public static readonly Str str_people = Str.create("people");
		
		public static readonly Str str_favor = Str.create("favor");

		/// <summary>
		/// Another percent-wrapped token, in the same form as the digit grouping key.
		/// </summary>
		public static readonly Str str_secondsKey = Str.create("%seconds%");
		
		public static readonly Str str_sourcesico4 = Str.create("sourcesico4");
		public static readonly Str str_arrivedActorsCount = Str.create("arrivedActorsCount");
		/// <summary>
		/// The field name and its value differ: it holds "zombiinbase", not "baseheadicon".
		/// </summary>
		public static readonly Str str_baseheadicon = Str.create("zombiinbase");

		public static readonly Str str_achievementslights = Str.create("achievementslights");
		
		public static readonly Str str_taskTemplateKey = Str.create("%taskTemplate%");
		
		public static readonly Str str_workerbase = Str.create("workerbase");
		/// <summary>
		/// The field name says particle, but the value it holds is "star0".
		/// </summary>
		public static readonly Str str_workCompletedParticleName = Str.create("star0");
		
		public static readonly Str str_potionfly = Str.create("potionfly");
		public static readonly Str str_chestOpened = Str.create("chestOpened");
		public static readonly Str str_mirrorDestroyed = Str.create("mirrorDestroyed");
		
		/// <summary>
		/// The dotted keys from here down follow a category.subject pattern, and all the amulet
		/// keys share the "booster." prefix.
		/// </summary>
		public static readonly Str str_searched_magictower = Str.create("searched.magictower");
		public static readonly Str str_booster_wood_amulet = Str.create("booster.wood.amulet");
		public static readonly Str str_booster_stone_amulet = Str.create("booster.stone.amulet");
		public static readonly Str str_booster_runspeed_amulet = Str.create("booster.runspeed.amulet");
		public static readonly Str str_booster_jobspeed_amulet = Str.create("booster.jobspeed.amulet");
		public static readonly Str str_booster_worker_runspeed_amulet = Str.create("booster.worker.runspeed.amulet");
		public static readonly Str str_booster_worker_jobspeed_amulet = Str.create("booster.worker.jobspeed.amulet");
		public static readonly Str str_booster_worker_add_amulet = Str.create("booster.worker.add.amulet");
		public static readonly Str str_booster_levelup_amulet = Str.create("booster.levelup.amulet");
		public static readonly Str str_booster_gather_amulet = Str.create("booster.gather.amulet");
		public static readonly Str str_booster_produce_amulet = Str.create("booster.produce.amulet");
		public static readonly Str str_booster_productionspeed_amulet = Str.create("booster.productionspeed.amulet");
	}
}
