// Stand-in for the Unity engine (UnityEngine): the player loop.
//
// The host calls, on the main thread:
//   UnityEngine.PlayerLoop.Frame(float deltaTime)   once a frame. In order it: destroys what
//       Destroy was called on between frames (by the host's typed commands); loads a scene asked
//       for by SceneManager.LoadScene since the last frame; advances Time (deltaTime is scaled by
//       Time.timeScale); runs Start for behaviours that have not started; Update; coroutines
//       (null, WaitForSeconds, nested routines, AsyncOperation); the PlayerLoop.Updated hook;
//       LateUpdate; WaitForEndOfFrame coroutines; then destroys what Destroy was called on.
//   UnityEngine.PlayerLoop.Reset()   destroys every object at once and clears the stand-in's static
//       state (scenes, PlayerPrefs in memory, input, time, the quit flag), so tests can run one
//       after another in one process. It keeps the host's settings (paths, Screen size,
//       SceneManager.SceneBuilder) and the hooks below.
//   UnityEngine.PlayerLoop.SendApplicationPause(bool) / SendApplicationFocus(bool) /
//       SendApplicationQuit()   broadcast OnApplicationPause / OnApplicationFocus /
//       OnApplicationQuit to every active behaviour.
// Hook for other stand-ins: PlayerLoop.Updated, raised every frame after Update and coroutines,
// before LateUpdate (e.g. to advance tweens). Behaviours may also declare Update() themselves.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static List<GameObject> s_objects = new List<GameObject>();
        private static List<Behaviour> s_behaviours = new List<Behaviour>();
        private static List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
        private static bool s_objectsDirty;
        private static bool s_behavioursDirty;

        /// <summary>Raised every frame after Update and coroutines, before LateUpdate.</summary>
        public static event Action Updated;

        /// <summary>Runs one frame; see the file comment.</summary>
        public static void Frame(float deltaTime)
        {
            // As in Unity, what was destroyed before a scene load is gone when the scene loads.
            DestroyDue();
            SceneManager.LoadPending();
            Time.Advance(deltaTime);

            Behaviour[] list = Behaviours();
            foreach (Behaviour b in list)
            {
                if (!b.m_started && b.m_awoken && b.isActiveAndEnabled)
                {
                    b.m_started = true;
                    Lifecycle.Call(b, Lifecycle.For(b).Start);
                }
            }
            foreach (Behaviour b in list)
            {
                if (b.m_started && b.isActiveAndEnabled)
                {
                    Lifecycle.Call(b, Lifecycle.For(b).Update);
                }
            }
            CoroutineRunner.Run(false);
            Updated?.Invoke();
            foreach (Behaviour b in Behaviours())
            {
                if (b.m_started && b.isActiveAndEnabled)
                {
                    Lifecycle.Call(b, Lifecycle.For(b).LateUpdate);
                }
            }
            CoroutineRunner.Run(true);
            DestroyDue();
            Input.EndFrame();
        }

        /// <summary>Destroys every object now and clears the stand-in's static state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && (object)go.m_transform.m_parent == null)
                {
                    go.DestroyNow();
                }
            }
            s_objects = new List<GameObject>();
            s_behaviours = new List<Behaviour>();
            s_destroy = new List<KeyValuePair<Object, float>>();
            CoroutineRunner.Clear();
            SceneManager.ResetScenes();
            PlayerPrefs.ResetMemory();
            Input.ResetState();
            Time.ResetTime();
            Application.ResetState();
        }

        public static void SendApplicationPause(bool pause)
        {
            Broadcast(m => m.OnApplicationPause, pause);
        }

        public static void SendApplicationFocus(bool focus)
        {
            Broadcast(m => m.OnApplicationFocus, focus);
        }

        public static void SendApplicationQuit()
        {
            Broadcast(m => m.OnApplicationQuit, null);
        }

        private static void Broadcast(Func<Lifecycle.Messages, System.Reflection.MethodInfo> pick, object arg)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.isActiveAndEnabled)
                {
                    Lifecycle.Call(b, pick(Lifecycle.For(b)), arg);
                }
            }
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            s_objectsDirty = true;
        }

        internal static void Register(Behaviour b)
        {
            s_behaviours.Add(b);
        }

        internal static void Unregister(Behaviour b)
        {
            s_behavioursDirty = true;
        }

        /// <summary>Every object not destroyed (assets included), in order of making.</summary>
        internal static List<GameObject> LiveObjects()
        {
            if (s_objectsDirty)
            {
                s_objects.RemoveAll(o => o.m_destroyed);
                s_objectsDirty = false;
            }
            return new List<GameObject>(s_objects);
        }

        private static Behaviour[] Behaviours()
        {
            if (s_behavioursDirty)
            {
                s_behaviours.RemoveAll(b => b.m_destroyed);
                s_behavioursDirty = false;
            }
            return s_behaviours.ToArray();
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void DestroyDue()
        {
            if (s_destroy.Count == 0)
            {
                return;
            }
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            List<KeyValuePair<Object, float>> later = new List<KeyValuePair<Object, float>>();
            foreach (KeyValuePair<Object, float> p in s_destroy)
            {
                (p.Value <= Time.time ? due : later).Add(p);
            }
            s_destroy = later;
            foreach (KeyValuePair<Object, float> p in due)
            {
                if (!p.Key.m_destroyed)
                {
                    p.Key.DestroyNow();
                }
            }
        }
    }
}
