using UnityEngine;
using UnityEngine.EventSystems;

namespace MonoEngine
{
    /// <summary>
    /// Hands the pointer events of its object to plain delegates. The delegates are multicast
    /// fields: assign to replace the handlers, += to add one.
    /// </summary>
    public class EventTriggerBase : EventTrigger
    {
        public delegate void PointerDelegate(GameObject go, PointerEventData eventData);

        public PointerDelegate onClick;
        public PointerDelegate onDown;
        public PointerDelegate onUp;
        public PointerDelegate onDrag;

        /// <summary>
        /// Returns the trigger on the object, adding one when it has none.
        /// </summary>
        public static EventTriggerBase Get(Transform tran)
        {
            EventTriggerBase trigger = tran.GetComponent<EventTriggerBase>();
            if (trigger == null)
            {
                trigger = tran.gameObject.AddComponent<EventTriggerBase>();
            }
            return trigger;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(gameObject, eventData);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
            {
                onDown(gameObject, eventData);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null)
            {
                onUp(gameObject, eventData);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (onDrag != null)
            {
                onDrag(gameObject, eventData);
            }
        }
    }
}
