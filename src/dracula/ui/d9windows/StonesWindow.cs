/*
 * Shows collected stones as 37 shard children in seven groups revealed by a tier. The tier is
 * derived from the first unpassed level, and the counter reads out of 128. Once all 128 are
 * collected, shards outside a fixed stable set are rotated randomly and become clickable. Each
 * click adds 60 degrees, and a shard reaching 360 locks; when none remain, completion saves a
 * profile flag, plays tweens, and after 2500 ms runs a comics sequence. findAndArrangeStones must
 * run first, because every later step reads its lists. After the completion flag is saved, the
 * window skips twisting, puzzle and highlighting altogether.
 */
using System.Collections.Generic;
using GameConfig;
using ni.animation.mesh;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.briefings;
using ni.game.logic;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui.d9windows
{
	public class StonesWindow : AdditionalMapWindow
	{
		private float yStep = .77f;
		/// <summary>
		/// Seven reveal groups in tier order; tier N shows the first N groups.
		/// </summary>
		private List<List<MeshAnimatorObject>> groupsToShow = new List<List<MeshAnimatorObject>>();

		private List<MeshAnimatorObject> allShards = new List<MeshAnimatorObject>();
		/// <summary>
		/// Shards left unrotated and unclickable during the puzzle.
		/// </summary>
		private List<MeshAnimatorObject> stableShards = new List<MeshAnimatorObject>();

		/// <summary>
		/// Tweens to destroy on window close or after the completion delay.
		/// </summary>
		private List<Tween> myTweensToKill = new List<Tween>();
		
		/// <summary>
		/// Shards still needing rotation; reaching zero triggers completion.
		/// </summary>
		private int brokenCount;

		private MeshAnimatorObject shard03;
		private MeshAnimatorObject shard04;
		private MeshAnimatorObject shard05;
		private MeshAnimatorObject shard06;
		
		private MeshAnimatorObject shard12;
		private MeshAnimatorObject shard13;
		private MeshAnimatorObject shard14;
		private MeshAnimatorObject shard15;
		private MeshAnimatorObject shard16;
		
		private MeshAnimatorObject shard21;
		private MeshAnimatorObject shard22;
		private MeshAnimatorObject shard23;
		private MeshAnimatorObject shard24;
		private MeshAnimatorObject shard25;
		private MeshAnimatorObject shard26;
		
		private MeshAnimatorObject shard30;
		private MeshAnimatorObject shard31;
		private MeshAnimatorObject shard32;
		private MeshAnimatorObject shard33;
		private MeshAnimatorObject shard34;
		private MeshAnimatorObject shard35;
		private MeshAnimatorObject shard36;
		
		private MeshAnimatorObject shard40;
		private MeshAnimatorObject shard41;
		private MeshAnimatorObject shard42;
		private MeshAnimatorObject shard43;
		private MeshAnimatorObject shard44;
		private MeshAnimatorObject shard45;
		
		private MeshAnimatorObject shard50;
		private MeshAnimatorObject shard51;
		private MeshAnimatorObject shard52;
		private MeshAnimatorObject shard53;
		private MeshAnimatorObject shard54;
		
		private MeshAnimatorObject shard60;
		private MeshAnimatorObject shard61;
		private MeshAnimatorObject shard62;
		private MeshAnimatorObject shard63;
		
		protected override void onCreated()
		{
			base.onCreated();

			findAndArrangeStones();
			int foundStones = getCurrentStonesCount();
			setCounterTextValue(foundStones, 128);
			
			// A completed puzzle leaves shards in their layout state with no twist, highlight or
			// clicks.
			if (GameContext.userProfile.getBool("STONE_PUZZLE_COMPLETED", false)) return;

			// проворачиваем не обязательные пластины
			twistBrokenShards();

			// 128 is the count for tier 7, the last tier.
			if (foundStones == 128)
			{
				setupPuzzleMode();
			}
			else
			{
				setupPartialStoneHighlight();
			}
		}
		
		private void twistBrokenShards()
		{
			brokenCount = 0;
			for (int i = 0; i < allShards.Count; i++)
			{
				MeshAnimatorObject entity = allShards[i];
				// Stable shards are skipped and uncounted, so with the lists built below, 32 of
				// the 37 shards are twisted.
				if (stableShards.Contains(entity)) continue;

				int randomCount = NIMathUtils.randomNormal(1, 5);
				// Example: a random value of 2 sets 120 degrees, and four clicks then reach 360.
				entity.TransformDataComponent.setRotationAngle(randomCount * 60);
				entity.TransformDataComponent.makeDirty();

				brokenCount++;
			}
		}

		private void findAndArrangeStones()
		{
			shard03 = getChildByName<MeshAnimatorObject>("shard03");
			shard04 = getChildByName<MeshAnimatorObject>("shard04");
			shard05 = getChildByName<MeshAnimatorObject>("shard05");
			shard06 = getChildByName<MeshAnimatorObject>("shard06");
			
			shard12 = getChildByName<MeshAnimatorObject>("shard12");
			shard13 = getChildByName<MeshAnimatorObject>("shard13");
			shard14 = getChildByName<MeshAnimatorObject>("shard14");
			shard15 = getChildByName<MeshAnimatorObject>("shard15");
			shard16 = getChildByName<MeshAnimatorObject>("shard16");
			
			shard21 = getChildByName<MeshAnimatorObject>("shard21");
			shard22 = getChildByName<MeshAnimatorObject>("shard22");
			shard23 = getChildByName<MeshAnimatorObject>("shard23");
			shard24 = getChildByName<MeshAnimatorObject>("shard24");
			shard25 = getChildByName<MeshAnimatorObject>("shard25");
			shard26 = getChildByName<MeshAnimatorObject>("shard26");
			
			shard30 = getChildByName<MeshAnimatorObject>("shard30");
			shard31 = getChildByName<MeshAnimatorObject>("shard31");
			shard32 = getChildByName<MeshAnimatorObject>("shard32");
			shard33 = getChildByName<MeshAnimatorObject>("shard33");
			shard34 = getChildByName<MeshAnimatorObject>("shard34");
			shard35 = getChildByName<MeshAnimatorObject>("shard35");
			shard36 = getChildByName<MeshAnimatorObject>("shard36");
			
			shard40 = getChildByName<MeshAnimatorObject>("shard40");
			shard41 = getChildByName<MeshAnimatorObject>("shard41");
			shard42 = getChildByName<MeshAnimatorObject>("shard42");
			shard43 = getChildByName<MeshAnimatorObject>("shard43");
			shard44 = getChildByName<MeshAnimatorObject>("shard44");
			shard45 = getChildByName<MeshAnimatorObject>("shard45");
			
			shard50 = getChildByName<MeshAnimatorObject>("shard50");
			shard51 = getChildByName<MeshAnimatorObject>("shard51");
			shard52 = getChildByName<MeshAnimatorObject>("shard52");
			shard53 = getChildByName<MeshAnimatorObject>("shard53");
			shard54 = getChildByName<MeshAnimatorObject>("shard54");
			
			shard60 = getChildByName<MeshAnimatorObject>("shard60");
			shard61 = getChildByName<MeshAnimatorObject>("shard61");
			shard62 = getChildByName<MeshAnimatorObject>("shard62");
			shard63 = getChildByName<MeshAnimatorObject>("shard63");

			allShards.Add(shard03);
			allShards.Add(shard04);
			allShards.Add(shard05);
			allShards.Add(shard06);
			
			allShards.Add(shard12);
			allShards.Add(shard13);
			allShards.Add(shard14);
			allShards.Add(shard15);
			allShards.Add(shard16);
			
			allShards.Add(shard21);
			allShards.Add(shard22);
			allShards.Add(shard23);
			allShards.Add(shard24);
			allShards.Add(shard25);
			allShards.Add(shard26);
			
			allShards.Add(shard30);
			allShards.Add(shard31);
			allShards.Add(shard32);
			allShards.Add(shard33);
			allShards.Add(shard34);
			allShards.Add(shard35);
			allShards.Add(shard36);
			
			allShards.Add(shard40);
			allShards.Add(shard41);
			allShards.Add(shard42);
			allShards.Add(shard43);
			allShards.Add(shard44);
			allShards.Add(shard45);			
			
			allShards.Add(shard50);
			allShards.Add(shard51);
			allShards.Add(shard52);
			allShards.Add(shard53);
			allShards.Add(shard54);
			
			allShards.Add(shard60);
			allShards.Add(shard61);
			allShards.Add(shard62);
			allShards.Add(shard63);
			
			// Every shard appears in exactly one group: the sizes 2+3+4+4+6+8+10 add up to the 37
			// shards in allShards.
			List<MeshAnimatorObject> group1 = new List<MeshAnimatorObject>();
			group1.Add(shard13);
			group1.Add(shard35);
            
			List<MeshAnimatorObject> group2 = new List<MeshAnimatorObject>();
			group2.Add(shard32);
			group2.Add(shard53);
			group2.Add(shard60);
			
			List<MeshAnimatorObject> group3 = new List<MeshAnimatorObject>();
			group3.Add(shard14);
			group3.Add(shard24);
			group3.Add(shard52);
			group3.Add(shard16);
            
			List<MeshAnimatorObject> group4 = new List<MeshAnimatorObject>();
			group4.Add(shard31);
			group4.Add(shard34);
			group4.Add(shard43);
			group4.Add(shard42);
			
			List<MeshAnimatorObject> group5 = new List<MeshAnimatorObject>();
			group5.Add(shard22);
			group5.Add(shard04);
			group5.Add(shard05);
			group5.Add(shard61);
			group5.Add(shard63);
			group5.Add(shard45);
			
			List<MeshAnimatorObject> group6 = new List<MeshAnimatorObject>();
			group6.Add(shard44);
			group6.Add(shard25);
			group6.Add(shard26);
			group6.Add(shard21);
			group6.Add(shard40);
			group6.Add(shard50);
			group6.Add(shard12);
			group6.Add(shard15);
			
			List<MeshAnimatorObject> group7 = new List<MeshAnimatorObject>();
			group7.Add(shard30);
			group7.Add(shard03);
			group7.Add(shard06);
			group7.Add(shard23);
			group7.Add(shard33);
			group7.Add(shard41);
			group7.Add(shard51);
			group7.Add(shard62);
			group7.Add(shard54);
			group7.Add(shard36);
			
			//Group1 13 35
			//Group2 32 53 60
			//Group3 14 24 52 16
			//Group4 31 34 43 42
			//Group5 22 04 05 61 63 45
			//Group6 44 25 26 21 40 50 12 15
			//Group7 30 03 06 23 33 41 51 62 54 36

			groupsToShow.Add(group1);
			groupsToShow.Add(group2);
			groupsToShow.Add(group3);
			groupsToShow.Add(group4);
			groupsToShow.Add(group5);
			groupsToShow.Add(group6);
			groupsToShow.Add(group7);

			// все камни кроме переломанных
			stableShards.Add(shard31);
			stableShards.Add(shard33);
			stableShards.Add(shard05);
			stableShards.Add(shard62);
			stableShards.Add(shard35);
		}

		private void setupPuzzleMode()
		{
			// Closed before it is solved, the window stops the pulse of the shards still broken.
			addDestroyHandler(delegate
			{
				for (int i = 0; i < myTweensToKill.Count; i++)
				{
					myTweensToKill[i].destroy(false);
				}
			}, null);
			// Stable shards only get the locked-looking HSBA; the rest get a tween, a collider and
			// a click listener.
			for (int i = 0; i < allShards.Count; i++)
			{
				MeshAnimatorObject shardObject = allShards[i];
				MeshAnimator shardMA = allShards[i].myMeshAnimator;
				
				if (stableShards.Contains(allShards[i]))
				{
					shardMA.rendererHolder.setHSBA(new Vector4(0, 0f, -0.5f, 1f));
					shardMA.rendererHolder.updateShader();
				}
				else
				{
					// t, shardObject and shardMA are declared inside the loop, so each click
					// closure acts on its own shard and tween.
					Tween t = TweenFactory.createTween(shardMA, false);
					TweenManager.add(t);
					myTweensToKill.Add(t);
					shardMA.addCollider();
					shardMA.CheckMeshAnimationSystem = false;
					shardMA.addLBClickListener(() => {
						shardObject.TransformDataComponent.setRotationAngle(shardObject.TransformDataComponent.getRotationAngle() + 60);
						shardObject.TransformDataComponent.makeDirty();
						// On reaching 360, listeners are removed so the shard can't turn past it,
						// its tween is destroyed, and it takes the stable look.
						if (NIMathUtils.equal(shardObject.TransformDataComponent.getRotationAngle(), 360))
						{
							brokenCount--;
							shardMA.removeAllLBClickListeners();
							t.setCorrect(false);
							t.destroy(false);
							
							shardMA.rendererHolder.setHSBA(new Vector4(0, 0f, -0.5f, 1f));
							shardMA.rendererHolder.updateShader();
							if (brokenCount == 0)
							{
								processPuzzleCompletion();
							}
						}
					});
				}
			}
		}

		private void processPuzzleCompletion()
		{
			// Saved at once, so reopening the window, even before the delay ends, skips the
			// puzzle.
			GameContext.userProfile.setBoolValue("STONE_PUZZLE_COMPLETED", true);
			GameContext.userProfile.save(false);

			// Back stays disabled until the delayed job below re-enables it, so the window can't
			// close mid-sequence.
			myBackButtonMesh.setEnabled(false);
			
			for (int i = 0; i < allShards.Count; i++)
			{
				MeshAnimator shardMA = allShards[i].myMeshAnimator;
				// Brightness is reset to 0 on all shards, then each gets a new tracked tween.
				shardMA.rendererHolder.setHSBA(new Vector4(0, 0f, 0, 1f));
				shardMA.rendererHolder.updateShader();

				Tween tweenColor = TweenFactory.createTween(shardMA, false);
				TweenManager.add(tweenColor);
				myTweensToKill.Add(tweenColor);
			}
			
			GameContext.jobProcessor.addJob(2500, () => {
				for (int i = 0; i < myTweensToKill.Count; i++)
				{
					myTweensToKill[i].setCorrect(false);
					myTweensToKill[i].destroy(false);
				}
				// Clearing keeps the destroy handler from destroying these tweens a second time.
				myTweensToKill.Clear();
				
				BaseBootManager bootManager = GameContext.getBootManager();
				Comics comics = bootManager.getGameDataModel().getComics(Str.create("minigame"), Str.create("comics2"));
				bootManager.processComics(comics, () => { });
				
				myBackButtonMesh.setEnabled(true);
			}, "puzzleCompleteEnd");
		}

		private void setupPartialStoneHighlight()
		{
			// Groups with index up to tier−1 are shown and given the locked look; the rest are
			// hidden. Tier 3 shows groups 1–3, which is 9 shards.
			int stoneTier = getCurrentStoneTier();
			for (int i = 0; i < groupsToShow.Count; i++)
			{
				List<MeshAnimatorObject> currentGroup = groupsToShow[i];
				if (i <= stoneTier - 1)
				{
					for (int j = 0; j < currentGroup.Count; j++)
					{
						currentGroup[j].setActive(true);
						currentGroup[j].myMeshAnimator.rendererHolder.setHSBA(new Vector4(0, 0f, -0.5f, 1f));
						currentGroup[j].myMeshAnimator.rendererHolder.updateShader();
					}
				}
				else
				{
					for (int j = 0; j < currentGroup.Count; j++)
					{
						currentGroup[j].setActive(false);
					}
				}
			}
		}

		private int getCurrentStonesCount()
		{
			// Cumulative stone counts per tier. Example: tier 3 gives 31 stones, so the counter
			// reads 31/128.
			switch (getCurrentStoneTier())
			{
				case 0:
					return 0;
				case 1:
					return 6;
				case 2:
					return 16;
				case 3:
					return 31;
				case 4:
					return 49;
				case 5:
					return 71;
				case 6:
					return 97;
				case 7:
					return 128;
			}

			return -1;
		}

		private int getCurrentStoneTier()
		{
			// Example: first unpassed level 30 fails "< 18", "< 23" and "< 27" but passes "< 31",
			// giving tier 3.
			int currentStage = LogicHelper.getFirstNotPassedLevel();

			if (currentStage < 18) return 0;
			if (currentStage < 23) return 1;
			if (currentStage < 27) return 2;
			if (currentStage < 31) return 3;
			if (currentStage < 36) return 4;
			if (currentStage < 42) return 5;
			if (currentStage < 49) return 6;
			return 7;
		}

		private static Vector2 stepTopLeftPos = new Vector2(-0.68f, 0.37f);
		private static Vector2 centerPos = new Vector2(0.05f, -0.76f);
	}
}
