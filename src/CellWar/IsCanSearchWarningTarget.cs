/*
 * Passes if any one reason to look for a warning target holds: out of warning distance, an
 * obstacle, a move target that is a way point, or no way point.
 */
using UnityEngine;

namespace CellWar
{
    public class IsCanSearchWarningTarget : SimpleAI.Priority
    {
        public IsCanSearchWarningTarget()
            : base("IsCanSearchWarningTarget")
        {
            this.Add(new SimpleAI.Inverter(new IsInWarningDistance()));
            this.Add(new IsHasObstacle());
            this.Add(new IsMoveTargetIsWayPoint());
            this.Add(new IsNotWayPoint());
        }
    }
}
