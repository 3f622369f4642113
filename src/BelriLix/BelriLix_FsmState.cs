/*
 * Runs a generic state machine over MonoBehaviour owners. Each state type is registered once with
 * Add, and ChangeState and ChangeGlobalState then swap the active instances, calling OnExit on the
 * old state and OnEnter on the new one. Runing ticks the current state and then the global state,
 * but only after Start has been called, because the running flag starts false. State instances are
 * reused, so any fields a state keeps survive leaving and re-entering it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace BelriLix
{
    public class FsmState<T> where T : MonoBehaviour
    {
        protected T m_owner;
        protected T m_other;

        /// <summary>
        /// Stores the owner and other entity for use in OnRuning; an override that skips the base
        /// call leaves m_owner and m_other unset.
        /// </summary>
        public virtual void OnEnter(T owner, T other)
        {
            m_owner = owner;
            m_other = other;
        }
        public virtual void OnRuning()
        {

        }
        public virtual void OnExit(T owner, T other)
        {

        }
    }


    public class FsmStateManager<T> where T : MonoBehaviour
    {
        private bool m_isRuning;
        private T m_entity;
        private Dictionary<Type, FsmState<T>> m_fsmList;
        private FsmState<T> m_currentState;//当前状态
        private FsmState<T> m_previousState;//之前状态
        private FsmState<T> m_globalState;//全局状态

        public FsmStateManager(T entity)
        {
            m_fsmList = new Dictionary<Type, FsmState<T>>();
            m_globalState = null;
            m_currentState = null;
            m_previousState = null;
            m_entity = entity;
        }

        public FsmState<T> CurrentState
        {
            get { return m_currentState; }
        }
        public FsmState<T> PreviousState
        {
            get { return m_previousState; }
        }
        public FsmState<T> GlobalState
        {
            get { return m_globalState; }
        }
        /// <summary>
        /// 停止状态机
        /// </summary>
        public void Stop()
        {
            m_isRuning = false;
        }
        /// <summary>
        /// 开始状态机
        /// </summary>
        public void Start()
        {
            m_isRuning = true;
        }
        /// <summary>
        /// 清空状态机
        /// </summary>
        public void Clear()
        {
            // The states are dropped without OnExit being called on the current or global state.
            Stop();
            m_currentState = null;
            m_globalState = null;
            m_previousState = null;
            m_fsmList.Clear();
        }

        public U Get<U>() where U : FsmState<T>
        {
            FsmState<T> fsm;
            // A type that was never added leaves fsm null, so null is returned instead of an
            // exception. The cast cannot fail because Add always stores an instance of exactly the
            // type it is keyed by.
            m_fsmList.TryGetValue(typeof(U), out fsm);
            if (fsm == null)
                return null;
            return (U)fsm;
        }

        public void Add<U>() where U : FsmState<T>, new()
        {
            Type type = typeof(U);
            // Adding the same type twice keeps the first instance.
            if (!m_fsmList.ContainsKey(type))
            {
                U u = new U();
                m_fsmList.Add(type, u);
            }
        }
        /// <summary>
        /// 切换状态
        /// </summary>
        public void ChangeState<U>(T owner, T other = null) where U : FsmState<T>, new()
        {
            if (m_currentState != null)
            {
                // OnExit receives the owner and other passed to this call, not the ones stored at
                // OnEnter.
                m_currentState.OnExit(owner, other);
                m_previousState = m_currentState;
            }
            // If U was never added, the current state becomes null while PreviousState still holds
            // the exited one, and nothing runs until the next change.
            m_currentState = Get<U>();
            if (m_currentState != null)
                m_currentState.OnEnter(owner, other);
        }
        /// <summary>
        /// 切换全局状态
        /// </summary>
        public void ChangeGlobalState<U>(T owner, T other) where U : FsmState<T>, new()
        {
            if (m_globalState != null)
                m_globalState.OnExit(owner, other);
            // There is no previous slot for the global state, so the exited one is simply dropped.
            m_globalState = Get<U>();
            if (m_globalState != null)
                m_globalState.OnEnter(owner, other);
        }

        public void Runing()
        {
            if (m_isRuning)
            {
                if (m_currentState != null)
                    m_currentState.OnRuning();
                if (m_globalState != null)
                    m_globalState.OnRuning();
            }
        }
    }
}
