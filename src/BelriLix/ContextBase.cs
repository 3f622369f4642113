using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BelriLix
{
    /// <summary>
    /// A module's MVCS context. Its command binder binds signals; ContextStart is dispatched
    /// once the bindings are made, ContextEnd when the context view is destroyed.
    /// </summary>
    public class ContextBase : MVCSContext
    {
        /// <summary>
        /// Made before the base constructor runs mapBindings, so subclasses can bind them there.
        /// </summary>
        public Signal ContextStart = new Signal();
        public Signal ContextEnd = new Signal();

        public ContextBase(MonoBehaviour view)
            : base(view)
        {
        }

        public override void Launch()
        {
            base.Launch();
            ContextStart.Dispatch();
        }

        public override void OnRemove()
        {
            base.OnRemove();
            ContextEnd.Dispatch();
        }
    }
}
