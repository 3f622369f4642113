// Stand-in for the Unity engine: the pointer side of its EventSystem, fed by the host.
//
// Host entry (not Unity API): UnityEngine.EventSystems.PointerInput
//   Press(GameObject go)               pointer down on go
//   Release(GameObject go)             pointer up over go; a click when go is what was pressed
//   Click(GameObject go)               Press then Release on go (a tap)
//   Drag(GameObject go, Vector2 delta) moves the pointer by delta (screen pixels); presses go
//                                      first when it is not the pressed object
// As Unity's EventSystem does, each event goes to go or to its nearest parent that has a
// handler of that kind, and a drag turns the press into a non-click. Nothing is sent while no
// EventSystem exists or the current one is disabled (the game turns it off during scene
// transitions), nor to an inactive object. Each call returns whether the object was active and
// the event system on.
namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        private static PointerEventData s_press;
        private static GameObject s_pressedOn;

        /// <summary>
        /// The pointer goes down on go.
        /// </summary>
        public static bool Press(GameObject go)
        {
            if (s_press != null)
            {
                Release(s_pressedOn);
            }
            if (!CanSend(go))
            {
                return false;
            }
            PointerEventData data = new PointerEventData(EventSystem.current);
            RaycastResult hit = new RaycastResult { gameObject = go };
            data.pointerCurrentRaycast = hit;
            data.pointerPressRaycast = hit;
            data.clickCount = 1;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            }
            data.pointerPress = pressed;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            }
            s_press = data;
            s_pressedOn = go;
            return true;
        }

        /// <summary>
        /// The pointer comes up over go: pointer up to the pressed object, a click when go's
        /// click handler is that object and no drag happened, end of drag when one did.
        /// </summary>
        public static bool Release(GameObject go)
        {
            PointerEventData data = s_press;
            s_press = null;
            s_pressedOn = null;
            if (data == null || !CanSend(go))
            {
                return false;
            }
            data.delta = Vector2.zero;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = data.position };
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.pointerPress = null;
            data.pointerDrag = null;
            data.dragging = false;
            return true;
        }

        /// <summary>
        /// A tap on go: press, then release on the same object.
        /// </summary>
        public static bool Click(GameObject go)
        {
            return Press(go) && Release(go);
        }

        /// <summary>
        /// Moves the pressed pointer by delta: begin drag on the first move, then drag.
        /// </summary>
        public static bool Drag(GameObject go, Vector2 delta)
        {
            if (s_press == null || s_pressedOn != go)
            {
                if (!Press(go))
                {
                    return false;
                }
            }
            if (!CanSend(go))
            {
                return false;
            }
            PointerEventData data = s_press;
            data.position += delta;
            data.delta = delta;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = data.position };
            if (data.pointerDrag == null)
            {
                return true;
            }
            if (!data.dragging)
            {
                data.eligibleForClick = false;
                data.dragging = true;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            return true;
        }

        private static bool CanSend(GameObject go)
        {
            EventSystem system = EventSystem.current;
            return go != null && go.activeInHierarchy && system != null && system.isActiveAndEnabled;
        }
    }
}
