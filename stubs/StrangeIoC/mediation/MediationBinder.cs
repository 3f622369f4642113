// Stand-in for StrangeIoC (strange.extensions.mediation.impl): adds, injects, registers and
// removes the mediators of views.
using System;
using System.Collections.Generic;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;

namespace strange.extensions.mediation.impl
{
    public class MediationBinding : IMediationBinding
    {
        public List<Type> Mediators { get; } = new List<Type>();

        public IMediationBinding To<T>()
        {
            Mediators.Add(typeof(T));
            return this;
        }
    }

    public class MediationBinder : IMediationBinder
    {
        private readonly InjectionBinder m_injectionBinder;
        private readonly Dictionary<Type, MediationBinding> m_bindings = new Dictionary<Type, MediationBinding>();
        private readonly Dictionary<View, List<Mediator>> m_mediators = new Dictionary<View, List<Mediator>>();

        public MediationBinder(InjectionBinder injectionBinder)
        {
            m_injectionBinder = injectionBinder;
        }

        public IMediationBinding Bind<T>()
        {
            MediationBinding binding = new MediationBinding();
            m_bindings[typeof(T)] = binding;
            return binding;
        }

        /// <summary>
        /// Adds each mediator bound to the view's type to the view's GameObject, injects it (the
        /// view as its own type, the rest from the bindings) and registers it.
        /// </summary>
        internal void Mediate(View view)
        {
            // A view whose type has no binding leaves here untouched, and a bound view is never
            // injected itself, only handed to its mediators. StrangeIoC, by contrast, injects
            // every view it mediates, bound or not, before it adds any mediators.
            if (!m_bindings.TryGetValue(view.GetType(), out MediationBinding binding))
            {
                return;
            }
            List<Mediator> list = new List<Mediator>();
            m_mediators[view] = list;
            foreach (Type mediatorType in binding.Mediators)
            {
                Mediator mediator = (Mediator)view.gameObject.AddComponent(mediatorType);
                m_injectionBinder.Inject(mediator, new[] { view.GetType() }, new object[] { view });
                list.Add(mediator);
                mediator.OnRegister();
            }
        }

        internal void Unmediate(View view)
        {
            if (m_mediators.Remove(view, out List<Mediator> list))
            {
                foreach (Mediator mediator in list)
                {
                    mediator.OnRemove();
                }
            }
        }
    }
}
