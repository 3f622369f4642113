// Stand-in for the Unity engine (UnityEngine): GameObject.
// Objects loaded as assets (prefabs from bundles or Resources) are not in any scene and get no
// lifecycle calls; their copies made by Instantiate are. An object born of a blank placeholder or
// of a prefab description is "lenient": Transform.Find makes a missing child and GetComponent adds
// a missing component, so the game's views find blank objects where the real assets are absent.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        private bool m_activeSelf = true;
        private int m_layer;
        private string m_tag = "Untagged";

        /// <summary>False for assets and for copies still being built; such objects never run lifecycle code.</summary>
        internal bool m_inWorld;

        /// <summary>Born of a placeholder or a prefab description (see the file comment).</summary>
        internal bool m_lenient;

        /// <summary>Handle of the scene the object belongs to.</summary>
        internal int m_scene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        /// <summary>Makes an object in the world (in the active scene) or an asset / copy in the making.</summary>
        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            m_transform = (Transform)Component.Create(typeof(Transform), this);
            m_components.Add(m_transform);
            m_inWorld = inWorld;
            m_scene = inWorld ? SceneManager.SceneForNewObjects : 0;
            PlayerLoop.Register(this);
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public Scene scene { get { return SceneManager.ByHandle(m_scene); } }

        public int layer
        {
            get { return m_layer; }
            set { m_layer = value; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any int is kept as the layer in this stub. Unity logs an error for a layer outside 0
            // to 31.
            set { m_tag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_inWorld || m_destroyed || !m_activeSelf)
                {
                    return false;
                }
                Transform p = m_transform.m_parent;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // Calling this on a destroyed object does nothing and raises no error in this stub.
            // Unity throws MissingReferenceException when a destroyed GameObject is used.
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            m_activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after)
            {
                Lifecycle.HierarchyActiveChanged(this, after);
            }
        }

        // ---- find ----

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.IndexOf('/') >= 0)
            {
                // a path: the object's own name and its parents' names from the end; a leading '/'
                // asks for the whole path from a root
                bool fromRoot = name[0] == '/';
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject go in PlayerLoop.LiveObjects())
                {
                    if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                    {
                        continue;
                    }
                    Transform t = go.m_transform;
                    int i = parts.Length - 2;
                    for (; i >= 0; i--)
                    {
                        t = t.m_parent;
                        if ((object)t == null || t.gameObject.name != parts[i])
                        {
                            break;
                        }
                    }
                    if (i < 0 && (!fromRoot || (object)t.m_parent == null))
                    {
                        return go;
                    }
                }
                return null;
            }
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                // A tag that is not defined finds nothing here and gives null. Unity throws for an
                // undefined tag.
                if (go.m_tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Adding to a destroyed object gives null here without any error. Unity throws
            // MissingReferenceException for a call on a destroyed GameObject.
            if (m_destroyed)
            {
                return null;
            }
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)a;
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && (object)GetComponentNoAdd(req) == null)
                    {
                        AddComponent(req);
                    }
                }
            }
            if (componentType == typeof(RectTransform))
            {
                if (!(m_transform is RectTransform))
                {
                    m_transform.ReplaceWith((RectTransform)Component.Create(typeof(RectTransform), this));
                }
                return m_transform;
            }
            if (componentType == typeof(Transform))
            {
                return m_transform;
            }
            Component c = Component.Create(componentType, this);
            m_components.Add(c);
            if (activeInHierarchy)
            {
                Lifecycle.ComponentAddedToActive(c);
            }
            return c;
        }

        internal Component GetComponentNoAdd(Type type)
        {
            for (int i = 0; i < m_components.Count; i++)
            {
                Component c = m_components[i];
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = GetComponentNoAdd(type);
            if ((object)c == null && m_lenient && !m_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                c = AddComponent(type);
            }
            return c;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            CollectComponents(this, typeof(T), list);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            CollectComponents(this, type, list);
            return list.ToArray();
        }

        private static void CollectComponents<T>(GameObject go, Type type, List<T> list)
        {
            foreach (Component c in go.m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    list.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)FindInChildren(this, typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return FindInChildren(this, type, includeInactive);
        }

        private static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return null;
            }
            Component c = go.GetComponentNoAdd(type);
            if ((object)c != null)
            {
                return c;
            }
            foreach (Transform child in go.m_transform.m_children)
            {
                c = FindInChildren(child.gameObject, type, includeInactive);
                if ((object)c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, typeof(T), includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            CollectComponents(go, type, list);
            foreach (Transform child in go.m_transform.m_children)
            {
                CollectInChildren(child.gameObject, type, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponentNoAdd(typeof(T));
                    if ((object)c != null)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }

        // ---- destroy / clone ----

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            List<GameObject> all = new List<GameObject>();
            Collect(this, all);
            if (activeInHierarchy)
            {
                Lifecycle.HierarchyActiveChanged(this, false);
            }
            foreach (GameObject go in all)
            {
                Lifecycle.DestroyComponents(go);
            }
            Transform p = m_transform.m_parent;
            if ((object)p != null)
            {
                p.m_children.Remove(m_transform);
                m_transform.m_parent = null;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                }
                go.m_destroyed = true;
                PlayerLoop.Unregister(go);
            }
        }

        internal static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_transform.m_children)
            {
                Collect(child.gameObject, all);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            m_activeSelf = value;
        }

        /// <summary>Puts a finished copy into the world: its scene, then Awake/OnEnable if active.</summary>
        internal void FinishClone()
        {
            Transform p = m_transform.m_parent;
            int scene = (object)p != null ? p.gameObject.m_scene : SceneManager.SceneForNewObjects;
            bool inWorld = (object)p == null || p.gameObject.m_inWorld;
            List<GameObject> all = new List<GameObject>();
            Collect(this, all);
            foreach (GameObject go in all)
            {
                go.m_inWorld = inWorld;
                go.m_scene = inWorld ? scene : 0;
            }
            if (activeInHierarchy)
            {
                Lifecycle.HierarchyActiveChanged(this, true);
            }
        }
    }
}
