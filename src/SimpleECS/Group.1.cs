using System;
using System.Collections.Generic;

namespace SimpleECS
{
    /// <summary>
    /// The enabled components of one type, packed in Components[0..Count). The multi-component
    /// groups follow its enable and disable callbacks.
    /// </summary>
    public class Group<C> : Group where C : EntityComponent<C>
    {
        private static Group<C> _i;
        public static Group<C> Instance
        {
            get
            {
                // Built on the first read after Initialize. Before that the getter returns null.
                if (_i == null && EntityManager.Loaded)
                {
                    _i = EntityManager.Instance.GetGroup<C>();
                }
                return _i;
            }
        }

        /// <summary>
        /// The component type id, -1 when C has none.
        /// </summary>
        public readonly int ID;
        public int ComponentCount;
        /// <summary>
        /// Starts at 8 and doubles when full.
        /// </summary>
        public C[] Components = new C[8];
        /// <summary>
        /// Maps an entity id to its index in Components.
        /// </summary>
        private Dictionary<int, int> entityLookup = new Dictionary<int, int>();
        public Action<Entity> EnabledComponentEntityCallback = e => { };
        public Action<Entity> DisabledComponentEntityCallback = e => { };

        public Group(int id)
        {
            ID = id;
        }

        public void EnableComponent(C component)
        {
            var e = component.entity;
            if (entityLookup.ContainsKey(e.ID)) return;
            if (ComponentCount == Components.Length)
            {
                Array.Resize(ref Components, Components.Length * 2);
            }
            Components[ComponentCount] = component;
            entityLookup.Add(e.ID, ComponentCount);
            ComponentCount++;
            EnabledComponentEntityCallback(e);
        }

        public void DisableComponent(C component)
        {
            var e = component.entity;
            int index;
            if (!entityLookup.TryGetValue(e.ID, out index)) return;
            // Swap-remove, as in the multi-component groups: the repoint comes before the Remove.
            var last = Components[ComponentCount - 1];
            Components[index] = last;
            entityLookup[last.entity.ID] = index;
            ComponentCount--;
            Components[ComponentCount] = null;
            entityLookup.Remove(e.ID);
            DisabledComponentEntityCallback(e);
        }

        /// <summary>
        /// The entities of the enabled components.
        /// </summary>
        public List<Entity> GetEntities()
        {
            var entities = new List<Entity>(ComponentCount);
            for (int i = 0; i < ComponentCount; ++i)
            {
                entities.Add(Components[i].entity);
            }
            return entities;
        }

        public override int Count
        {
            get
            {
                return ComponentCount;
            }
        }

        /// <summary>
        /// Only drops the cached instance. The next Instance read builds a new group.
        /// </summary>
        public override void Destroy()
        {
            _i = null;
        }
    }
}
