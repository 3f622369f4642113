/*
 * Keeps a packed array of processors for entities whose five components are all enabled, plus a
 * map from entity ID to array slot. The singleton seeds itself from the five single-component
 * groups and subscribes to their enable and disable callbacks, so membership updates whenever one
 * of those components changes. Adds go in at ProcessorCount, doubling the array when it is full. A
 * removal moves the last entry into the freed slot, so order is not kept and only slots below
 * ProcessorCount are live.
 */
using System;
using System.Collections.Generic;

namespace SimpleECS
{
	
	public class Group<C1, C2, C3, C4, C5> : Group where C1 : EntityComponent<C1> where C2 : EntityComponent<C2> where C3 : EntityComponent<C3> where C4 : EntityComponent<C4> where C5 : EntityComponent<C5>
	{
		private static Group<C1, C2, C3, C4, C5> _i;
		public int ProcessorCount;
		public Processor<C1, C2, C3, C4, C5>[] Processors = new Processor<C1, C2, C3, C4, C5>[8];
		private Processor<C1, C2, C3, C4, C5> newProcessor;
		/// <summary>
		/// Maps an entity ID to its index in Processors. It must be updated on every move so that a
		/// removal can find its slot without scanning.
		/// </summary>
		private Dictionary<int, int> entityLookup = new Dictionary<int, int>();
        public Action<C1, C2, C3, C4, C5> AddGroupCallback;
        public Action<C1, C2, C3, C4, C5> RemoveGroupCallback;

        public Group () { }

		public static Group<C1, C2, C3, C4, C5> Instance
		{
			get
			{
				// Built lazily on first access. It stays null until EntityManager is loaded.
				// An entity listed in several single-component groups is added once, because
				// OnEnableComponent skips known IDs and entities missing any component.
				if (_i == null && EntityManager.Loaded)
				{
					_i = BelriLix.Singleton<EntityManager>.Instance.GetGroup<C1, C2, C3, C4, C5>();
					_i.AddEntities(Group<C1>.Instance.GetEntities());
					_i.AddEntities(Group<C2>.Instance.GetEntities());
					_i.AddEntities(Group<C3>.Instance.GetEntities());
					_i.AddEntities(Group<C4>.Instance.GetEntities());
					_i.AddEntities(Group<C5>.Instance.GetEntities());
					Group<C1>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
					Group<C2>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
					Group<C3>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
					Group<C4>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
					Group<C5>.Instance.EnabledComponentEntityCallback += _i.OnEnableComponent;
					Group<C1>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
					Group<C2>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
					Group<C3>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
					Group<C4>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
					Group<C5>.Instance.DisabledComponentEntityCallback += _i.OnDisableComponent;
				}
				return _i;
			}
		}

        public void OnEnableComponent(Entity e)
		{
			if (entityLookup.ContainsKey(e.ID) == true)
			{
				return;
			}
			// newProcessor is filled through the out parameters. If any component is missing or
			// disabled, the entity is not added, and the partly filled scratch value is
			// overwritten on the next attempt.
			if (e.TryGetEnabled<C1>(out newProcessor.c1) == false || e.TryGetEnabled<C2>(out newProcessor.c2) == false || e.TryGetEnabled<C3>(out newProcessor.c3) == false || e.TryGetEnabled<C4>(out newProcessor.c4) == false || e.TryGetEnabled<C5>(out newProcessor.c5) == false)
			{
				return;
			}
			if (ProcessorCount == Processors.Length)
			{
				// Capacity grows 8, 16, 32 and so on: the ninth entity finds ProcessorCount 8
				// equal to the length, so the array doubles before it is stored.
				Array.Resize(ref Processors, Processors.Length * 2);
			}
			newProcessor.id = e.ID;
			Processors[ProcessorCount] = newProcessor;
			entityLookup.Add(e.ID, ProcessorCount);
            ProcessorCount++;
            if (AddGroupCallback != null)
            {
                AddGroupCallback(newProcessor.c1, newProcessor.c2, newProcessor.c3, newProcessor.c4, newProcessor.c5);
            }
        }

		public void OnDisableComponent(Entity e)
		{
			int num;
			if (entityLookup.TryGetValue(e.ID, out num) == false)
			{
				return;
			}
			// Swap-remove: with A, B and C in slots 0 to 2, removing A moves C into slot 0, points
			// C's lookup at 0 and drops the count to 2.
			Processor<C1, C2, C3, C4, C5> processor = Processors[ProcessorCount - 1];
			Processors[num] = processor;
			entityLookup[processor.id] = num;
			ProcessorCount--;
			// This comes after the lookup update so that removing the last entry, whose lookup was
			// just rewritten to its own slot, still ends with its ID gone.
			entityLookup.Remove(e.ID);
            if (RemoveGroupCallback != null)
            {
                RemoveGroupCallback(e.Get<C1>(), e.Get<C2>(), e.Get<C3>(), e.Get<C4>(), e.Get<C5>());
            }
        }

		private void AddEntities(List<Entity> e)
		{
			for (int i = 0; i < e.Count; i++)
			{
                this.OnEnableComponent(e[i]);
			}
		}

		public override void Destroy()
		{
			Unsubscribe<C1>(OnEnableComponent, OnDisableComponent);
			Unsubscribe<C2>(OnEnableComponent, OnDisableComponent);
			Unsubscribe<C3>(OnEnableComponent, OnDisableComponent);
			Unsubscribe<C4>(OnEnableComponent, OnDisableComponent);
			Unsubscribe<C5>(OnEnableComponent, OnDisableComponent);
			// Clearing the singleton lets the next Instance access rebuild the group and
			// resubscribe from the current component groups.
			_i = null;
		}

		public override int Count
		{
			get
			{
				return ProcessorCount;
			}
		}
    }
}
