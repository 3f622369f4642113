/*
 * Stores a rectangle's length and width, plus related battle settings and the names of a line
 * object and its bundle, all parsed from trigger arguments. It keeps them in public fields and
 * does not act on them itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    public class BuffRectDataTrigger : SimpleSys.Trigger
    {
        public string LineObjectName = string.Empty;
        public string LineObjectBundleName = string.Empty;
        public float LengthZ = 0;
        public float WidthX = 0;
        public int MaxMum = 0;
        public int BattleType = 0;
        public float OtherRemoveHpPercent = 0;
        protected override void OnInit(Queue<string> args)
        {
            // The order of the Dequeue calls fixes the argument layout after the generic
            // arguments: length, width, battle type, maximum, percentage, bundle name, then object
            // name. Battle type comes before the maximum, unlike the field order.
            ParseGenericArgs(args);
            LengthZ = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);//chang
            WidthX = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);//kuan
            BattleType = int.Parse(args.Dequeue());
            MaxMum = int.Parse(args.Dequeue());
            OtherRemoveHpPercent = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            LineObjectBundleName = args.Dequeue();//prefab
            LineObjectName = args.Dequeue();//line
        }
    }
}
