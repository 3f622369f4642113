/*
 * Maintains, for each combination of two or three component types, a packed array of the entities
 * that currently have all of those components enabled. Each combined group is a lazily built
 * static instance that seeds itself from the single-type groups' entity lists and then follows
 * their enable and disable callbacks, so membership changes as components change. Removal swaps
 * the last entry into the vacated slot, keeping the array dense, with a dictionary from entity ID
 * to slot. Destroy detaches the callbacks and clears the cached instance; the Group base type lets
 * the manager hold and destroy every kind together.
 */
using System;
using System.Collections.Generic;

namespace SimpleECS
{

    /// <summary>
    /// Non-generic base, so GroupLookup can hold every group kind; the defaults give a zero count
    /// and a Destroy that does nothing.
    /// </summary>
    public class Group
    {
        public virtual int Count { get { return 0; } }
        public virtual void Destroy(){}

        /// <summary>
        /// Detaches one combined group's handlers from the single-type group of T, skipping it when
        /// that group's Instance is null.
        /// </summary>
        protected static void Unsubscribe<T>(Action<Entity> onEnable, Action<Entity> onDisable) where T : EntityComponent<T>
        {
            Group<T> g = Group<T>.Instance;
            if (g != null)
            {
                g.EnabledComponentEntityCallback -= onEnable;
                g.DisabledComponentEntityCallback -= onDisable;
            }
        }
    }

    public class Group<C1, C2> : Group
     where C1 : EntityComponent<C1>
     where C2 : EntityComponent<C2>
    {
        private static Group<C1, C2> _i;
        public static Group<C1, C2> Instance
        {
            get
            {
                // Builds the group only on the first read while the manager is loaded; otherwise
                // it returns the cached instance, or null if nothing is cached and Loaded is
                // false.
                if (_i == null && EntityManager.Loaded)
                {
                    _i = EntityManager.Instance.GetGroup<C1, C2>();
                    // Seeding runs before subscribing. An entity listed by both single groups is
                    // stored once, since OnEnableComponent skips IDs already in entityLookup.
                    _i.AddEntities(Group<C1>.Instance.GetEntities());
                    _i.AddEntities(Group<C2>.Instance.GetEntities());
                    // Subscribing to both types means that enabling or disabling either component
                    // re-checks the entity.
                    Group<C1>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C2>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C1>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                    Group<C2>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                }
                return _i;
            }
        }
        public int ProcessorCount;
        /// <summary>
        /// Starts with 8 slots and doubles when full: 8, 16, 32. Only the first ProcessorCount
        /// entries are live.
        /// </summary>
        public Processor<C1, C2>[] Processors = new Processor<C1, C2>[8];
        /// <summary>
        /// Maps an entity ID to its slot in Processors.
        /// </summary>
        private Dictionary<int, int> entityLookup = new Dictionary<int, int>();
        /// <summary>
        /// Scratch value whose fields TryGetEnabled writes directly; it is stored only once every
        /// component has been found.
        /// </summary>
        private Processor<C1, C2> newProcessor;
        public Action<C1, C2> AddGroupCallback;
        public Action<C1, C2> RemoveGroupCallback;

        private void AddEntities(List<Entity> e)
        {
            for (int i = 0; i < e.Count; ++i)
            {
                OnEnableComponent(e[i]);
            }
        }

        public void OnEnableComponent(Entity e)
        {
            if (entityLookup.ContainsKey(e.ID)) return;
            // Every component must be enabled. If the first lookup succeeds and the second fails,
            // the entity is not added.
            if (!e.TryGetEnabled(out newProcessor.c1) ||
                !e.TryGetEnabled(out newProcessor.c2)) return;
            if (ProcessorCount == Processors.Length)
            {
                Array.Resize(ref Processors, Processors.Length * 2);
            }
            newProcessor.id = e.ID;
            Processors[ProcessorCount] = newProcessor;
            // Recorded at the current count, so the new slot is at the end of the live range.
            entityLookup.Add(e.ID, ProcessorCount);
            ProcessorCount++;
            if (AddGroupCallback != null)
                AddGroupCallback(newProcessor.c1, newProcessor.c2);
        }

        public void OnDisableComponent(Entity e)
        {
            int index;
            if (!entityLookup.TryGetValue(e.ID, out index))
            {
                return;
            }
            // Swap removal: the last live entry moves into the freed slot. With A, B and C in
            // slots 0 to 2, removing A puts C in slot 0 and sets its lookup to 0, and the count
            // drops to 2. The order of members is not kept.
            var last = Processors[ProcessorCount - 1];
            Processors[index] = last;
            entityLookup[last.id] = index;
            ProcessorCount--;
            // Removal comes after the index update, so when the removed entity was itself the last
            // entry, its lookup entry is still deleted rather than left pointing at the freed
            // slot.
            entityLookup.Remove(e.ID);
            // The components are read from the entity, not from the stored entry.
            if (RemoveGroupCallback != null)
                RemoveGroupCallback(e.Get<C1>(), e.Get<C2>());
        }

        public override int Count
        {
            get
            {
                return ProcessorCount;
            }
        }
        /// <summary>
        /// Leaves the single-component groups' callbacks and drops the cached instance. The next
        /// Instance read builds a new group.
        /// </summary>
        public override void Destroy()
        {
            Unsubscribe<C1>(OnEnableComponent, OnDisableComponent);
            Unsubscribe<C2>(OnEnableComponent, OnDisableComponent);
            _i = null;
        }
    }

