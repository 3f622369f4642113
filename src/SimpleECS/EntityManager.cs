/*
 * Keeps the global ECS state for a Unity scene: a table giving each concrete EntityComponent
 * subclass a numeric id, the list of registered systems, and the cached component groups.
 * Initialize must run first; it fills the id table and sets the static Loaded flag, which the
 * combined-group Instance getters check before they build anything. Systems are hooked into two
 * multicast delegates that Update and FixedUpdate invoke. Groups are recorded in GroupLookup
 * through GetGroup, so Dispose can destroy them all and reset Loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BelriLix;

namespace SimpleECS
{
    public class EntityManager : Singleton<EntityManager>
    {
        /// <summary>
        /// Static so the Group Instance getters can check it without an instance; they build
        /// nothing while it is false. Initialize sets it and Dispose clears it.
        /// </summary>
        public static bool Loaded = false;
        private int m_sysId = 0;
        /// <summary>
        /// Pre-increments, so the first system id is 1. Dispose does not reset the counter, so ids
        /// keep rising after a Dispose.
        /// </summary>
        private int NewSystemId
        {
            get
            {
                return ++m_sysId;
            }
        }
        /// <summary>
        /// Stays -1 until Initialize has counted the component types.
        /// </summary>
        private int ComponentCount = -1;
        public int TotalEntityCount = 0;
        private int newEntityId = 0;
        /// <summary>
        /// Each read consumes an id: the first read returns 1 and the next returns 2. Read it once
        /// per entity and keep the value.
        /// </summary>
        public int GetEntityID { get { return ++newEntityId; } }
        /// <summary>
        /// Maps each concrete EntityComponent subclass to its id, assigned in discovery order
        /// starting at 0.
        /// </summary>
        public Dictionary<Type, int> componentIDLookup = new Dictionary<Type, int>();

        /// <summary>
        /// Both start as empty delegates, so Update and FixedUpdate can invoke them when no system
        /// is registered.
        /// </summary>
        public Action UpdateCallback = () => { };
        public Action FixedUpdateCallback = () => { };
        private List<EntitySystem> m_sys = new List<EntitySystem>();
        public Dictionary<Type, Group> GroupLookup = new Dictionary<Type, Group>();

        public void Initialize()
        {
            // Guards against rescanning; a second scan would call Add with a type already present,
            // which throws.
            if (Loaded) return;
            Loaded = true;
            Type[] types;
            var assebmmlys = System.AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembmly in assebmmlys)
            {
                types = assembmly.GetTypes();
                foreach (Type type in types)
                {
                    if (type.IsSubclassOf(typeof(EntityComponent)) && !type.IsAbstract)
                    {
                        // The id is the count before adding, so ids run 0, 1, 2 with no gaps; with
                        // three component types, ComponentCount ends at 3.
                        componentIDLookup.Add(type, componentIDLookup.Count);
                    }
                }
            }
            ComponentCount = componentIDLookup.Count;
        }

        public T RegisterComponent<T>(GameObject entity) where T : EntityComponent<T>
        {
            if (entity == null) return null;
            var component = entity.GetComponent<T>();
            // An existing component is returned unchanged, so calling this twice never initializes
            // or enables it twice.
            if (component != null) return component;
            component = entity.AddComponent<T>();
            // Initialize runs before EnableComponent on the newly added component.
            component.Initialize();
            component.EnableComponent();
            return component;
        }

        public void RemoveComponent<T>(GameObject entity) where T : EntityComponent<T>
        {
            var component = entity.GetComponent<T>();
            if (component != null)
            {
                // Disables before destroying, then removes the Unity component itself.
                component.DisableComponent();
                component.DestroyComponent();
                GameObject.Destroy(component);
            }


        }

        public void RegisterSystem<T>() where T : EntitySystem, new()
        {
            var system = new T();
            // Initialize runs before the Has...Event flags are read, and OnRegisted runs only
            // after the system is subscribed and listed.
            system.Initialize(NewSystemId);
            if (system.HasUpdateEvent)
                UpdateCallback += system.UpdateSystem;
            if (system.HasFixeUpdateEvent)
                FixedUpdateCallback += system.FixedUpdateSystem;
            // Registering the same type twice keeps both instances, and both receive updates.
            m_sys.Add(system);
            system.OnRegisted();
        }
        public T GetSystem<T>() where T : EntitySystem, new()
        {
            // Searches from the end and compares exact runtime types, so the most recently
            // registered instance of T is returned and subclasses of T do not match. Returns null
            // when nothing matches.
            for (int i = m_sys.Count - 1; i >= 0; --i)
            {
                var system = m_sys[i];
                if (typeof(T) == system.GetType())
                {
                    return (T)system;
                }
            }
            return null;
        }
        public void RemoveSystem<T>() where T : EntitySystem, new()
        {
            // Removes only the newest instance of exactly T; older duplicates stay registered and
            // subscribed.
            for (int i = m_sys.Count - 1; i >= 0; --i)
            {
                var system = m_sys[i];
                if (typeof(T) == system.GetType())
                {
                    if (system.HasUpdateEvent)
                        UpdateCallback -= system.UpdateSystem;
                    if (system.HasFixeUpdateEvent)
                        FixedUpdateCallback -= system.FixedUpdateSystem;
                    system.OnRemove();
                    m_sys.Remove(system);
                    return;
                }
            }
        }

        public void RemoveSystem(int systemId)
        {
            // Matches on the id handed out by NewSystemId; an unknown id leaves everything
            // unchanged.
            for (int i = m_sys.Count - 1; i >= 0; --i)
            {
                var system = m_sys[i];
                if (system.Id == systemId)
                {
                    if (system.HasUpdateEvent)
                        UpdateCallback -= system.UpdateSystem;
                    if (system.HasFixeUpdateEvent)
                        FixedUpdateCallback -= system.FixedUpdateSystem;
                    system.OnRemove();
                    m_sys.Remove(system);
                    break;
                }
            }
        }

        public void Update()
        {
            UpdateCallback();
        }

        public void FixedUpdate()
        {
            FixedUpdateCallback();
        }

        public void Dispose()
        {
            UpdateCallback = null;
            FixedUpdateCallback = null;
            Loaded = false;
            // Loaded is already false here, so the combined-group Instance getters will not
            // rebuild a destroyed group until Initialize runs again.
            foreach (var group in GroupLookup.Values) group.Destroy();
            GroupLookup.Clear();
            componentIDLookup.Clear();
            m_sys.Clear();
        }

        public int GetComponentCount()
        {
            return ComponentCount;
        }

        /// <summary>
        /// Returns -1 for a type that is not in the table, for example before Initialize has run.
        /// </summary>
        private int GetEntityComponentID<C>()
        {
            int id;
            if (componentIDLookup.TryGetValue(typeof(C), out id))
            {
                return id;
            }
            else
            {
                return -1;
            }
        }

        public Group<C> GetGroup<C>()
            where C : EntityComponent<C>
        {
            // Each call builds a new group and overwrites the entry for its closed generic type,
            // so GroupLookup holds at most one group per combination; the combined-group Instance
            // getters call these once and cache the result.
            var group = new Group<C>(GetEntityComponentID<C>());
            GroupLookup[typeof(Group<C>)] = group;
            return group;
        }

        public Group<C1, C2> GetGroup<C1, C2>()
            where C1 : EntityComponent<C1>
            where C2 : EntityComponent<C2>
        {
            // Unlike the single-type overload, no component id is passed here.
            var group = new Group<C1, C2>();
            GroupLookup[typeof(Group<C1, C2>)] = group;
            return group;
        }

        public Group<C1, C2, C3> GetGroup<C1, C2, C3>()
           where C1 : EntityComponent<C1>
           where C2 : EntityComponent<C2>
           where C3 : EntityComponent<C3>
        {
            var group = new Group<C1, C2, C3>();
            GroupLookup[typeof(Group<C1, C2, C3>)] = group;
            return group;
        }

        public Group<C1, C2, C3, C4> GetGroup<C1, C2, C3, C4>()
          where C1 : EntityComponent<C1>
          where C2 : EntityComponent<C2>
          where C3 : EntityComponent<C3>
          where C4 : EntityComponent<C4>
        {
            var group = new Group<C1, C2, C3, C4>();
            GroupLookup[typeof(Group<C1, C2, C3, C4>)] = group;
            return group;
        }

        public Group<C1, C2, C3, C4, C5> GetGroup<C1, C2, C3, C4, C5>()
         where C1 : EntityComponent<C1>
         where C2 : EntityComponent<C2>
         where C3 : EntityComponent<C3>
         where C4 : EntityComponent<C4>
         where C5 : EntityComponent<C5>
        {
            var group = new Group<C1, C2, C3, C4, C5>();
            GroupLookup[typeof(Group<C1, C2, C3, C4, C5>)] = group;
            return group;
        }
    }
}
