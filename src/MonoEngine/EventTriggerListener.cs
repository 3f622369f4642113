using UnityEngine;

namespace MonoEngine
{
    /// <summary>
    /// The trigger the views add to their buttons; Get returns it typed as itself.
    /// </summary>
    public class EventTriggerListener : EventTriggerBase
    {
        public static new EventTriggerListener Get(Transform tran)
        {
            return Get(tran.gameObject);
        }

        /// <summary>
        /// Returns the listener on the object, adding one when it has none.
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
            {
                listener = go.AddComponent<EventTriggerListener>();
            }
            return listener;
        }
    }
}
