/*
 * Sequence that passes only when the target lacks the invincible buff, is within attack distance,
 * and the skill cooldown has ended.
 */
using UnityEngine;

namespace CellWar
{
    public class IsCanAttack : SimpleAI.Sequence
    {
        public IsCanAttack()
            : base("IsCanAttack")
        {
            this.Add(new SimpleAI.Inverter(new IsAttackerHasInvincibleBuff())).Add(new IsInAttackDistance()).Add(new IsSkillCdEnd());
        }
    }
}
