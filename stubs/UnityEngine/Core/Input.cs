// Stand-in for the Unity engine (UnityEngine): Input, fed by the host between frames.
//
// Host entry (call before PlayerLoop.Frame; the "this frame" states last one frame):
//   Input.FeedMouse(Vector3 position)             moves the mouse;
//   Input.FeedMouseButton(int button, bool down)  presses or releases a mouse button;
//   Input.FeedTouch(int fingerId, TouchPhase phase, Vector2 position)   a touch begins, moves,
//       stays or ends (deltaPosition is worked out from the last position of that finger; after
//       the frame Began/Moved become Stationary and Ended/Canceled touches go away);
//   Input.FeedKey(KeyCode key, bool down)         presses or releases a key.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static Vector3 s_mouse;
        private static readonly bool[] s_mouseHeld = new bool[3];
        private static readonly bool[] s_mouseDown = new bool[3];
        private static readonly bool[] s_mouseUp = new bool[3];
        private static List<Touch> s_touches = new List<Touch>();
        private static HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();

        // ---- host feed ----

        public static void FeedMouse(Vector3 position)
        {
            s_mouse = position;
        }

        public static void FeedMouseButton(int button, bool down)
        {
            if (s_mouseHeld[button] == down)
            {
                return;
            }
            s_mouseHeld[button] = down;
            if (down)
            {
                s_mouseDown[button] = true;
            }
            else
            {
                s_mouseUp[button] = true;
            }
        }

        public static void FeedTouch(int fingerId, TouchPhase phase, Vector2 position)
        {
            int i = s_touches.FindIndex(t => t.fingerId == fingerId);
            Vector2 last = i >= 0 ? s_touches[i].position : position;
            // The stub sets tapCount to 1 for every touch, so quick repeated taps never count up
            // as they do in Unity.
            Touch touch = new Touch
            {
                fingerId = fingerId,
                phase = phase,
                position = position,
                rawPosition = i >= 0 && phase != TouchPhase.Began ? s_touches[i].rawPosition : position,
                deltaPosition = position - last,
                deltaTime = Time.deltaTime,
                tapCount = 1
            };
            if (i >= 0)
            {
                s_touches[i] = touch;
            }
            else
            {
                s_touches.Add(touch);
            }
        }

        public static void FeedKey(KeyCode key, bool down)
        {
            if (down && s_keysHeld.Add(key))
            {
                s_keysDown.Add(key);
            }
            else if (!down && s_keysHeld.Remove(key))
            {
                s_keysUp.Add(key);
            }
        }

        // ---- the game's side ----

        public static Vector3 mousePosition { get { return s_mouse; } }

        public static bool GetMouseButton(int button) { return s_mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return s_mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_mouseUp[button]; }

        public static int touchCount { get { return s_touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        public static Touch[] touches { get { return s_touches.ToArray(); } }

        /// <summary>
        /// Key state is kept apart from the mouse buttons. So GetKey(KeyCode.Mouse0) stays false
        /// while FeedMouseButton holds button 0. Unity reports mouse buttons through their Mouse0
        /// to Mouse2 key codes.
        /// </summary>
        public static bool GetKey(KeyCode key) { return s_keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }

        public static bool anyKey { get { return s_keysHeld.Count > 0 || s_mouseHeld[0] || s_mouseHeld[1] || s_mouseHeld[2]; } }

        /// <summary>End of a frame: this frame's downs and ups are over; touches move on.</summary>
        internal static void EndFrame()
        {
            for (int b = 0; b < 3; b++)
            {
                s_mouseDown[b] = false;
                s_mouseUp[b] = false;
            }
            s_keysDown.Clear();
            s_keysUp.Clear();
            s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_touches.Count; i++)
            {
                Touch t = s_touches[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                s_touches[i] = t;
            }
        }

        internal static void ResetState()
        {
            s_mouse = Vector3.zero;
            for (int b = 0; b < 3; b++)
            {
                s_mouseHeld[b] = s_mouseDown[b] = s_mouseUp[b] = false;
            }
            s_touches = new List<Touch>();
            s_keysHeld = new HashSet<KeyCode>();
            s_keysDown = new HashSet<KeyCode>();
            s_keysUp = new HashSet<KeyCode>();
        }
    }
}
