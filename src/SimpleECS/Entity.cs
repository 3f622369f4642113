using UnityEngine;

namespace SimpleECS
{
    /// <summary>
    /// An entity: an id from EntityManager and one component slot per component type id. It must
    /// be added after EntityManager.Initialize, which counts the types.
    /// </summary>
    public class Entity : MonoBehaviour
    {
        public int ID;
        /// <summary>
        /// Indexed by the component type id (Group&lt;C&gt;.Instance.ID).
        /// </summary>
        internal ComponentHolder[] m_holders;

        private void Awake()
        {
            ID = EntityManager.Instance.GetEntityID;
            m_holders = new ComponentHolder[EntityManager.Instance.GetComponentCount()];
        }

        /// <summary>
        /// The attached C, enabled or not, or null.
        /// </summary>
        public C Get<C>() where C : EntityComponent<C>
        {
            var holder = m_holders[Group<C>.Instance.ID];
            return holder.Has ? (C)holder.Component : null;
        }

        /// <summary>
        /// True when a C is attached, enabled or not.
        /// </summary>
        public bool TryGet<C>(out C c) where C : EntityComponent<C>
        {
            c = Get<C>();
            return c != null;
        }

        /// <summary>
        /// True only when a C is attached and enabled.
        /// </summary>
        public bool TryGetEnabled<C>(out C c) where C : EntityComponent<C>
        {
            var holder = m_holders[Group<C>.Instance.ID];
            c = holder.Has && holder.Enabled ? (C)holder.Component : null;
            return c != null;
        }
    }
}
