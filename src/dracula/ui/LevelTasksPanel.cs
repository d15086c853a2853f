/*
 * Shows the current level's tasks in a row on a stretchable backing strip and runs the booster
 * slots around it. LevelTasksPanel keeps a growing pool of TaskContainer objects and fills them
 * from the DraculaLevel. It shows only the tasks whose widths fit the strip, then lays them out
 * left to right. Booster handling lives in the nested BonusManager. It keeps arrays per booster
 * group, numbered from 1, and runs vertical cooldown bars, a chained horizontal bar for groups 3
 * to 5, countdown timers and a shared hover tooltip. onCreated must run before initialize, because
 * onCreated binds BonusManager to this panel and creates the containers, while initialize supplies
 * the level.
 */
using System.Collections.Generic;
using b;
using CameraEffects;
using D;
using dracula;
using e;
using GameConfig;
using ni;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui
{
	public class LevelTasksPanel : UIWindowBase
	{
		/// <summary>
		/// Runs once when the panel is created. It binds BonusManager to this panel so it can look
		/// up the panel's children by name, finds the "TasksBack" strip, pre-creates hidden task
		/// containers and subscribes to booster and action events. The destroy handler drops a
		/// pending tooltip show job so it cannot fire after the panel is gone.
		/// </summary>
		protected override void onCreated()
		{
			base.onCreated();
			this.myBoosterManager.initialize(this);
			this.clearHoverCollider();
			this.myTasksBack = this.getChildByName<Multiline>("TasksBack");
			this.myTaskUIContainers = new List<TaskContainer>();
			// Five containers exist from the start; initializeTasks adds more only when a level
			// has more tasks than that.
			this.addTaskUIContainers(5);
			this.listenEvents<BoosterEvent>(delegate(BoosterEvent evt)
			{
				if (evt.isStarted)
				{
					this.myBoosterManager.onStartBooster(evt.boosterName);
					return;
				}
				this.myBoosterManager.onFinishBooster(evt.boosterName);
			});
			this.listenEvents<BoosterAddEvent>(delegate(BoosterAddEvent evt)
			{
				// The rebuild is queued on the job processor with zero delay instead of running
				// inside the event dispatch.
				GameContext.jobProcessor.addJob(0, delegate()
				{
					GameContext.audioManager.playSound("booster_add", false, 8, false);
					// Reset followed by init rebuilds the group from the level's current lists;
					// initializeBoosterUI then makes the added booster the one the slot shows.
					this.myBoosterManager.resetBoosterGroup(evt.group);
					this.myBoosterManager.initBoosterGroup(evt.group);
					this.myBoosterManager.initializeBoosterUI(evt.boosterName);
					// Groups 3 to 5 share the horizontal bar, so adding to any of them restarts
					// the chain from its first slot.
					if (evt.group >= 3 && evt.group <= 5)
					{
						this.myBoosterManager.restartHorizontalProgressbar();
						if (evt.group == 4)
						{
							// Group 3 picks its frame sequence from whether group 4 has a list, so
							// it is re-initialized once group 4 gains one, and the central slots
							// are re-placed because the filled count may have changed.
							this.myBoosterManager.initBoosterGroup(evt.group - 1);
							this.setPanelPositionAndSize();
						}
					}
				}, "BoosterAddJob", false);
			});
			this.listenEvents<ActionEvent>(delegate(ActionEvent evt)
			{
				if (evt.ACTION == "updateTasksPanel")
				{
					this.updateTasks();
				}
			});
			this.addDestroyHandler(new HookHandler(delegate()
			{
				this.myBoosterManager.cancelBonusInfoTooltipJobs();
			}), null);
		}

		/// <summary>
		/// Binds the current level; the as-cast leaves the level null when the level object is not
		/// a DraculaLevel, and then only the strip is sized. Sizing comes before initializeTasks
		/// because the fit count depends on the strip width. Clearing the last used active booster
		/// restarts the pair counting for each level.
		/// </summary>
		public void initialize()
		{
			this.myDraculaLevel = (LevelObject.getLevelObject() as DraculaLevel);
			this.myBoosterManager.setDraculaLevel(this.myDraculaLevel);
			this.setPanelPositionAndSize();
			if (this.myDraculaLevel != null)
			{
				this.initializeTasks();
				this.myBoosterManager.resetBoosters();
			}
			this.myBoosterManager.myLastUsedActiveBooster = Str.Empty;
		}

		/// <summary>
		/// Grows the pool to the task count and gives task i to container i. Tasks are assigned
		/// before the fit count is measured, because widths come from each container's text.
		/// Containers past the fit count stay hidden, and so do spare pool containers, because the
		/// fit count never exceeds the task count.
		/// </summary>
		private void initializeTasks()
		{
			if (this.myDraculaLevel != null)
			{
				int tasksCount = this.myDraculaLevel.getTasksCount();
				if (tasksCount > this.myTaskUIContainers.Count)
				{
					this.addTaskUIContainers(tasksCount);
				}
				for (int i = 0; i < tasksCount; i++)
				{
					this.myTaskUIContainers[i].SetTask(this.myDraculaLevel.getTask(i));
				}
				int tasksCountThatFitIntoWindow = this.getTasksCountThatFitIntoWindow();
				for (int j = 0; j < this.myTaskUIContainers.Count; j++)
				{
					this.myTaskUIContainers[j].setActive(j < tasksCountThatFitIntoWindow);
				}
				this.arrangeTasks(tasksCount);
			}
		}

		/// <summary>
		/// Needs initializeTasks to have run for this level, since it indexes containers up to the
		/// task count. The fit count is taken before any reordering, from the widths the containers
		/// had then.
		/// </summary>
		private void updateTasks()
		{
			if (this.myDraculaLevel != null)
			{
				int tasksCountThatFitIntoWindow = this.getTasksCountThatFitIntoWindow();
				int tasksCount = this.myDraculaLevel.getTasksCount();
				// When some tasks are hidden and at least one of them is incomplete, the level
				// sorts its tasks and every container gets its task again in the new order. For
				// example, with 6 tasks and 4 fitting, an incomplete task 5 triggers this. When
				// tasks 5 and 6 are both complete, nothing is reordered.
				if (tasksCountThatFitIntoWindow < tasksCount)
				{
					bool hasIncompleteHiddenTask = false;
					for (int i = tasksCountThatFitIntoWindow; i < tasksCount; i++)
					{
						if (!this.myDraculaLevel.getTask(i).isComplete())
						{
							hasIncompleteHiddenTask = true;
							break;
						}
					}
					if (hasIncompleteHiddenTask)
					{
						this.myDraculaLevel.sortTasks();
						for (int j = 0; j < tasksCount; j++)
						{
							this.myTaskUIContainers[j].SetTask(this.myDraculaLevel.getTask(j));
						}
					}
				}
				for (int k = 0; k < tasksCount; k++)
				{
					this.myTaskUIContainers[k].setActive(k < tasksCountThatFitIntoWindow);
				}
				this.arrangeTasks(tasksCount);
			}
		}

		/// <summary>
		/// Starts from the full task count and drops one task at a time until the summed widths of
		/// the first count containers are below the strip width less a 1.89 margin. For example,
		/// widths 2, 3 and 3 against 6.11 give 8, which is too wide, then 5, so the result is 2.
		/// </summary>
		private int getTasksCountThatFitIntoWindow()
		{
			int count = this.myDraculaLevel.getTasksCount();
			for (float maxWidth = this.myTasksBack.getWindowWidth() - 1.89f; this.getContainersWidth(count) >= maxWidth; count--)
			{
			}
			return count;
		}

		/// <summary>
		/// Uses the same per-container GetTextEndOffset that arrangeTasks steps by, so the measured
		/// width matches the laid-out width.
		/// </summary>
		private float getContainersWidth(int tasksCount)
		{
			float width = 0f;
			for (int i = 0; i < tasksCount; i++)
			{
				width += this.myTaskUIContainers[i].GetTextEndOffset();
			}
			return width;
		}

		/// <summary>
		/// The argument is the target total, not how many to add: with 5 containers already
		/// present, passing 5 adds none. New containers become children of the strip so they move
		/// with it, and they stay hidden until a layout pass shows them.
		/// </summary>
		private void addTaskUIContainers(int tasksCount)
		{
			for (int i = this.myTaskUIContainers.Count; i < tasksCount; i++)
			{
				TaskContainer container = BaseObject.createObject<TaskContainer>(null, true);
				this.myTasksBack.addChild(container, default(Vector3), false);
				container.setActive(false);
				this.myTaskUIContainers.Add(container);
			}
		}

		/// <summary>
		/// Hiding the panel also cancels any delayed tooltip show, through hideBonusInfoTooltip.
		/// </summary>
		protected override void onHide()
		{
			this.myBoosterManager.hideBonusInfoTooltip();
		}

		/// <summary>
		/// Lays out containers from x = 1.2, each placed at the previous x plus the previous
		/// container's text end offset. For example, offsets 2.0 and 3.5 give x = 1.2, 3.2 and 6.7.
		/// The y and z literals equal defaultYpositionTask and defaultZpositionTask.
		/// </summary>
		private void arrangeTasks(int tasksCount)
		{
			float x = initialXOffset;
			for (int i = 0; i < tasksCount; i++)
			{
				this.myTaskUIContainers[i].transform.localPosition = new Vector3(x, -0.52f, -0.25f);
				x += this.myTaskUIContainers[i].GetTextEndOffset();
			}
		}

		/// <summary>
		/// The strip width follows the camera extent, so a resize re-sizes the strip and then
		/// re-fits the tasks to it.
		/// </summary>
		protected override void onChangeScreenSize(ScreenSizeChangedEvent evt)
		{
			base.onChangeScreenSize(evt);
			this.setPanelPositionAndSize();
			this.updateTasks();
		}

		/// <summary>
		/// Part 2 of the strip gets the width (maxX16x9 - 3.36) * 2; for example, maxX 8.89 gives
		/// 11.06. The strip's x is then set to minus half its total width, and the edge booster
		/// slots are re-anchored.
		/// </summary>
		private void setPanelPositionAndSize()
		{
			float width = (CameraUtils.getMaxX16x9() - 3.36f) * 2f;
			this.myTasksBack.setPartWidth(2, width);
			this.myTasksBack.applyModifications();
			this.myTasksBack.transform.position = PositionHelper.setX(this.myTasksBack.transform.position, -this.myTasksBack.getWindowWidth() / 2f);
			this.myBoosterManager.calculateBoosterPositions();
			if (this.myDraculaLevel != null)
			{
				// Filled central groups are counted in order 3, 4, 5 and the count stops at the
				// first empty group. So boosters in groups 3 and 5 but none in group 4 count as 1.
				int filledCentralGroups = 0;
				if (this.myDraculaLevel.getBoostersAmountInGroup(3) > 0)
				{
					filledCentralGroups++;
					if (this.myDraculaLevel.getBoostersAmountInGroup(4) > 0)
					{
						filledCentralGroups++;
						if (this.myDraculaLevel.getBoostersAmountInGroup(5) > 0)
						{
							filledCentralGroups++;
						}
					}
				}
				this.myBoosterManager.setCentralBoosterPositions(filledCentralGroups);
			}
		}

		/// <summary>
		/// Null until initialize binds a DraculaLevel; the task methods skip their work while it is
		/// null.
		/// </summary>
		private DraculaLevel myDraculaLevel;

		private Multiline myTasksBack;

		/// <summary>
		/// The pool only grows; containers beyond the current level's tasks are kept hidden for
		/// reuse.
		/// </summary>
		private List<TaskContainer> myTaskUIContainers;

		private IListenerHolder myTasksPanelActionEventListener;

		/// <summary>
		/// Left x of the first task container in arrangeTasks.
		/// </summary>
		private const float initialXOffset = 1.2f;

		private const float defaultYpositionTask = -0.52f;

		private const float defaultZpositionTask = -0.25f;

		/// <summary>
		/// Created with the panel; onCreated calls its initialize before any event can reach it.
		/// </summary>
		private LevelTasksPanel.BonusManager myBoosterManager = new LevelTasksPanel.BonusManager();

		/// <summary>
		/// Every array has BoostersCount() + 1 entries indexed by booster group, so index 0 is
		/// never filled. Any entry may be null when the panel has no child of that name, which is
		/// why most accesses are guarded. Slots 1, 2, 6 and 7 are anchored to the screen edges, and
		/// slots 3 to 5 sit in the centre and share the horizontal bar.
		/// </summary>
		private class BonusManager
		{
			/// <summary>
			/// Looks up each group's parts by name with the group number appended, for example
			/// "Bonus3" or "TimerText3". The hover-leave handler goes on the bright button, or on
			/// the active overlay when a slot has no bright button, and also on the dark button.
			/// </summary>
			public void initialize(LevelTasksPanel levelTasksPanel)
			{
				this.myLevelTasksPanel = levelTasksPanel;
				this.myBonuses = new MeshAnimatorObject[ConfigValues.BoostersCount() + 1];
				this.myChangeBonusButtons = new NIButtonMesh[ConfigValues.BoostersCount() + 1];
				this.myChangeBonusButtonBacks = new MeshAnimatorObject[ConfigValues.BoostersCount() + 1];
				this.myBonusIcons = new MeshAnimatorObject[ConfigValues.BoostersCount() + 1];
				this.myBonusActives = new MeshAnimatorObject[ConfigValues.BoostersCount() + 1];
				this.myBonusActivesRaycastEnterDelegates = new VoidCallback[ConfigValues.BoostersCount() + 1];
				this.myBonusButtons = new NIButtonMesh[ConfigValues.BoostersCount() + 1];
				this.myBonusButtonsRaycastEnterDelegates = new VoidCallback[ConfigValues.BoostersCount() + 1];
				this.myBonusButtonsDark = new NIButtonMesh[ConfigValues.BoostersCount() + 1];
				this.myBonusButtonsDarkRaycastEnterDelegates = new VoidCallback[ConfigValues.BoostersCount() + 1];
				this.myBonusProgressbars = new NIProgressbarMesh[ConfigValues.BoostersCount() + 1];
				this.myBonusProgressJobs = new JobHandle[ConfigValues.BoostersCount() + 1];
				this.myBonusMultilineProgressbars = new Multiline[ConfigValues.BoostersCount() + 1];
				this.myBonusMultilineProgressJobs = new JobHandle[ConfigValues.BoostersCount() + 1];
				this.myBonusTimerBacks = new MeshAnimatorObject[ConfigValues.BoostersCount() + 1];
				this.myBonusTimers = new TextObjectTMP[ConfigValues.BoostersCount() + 1];
				this.myBonusTimerJobs = new JobHandle[ConfigValues.BoostersCount() + 1];
				// One delegate instance is shared by every slot; it hides the tooltip only when
				// PositionHelper.isPointerFree returns true.
				VoidCallback onHoverLeaveDelegate = new VoidCallback(delegate()
				{
					if (PositionHelper.isPointerFree())
					{
						this.hideBonusInfoTooltip();
					}
				});
				for (int i = 1; i <= ConfigValues.BoostersCount(); i++)
				{
					this.myChangeBonusButtons[i] = this.myLevelTasksPanel.getChildByName<NIButtonMesh>("ChangeBonusButton" + i.ToString());
					this.myChangeBonusButtonBacks[i] = this.myLevelTasksPanel.getChildByName<MeshAnimatorObject>("ChangeBonusButtonBack" + i.ToString());
					this.myBonuses[i] = this.myLevelTasksPanel.getChildByName<MeshAnimatorObject>("Bonus" + i.ToString());
					this.myBonusIcons[i] = this.myLevelTasksPanel.getChildByName<MeshAnimatorObject>("BonusIcon" + i.ToString());
					this.myBonusButtons[i] = this.myLevelTasksPanel.getChildByName<NIButtonMesh>("BonusButton" + i.ToString());
					this.myBonusButtonsDark[i] = this.myLevelTasksPanel.getChildByName<NIButtonMesh>("BonusButtonDark" + i.ToString());
					this.myBonusProgressbars[i] = this.myLevelTasksPanel.getChildByName<NIProgressbarMesh>("BonusProgress" + i.ToString());
					this.myBonusMultilineProgressbars[i] = this.myLevelTasksPanel.getChildByName<Multiline>("BonusMultilineProgress" + i.ToString());
					this.myBonusActives[i] = this.myLevelTasksPanel.getChildByName<MeshAnimatorObject>("BonusActive" + i.ToString());
					this.myBonusTimerBacks[i] = this.myLevelTasksPanel.getChildByName<MeshAnimatorObject>("BonusTimerBack" + i.ToString());
					this.myBonusTimers[i] = this.myLevelTasksPanel.getChildByName<TextObjectTMP>("TimerText" + i.ToString());
					if (this.myBonusButtons[i] != null)
					{
						this.myBonusButtons[i].addOnHoverLeaveDelegate(onHoverLeaveDelegate);
					}
					else
					{
						this.myBonusActives[i].addOnHoverLeaveDelegate(onHoverLeaveDelegate);
					}
					if (this.myBonusButtonsDark[i] != null)
					{
						this.myBonusButtonsDark[i].addOnHoverLeaveDelegate(onHoverLeaveDelegate);
					}
				}
				// The tooltip is static, so it is created and registered with GameContext once and
				// reused by later panels. Each initialize hides it with the first argument true.
				if (BonusManager.myBonusInfoTooltip == null)
				{
					BonusManager.myBonusInfoTooltip = BaseObject.createObject<BonusButtonInfoPopup>(null, true);
					BonusManager.myBonusInfoTooltip.initialize(200, ConfigValues.MapInfoPopupHideTimeout(), 0.25f);
					GameContext.addObject(BonusManager.myBonusInfoTooltip);
				}
				BonusManager.myBonusInfoTooltip.hidePopup(true, -1);
			}

			/// <summary>
			/// Cancels the pending show job first, so a delayed show cannot reopen the tooltip
			/// after it is hidden.
			/// </summary>
			public void hideBonusInfoTooltip()
			{
				this.cancelBonusInfoTooltipJobs();
				if (BonusManager.myBonusInfoTooltip != null)
				{
					BonusManager.myBonusInfoTooltip.hidePopup(false, -1);
				}
			}

			/// <summary>
			/// A null handle means no delayed show is queued; clearing it also re-enables
			/// scheduling in the hover-enter check.
			/// </summary>
			public void cancelBonusInfoTooltipJobs()
			{
				if (this.myShowBonusInfoTooltipJob != null)
				{
					GameContext.gameplayProcessor.removeJob(this.myShowBonusInfoTooltipJob);
					this.myShowBonusInfoTooltipJob = null;
				}
			}

			/// <summary>
			/// Puts a group in its empty state: slot hidden, dark button shown, vertical bar at 0
			/// with the configured maximum, change button enabled, horizontal bar hidden and the
			/// vertical progress job stopped.
			/// </summary>
			public void resetBoosterGroup(int group)
			{
				if (this.myBonuses[group] != null)
				{
					this.myBonuses[group].setActive(false);
				}
				this.setBonusButtonAvailable(group, false);
				if (this.myBonusProgressbars[group] != null)
				{
					this.myBonusProgressbars[group].setValue(0f, false);
					this.myBonusProgressbars[group].setMaxValue(ConfigValues.BoosterVerticalProgressbarTime());
				}
				if (this.myChangeBonusButtons[group] != null)
				{
					this.myChangeBonusButtons[group].setEnabled(true);
				}
				if (this.myBonusMultilineProgressbars[group] != null)
				{
					this.myBonusMultilineProgressbars[group].setActive(false);
				}
				if (this.myBonusProgressJobs[group] != null)
				{
					GameContext.gameplayProcessor.removeJob(this.myBonusProgressJobs[group]);
					this.myBonusProgressJobs[group] = null;
				}
			}

			/// <summary>
			/// Shows the bright button when available and the dark one otherwise. Making a group
			/// available also switches its active overlay on without animation; making it
			/// unavailable leaves the overlay as it is.
			/// </summary>
			private void setBonusButtonAvailable(int index, bool isAvailable)
			{
				if (this.myBonusButtons[index] != null)
				{
					this.myBonusButtons[index].setActive(isAvailable);
				}
				if (this.myBonusButtonsDark[index] != null)
				{
					this.myBonusButtonsDark[index].setActive(!isAvailable);
				}
				if (isAvailable)
				{
					this.setBoosterActive(index, true, false);
				}
			}

			/// <summary>
			/// The first name in the group's list becomes the shown booster. The slot then starts
			/// in cooldown: dark button, overlay off, vertical bar restarted from 0. An empty or
			/// null list leaves the group untouched.
			/// </summary>
			public void initBoosterGroup(int group)
			{
				List<Str> boosterNamesByGroup = this.myDraculaLevel.getBoosterNamesByGroup(group);
				if (boosterNamesByGroup != null && boosterNamesByGroup.Count > 0)
				{
					this.initializeBoosterUI(boosterNamesByGroup[0]);
					this.setBonusButtonAvailable(group, false);
					this.setBoosterActive(group, false, false);
					this.restartBonusProgressbar(group);
					if (group == 1 || group == 2)
					{
						// For groups 1 and 2 the name is copied into a local, so the queued job
						// fires a BoosterEvent, with both flags true, for this group's first
						// booster even though the method has returned.
						Str name = boosterNamesByGroup[0];
						GameContext.gameplayProcessor.addJob(0, delegate()
						{
							GameContext.eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(name, true, true));
						}, "init booster mechanics", false);
					}
					if (group == 3 || group == 4)
					{
						// Groups 3 and 4 use frame sequence 2 when the next group has no list and
						// sequence 1 when it has one.
						if (this.myDraculaLevel.getBoosterNamesByGroup(group + 1) == null)
						{
							this.myBonuses[group].setSequence(2);
							return;
						}
						this.myBonuses[group].setSequence(1);
					}
				}
			}

			/// <summary>
			/// A missing bar counts as not finished; NIMathUtils.equal compares the bar's value
			/// with its maximum.
			/// </summary>
			private bool isBoosterProgressbarFinished(int index)
			{
				return this.myBonusProgressbars[index] != null && NIMathUtils.equal(this.myBonusProgressbars[index].getValue(), this.myBonusProgressbars[index].getMaxValue());
			}

			/// <summary>
			/// Makes boosterName the shown booster of its group. It shows the slot, re-hooks hover,
			/// rewires the press and change handlers, and swaps the icon. A name whose group is 0
			/// or less is ignored. Each call builds new delegates that capture this name, so the
			/// old ones must be detached or hovering would also schedule tooltips for the previous
			/// booster.
			/// </summary>
			public void initializeBoosterUI(Str boosterName)
			{
				int boosterGroup = this.myDraculaLevel.getBoosterGroup(boosterName);
				if (boosterGroup > 0)
				{
					MeshAnimatorObject myBonus = this.myBonuses[boosterGroup];
					myBonus.setActive(true);
					VoidCallback onHoverEnterDelegate = new VoidCallback(delegate()
					{
						// Hovering the booster whose tooltip was last shown does nothing while the
						// show handle is still held. The handle is not cleared when the job runs,
						// only by cancelBonusInfoTooltipJobs, so after a hover-leave the next
						// enter schedules again.
						if (PositionHelper.isPointerFree())
						{
							if (this.myLastOwnerBoosterName == boosterName && this.myShowBonusInfoTooltipJob != null)
							{
								return;
							}
							// The tooltip shows 200 ms after hover begins; any other pending show
							// is cancelled first, so at most one is queued.
							int tooltipMouseOverDelay = 200;
							if (tooltipMouseOverDelay != -1)
							{
								this.cancelBonusInfoTooltipJobs();
								this.myShowBonusInfoTooltipJob = GameContext.gameplayProcessor.addJob(tooltipMouseOverDelay, delegate()
								{
									// The panel may be destroyed before the delay ends; the job
									// then does nothing. The text key wraps the name as
									// "%name_desc%", and the tooltip is placed 0.2 above the slot
									// with camera min X and max X minus 0.8 as its horizontal
									// bounds.
									if (!this.myLevelTasksPanel.isAlive())
									{
										return;
									}
									BonusManager.myBonusInfoTooltip.hidePopup(false, -1);
									BonusManager.myBonusInfoTooltip.setTexts("%" + boosterName + "_desc%");
									Vector3 position = myBonus.transform.position;
									BonusManager.myBonusInfoTooltip.showPopup(new Vector3(position.x, position.y + 0.2f, position.z), CameraUtils.getMinX(), CameraUtils.getMaxX() - 0.8f, -1);
									this.myLastOwnerBoosterName = boosterName;
								}, "ShowBonusInfoTooltipJob", false);
							}
						}
					});
					// A slot may lack any of its three parts.
					if (this.myBonusButtonsRaycastEnterDelegates[boosterGroup] != null)
					{
						// The delegate stored for the bright button was also attached to the dark
						// button in the previous call, so it is removed from every part that
						// exists before the new one is added.
						this.myBonusButtons[boosterGroup]?.removeOnHoverEnterDelegate(this.myBonusButtonsRaycastEnterDelegates[boosterGroup]);
						this.myBonusButtonsDark[boosterGroup]?.removeOnHoverEnterDelegate(this.myBonusButtonsRaycastEnterDelegates[boosterGroup]);
						this.myBonusActives[boosterGroup]?.removeOnHoverEnterDelegate(this.myBonusButtonsRaycastEnterDelegates[boosterGroup]);
					}
					if (this.myBonusButtons[boosterGroup] != null)
					{
						if (this.myBonusButtonsRaycastEnterDelegates[boosterGroup] != null)
						{
							this.myBonusButtons[boosterGroup].removeOnHoverEnterDelegate(this.myBonusButtonsRaycastEnterDelegates[boosterGroup]);
						}
						this.myBonusButtons[boosterGroup].addOnHoverEnterDelegate(onHoverEnterDelegate);
						this.myBonusButtonsRaycastEnterDelegates[boosterGroup] = onHoverEnterDelegate;
					}
					else
					{
						// A slot without a bright button takes hover on its active overlay, which
						// keeps its own stored delegate.
						if (this.myBonusActivesRaycastEnterDelegates[boosterGroup] != null)
						{
							this.myBonusActives[boosterGroup].removeOnHoverEnterDelegate(this.myBonusActivesRaycastEnterDelegates[boosterGroup]);
						}
						this.myBonusActives[boosterGroup].addOnHoverEnterDelegate(onHoverEnterDelegate);
						this.myBonusActivesRaycastEnterDelegates[boosterGroup] = onHoverEnterDelegate;
					}
					if (this.myBonusButtonsDark[boosterGroup] != null)
					{
						if (this.myBonusButtonsDarkRaycastEnterDelegates[boosterGroup] != null)
						{
							this.myBonusButtonsDark[boosterGroup].removeOnHoverEnterDelegate(this.myBonusButtonsDarkRaycastEnterDelegates[boosterGroup]);
						}
						this.myBonusButtonsDark[boosterGroup].addOnHoverEnterDelegate(onHoverEnterDelegate);
						this.myBonusButtonsDarkRaycastEnterDelegates[boosterGroup] = onHoverEnterDelegate;
					}
					if (this.myBonusButtons[boosterGroup] != null)
					{
						// Removing all listeners first makes a switch of booster replace the press
						// handler instead of stacking a second one.
						this.myBonusButtons[boosterGroup].removeAllListeners();
						this.myBonusButtons[boosterGroup].addListener(new NIButtonBaseMesh.onButtonPressed(delegate(NIButtonBaseMesh button)
						{
							// A press counts only when the button's resource name is
							// "dpbonusbtn1", as checked by isBonusButtonAvailable.
							if (this.isBonusButtonAvailable(button))
							{
								GameContext.eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(boosterName, true, true));
								// For groups above 2 each press increments the active-booster
								// counter. From the tenth press on, every press also increments
								// the per-level counter; for example, a counter going from 9 to 10
								// and from 10 to 11 adds 1 each time. The pair counter rises when
								// the previous pressed booster was set and differs from this one.
								if (boosterGroup > 2)
								{
									CalcVarBase variable = GameContext.logicManager.getVariable(LevelTasksPanel.BonusManager.str_used_activebooster);
									variable.inc(1);
									if (TypeConvert.asInt(variable.getValue()) >= 10)
									{
										GameContext.logicManager.getVariable(LevelTasksPanel.BonusManager.str_used_activebooster10_onlevel).inc(1);
									}
									if (!Str.isNullOrEmpty(this.myLastUsedActiveBooster) && this.myLastUsedActiveBooster != boosterName)
									{
										GameContext.logicManager.getVariable(LevelTasksPanel.BonusManager.str_used_activeboosterspair_onlevel).inc(1);
									}
									this.myLastUsedActiveBooster = boosterName;
								}
							}
						}));
					}
					// The change handler captures this list, so it cycles through the names as
					// they were at this call; each switch calls initializeBoosterUI again and
					// captures the list afresh.
					List<Str> boosterNamesByGroup = this.myDraculaLevel.getBoosterNamesByGroup(boosterGroup);
					if (this.myChangeBonusButtons[boosterGroup] != null)
					{
						// The change button and its back are shown only when the group has more
						// than one booster.
						this.myChangeBonusButtons[boosterGroup].setActive(boosterNamesByGroup.Count > 1);
						if (boosterNamesByGroup.Count > 1)
						{
							this.myChangeBonusButtons[boosterGroup].removeAllListeners();
							this.myChangeBonusButtons[boosterGroup].addListener(new NIButtonBaseMesh.onButtonPressed(delegate(NIButtonBaseMesh button)
							{
								// Moves to the next name, wrapping to the first. A next booster
								// with zero duration is switched at once by a stop event for the
								// current booster followed by a start event for the next.
								Str nextListValue = LevelTasksPanel.BonusManager.getNextListValue(boosterName, boosterNamesByGroup);
								this.initializeBoosterUI(nextListValue);
								if (this.myDraculaLevel.getBoosterTimeInMilliseconds(nextListValue) == 0)
								{
									GameContext.eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(boosterName, false, true));
									GameContext.eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(nextListValue, true, true));
								}
							}));
						}
					}
					if (this.myChangeBonusButtonBacks[boosterGroup] != null)
					{
						this.myChangeBonusButtonBacks[boosterGroup].setActive(boosterNamesByGroup.Count > 1);
					}
					if (this.myBonusIcons[boosterGroup] != null)
					{
						// The frame is read before setMesh and restored after it, so the active
						// frame 0 or inactive frame 1 survives the icon swap.
						int frame = this.myBonusIcons[boosterGroup].getFrame();
						this.myBonusIcons[boosterGroup].setMesh(this.getBonusIcon(boosterName));
						this.myBonusIcons[boosterGroup].setFrame(frame);
					}
				}
			}

			/// <summary>
			/// Shows the timer back and whole seconds, truncated: 15500 ms shows 15. A 1000 ms job
			/// counts the captured value down and stops updating the text below 0, so 3 shows 2, 1,
			/// 0 and then stays at 0.
			/// </summary>
			private void restartBonusTimer(int group, int timeInMilliseconds)
			{
				if (this.myBonusTimerJobs[group] != null)
				{
					GameContext.gameplayProcessor.removeJob(this.myBonusTimerJobs[group]);
				}
				if (this.myBonusTimerBacks[group] != null)
				{
					this.myBonusTimerBacks[group].setActive(true);
				}
				if (this.myBonusTimers[group] != null)
				{
					int time = timeInMilliseconds / 1000;
					this.myBonusTimers[group].setText(time.ToString(), "");
					this.myBonusTimerJobs[group] = GameContext.gameplayProcessor.addJob(1000, delegate()
					{
						int multiplier = time;
						time = multiplier - 1;
						if (time >= 0)
						{
							this.myBonusTimers[group].setText(time.ToString(), "");
						}
					}, "UpdateBoosterTimerJob" + group.ToString(), true);
				}
			}

			/// <summary>
			/// Fills the vertical bar from 0 to BoosterVerticalProgressbarTime in steps of time /
			/// 20, each taking that many milliseconds; for example, 10000 gives 20 ticks of 500.
			/// When full, the job removes itself, and the bright button appears unless the level
			/// reports the group's booster still in progress.
			/// </summary>
			private void restartBonusProgressbar(int group)
			{
				if (this.myBonusProgressbars[group] != null)
				{
					this.myBonusProgressbars[group].setValue(0f, false);
					this.myBonusProgressbars[group].setMaxValue(ConfigValues.BoosterVerticalProgressbarTime());
					if (this.myBonusProgressJobs[group] != null)
					{
						GameContext.gameplayProcessor.removeJob(this.myBonusProgressJobs[group]);
					}
					int deltaTime = ConfigValues.BoosterVerticalProgressbarTime() / 20;
					this.myBonusProgressJobs[group] = GameContext.gameplayProcessor.addJob(deltaTime, delegate()
					{
						float value = this.myBonusProgressbars[group].getValue() + deltaTime;
						this.myBonusProgressbars[group].setValue(value, false);
						if (value >= this.myBonusProgressbars[group].getMaxValue())
						{
							GameContext.gameplayProcessor.removeJob(this.myBonusProgressJobs[group]);
							this.myBonusProgressJobs[group] = null;
							if (this.myDraculaLevel != null && !this.myDraculaLevel.isBoosterInProgress(group))
							{
								this.setBonusButtonAvailable(group, true);
							}
						}
					}, "BonusProgressJob" + group.ToString(), true);
				}
			}

			/// <summary>
			/// Clearing the active index lets the first slot that has a horizontal bar claim it;
			/// every later slot's bar is hidden and its job stopped. Only one slot's bar runs at a
			/// time.
			/// </summary>
			public void restartHorizontalProgressbar()
			{
				this.myActiveBonusMultilineProgressbarIndex = 0;
				for (int i = 1; i <= ConfigValues.BoostersCount(); i++)
				{
					this.restartBonusMultilineProgressbar(i);
				}
			}

			/// <summary>
			/// Each slot's fill time is its share of BoosterHorizontalProgressbarTime by width, out
			/// of a total of 0.86 + 0.4 + 0.4 = 1.66. For example, a 10000 ms total gives slot 3
			/// about 5181 ms and slots 4 and 5 about 2410 ms each.
			/// </summary>
			private void restartBonusMultilineProgressbar(int index)
			{
				if (this.myBonusMultilineProgressbars[index] != null)
				{
					if (this.myActiveBonusMultilineProgressbarIndex > 0 && this.myActiveBonusMultilineProgressbarIndex != index)
					{
						this.myBonusMultilineProgressbars[index].setActive(false);
						if (this.myBonusMultilineProgressJobs[index] != null)
						{
							GameContext.gameplayProcessor.removeJob(this.myBonusMultilineProgressJobs[index]);
							this.myBonusMultilineProgressJobs[index] = null;
						}
						return;
					}
					this.myActiveBonusMultilineProgressbarIndex = index;
					this.myBonusMultilineProgressbars[index].setActive(true);
					this.myBonusMultilineProgressbars[index].setPartWidth(2, 0f);
					this.myBonusMultilineProgressbars[index].applyModifications();
					if (this.myBonusMultilineProgressJobs[index] != null)
					{
						GameContext.gameplayProcessor.removeJob(this.myBonusMultilineProgressJobs[index]);
					}
					float tickTime = 100f;
					float bonusMultilineProgressbarWidth = this.getBonusMultilineProgressbarWidth(index);
					float fillTime = ConfigValues.BoosterHorizontalProgressbarTime() * bonusMultilineProgressbarWidth / this.getBonusMultilineProgressbarFullWidth();
					// The bar grows by this much on each 100 ms tick, so it fills its width in
					// about fillTime milliseconds. For example, if fillTime is 5180 ms, there are 51.8
					// ticks of 0.86/51.8 each.
					float widthPerTick = this.getBonusMultilineProgressbarWidth(index) / (fillTime / tickTime);
					int slotIndex = index;
					this.myBonusMultilineProgressJobs[index] = GameContext.gameplayProcessor.addJob((int)tickTime, delegate()
					{
						// While the flag is false the tick does nothing, so the bar pauses but its
						// job stays scheduled.
						if (!this.myIsHorizontalProgressbarEnabled)
						{
							return;
						}
						if (this.myBonusMultilineProgressbars[slotIndex] != null)
						{
							// Clamping keeps the last tick from overshooting the slot's width.
							float width = Mathf.Clamp(this.myBonusMultilineProgressbars[slotIndex].getPartWidth(2) + widthPerTick, 0f, bonusMultilineProgressbarWidth);
							this.myBonusMultilineProgressbars[slotIndex].setPartWidth(2, width);
							this.myBonusMultilineProgressbars[slotIndex].applyModifications();
							// A full slot becomes available and, when it is not the last group,
							// clears the active index and starts the next slot. A next slot
							// without a bar ends the chain there.
							if (width >= bonusMultilineProgressbarWidth)
							{
								GameContext.gameplayProcessor.removeJob(this.myBonusMultilineProgressJobs[slotIndex]);
								this.myBonusMultilineProgressJobs[slotIndex] = null;
								this.setBonusButtonAvailable(slotIndex, true);
								if (slotIndex <= ConfigValues.BoostersCount() - 1)
								{
									this.myActiveBonusMultilineProgressbarIndex = 0;
									this.restartBonusMultilineProgressbar(slotIndex + 1);
								}
							}
						}
					}, "BonusProgressJob" + index.ToString(), true);
				}
			}

			public void setDraculaLevel(DraculaLevel draculaLevel)
			{
				this.myDraculaLevel = draculaLevel;
			}

			/// <summary>
			/// All groups are reset before any is initialized, and the horizontal bar is enabled
			/// and restarted last, from the first central slot.
			/// </summary>
			public void resetBoosters()
			{
				this.hideBonusInfoTooltip();
				for (int i = 1; i <= ConfigValues.BoostersCount(); i++)
				{
					this.resetBoosterGroup(i);
				}
				for (int j = 1; j <= ConfigValues.BoostersCount(); j++)
				{
					this.initBoosterGroup(j);
				}
				this.myIsHorizontalProgressbarEnabled = true;
				this.restartHorizontalProgressbar();
			}

			/// <summary>
			/// Toggles the active overlay, sets icon frame 0 for active and 1 for inactive, and
			/// shows the timer back only when playAnimation is true. With animation the overlay
			/// runs at 15 fps; in both branches a BoosterEffect on the overlay has its callback
			/// removed.
			/// </summary>
			private void setBoosterActive(int index, bool isActive, bool playAnimation = false)
			{
				if (this.myBonusActives[index] != null)
				{
					this.myBonusActives[index].setActive(isActive);
					BoosterEffect boosterEffect = this.myBonusActives[index].getEntity().getComponent<BoosterEffect>(BoosterEffect.index);
					if (playAnimation)
					{
						this.myBonusActives[index].myMeshAnimator.setCurrentSequenceFPS(15f);
						if (boosterEffect != null)
						{
							boosterEffect.removeCallback();
						}
					}
					else if (boosterEffect != null)
					{
						boosterEffect.removeCallback();
					}
				}
				if (this.myBonusIcons[index] != null)
				{
					this.myBonusIcons[index].setFrame(isActive ? 0 : 1);
				}
				if (this.myBonusTimerBacks[index] != null)
				{
					this.myBonusTimerBacks[index].setActive(playAnimation);
				}
			}

			/// <summary>
			/// Compares the pressed button's resource name with "dpbonusbtn1".
			/// </summary>
			private bool isBonusButtonAvailable(NIButtonBaseMesh button)
			{
				return button.getResName() == LevelTasksPanel.BonusManager.str_dpbonusbtn1;
			}

			/// <summary>
			/// Handles the end of a booster, or a switch away from one. The level-up and
			/// production-speed amulets are removed from the level when they finish.
			/// </summary>
			public void onFinishBooster(Str boosterName)
			{
				if (this.myDraculaLevel != null)
				{
					int boosterGroup = this.myDraculaLevel.getBoosterGroup(boosterName);
					if (boosterGroup > 0)
					{
						if (boosterName == LevelTasksPanel.BonusManager.str_booster_levelup_amulet || boosterName == LevelTasksPanel.BonusManager.str_booster_productionspeed_amulet)
						{
							this.hideBonusInfoTooltip();
							// The next name is taken before removeBooster, because once the name
							// is gone getNextListValue would fall back to the first entry. A
							// single-entry list returns the same name, the list is then empty, and
							// the slot is hidden.
							Str nextListValue = LevelTasksPanel.BonusManager.getNextListValue(boosterName, this.myDraculaLevel.getBoosterNamesByGroup(boosterGroup));
							this.myDraculaLevel.removeBooster(boosterName);
							if (this.myDraculaLevel.getBoosterNamesByGroup(boosterGroup).Count == 0)
							{
								this.myBonuses[boosterGroup].setActive(false);
								this.myIsHorizontalProgressbarEnabled |= boosterGroup >= 3 && boosterGroup <= 5;
								return;
							}
							boosterName = nextListValue;
							this.initializeBoosterUI(boosterName);
						}
						// Leaves the slot in cooldown: overlay and timer back off, change button
						// re-enabled for timed boosters, countdown stopped and the vertical bar
						// restarted.
						this.setBoosterActive(boosterGroup, false, false);
						if (this.myChangeBonusButtons[boosterGroup] != null && this.myDraculaLevel.getBoosterTimeInMilliseconds(boosterName) > 0)
						{
							this.myChangeBonusButtons[boosterGroup].setEnabled(true);
						}
						if (this.myBonusTimerJobs[boosterGroup] != null)
						{
							GameContext.gameplayProcessor.removeJob(this.myBonusTimerJobs[boosterGroup]);
						}
						this.restartBonusProgressbar(boosterGroup);
						// The bar was just reset to 0, so the button turns bright here only when
						// the configured bar time is 0.
						if (this.isBoosterProgressbarFinished(boosterGroup))
						{
							this.setBonusButtonAvailable(boosterGroup, true);
						}
						else
						{
							this.setBonusButtonAvailable(boosterGroup, false);
						}
						if (boosterGroup >= 3 && boosterGroup <= 5)
						{
							this.myIsHorizontalProgressbarEnabled = true;
						}
					}
				}
			}

			/// <summary>
			/// Plays the overlay animation with the timer back shown. For timed boosters it
			/// disables the change button so the booster cannot be switched mid-run, and it starts
			/// the countdown.
			/// </summary>
			public void onStartBooster(Str boosterName)
			{
				if (this.myDraculaLevel != null)
				{
					int boosterGroup = this.myDraculaLevel.getBoosterGroup(boosterName);
					if (boosterGroup > 0)
					{
						this.setBoosterActive(boosterGroup, true, true);
						if (this.myChangeBonusButtons[boosterGroup] != null && this.myDraculaLevel.getBoosterTimeInMilliseconds(boosterName) > 0)
						{
							this.myChangeBonusButtons[boosterGroup].setEnabled(false);
						}
						this.setBonusButtonAvailable(boosterGroup, false);
						int boosterTimeInMilliseconds = this.myDraculaLevel.getBoosterTimeInMilliseconds(boosterName);
						if (boosterTimeInMilliseconds > 0)
						{
							this.restartBonusTimer(boosterGroup, boosterTimeInMilliseconds);
						}
						// A central booster pauses the horizontal chain, resets it to its first
						// slot and darkens all three central buttons. The other central overlays
						// are switched off, while this group's overlay stays on.
						if (boosterGroup >= 3 && boosterGroup <= 5)
						{
							this.myIsHorizontalProgressbarEnabled = false;
							this.restartHorizontalProgressbar();
							for (int i = 3; i <= 5; i++)
							{
								this.setBonusButtonAvailable(i, false);
								if (i != boosterGroup)
								{
									this.setBoosterActive(i, false, false);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Returns the entry after currentValue, wrapping to the first, and the first for a
			/// name not in the list. For example, with [a, b, c], a gives b, c gives a and x gives
			/// a. The list must not be empty, since values[0] is read.
			/// </summary>
			public static Str getNextListValue(Str currentValue, List<Str> values)
			{
				int index = values.IndexOf(currentValue);
				if (index >= 0 && index < values.Count - 1)
				{
					return values[index + 1];
				}
				return values[0];
			}

			/// <summary>
			/// Maps a booster name to its icon mesh resource; unknown names get the same work icon
			/// as the job-speed amulet.
			/// </summary>
			private Str getBonusIcon(Str bonusName)
			{
				if (bonusName == DraculaStrings.str_booster_wood_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonuswood;
				}
				if (bonusName == DraculaStrings.str_booster_stone_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonusstone;
				}
				if (bonusName == DraculaStrings.str_booster_runspeed_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonusrun;
				}
				if (bonusName == DraculaStrings.str_booster_jobspeed_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonuswork;
				}
				if (bonusName == DraculaStrings.str_booster_worker_runspeed_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonusfastrun;
				}
				if (bonusName == DraculaStrings.str_booster_worker_jobspeed_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonusfastwork;
				}
				if (bonusName == DraculaStrings.str_booster_worker_add_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonusworkerplus;
				}
				if (bonusName == DraculaStrings.str_booster_levelup_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonusupgrade;
				}
				if (bonusName == DraculaStrings.str_booster_gather_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonustornado;
				}
				if (bonusName == DraculaStrings.str_booster_produce_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonusbag;
				}
				if (bonusName == DraculaStrings.str_booster_productionspeed_amulet)
				{
					return LevelTasksPanel.BonusManager.str_icobonushouse;
				}
				return LevelTasksPanel.BonusManager.str_icobonuswork;
			}

			/// <summary>
			/// Only groups 3 to 5 have horizontal bar widths; every other index gives 0, so they
			/// add nothing to the full width.
			/// </summary>
			private float getBonusMultilineProgressbarWidth(int index)
			{
				switch (index)
				{
				case 3:
					return 0.86f;
				case 4:
					return 0.4f;
				case 5:
					return 0.4f;
				default:
					return 0f;
				}
			}

			private float getBonusMultilineProgressbarFullWidth()
			{
				float width = 0f;
				for (int i = 1; i <= ConfigValues.BoostersCount(); i++)
				{
					width += this.getBonusMultilineProgressbarWidth(i);
				}
				return width;
			}

			/// <summary>
			/// Places the central slots at x spacing 1.23 around 0.43: one slot at 0.43, two at
			/// -0.19 and 1.04, three at -0.8, 0.43 and 1.66. Any other count leaves them where they
			/// are.
			/// </summary>
			public void setCentralBoosterPositions(int centerBoostersCount)
			{
				switch (centerBoostersCount)
				{
				case 1:
					this.myBonuses[3].transform.localPosition = PositionHelper.setX(this.myBonuses[3].transform.localPosition, 0.43f);
					return;
				case 2:
					this.myBonuses[3].transform.localPosition = PositionHelper.setX(this.myBonuses[3].transform.localPosition, -0.19f);
					this.myBonuses[4].transform.localPosition = PositionHelper.setX(this.myBonuses[4].transform.localPosition, 1.04f);
					return;
				case 3:
					this.myBonuses[3].transform.localPosition = PositionHelper.setX(this.myBonuses[3].transform.localPosition, -0.8f);
					this.myBonuses[4].transform.localPosition = PositionHelper.setX(this.myBonuses[4].transform.localPosition, 0.43f);
					this.myBonuses[5].transform.localPosition = PositionHelper.setX(this.myBonuses[5].transform.localPosition, 1.66f);
					return;
				default:
					return;
				}
			}

			/// <summary>
			/// Keeps the spacing between slots 1 and 2, measured before moving, and anchors slot 1
			/// at minX16x9 + 1.78 with slot 2 after it. Slot 7 is anchored at maxX16x9 - 2.04 with
			/// slot 6 that same preserved distance to its left.
			/// </summary>
			public void calculateBoosterPositions()
			{
				float spacing = this.myBonuses[2].transform.position.x - this.myBonuses[1].transform.position.x;
				this.myBonuses[1].transform.position = PositionHelper.setX(this.myBonuses[1].transform.position, CameraUtils.getMinX16x9() + 1.78f);
				this.myBonuses[2].transform.position = PositionHelper.setX(this.myBonuses[2].transform.position, this.myBonuses[1].transform.position.x + spacing);
				spacing = this.myBonuses[7].transform.position.x - this.myBonuses[6].transform.position.x;
				this.myBonuses[7].transform.position = PositionHelper.setX(this.myBonuses[7].transform.position, CameraUtils.getMaxX16x9() - 2.04f);
				this.myBonuses[6].transform.position = PositionHelper.setX(this.myBonuses[6].transform.position, this.myBonuses[7].transform.position.x - spacing);
			}

			/// <summary>
			/// Names of logic variables incremented by bright-button presses for groups above 2.
			/// </summary>
			private static readonly Str str_used_activebooster = Str.create("used.activebooster");

			private static readonly Str str_used_activebooster10_onlevel = Str.create("used.activebooster10.onlevel");

			private static readonly Str str_used_activeboosterspair_onlevel = Str.create("used.activeboosterspair.onlevel");

			private static readonly Str str_dpbonusbtn1 = Str.create("dpbonusbtn1");

			private static readonly Str str_booster_levelup_amulet = Str.create("booster.levelup.amulet");

			private static readonly Str str_booster_productionspeed_amulet = Str.create("booster.productionspeed.amulet");

			private static readonly Str str_icobonuswood = Str.create("icobonuswood");

			private static readonly Str str_icobonusstone = Str.create("icobonusstone");

			private static readonly Str str_icobonusrun = Str.create("icobonusrun");

			private static readonly Str str_icobonuswork = Str.create("icobonuswork");

			private static readonly Str str_icobonusupgrade = Str.create("icobonusupgrade");

			private static readonly Str str_icobonustornado = Str.create("icobonustornado");

			private static readonly Str str_icobonusbag = Str.create("icobonusbag");

			private static readonly Str str_icobonushouse = Str.create("icobonushouse");

			private static readonly Str str_icobonusfastrun = Str.create("icobonusfastrun");

			private static readonly Str str_icobonusfastwork = Str.create("icobonusfastwork");

			private static readonly Str str_icobonusworkerplus = Str.create("icobonusworkerplus");

			/// <summary>
			/// Shared by every BonusManager and created by the first initialize.
			/// </summary>
			private static BonusButtonInfoPopup myBonusInfoTooltip;

			private DraculaLevel myDraculaLevel;

			private LevelTasksPanel myLevelTasksPanel;

			/// <summary>
			/// Handle of the delayed tooltip show; it stays set after the show runs until
			/// cancelBonusInfoTooltipJobs clears it.
			/// </summary>
			private JobHandle myShowBonusInfoTooltipJob;

			/// <summary>
			/// False pauses the horizontal bar's ticks while a central booster runs.
			/// </summary>
			private bool myIsHorizontalProgressbarEnabled;

			/// <summary>
			/// Group whose horizontal bar is filling; 0 means no slot has claimed it yet.
			/// </summary>
			private int myActiveBonusMultilineProgressbarIndex;

			public MeshAnimatorObject[] myBonuses;

			public NIButtonMesh[] myChangeBonusButtons;

			public MeshAnimatorObject[] myChangeBonusButtonBacks;

			public MeshAnimatorObject[] myBonusIcons;

			public MeshAnimatorObject[] myBonusActives;

			/// <summary>
			/// These three delegate arrays hold the hover-enter delegate last attached to each
			/// part, so it can be detached on the next initializeBoosterUI.
			/// </summary>
			public VoidCallback[] myBonusActivesRaycastEnterDelegates;

			public NIButtonMesh[] myBonusButtons;

			public VoidCallback[] myBonusButtonsRaycastEnterDelegates;

			public NIButtonMesh[] myBonusButtonsDark;

			public VoidCallback[] myBonusButtonsDarkRaycastEnterDelegates;

			public NIProgressbarMesh[] myBonusProgressbars;

			public JobHandle[] myBonusProgressJobs;

			public Multiline[] myBonusMultilineProgressbars;

			public JobHandle[] myBonusMultilineProgressJobs;

			public MeshAnimatorObject[] myBonusTimerBacks;

			public TextObjectTMP[] myBonusTimers;

			public JobHandle[] myBonusTimerJobs;

			/// <summary>
			/// Last booster from a group above 2 pressed on this level; the panel's initialize
			/// clears it.
			/// </summary>
			public Str myLastUsedActiveBooster;

			/// <summary>
			/// Booster whose tooltip was shown last, used to skip re-scheduling on repeated hovers.
			/// </summary>
			private Str myLastOwnerBoosterName = Str.Empty;
		}
	}
}
