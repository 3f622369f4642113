/*
 * Searches for a new warning target only when the inverted IsInWarningDistance check succeeds,
 * that is, when nothing is in warning distance.
 */
using UnityEngine;

namespace CellWar
{
    public class FindNewWarningTarget : SimpleAI.Sequence
    {
        public FindNewWarningTarget()
            : base("FindNewWarningTarget")
        {
            this.Add(new SimpleAI.Inverter(new IsInWarningDistance())).Add(new SearchWarningTarget());
        }
    }
}
