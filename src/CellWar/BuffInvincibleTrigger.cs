/*
 * Reads only the generic trigger arguments and adds no behaviour of its own beyond that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CellWar
{
    public class BuffInvincibleTrigger : SimpleSys.Trigger
    {
        protected override void OnInit(Queue<string> args)
        {
            ParseGenericArgs(args);
        }
    }
}
