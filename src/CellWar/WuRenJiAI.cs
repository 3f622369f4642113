/*
 * Builds a tree that attacks only a locked target. While a lock is in progress it neither searches
 * nor moves, and otherwise it searches for a target or moves normally.
 */
using UnityEngine;

namespace CellWar
{
    public class WuRenJiAI : SimpleAI.BehaviorTree
    {
        public WuRenJiAI()
            : base("WuRenJiAI")
        {
            var attack = new SimpleAI.Sequence("attack");
            attack.Add(new IsCanAttack()).Add(new IsLockedAttackTarget()).Add(new DoSkill());

            var searchAttack = new SimpleAI.Priority("searchAttack");
            // Putting IsLockingAttackTarget before CreateAttackChance ends the branch with success
            // during a lock, so no new search starts then.
            searchAttack.Add(attack).Add(new IsLockingAttackTarget()).Add(new CreateAttackChance());

            var lockingAttackTarget = new SimpleAI.Sequence("lockingAttackTarget");
            lockingAttackTarget.Add(new SimpleAI.Inverter(new IsLockedAttackTarget())).Add(new IsLockingAttackTarget()).Add(new DoIdle());
            
            var rootNode = new SimpleAI.Priority("rootNode");
            rootNode.Add(searchAttack).Add(lockingAttackTarget).Add(new NormalMoveAI());
            this.Initialize(rootNode);
        }
    }
}
