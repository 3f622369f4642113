/*
 * Passes when the monster is within warning distance or has a way point, and is not on standby.
 */
using UnityEngine;

namespace CellWar
{
    public class IsCanMove : SimpleAI.Sequence
    {
        public IsCanMove()
            : base("IsCanMove")
        {
            var warnMove = new SimpleAI.Priority("p");
            warnMove.Add(new IsCanWarning()).Add(new SimpleAI.Inverter(new IsNotWayPoint()));
            this.Add(warnMove).Add(new SimpleAI.Inverter(new IsStandBy()));
        }
    }
}