    public class Group<C1, C2, C3> : Group
     where C1 : EntityComponent<C1>
     where C2 : EntityComponent<C2>
     where C3 : EntityComponent<C3>
    {
        private static Group<C1, C2, C3> _i;
        public static Group<C1, C2, C3> Instance
        {
            get
            {
                // Same lazy build as the two-type group, seeding from all three single groups
                // before subscribing to each of them.
                if (_i == null && EntityManager.Loaded)
                {
                    _i = EntityManager.Instance.GetGroup<C1, C2, C3>();
                    _i.AddEntities(Group<C1>.Instance.GetEntities());
                    _i.AddEntities(Group<C2>.Instance.GetEntities());
                    _i.AddEntities(Group<C3>.Instance.GetEntities());
                    Group<C1>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C2>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C3>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C1>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                    Group<C2>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                    Group<C3>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                }
                return _i;
            }
        }
        public int ProcessorCount;
        public Processor<C1, C2, C3>[] Processors = new Processor<C1, C2, C3>[8];
        private Dictionary<int, int> entityLookup = new Dictionary<int, int>();
        private Processor<C1, C2, C3> newProcessor;
        public Action<C1, C2, C3> AddGroupCallback;
        public Action<C1, C2, C3> RemoveGroupCallback;

        public void OnEnableComponent(Entity e)
        {
            if (entityLookup.ContainsKey(e.ID)) return;
            // All three components must be enabled; disabling any one of them later removes the
            // entity through OnDisableComponent.
            if (!e.TryGetEnabled(out newProcessor.c1) ||
                !e.TryGetEnabled(out newProcessor.c2) ||
                !e.TryGetEnabled(out newProcessor.c3)) return;
            if (ProcessorCount == Processors.Length)
            {
                Array.Resize(ref Processors, Processors.Length * 2);
            }
            newProcessor.id = e.ID;
            Processors[ProcessorCount] = newProcessor;
            entityLookup.Add(e.ID, ProcessorCount);
            ProcessorCount++;
            if (AddGroupCallback != null)
                AddGroupCallback(newProcessor.c1, newProcessor.c2, newProcessor.c3);
        }

        public void OnDisableComponent(Entity e)
        {
            int index;
            if (!entityLookup.TryGetValue(e.ID, out index))
            {
                return;
            }
            // Same swap removal as the two-type group, including deleting the lookup entry only
            // after the moved entry's index is updated.
            var last = Processors[ProcessorCount - 1];
            Processors[index] = last;
            entityLookup[last.id] = index;
            ProcessorCount--;
            entityLookup.Remove(e.ID);
            if (RemoveGroupCallback != null)
                RemoveGroupCallback(e.Get<C1>(), e.Get<C2>(), e.Get<C3>());
        }

        private void AddEntities(List<Entity> e)
        {
            for (int i = 0; i < e.Count; ++i)
            {
                OnEnableComponent(e[i]);
            }
        }

        public override int Count
        {
            get
            {
                return ProcessorCount;
            }
        }
        public override void Destroy()
        {
            // Detaches from all three single-type groups, then drops the cache, so the next
            // Instance read while loaded builds a fresh group.
            Unsubscribe<C1>(OnEnableComponent, OnDisableComponent);
            Unsubscribe<C2>(OnEnableComponent, OnDisableComponent);
            Unsubscribe<C3>(OnEnableComponent, OnDisableComponent);
            _i = null;
        }
    }

}
