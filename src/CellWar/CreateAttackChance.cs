/*
 * Builds a sequence that searches for an attack target only when the inverted IsInAttackDistance
 * check succeeds, that is, when nothing is already in range.
 */
using UnityEngine;

namespace CellWar
{
    public class CreateAttackChance : SimpleAI.Sequence
    {
        public CreateAttackChance()
            : base("CreateAttackChance")
        {
            this.Add(new SimpleAI.Inverter(new IsInAttackDistance())).Add(new SearchAttackTarget());
        }
    }
}
