/*
 * Pools instances by config id, with the first instance added for an id acting as its prototype.
 * GetInstance hands out the last pooled entry when the list has more than one, or else builds a
 * new instance from the prototype through Init. Each instance handed out gets the next InstanceId
 * from a running counter. RecycleInstance puts an instance back under its Id for reuse. An id with
 * no list gives null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SimpleSys
{
    public class SimpeSystem<T> where T : SimpeInstance<T>, new()
    {
        private int m_instanceId;

        private Dictionary<int, List<T>> m_sys = new Dictionary<int, List<T>>();

        public T GetInstance(int id)
        {
            T inst = null;
            List<T> instList = null;
            if (!m_sys.TryGetValue(id, out instList)) return null;

            // With more than one entry the last one is handed out; with exactly one it is kept as
            // the prototype and a clone is made instead.
            if (instList.Count > 1)
            {
                inst = instList[instList.Count - 1];
                instList.RemoveAt(instList.Count - 1);
            }
            else if (instList.Count > 0)
            {
                inst = new T();
                inst.Init(instList[0]);
            }

            m_instanceId++;
            inst.InstanceId = m_instanceId;
            return inst;
        }

        public void RecycleInstance(T instance)
        {
            // Does not Reset the instance; Start does that on its next use.
            AddInstance(instance.Id, instance);
        }

        protected void AddInstance(int id, T instance)
        {
            List<T> instList = null;
            if (!m_sys.TryGetValue(id, out instList))
            {
                instList = new List<T>();
                m_sys.Add(id, instList);
            }
            instList.Add(instance);
        }

        public virtual void RegiserTrigger()
        { }

        public virtual void LoadInstanceConfig()
        { }
    }
}
