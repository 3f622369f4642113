/*
 * Builds a tree that attacks outside the destroy-shield state and otherwise moves normally. While
 * in that state it neither attacks nor moves.
 */
using UnityEngine;

namespace CellWar
{
    public class PangQiJingGuanAI : SimpleAI.BehaviorTree
    {
        public PangQiJingGuanAI() : base("PangQiJingGuanAI")
        {
            var attack = new SimpleAI.Sequence("attack");
            attack.Add(new IsCanAttack())
                  .Add(new SimpleAI.Inverter(new IsInDestroyShieldState()))
                  .Add(new DoSkill());

            var searchAttack = new SimpleAI.Priority("searchAttack");
            searchAttack.Add(attack)
                        .Add(new IsInDestroyShieldState())
                        .Add(new CreateAttackChance());

            var rootNode = new SimpleAI.Priority("rootNode");
            rootNode.Add(searchAttack)
                .Add(new IsInDestroyShieldState())
                .Add(new NormalMoveAI());
            this.Initialize(rootNode);
        }
    }
}
