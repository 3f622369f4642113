/*
 * Stores a damage reduction fraction read after the generic arguments in a public field, and does
 * nothing else.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    public class BuffSRDemageReduceTrigger : SimpleSys.Trigger
    {
        public float ReducePercent;

        protected override void OnInit(Queue<string> args)
        {
            ParseGenericArgs(args);
            ReducePercent = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        }
    }
}
