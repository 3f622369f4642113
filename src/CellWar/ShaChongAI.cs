/*
 * Builds a tree that acts only when attack-ready: it attacks if it can and otherwise searches for
 * a ring-shaped target. Outside the ready state it idles.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 沙虫沉在地底钻来钻去
    /// </summary>
    public class ShaChongAI : SimpleAI.BehaviorTree
    {
        public ShaChongAI()
            : base("ShaChongAI")
        {
            var attack = new SimpleAI.Sequence("attack");
            attack.Add(new IsAttackReady()).Add(new IsCanAttack()).Add(new DoSkill());

            var searchAttack = new SimpleAI.Sequence("searchAttack");
            searchAttack.Add(new IsAttackReady()).Add(new SearchAttackAnnularTarget());

            var rootNode = new SimpleAI.Priority("rootNode");
            // The bare IsAttackReady stops the fall-through to DoIdle while the monster is ready,
            // so idling is asked for only when it is not ready.
            rootNode.Add(attack).Add(searchAttack).Add(new IsAttackReady()).Add(new DoIdle());
            this.Initialize(rootNode);
        }

    }
}
