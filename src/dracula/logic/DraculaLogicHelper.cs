/*
 * Static helpers for level scoring, reading values out of feature actions, building upgrade
 * levels, and per-game profile flags. Stars come from comparing a level time against three
 * thresholds on the level object. The purchased-goods count is read from the first variable
 * changed by a worker's returned-to-base feature. Evidence, criminal-tag, shop and coin values are
 * read from the user profile under keys prefixed with the current game id, so each game keeps its
 * own flags. The only state is a fixed array of worker idle sequence names.
 */
using D;
using GameConfig;
using ni.animation.mesh;
using ni.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using ni.game.based;

namespace dracula.logic
{
	public static class DraculaLogicHelper
	{
		/// <summary>
		/// Pool that getRandomIdleSequence picks from by random index; only worker entities use it.
		/// </summary>
		private static Str[] myWorkerIdleSequences = { SystemStrings.str_idle0, SystemStrings.str_idle1, Str.create("work5") };

        /// <summary>
        /// Thresholds are tested from the 3-star time down, each with a strict "less than". Example
        /// with 3/2/1-star times of 60/90/120: a time of 75 gives 2, a time of exactly 60 gives 2,
        /// and 120 or more gives 0.
        /// </summary>
        public static int getLevelStarsAmount(int levelTime, LevelObject levelObject)
        {
            int stars = 0;

            if (levelTime < levelObject.getLevel3StarsTime())
                stars = 3;
            else
            {
                if (levelTime < levelObject.getLevel2StarsTime())
                    stars = 2;
                else
                {
                    if (levelTime < levelObject.getLevel1StarsTime())
                        stars = 1;
                }
            }

            return stars;
        }

		public static CalcVarBase getFirstChangedVariable(GameObjectDescriptor gameObjectDescriptor, Str feature, Str varName = null)
		{
			FeatureBase featureBase = gameObjectDescriptor.getFeature(feature);
			// A missing feature yields null rather than an empty search.
			if (featureBase != null)
				return getFirstChangedVariable(featureBase.getActionsByType(SystemStrings.str_changeVariables), varName);
			return null;
		}

		/// <summary>
		/// Returns the first variable, in action order then variable order, whose name equals
		/// varName, or simply the first variable when varName is null. A null list, no
		/// change-variables action, or no match gives null. The type check guards the cast, so
		/// unfiltered action lists are accepted too.
		/// </summary>
		public static CalcVarBase getFirstChangedVariable(System.Collections.Generic.List<ActionBase> actions, Str varName = null)
		{
			if (actions != null)
				for (int i = 0; i < actions.Count; i++)
					if (actions[i].getType() == SystemStrings.str_changeVariables)
					{
						var changeVariablesAction = (ChangeVariablesAction)actions[i];
						var vars = changeVariablesAction.getVariables();
						for (int j = 0; j < vars.Count; j++)
						{
							var varBase = vars[j];
							if (varName == null || varBase.getName() == varName)
							{
								return varBase;
							}
						}
					}

			return null;
		}

		public static int getPurchasedGoodsQuantity(ActorWorkFeature actorWorkFeature)
		{
			// Any missing link (no work feature, no returned-to-base feature, no changed variable)
			// yields 0 purchased goods.
			if(actorWorkFeature != null)
			{
				FeatureBase returnedToBase = actorWorkFeature.getReturnedToBaseFeature();
				if(returnedToBase != null)
				{
					CalcVarBase calcVarBase = getFirstChangedVariable(returnedToBase.getActionsByType(SystemStrings.str_changeVariables));
					if (calcVarBase != null) return TypeConvert.asInt(calcVarBase.getValue());
				}
			}
			
			return 0;
		}

		public static int getWorkersAmountInBuilding(Entity entity)
		{
			// The blackboard entry must hold a boxed int; unboxing a missing entry or another type
			// throws.
			return (int)EntityUtils.getObjectFromBlackboard(entity, DraculaStrings.str_arrivedActorsCount);
		}

