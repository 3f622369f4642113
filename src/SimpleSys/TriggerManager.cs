/*
 * Singleton registry that maps trigger names to factories. CreateTrigger builds a trigger by name
 * and runs Init with the given param, and returns null for an unknown name. Registering a name
 * that already exists is ignored, so the first factory stays.
 */
using BelriLix;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleSys
{
    public class TriggerManager : Singleton<TriggerManager>
    {
        private Dictionary<string, string> m_triggerNames = new Dictionary<string, string>();
        private Dictionary<string, BaseTriggerFactory> m_factories = new Dictionary<string, BaseTriggerFactory>();


        /// <summary>
        /// A duplicate name is skipped silently, keeping the earlier factory.
        /// </summary>
        public void RegisterTriggerFactory(string name, BaseTriggerFactory factory)
        {
            if (!m_factories.ContainsKey(name))
            {
                m_factories.Add(name, factory);
                RegisterTriggerType(name);
            }
        }

        private void RegisterTriggerType(string typeName)
        {
            if (!m_triggerNames.ContainsKey(typeName))
                m_triggerNames.Add(typeName, typeName);
        }

        public ITrigger CreateTrigger(string name, TriggerEntryParam param)
        {
            if (m_factories.ContainsKey(name))
            {
                BaseTriggerFactory factory = m_factories[name];
                ITrigger trigger = factory.Create();
                // Init can call CreateTrigger again for "Hit" sub-triggers, so their names must be
                // registered before the parent is created.
                trigger.Init(param);
                return trigger;
            }
            return null;
        }
    }
}
