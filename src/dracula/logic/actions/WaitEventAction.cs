/*
 * Holds an action step open until a chosen game event arrives. It registers a listener on the
 * event router that completes the step on the first matching event. Failed conditions, or an event
 * name not in the switch, complete the step at once.
 */
using System;
using b;
using D;
using GameConfig;
using ni.events;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.serialization;

namespace dracula.logic.actions
{
	/// <summary>
	/// Ends its step when the event named by event next fires: workerReturned, craftComplete,
	/// entityClick (on this entity), action or triggerCompleted (with the action given, when
	/// one is). An unknown name ends it at once.
	/// </summary>
	public class WaitEventAction : ActionBase
	{
		private string myEvent;
		private string myAction;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myEvent = json.getString("event", "");
			// A missing action reads as null, which lets any action or trigger event match below.
			myAction = json.getString("action", null);
		}

		public override ActionBase createInstance()
		{
			return new WaitEventAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (!checkAllConditions(entity))
			{
				complete();
				return;
			}
			switch (myEvent)
			{
				case "workerReturned":
					wait<WorkerReturnedEvent>(evt => true, complete);
					break;
				case "craftComplete":
					wait<CraftCompleteEvent>(evt => true, complete);
					break;
				case "entityClick":
					// The entity is captured, so only clicks on this very entity end the wait.
					wait<EntityClickEvent>(evt => evt.myEntity == entity, complete);
					break;
				case "action":
					wait<ActionEvent>(evt => myAction == null || evt.ACTION == myAction, complete);
					break;
				case "triggerCompleted":
					wait<TriggerCompletedEvent>(evt => myAction == null || evt.TRIGGER_ACTION == myAction, complete);
					break;
				default:
					complete();
					break;
			}
		}

		/// <summary>
		/// The listener unlistens before calling complete, so a later event of the same type cannot
		/// complete the step again. Events that do not match leave the listener in place.
		/// </summary>
		private static void wait<T>(Func<T, bool> match, VoidCallback complete) where T : AbstractEvent
		{
			IListenerHolder listener = null;
			listener = GameContext.eventRouter.registerListener<T>(evt =>
			{
				if (match(evt))
				{
					listener.unlisten();
					complete();
				}
			});
		}
	}
}
