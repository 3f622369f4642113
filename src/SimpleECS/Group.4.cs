/*
 * Keeps the entities whose four components are all attached and enabled, as rows packed in
 * Processors[0..ProcessorCount), with entityLookup mapping entity id to row index. The first
 * Instance read builds the group, offers it every entity already in each of the four single-type
 * groups, and subscribes to their enable and disable callbacks. From then on a row is added when
 * the last of the four becomes enabled and dropped when any one is disabled. AddGroupCallback and
 * RemoveGroupCallback report the four components of an entity as it joins or leaves.
 */
using System;
using System.Collections.Generic;

namespace SimpleECS
{
    /// <summary>
    /// Same as the three-component group, for four components.
    /// </summary>
    public class Group<C1, C2, C3, C4> : Group
     where C1 : EntityComponent<C1>
     where C2 : EntityComponent<C2>
     where C3 : EntityComponent<C3>
     where C4 : EntityComponent<C4>
    {
        private static Group<C1, C2, C3, C4> _i;
        public static Group<C1, C2, C3, C4> Instance
        {
            get
            {
                if (_i == null && EntityManager.Loaded)
                {
                    _i = EntityManager.Instance.GetGroup<C1, C2, C3, C4>();
                    // An entity holding all four is offered up to four times here; the
                    // entityLookup check in OnEnableComponent turns every repeat into a no-op.
                    _i.AddEntities(Group<C1>.Instance.GetEntities());
                    _i.AddEntities(Group<C2>.Instance.GetEntities());
                    _i.AddEntities(Group<C3>.Instance.GetEntities());
                    _i.AddEntities(Group<C4>.Instance.GetEntities());
                    Group<C1>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C2>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C3>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C4>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
                    Group<C1>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                    Group<C2>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                    Group<C3>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                    Group<C4>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
                }
                return _i;
            }
        }
        public int ProcessorCount;
        public Processor<C1, C2, C3, C4>[] Processors = new Processor<C1, C2, C3, C4>[8];
        private Dictionary<int, int> entityLookup = new Dictionary<int, int>();
        /// <summary>
        /// Scratch row filled through the out arguments of TryGetEnabled; if a test fails partway
        /// it is left half filled but is never stored.
        /// </summary>
        private Processor<C1, C2, C3, C4> newProcessor;
        public Action<C1, C2, C3, C4> AddGroupCallback;
        public Action<C1, C2, C3, C4> RemoveGroupCallback;

        public void OnEnableComponent(Entity e)
        {
            if (entityLookup.ContainsKey(e.ID)) return;
            // The check stops at the first component that is missing or disabled, so only complete
            // entities get a row.
            if (!e.TryGetEnabled(out newProcessor.c1) ||
                !e.TryGetEnabled(out newProcessor.c2) ||
                !e.TryGetEnabled(out newProcessor.c3) ||
                !e.TryGetEnabled(out newProcessor.c4)) return;
            if (ProcessorCount == Processors.Length)
            {
                Array.Resize(ref Processors, Processors.Length * 2);
            }
            newProcessor.id = e.ID;
            Processors[ProcessorCount] = newProcessor;
            entityLookup.Add(e.ID, ProcessorCount);
            ProcessorCount++;
            if (AddGroupCallback != null)
                AddGroupCallback(newProcessor.c1, newProcessor.c2, newProcessor.c3, newProcessor.c4);
        }

        public void OnDisableComponent(Entity e)
        {
            int index;
            if (!entityLookup.TryGetValue(e.ID, out index))
            {
                return;
            }
            // Swap-remove: the last row fills the gap, and its lookup entry is repointed before
            // the Remove, so removing the last row itself still ends with its id gone. Example:
            // rows A, B, C; removing A puts C at index 0, sets lookup[C] to 0 and leaves count 2.
            var last = Processors[ProcessorCount - 1];
            Processors[index] = last;
            entityLookup[last.id] = index;
            ProcessorCount--;
            entityLookup.Remove(e.ID);
            // Single-type groups run this callback after clearing Enabled but before freeing the
            // slot, so Get still returns all four components, including the one being disabled.
            if (RemoveGroupCallback != null)
                RemoveGroupCallback(e.Get<C1>(), e.Get<C2>(), e.Get<C3>(), e.Get<C4>());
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
        /// <summary>
        /// Passes both handlers to Unsubscribe for each component type, then clears the cached
        /// instance so the next Instance read builds and seeds a fresh group.
        /// </summary>
        public override void Destroy()
        {
            Unsubscribe<C1>(OnEnableComponent, OnDisableComponent);
            Unsubscribe<C2>(OnEnableComponent, OnDisableComponent);
            Unsubscribe<C3>(OnEnableComponent, OnDisableComponent);
            Unsubscribe<C4>(OnEnableComponent, OnDisableComponent);
            _i = null;
        }
    }
}
