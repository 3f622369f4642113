// Stand-in for the Unity engine (UnityEngine): the script lifecycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause/Focus/Quit), found by reflection on
// private, protected or public instance methods of the behaviour's class and its bases, as Unity
// does. Messages are looked up on every Behaviour, so a stand-in component (an Animator, say) may
// get per-frame work simply by declaring a private Update().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
            public MethodInfo OnApplicationPause, OnApplicationFocus, OnApplicationQuit;
        }

        private static readonly Dictionary<Type, Messages> s_tables = new Dictionary<Type, Messages>();

        internal static Messages For(Behaviour b)
        {
            if (b.m_messages == null)
            {
                Type type = b.GetType();
                Messages m;
                if (!s_tables.TryGetValue(type, out m))
                {
                    m = new Messages
                    {
                        Awake = Find(type, "Awake", null),
                        OnEnable = Find(type, "OnEnable", null),
                        Start = Find(type, "Start", null),
                        Update = Find(type, "Update", null),
                        LateUpdate = Find(type, "LateUpdate", null),
                        OnDisable = Find(type, "OnDisable", null),
                        OnDestroy = Find(type, "OnDestroy", null),
                        OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool)),
                        OnApplicationFocus = Find(type, "OnApplicationFocus", typeof(bool)),
                        OnApplicationQuit = Find(type, "OnApplicationQuit", null),
                    };
                    s_tables[type] = m;
                }
                b.m_messages = m;
            }
            return b.m_messages;
        }

        private static MethodInfo Find(Type type, string name, Type arg)
        {
            Type[] args = arg == null ? Type.EmptyTypes : new[] { arg };
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (mi != null && !mi.IsAbstract && !mi.ContainsGenericParameters)
                {
                    return mi;
                }
            }
            return null;
        }

        /// <summary>Calls one message; an exception is logged and the loop goes on, as in Unity.</summary>
        internal static void Call(Behaviour b, MethodInfo mi, object arg = null)
        {
            if (mi == null)
            {
                return;
            }
            try
            {
                object r = mi.Invoke(b, arg == null ? null : new[] { arg });
                // Any message that returns an IEnumerator is started as a coroutine here, even
                // Update or LateUpdate. Unity runs Start as a coroutine this way, but not Update
                // or LateUpdate.
                if (r is IEnumerator routine && b is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static void Awake(Behaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, For(b).Awake);
            }
        }

        internal static void ComponentAddedToActive(Component c)
        {
            if (c is Behaviour b)
            {
                Awake(b);
                if (b.m_enabled && !b.m_destroyed && b.m_gameObject.activeInHierarchy)
                {
                    Call(b, For(b).OnEnable);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            Awake(b);
            Call(b, enabled ? For(b).OnEnable : For(b).OnDisable);
        }

        /// <summary>
        /// root's activeInHierarchy has just become 'active': walks the part of its hierarchy that
        /// changes with it (children that are themselves inactive stay as they were).
        /// </summary>
        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            List<GameObject> changed = new List<GameObject>();
            Gather(root, changed, true);
            foreach (GameObject go in changed)
            {
                Component[] comps = go.m_components.ToArray();
                foreach (Component c in comps)
                {
                    if (!(c is Behaviour b) || b.m_destroyed)
                    {
                        continue;
                    }
                    if (active)
                    {
                        if (!go.activeInHierarchy)
                        {
                            break;
                        }
                        Awake(b);
                        if (b.m_enabled && !b.m_destroyed && go.activeInHierarchy)
                        {
                            Call(b, For(b).OnEnable);
                        }
                    }
                    else
                    {
                        if (b is MonoBehaviour mb)
                        {
                            mb.StopAllCoroutines();
                        }
                        if (b.m_enabled && b.m_awoken)
                        {
                            Call(b, For(b).OnDisable);
                        }
                    }
                }
            }
        }

        private static void Gather(GameObject go, List<GameObject> list, bool isRoot)
        {
            if (!isRoot && !go.activeSelf)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                Gather(child.gameObject, list, false);
            }
        }

        /// <summary>OnDestroy for every behaviour of an object being destroyed (OnDisable ran before).</summary>
        internal static void DestroyComponents(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b && !b.m_destroyed)
                {
                    if (b is MonoBehaviour mb)
                    {
                        mb.StopAllCoroutines();
                    }
                    if (b.m_awoken)
                    {
                        Call(b, For(b).OnDestroy);
                    }
                    PlayerLoop.Unregister(b);
                }
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                }
                if (b.m_enabled && b.m_awoken && b.m_gameObject.activeInHierarchy)
                {
                    Call(b, For(b).OnDisable);
                }
                if (b.m_awoken)
                {
                    Call(b, For(b).OnDestroy);
                }
                PlayerLoop.Unregister(b);
            }
        }
    }
}
