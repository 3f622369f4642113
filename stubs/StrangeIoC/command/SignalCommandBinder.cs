// Stand-in for StrangeIoC (strange.extensions.command.impl): runs the commands bound to a signal
// when it is dispatched.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
    public class SignalCommandBinding : ICommandBinding
    {
        public SignalCommandBinding(object key)
        {
            Key = key;
        }

        public object Key { get; private set; }

        public List<Type> Commands { get; } = new List<Type>();

        public bool IsOnce { get; private set; }

        public ICommandBinding To<T>()
        {
            Commands.Add(typeof(T));
            return this;
        }

        public ICommandBinding Once()
        {
            IsOnce = true;
            return this;
        }
    }

    public class SignalCommandBinder : ICommandBinder
    {
        private readonly InjectionBinder m_injectionBinder;
        private readonly Dictionary<BaseSignal, List<SignalCommandBinding>> m_bindings = new Dictionary<BaseSignal, List<SignalCommandBinding>>();
        private readonly Dictionary<BaseSignal, Action<Type[], object[]>> m_listeners = new Dictionary<BaseSignal, Action<Type[], object[]>>();

        public SignalCommandBinder(InjectionBinder injectionBinder)
        {
            m_injectionBinder = injectionBinder;
        }

        public ICommandBinding Bind(object key)
        {
            BaseSignal signal = (BaseSignal)key;
            if (!m_bindings.TryGetValue(signal, out List<SignalCommandBinding> list))
            {
                list = new List<SignalCommandBinding>();
                m_bindings.Add(signal, list);
                Action<Type[], object[]> listener = (types, args) => ReactTo(signal, types, args);
                m_listeners.Add(signal, listener);
                signal.BaseListener += listener;
            }
            SignalCommandBinding binding = new SignalCommandBinding(key);
            list.Add(binding);
            return binding;
        }

        public void Unbind(object key)
        {
            BaseSignal signal = (BaseSignal)key;
            if (m_listeners.TryGetValue(signal, out Action<Type[], object[]> listener))
            {
                signal.BaseListener -= listener;
                m_listeners.Remove(signal);
                m_bindings.Remove(signal);
            }
        }

        /// <summary>
        /// Makes, injects (the signal's arguments by type, the rest from the bindings) and
        /// executes each bound command.
        /// </summary>
        private void ReactTo(BaseSignal signal, Type[] types, object[] args)
        {
            List<SignalCommandBinding> list = new List<SignalCommandBinding>(m_bindings[signal]);
            foreach (SignalCommandBinding binding in list)
            {
                if (binding.IsOnce && m_bindings.TryGetValue(signal, out List<SignalCommandBinding> current))
                {
                    current.Remove(binding);
                    if (current.Count == 0)
                    {
                        Unbind(signal);
                    }
                }
                foreach (Type commandType in binding.Commands)
                {
                    Command command = (Command)Activator.CreateInstance(commandType);
                    m_injectionBinder.Inject(command, types, args);
                    // The command is executed and then dropped, because this stub has no Retain,
                    // Release or Fail, with which a StrangeIoC command can stay alive after
                    // Execute.
                    command.Execute();
                }
            }
        }
    }
}
