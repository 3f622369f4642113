/*
 * Two string queues that Trigger.Init drains: sub-trigger specs first, then args consumed in
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SimpleSys
{
    public class TriggerEntryParam
    {
        public readonly Queue<string> subTriggers = new Queue<string>();
        public readonly Queue<string> args = new Queue<string>();
    }
}
