/*
 * Builds a tree that attacks first, preferring the opposing boss when it is in range. Failing
 * that, it attacks any target in range, then searches for one, and otherwise moves like ordinary
 * units.
 */
using UnityEngine;

namespace CellWar
{
    public class GuoWangAI : SimpleAI.BehaviorTree
    {
        public GuoWangAI()
            : base("GuoWangAI")
        {
            var attack1 = new SimpleAI.Sequence("attack");
            // IsBossInAttackDistance also makes the opposing boss the attack target, so the
            // IsCanAttack and DoSkill that follow act on that boss.
            attack1.Add(new IsBossInAttackDistance()).Add(new IsCanAttack()).Add(new DoSkill());

            var attack2 = new SimpleAI.Sequence("attack");
            attack2.Add(new IsCanAttack()).Add(new DoSkill());

            var searchAttack = new SimpleAI.Priority("searchAttack");
            searchAttack.Add(attack1)
                        .Add(attack2)
                        .Add(new CreateAttackChance());

            var rootNode = new SimpleAI.Priority("rootNode");
            rootNode.Add(searchAttack).Add(new NormalMoveAI());
            this.Initialize(rootNode);
        }

    }
}
