// Stand-in for StrangeIoC (strange.extensions.signal.impl): signals with zero to three arguments.
using System;

namespace strange.extensions.signal.impl
{
    /// <summary>
    /// Base of every signal: after the typed listeners, a dispatch hands its arguments to the
    /// command binders bound to the signal.
    /// </summary>
    public abstract class BaseSignal
    {
        internal event Action<Type[], object[]> BaseListener;

        /// <summary>
        /// Hands the arguments, with the signal's argument types, to the bound command binders.
        /// </summary>
        protected void DispatchToBase(Type[] types, object[] args)
        {
            BaseListener?.Invoke(types, args);
        }
    }

    public class Signal : BaseSignal
    {
        private Action m_listener;

        public void AddListener(Action callback)
        {
            m_listener -= callback;
            m_listener += callback;
        }

        public void RemoveListener(Action callback)
        {
            m_listener -= callback;
        }

        public void Dispatch()
        {
            m_listener?.Invoke();
            DispatchToBase(Type.EmptyTypes, new object[0]);
        }
    }

    public class Signal<T> : BaseSignal
    {
        private Action<T> m_listener;

        public void AddListener(Action<T> callback)
        {
            m_listener -= callback;
            m_listener += callback;
        }

        public void RemoveListener(Action<T> callback)
        {
            m_listener -= callback;
        }

        public void Dispatch(T type1)
        {
            m_listener?.Invoke(type1);
            DispatchToBase(new[] { typeof(T) }, new object[] { type1 });
        }
    }

    public class Signal<T, U> : BaseSignal
    {
        private Action<T, U> m_listener;

        public void AddListener(Action<T, U> callback)
        {
            m_listener -= callback;
            m_listener += callback;
        }

        public void RemoveListener(Action<T, U> callback)
        {
            m_listener -= callback;
        }

        public void Dispatch(T type1, U type2)
        {
            m_listener?.Invoke(type1, type2);
            DispatchToBase(new[] { typeof(T), typeof(U) }, new object[] { type1, type2 });
        }
    }

    public class Signal<T, U, V> : BaseSignal
    {
        private Action<T, U, V> m_listener;

        public void AddListener(Action<T, U, V> callback)
        {
            m_listener -= callback;
            m_listener += callback;
        }

        public void RemoveListener(Action<T, U, V> callback)
        {
            m_listener -= callback;
        }

        public void Dispatch(T type1, U type2, V type3)
        {
            m_listener?.Invoke(type1, type2, type3);
            DispatchToBase(new[] { typeof(T), typeof(U), typeof(V) }, new object[] { type1, type2, type3 });
        }
    }
}
