using System;

namespace SimpleECS
{
    /// <summary>
    /// A system: EntityManager gives it an id in Initialize and chains UpdateSystem into its
    /// update when Initialize has added an update.
    /// </summary>
    public class EntitySystem
    {
        private Action m_update;

        public int Id { get; private set; }
        public bool HasUpdateEvent { get; private set; }
        /// <summary>
        /// No system adds a fixed update, so this stays false.
        /// </summary>
        public bool HasFixeUpdateEvent { get; private set; }

        public virtual void Initialize(int id)
        {
            Id = id;
        }

        public virtual void OnRegisted()
        {
        }

        public virtual void OnRemove()
        {
        }

        /// <summary>
        /// Runs every added update once.
        /// </summary>
        public void UpdateSystem()
        {
            m_update();
        }

        public void FixedUpdateSystem()
        {
        }

        /// <summary>
        /// Each UpdateSystem calls update for every enabled C. The group is walked from the end, so
        /// a component that leaves it during the walk (swap-remove) skips none of the others.
        /// </summary>
        protected void AddUpdate<C>(Action<C> update) where C : EntityComponent<C>
        {
            HasUpdateEvent = true;
            m_update += () =>
            {
                var group = Group<C>.Instance;
                if (group == null)
                    return;
                for (int i = group.Count - 1; i >= 0; --i)
                {
                    if (i < group.Count)
                        update(group.Components[i]);
                }
            };
        }
    }
}
