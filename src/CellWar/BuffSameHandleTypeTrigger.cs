/*
 * Reads one integer argument and casts it to SameBuffHandleType, which C# does without a range
 * check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CellWar
{
    public class BuffSameHandleTypeTrigger : SimpleSys.Trigger
    {
        public SameBuffHandleType HandleType;

        protected override void OnInit(Queue<string> args)
        {
            HandleType = (SameBuffHandleType)int.Parse(args.Dequeue());
        }
    }
}
