/*
 * Keeps one combined delegate per int event number in m_listeners, which every method here shares.
 * Add joins a handler onto the number's delegate with Delegate.Combine. Remove strips it back out
 * and deletes the entry once it is empty. Each TriggerEvent overload looks up the entry and casts
 * it to its own Action shape, so a call reaches listeners only when both the shape and the type
 * arguments match exactly.
 */
using System;
using System.Collections.Generic;

namespace BelriLix
{
    /// <summary>
    /// The listener table behind EventDispatcher: one combined delegate per event number.
    /// </summary>
    public class EventController
    {
        /// <summary>
        /// Every value is non-null, because Remove deletes the key when its last handler goes. All
        /// handlers under one key share one delegate type.
        /// </summary>
        private Dictionary<int, Delegate> m_listeners = new Dictionary<int, Delegate>();

        /// <summary>
        /// Drops the listeners of every event at once, so nothing added earlier needs a matching
        /// RemoveEventListener afterwards.
        /// </summary>
        public void Clear()
        {
            m_listeners.Clear();
        }

        /// <summary>
        /// The overload picked fixes the delegate type for this number until all of its handlers
        /// are removed.
        /// </summary>
        public void AddEventListener(int eventType, Action handler)
        {
            Add(eventType, handler);
        }

        public void AddEventListener<T>(int eventType, Action<T> handler)
        {
            Add(eventType, handler);
        }

        public void AddEventListener<T, TU>(int eventType, Action<T, TU> handler)
        {
            Add(eventType, handler);
        }

        public void AddEventListener<T, TU, TV>(int eventType, Action<T, TU, TV> handler)
        {
            Add(eventType, handler);
        }

        public void AddEventListener<T, TU, TV, TW>(int eventType, Action<T, TU, TV, TW> handler)
        {
            Add(eventType, handler);
        }

        public void RemoveEventListener(int eventType, Action handler)
        {
            Remove(eventType, handler);
        }

        public void RemoveEventListener<T>(int eventType, Action<T> handler)
        {
            Remove(eventType, handler);
        }

        public void RemoveEventListener<T, TU>(int eventType, Action<T, TU> handler)
        {
            Remove(eventType, handler);
        }

        public void RemoveEventListener<T, TU, TV>(int eventType, Action<T, TU, TV> handler)
        {
            Remove(eventType, handler);
        }

        public void RemoveEventListener<T, TU, TV, TW>(int eventType, Action<T, TU, TV, TW> handler)
        {
            Remove(eventType, handler);
        }

        /// <summary>
        /// Listeners of another shape under the same number are skipped.
        /// </summary>
        public void TriggerEvent(int eventType)
        {
            // The cast gives null both when nothing is registered and when type arguments differ:
            // listeners added as Action<int> are not reached by TriggerEvent<long>.
            Action handler = Get(eventType) as Action;
            if (handler != null)
            {
                // Runs the combined handlers in the order they were added; an exception from one
                // stops the rest.
                handler();
            }
        }

        public void TriggerEvent<T>(int eventType, T arg1)
        {
            Action<T> handler = Get(eventType) as Action<T>;
            if (handler != null)
            {
                handler(arg1);
            }
        }

        public void TriggerEvent<T, TU>(int eventType, T arg1, TU arg2)
        {
            Action<T, TU> handler = Get(eventType) as Action<T, TU>;
            if (handler != null)
            {
                handler(arg1, arg2);
            }
        }

        public void TriggerEvent<T, TU, TV>(int eventType, T arg1, TU arg2, TV arg3)
        {
            Action<T, TU, TV> handler = Get(eventType) as Action<T, TU, TV>;
            if (handler != null)
            {
                handler(arg1, arg2, arg3);
            }
        }

        public void TriggerEvent<T, TU, TV, TW>(int eventType, T arg1, TU arg2, TV arg3, TW arg4)
        {
            Action<T, TU, TV, TW> handler = Get(eventType) as Action<T, TU, TV, TW>;
            if (handler != null)
            {
                handler(arg1, arg2, arg3, arg4);
            }
        }

        /// <summary>
        /// A handler whose shape differs from the ones already under this number is refused, as
        /// Delegate.Combine cannot join them.
        /// </summary>
        private void Add(int eventType, Delegate handler)
        {
            Delegate current;
            // When the key is absent current stays null, and Delegate.Combine(null, handler)
            // returns handler itself.
            m_listeners.TryGetValue(eventType, out current);
            if (current != null && current.GetType() != handler.GetType())
            {
                throw new InvalidOperationException(string.Format("Event {0} has listeners of type {1}, not {2}",
                    eventType, current.GetType(), handler.GetType()));
            }
            // Adding the same handler twice stores it twice, so it runs twice per trigger and
            // needs two removes.
            m_listeners[eventType] = Delegate.Combine(current, handler);
        }

        private void Remove(int eventType, Delegate handler)
        {
            Delegate current;
            // A handler of another shape was never added under this number.
            if (!m_listeners.TryGetValue(eventType, out current) || current.GetType() != handler.GetType())
            {
                return;
            }
            // Delegate.Remove drops the last matching occurrence, returns the list unchanged for
            // an unknown handler and returns null once the list is empty.
            current = Delegate.Remove(current, handler);
            if (current == null)
            {
                // Deleting the key keeps values non-null and lets handlers of a different shape be
                // added under this number later.
                m_listeners.Remove(eventType);
            }
            else
            {
                m_listeners[eventType] = current;
            }
        }

        private Delegate Get(int eventType)
        {
            Delegate current;
            // An absent number gives null, which every TriggerEvent treats as no listeners.
            m_listeners.TryGetValue(eventType, out current);
            return current;
        }
    }
}
