/*
 * Attacks when the attack checks pass. Otherwise it tries to create an attack chance by searching
 * for a target when none is in range.
 */
using UnityEngine;

namespace CellWar
{
    public class NormalAttackAI : SimpleAI.Priority
    {
        public NormalAttackAI()
            : base("NormalAttackAI")
        {
            var attack = new SimpleAI.Sequence("attack");
            attack.Add(new IsCanAttack()).Add(new DoSkill());

            this.Add(attack).Add(new CreateAttackChance());
        }
    }
}
