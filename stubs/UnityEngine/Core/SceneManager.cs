// Stand-in for the Unity engine (UnityEngine.SceneManagement).
//
// LoadScene(name[, mode]) loads at the start of the next frame (PlayerLoop.Frame), as in Unity:
// Single destroys every root object that is not DontDestroyOnLoad, then a new empty scene with
// that name is made; the host fills it through the hook
//   SceneManager.SceneBuilder  (Action<string>, called with the scene name right after the scene
//   is made and before sceneLoaded; objects made during the call belong to the new scene),
// then sceneLoaded(scene, mode) is raised. Single also makes the new scene the active one.
// At start (and after PlayerLoop.Reset) there is one empty active scene named "Untitled".
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_handle;

        internal Scene(int handle)
        {
            m_handle = handle;
        }

        public int handle { get { return m_handle; } }

        public string name
        {
            get
            {
                SceneManager.SceneInfo s = SceneManager.Info(m_handle);
                return s != null ? s.Name : null;
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneManager.SceneInfo s = SceneManager.Info(m_handle);
                return s != null && s.Loaded;
            }
        }

        public bool IsValid()
        {
            return SceneManager.Info(m_handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (go.m_inWorld && go.m_scene == m_handle && (object)go.transform.m_parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public bool Equals(Scene other) { return m_handle == other.m_handle; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            public int Handle;
            public string Name;
            public bool Loaded;
        }

        private const int DontDestroyHandle = -1;
        private static int s_nextHandle = 1;
        private static List<SceneInfo> s_scenes = new List<SceneInfo>();
        private static SceneInfo s_dontDestroy = new SceneInfo { Handle = DontDestroyHandle, Name = "DontDestroyOnLoad", Loaded = true };
        private static int s_active;
        private static int s_building;
        private static List<KeyValuePair<string, LoadSceneMode>> s_pending = new List<KeyValuePair<string, LoadSceneMode>>();

        /// <summary>The host's scene contents: called with the scene name when a scene is made.</summary>
        public static Action<string> SceneBuilder;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            ResetScenes();
        }

        public static int sceneCount { get { return s_scenes.Count; } }

        /// <summary>The loaded scenes in order of loading (the DontDestroyOnLoad scene is not one of them).</summary>
        public static Scene GetSceneAt(int index)
        {
            return new Scene(s_scenes[index].Handle);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneInfo s = Info(scene.m_handle);
            if (s == null || !s.Loaded || s == s_dontDestroy)
            {
                return false;
            }
            s_active = s.Handle;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneInfo s in s_scenes)
            {
                if (s.Name == name)
                {
                    return new Scene(s.Handle);
                }
            }
            return new Scene(0);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Asks for the scene; it is loaded at the start of the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        internal static SceneInfo Info(int handle)
        {
            if (handle == DontDestroyHandle)
            {
                return s_dontDestroy;
            }
            foreach (SceneInfo s in s_scenes)
            {
                if (s.Handle == handle)
                {
                    return s;
                }
            }
            return null;
        }

        internal static Scene ByHandle(int handle)
        {
            return new Scene(handle);
        }

        /// <summary>The scene a new root object goes to: the one being built, else the active one.</summary>
        internal static int SceneForNewObjects
        {
            get { return s_building != 0 ? s_building : s_active; }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_inWorld)
            {
                Transform.SetScene(root, DontDestroyHandle);
            }
        }

        internal static void LoadPending()
        {
            while (s_pending.Count > 0)
            {
                KeyValuePair<string, LoadSceneMode> p = s_pending[0];
                s_pending.RemoveAt(0);
                Load(p.Key, p.Value);
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in PlayerLoop.LiveObjects())
                {
                    if (!go.m_destroyed && go.m_inWorld && go.m_scene != DontDestroyHandle && (object)go.transform.m_parent == null)
                    {
                        go.DestroyNow();
                    }
                }
                foreach (SceneInfo old in s_scenes)
                {
                    old.Loaded = false;
                }
                s_scenes.Clear();
            }
            SceneInfo s = new SceneInfo { Handle = s_nextHandle++, Name = name, Loaded = true };
            s_scenes.Add(s);
            if (mode == LoadSceneMode.Single)
            {
                s_active = s.Handle;
            }
            s_building = s.Handle;
            try
            {
                SceneBuilder?.Invoke(name);
            }
            finally
            {
                s_building = 0;
            }
            sceneLoaded?.Invoke(new Scene(s.Handle), mode);
        }

        internal static void ResetScenes()
        {
            s_scenes = new List<SceneInfo>();
            s_pending = new List<KeyValuePair<string, LoadSceneMode>>();
            SceneInfo first = new SceneInfo { Handle = s_nextHandle++, Name = "Untitled", Loaded = true };
            s_scenes.Add(first);
            s_active = first.Handle;
            s_building = 0;
            sceneLoaded = null;
        }
    }
}
