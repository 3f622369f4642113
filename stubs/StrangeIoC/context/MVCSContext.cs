// Stand-in for StrangeIoC (strange.extensions.context.impl): the MVCS context, with an injection
// binder, a command binder that binds signals, and a mediation binder.
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class MVCSContext : IContext
    {
        private InjectionBinder m_injectionBinder;
        private MediationBinder m_mediationBinder;

        /// <summary>
        /// Binds, then starts at once: mapBindings, then Launch.
        /// </summary>
        public MVCSContext(MonoBehaviour view)
        {
            contextView = view.gameObject;
            if (firstContext == null || firstContext.contextView == null)
            {
                firstContext = this;
            }
            addCoreComponents();
            Start();
        }

        /// <summary>
        /// The first context made whose context view still lives; views under no context view
        /// register with it.
        /// </summary>
        public static MVCSContext firstContext { get; private set; }

        public GameObject contextView { get; private set; }

        public IInjectionBinder injectionBinder { get { return m_injectionBinder; } }

        public ICommandBinder commandBinder { get; private set; }

        public IMediationBinder mediationBinder { get { return m_mediationBinder; } }

        protected virtual void addCoreComponents()
        {
            m_injectionBinder = new InjectionBinder();
            commandBinder = new SignalCommandBinder(m_injectionBinder);
            m_mediationBinder = new MediationBinder(m_injectionBinder);
        }

        public virtual IContext Start()
        {
            injectionBinder.Bind<GameObject>().ToValue(contextView).ToName(ContextKeys.CONTEXT_VIEW);
            mapBindings();
            Launch();
            return this;
        }

        protected virtual void mapBindings()
        {
        }

        /// <summary>
        /// Runs after mapBindings.
        /// </summary>
        public virtual void Launch()
        {
        }

        /// <summary>
        /// Gives the view its mediators.
        /// </summary>
        public virtual void AddView(object view)
        {
            m_mediationBinder.Mediate((View)view);
        }

        /// <summary>
        /// Removes the view's mediators.
        /// </summary>
        public virtual void RemoveView(object view)
        {
            m_mediationBinder.Unmediate((View)view);
        }

        public virtual void OnRemove()
        {
            if (firstContext == this)
            {
                firstContext = null;
            }
        }
    }
}
