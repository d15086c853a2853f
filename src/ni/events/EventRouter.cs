/*
 * Delivers events to listeners kept by event type. registerListener makes one list per type on
 * first use and wraps each typed listener in a callback that casts back to T. The holder it
 * returns shares that list, so unlisten and listen remove and re-add it there.
 */
using System;
using System.Collections.Generic;

namespace ni.events
{
	public abstract class AbstractEvent
	{
	}

	public delegate void HookHandler();

	public delegate void EventListener<T>(T evt) where T : AbstractEvent;

	public interface IListenerHolder
	{
		void unlisten();

		/// <summary>
		/// Hears its events again after unlisten.
		/// </summary>
		void listen();
	}

	/// <summary>
	/// A mouse click anywhere on the screen.
	/// </summary>
	public class MouseClickEvent : AbstractEvent
	{
	}

	/// <summary>
	/// Delivers each fired event to the listeners of its type, in the order they registered.
	/// </summary>
	public class EventRouter
	{
		private readonly Dictionary<Type, List<Listener>> myListeners = new Dictionary<Type, List<Listener>>();

		public IListenerHolder registerListener<T>(EventListener<T> listener) where T : AbstractEvent
		{
			List<Listener> list;
			if (!myListeners.TryGetValue(typeof(T), out list))
			{
				list = new List<Listener>();
				myListeners.Add(typeof(T), list);
			}
			Listener holder = new Listener(list, evt => listener((T)evt));
			list.Add(holder);
			return holder;
		}

		public void fireEvent<T>(T evt) where T : AbstractEvent
		{
			List<Listener> list;
			// The lookup uses the event's runtime type, not T, so a listener of a base event type
			// does not hear a subclass event.
			if (!myListeners.TryGetValue(evt.GetType(), out list))
			{
				return;
			}
			// A copy, so listeners may unlisten or register during delivery; one registered now
			// hears only later events.
			foreach (Listener listener in list.ToArray())
			{
				// Skips a holder unlistened by an earlier listener in this same delivery.
				if (!listener.myRemoved)
				{
					listener.myCallback(evt);
				}
			}
		}

		private class Listener : IListenerHolder
		{
			private readonly List<Listener> myList;
			public readonly Action<AbstractEvent> myCallback;
			public bool myRemoved;

			public Listener(List<Listener> list, Action<AbstractEvent> callback)
			{
				myList = list;
				myCallback = callback;
			}

			public void unlisten()
			{
				myRemoved = true;
				myList.Remove(this);
			}

			public void listen()
			{
				if (myRemoved)
				{
					myRemoved = false;
					// Re-added at the end, so it now hears after listeners registered since.
					myList.Add(this);
				}
			}
		}
	}
}
