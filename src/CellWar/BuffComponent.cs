/*
 * Holds an entity's buffs as a queue of pending InstanceData and a list of running BuffInstance
 * objects. Lookups by id or attribute scan the running list, skip buffs whose IsLifeEnd is set and
 * stop at the first match; ExcuteTrigger instead visits the BuffTrigger of every running buff.
 */
using SimpleECS;
using System.Collections.Generic;
using UnityEngine;

namespace CellWar
{
    public class BuffComponent : EntityComponent<BuffComponent>
    {
        public Queue<InstanceData> WaitForRunBuffs = new Queue<InstanceData>();
        public List<BuffInstance> RuningBuffs = new List<BuffInstance>();

        /// <summary>
        /// Returns null when no live buff has the id; if two live entries share an id, the earlier
        /// one in the list wins.
        /// </summary>
        public BuffInstance GetBuff(int buffId)
        {
            int count = RuningBuffs.Count;
            for (int i = 0; i < count; ++i)
            {
                BuffInstance b = RuningBuffs[i];
                if (b.IsLifeEnd == false && b.Id == buffId)
                {
                    return RuningBuffs[i];
                }
            }
            return null;
        }

        public bool HasBuff(int buffId)
        {
            int count = RuningBuffs.Count;
            for (int i = 0; i < count; ++i)
            {
                BuffInstance b = RuningBuffs[i];
                if (b.IsLifeEnd == false && b.Id == buffId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasBuffAttribute(BuffAttributeType buffAttribute)
        {
            int count = RuningBuffs.Count;
            for (int i = 0; i < count; ++i)
            {
                BuffInstance b = RuningBuffs[i];
                if (b.IsLifeEnd == false && b.AttributeType == buffAttribute)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ended buffs are not filtered here, unlike in the lookups. func must not add or remove
        /// running buffs, because changing the list during foreach throws
        /// InvalidOperationException.
        /// </summary>
        public void ExcuteTrigger(System.Action<BuffTrigger> func)
        {
            foreach(var buff in RuningBuffs)
            {
                BuffTrigger trigger = buff.GetTrigger<BuffTrigger>();
                if (trigger == null)
                    continue;
                func(trigger);
            }
        }
    }
}
