/*
 * Runs a state machine with parameterless states. FSMBase states are registered by type, and one
 * current and one global state are active at a time. While isRuning is set, Update calls OnUpdate
 * on the current state and then on the global state. Unlike FsmStateManager, it is already running
 * once constructed.
 */
using System;
using System.Collections.Generic;

namespace BelriLix
{
    public class FSMManager
    {
        private Dictionary<Type, FSMBase> fsmDic;
        private FSMBase curFSM;
        private FSMBase preFSM;
        private FSMBase flobalFSM;
        public bool isRuning;

        public FSMManager()
        {
            fsmDic = new Dictionary<Type, FSMBase>();
            isRuning = true;
        }

        public void AddState <U>() where U : FSMBase, new()
        {
            // The instance is built before the duplicate check, so adding a type twice creates a
            // second object and discards it, keeping the first.
            U fsmBase = new U();
            Type type = typeof(U);
            if (!fsmDic.ContainsKey(type))
            {
                fsmDic.Add(type, fsmBase);
            }
        }

        public void StartState<U>() where U : FSMBase, new()
        {
            // StartState does not call OnLeave on an active state and does not update preFSM;
            // ChangeState does both.
            curFSM = GetFSM<U>();
            if (curFSM != null)
                curFSM.OnEnter();
        }

        public void StartFlobalState<U>() where U : FSMBase, new()
        {
            flobalFSM = GetFSM<U>();
            if (flobalFSM != null)
                flobalFSM.OnEnter();
        }

        public void ChangeState<U>() where U : FSMBase, new()
        {
            if (curFSM != null)
                curFSM.OnLeave();
            // preFSM is overwritten even when curFSM was null, so after a change from no state
            // GetPreFSM returns null.
            preFSM = curFSM;
            // If U is not registered, there is no current state afterwards.
            curFSM = GetFSM<U>();
            if (curFSM != null)
                curFSM.OnEnter();
        }

        public void ChangeFlobalState<U>() where U : FSMBase, new()
        {
            if (flobalFSM != null)
            {
                flobalFSM.OnLeave();
            }
            flobalFSM = GetFSM<U>();
            if (flobalFSM != null)
            {
                flobalFSM.OnEnter();
            }
        }

        public void Update()
        {
            if (isRuning)
            {
                if (curFSM != null)
                    curFSM.OnUpdate();
                if (flobalFSM != null)
                    flobalFSM.OnUpdate();
            }
        }

        public U GetFSM<U>() where U : FSMBase, new()
        {
            Type type = typeof(U);
            if (fsmDic.ContainsKey(type))
            {
                return (U)fsmDic[type];
            }
            return null;
        }

        public FSMBase GetCurFSM()
        {
            return curFSM;
        }

        public FSMBase GetPreFSM()
        {
            return preFSM;
        }

        public void ClearFSM<U>() where U : FSMBase, new()
        {
            if (GetFSM<U>() != null)
            {
                // Removing a type does not clear curFSM or flobalFSM, so a removed state keeps
                // running if it is active.
                fsmDic.Remove(typeof(U));
            }
        }

        public void ClearFSM()
        {
            fsmDic.Clear();
        }

        public void SetNullFSM()
        {
            // Keeps the last real state in preFSM; OnLeave is not called on it.
            if (curFSM != null)
                preFSM = curFSM;
            curFSM = null;
        }

        public void StartFSM()
        {
            isRuning = true;
        }

        public void StopFSM()
        {
            isRuning = false;
        }
    }
}
