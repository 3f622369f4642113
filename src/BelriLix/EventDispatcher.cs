/*
 * Provides a static event bus for the whole program. Each overload unwraps an EventID to its
 * integer EventType and forwards the handler or arguments to one shared EventController. Listeners
 * are keyed by that integer, so two EventID objects with the same number address the same
 * listeners. The overloads cover handlers with zero to four typed arguments.
 */
using System;

namespace BelriLix
{
    public class EventDispatcher
    {
        public static void Clear()
        {
            // Clear goes to the single shared controller, so it acts on registrations made by
            // every caller, not just the one calling Clear.
            _eventController.Clear();
        }
        /// <summary>
        /// The field is initialized when the class is first used and is never reassigned, so none
        /// of these methods sees it null.
        /// </summary>
        private static EventController _eventController = new EventController();

        public static void AddEventListener(EventID eventType, System.Action handler)
        {
            // Only the integer EventType reaches the controller; the EventID object itself is not
            // passed on.
            _eventController.AddEventListener(eventType.EventType, handler);
        }
        public static void AddEventListener<T>(EventID eventType, System.Action<T> handler)
        {
            _eventController.AddEventListener<T>(eventType.EventType, handler);
        }

        public static void AddEventListener<T, TU>(EventID eventType, System.Action<T, TU> handler) 
        {
            _eventController.AddEventListener<T, TU>(eventType.EventType, handler);
        }

        public static void AddEventListener<T, TU, TV>(EventID eventType, System.Action<T, TU, TV> handler) 
        {
            _eventController.AddEventListener<T, TU, TV>(eventType.EventType, handler);
        }
        public static void AddEventListener<T, TU, TV, TW>(EventID eventType, System.Action<T, TU, TV, TW> handler) 
        {
            _eventController.AddEventListener<T, TU, TV, TW>(eventType.EventType, handler);
        }

        /// <summary>
        /// To remove a handler, pass the same delegate that was added; a lambda written again at
        /// the removal site may not compare equal to it.
        /// </summary>
        public static void RemoveEventListener(EventID eventType, System.Action handler) 
        {
            _eventController.RemoveEventListener(eventType.EventType, handler);
        }
        public static void RemoveEventListener<T>(EventID eventType, System.Action<T> handler) 
        {
            _eventController.RemoveEventListener<T>(eventType.EventType, handler);
        }
        public static void RemoveEventListener<T, TU>(EventID eventType, System.Action<T, TU> handler) 
        {
            _eventController.RemoveEventListener<T, TU>(eventType.EventType, handler);
        }
        public static void RemoveEventListener<T, TU, TV>(EventID eventType, System.Action<T, TU, TV> handler) 
        {
            _eventController.RemoveEventListener<T, TU, TV>(eventType.EventType, handler);
        }
        public static void RemoveEventListener<T, TU, TV, TW>(EventID eventType, System.Action<T, TU, TV, TW> handler) 
        {
            _eventController.RemoveEventListener<T, TU, TV, TW>(eventType.EventType, handler);
        }

        public static void TriggerEvent(EventID eventType) 
        {
            _eventController.TriggerEvent(eventType.EventType);
        }
        public static void TriggerEvent<T>(EventID eventType, T arg1) 
        {
            // The type arguments are inferred from the arguments, so the static types given at the
            // call site pass through unchanged.
            _eventController.TriggerEvent(eventType.EventType, arg1);
        }
        public static void TriggerEvent<T, TU>(EventID eventType, T arg1, TU arg2) 
        {
            _eventController.TriggerEvent(eventType.EventType, arg1, arg2);
        }
        public static void TriggerEvent<T, TU, TV>(EventID eventType, T arg1, TU arg2, TV arg3) 
        {
            _eventController.TriggerEvent(eventType.EventType, arg1, arg2, arg3);
        }
        public static void TriggerEvent<T, TU, TV, TW>(EventID eventType, T arg1, TU arg2, TV arg3, TW arg4) 
        {
            _eventController.TriggerEvent(eventType.EventType, arg1, arg2, arg3, arg4);
        }
    }
}
