using UnityEngine;

namespace SimpleECS
{
    /// <summary>
    /// Non-generic root of the components, so they can share one slot type and one type scan.
    /// </summary>
    public abstract class EntityComponent : MonoBehaviour
    {
        /// <summary>
        /// The entity on the same object, linked by Initialize.
        /// </summary>
        public Entity entity;
    }

    /// <summary>
    /// A component of type C. EntityManager drives it: Initialize and EnableComponent when
    /// registered, DisableComponent and DestroyComponent when removed.
    /// </summary>
    public abstract class EntityComponent<C> : EntityComponent where C : EntityComponent<C>
    {
        /// <summary>
        /// Links the entity and occupies its slot for C.
        /// </summary>
        public void Initialize()
        {
            entity = GetComponent<Entity>();
            var holders = entity.m_holders;
            int id = Group<C>.Instance.ID;
            holders[id].Has = true;
            holders[id].Component = this;
        }

        /// <summary>
        /// Sets the enabled flag first, since groups test it, then joins the group of C.
        /// </summary>
        public void EnableComponent()
        {
            entity.m_holders[Group<C>.Instance.ID].Enabled = true;
            Group<C>.Instance.EnableComponent((C)this);
        }

        /// <summary>
        /// Leaves the group of C while still attached, so remove callbacks can read it. After
        /// EntityManager.Dispose (the battle released before its objects go) there is no group.
        /// </summary>
        public void DisableComponent()
        {
            if (!EntityManager.Loaded)
            {
                return;
            }
            entity.m_holders[Group<C>.Instance.ID].Enabled = false;
            Group<C>.Instance.DisableComponent((C)this);
        }

        /// <summary>
        /// Frees the slot and calls OnRemove.
        /// </summary>
        public void DestroyComponent()
        {
            if (EntityManager.Loaded)
            {
                entity.m_holders[Group<C>.Instance.ID] = new ComponentHolder();
            }
            OnRemove();
        }

        protected virtual void OnRemove()
        {
        }
    }
}