		public static int getUpgradeLevel(Entity entity)
		{
			GameObjectDescriptor gameObjectDescriptor = EntityUtils.getGameObjectDescriptor(entity);
			// Only building roles are parsed; a missing descriptor or any other role type counts
			// as level 0.
			if (gameObjectDescriptor != null && gameObjectDescriptor.getRoleType() == DraculaStrings.str_building)
			{
				return getUpgradeLevel(gameObjectDescriptor.getRole());
			}

			return 0;
		}

		/// <summary>
		/// Suffix "_N" or infix "_N_" is checked for 1, then 2, then 3, and the first hit wins.
		/// "mill_2" gives 2 and "mill_1_2" gives 1, because "_1_" is tested first. "mill_12" gives
		/// 0, since neither pattern for 1 matches it.
		/// </summary>
		public static int getUpgradeLevel(Str role)
		{
			if (role.String.EndsWith("_1") || role.String.Contains("_1_"))
				return 1;
			if (role.String.EndsWith("_2") || role.String.Contains("_2_"))
				return 2;
			if (role.String.EndsWith("_3") || role.String.Contains("_3_"))
				return 3;
			return 0;
		}

		public static bool isShopItemPurchased(int itemNum)
		{
			// Unset keys read as false, so an item counts as unpurchased until the flag is
			// written.
			return GameContext.userProfile.getBool(GameContext.getCurGameId() + "_SHOP_ITEM_PURCHASED_" + itemNum, false);
		}

		public static Str getRandomIdleSequence(Entity entity)
		{
			// Non-worker entities get null, leaving idle selection to the caller.
			if (EntityUtils.getRole(entity) == SystemStrings.str_worker)
				return myWorkerIdleSequences[NIMathUtils.randomNormal(0, 2)];
			return null;
		}

		public static int getEvidenceVariableValue(int evidenceIndex)
		{
			// The logic variable name is built from the index, so index 3 reads "evidence3".
			return GameContext.logicManager.getVariableValueAsInt(Str.create("evidence" + evidenceIndex));
		}

		/// <summary>
		/// Takes the index as a string, but builds the key the same way as the int-based
		/// criminal-tag lookups.
		/// </summary>
		public static bool isEvidenceFound(string evidenceIndexString)
		{
			return GameContext.userProfile.getBool(GameContext.getCurGameId() + "_EVIDENCE_FOUND_" + evidenceIndexString, false);
		}

		public static int getCriminalTagVariableValue(int criminalTagIndex)
		{
			return GameContext.logicManager.getVariableValueAsInt(Str.create("criminalTag" + criminalTagIndex));
		}

		public static bool isCriminalTagFound(int criminalTagIndex)
		{
			return GameContext.userProfile.getBool(GameContext.getCurGameId() + "_CRIMINAL_TAG_FOUND_" + criminalTagIndex, false);
		}
		
		public static bool isCriminalTagWasShown(int criminalTagIndex)
		{
			return GameContext.userProfile.getBool(GameContext.getCurGameId() + "_CRIMINAL_TAG_SHOWN_" + criminalTagIndex, false);
		}
		
		/// <summary>
		/// Only sets the value in the profile; nothing here saves it. isCriminalTagWasShown reads
		/// this same key back.
		/// </summary>
		public static void setCriminalTagShown(int criminalTagIndex)
		{
			GameContext.userProfile.setBoolValue(GameContext.getCurGameId() + "_CRIMINAL_TAG_SHOWN_" + criminalTagIndex, true);
		}
		
		public static void setTotalCoinsText(ni.game.based.text.TextObjectTMP textObject)
		{
			if (textObject != null)
			{
				// The coin total comes from the "<gameId>_SHOP_POINTS" profile entry; a null text
				// object skips the lookup entirely.
				int totalCoins = GameContext.userProfile.getIntValue(GameContext.getCurGameId() + "_SHOP_POINTS");
				textObject.setTextAsIs(StringUtils.formatInt(totalCoins));
			}
		}
	}
}
