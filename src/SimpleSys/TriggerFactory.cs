/*
 * Factories that create triggers: the base returns null, and the generic one calls T's
 * parameterless constructor, so a name maps to one type.
 */
using UnityEngine;

namespace SimpleSys
{
    public class BaseTriggerFactory
    {
        public virtual ITrigger Create()
        {
            return null;
        }
    }

    public class TriggerFactory<T> : BaseTriggerFactory where T : ITrigger, new()
    {
        public override ITrigger Create()
        {
            return new T();
        }
    }
}
