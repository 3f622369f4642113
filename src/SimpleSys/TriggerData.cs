/*
 * Base data carrier passed to triggers; Clone makes a shallow copy that subclasses override.
 */
using UnityEngine;

namespace SimpleSys
{
    public class TriggerData
    {
        public TriggerData()
        { }
        public virtual TriggerData Clone()
        {
            return (TriggerData)this.MemberwiseClone();
        }
    }
}
