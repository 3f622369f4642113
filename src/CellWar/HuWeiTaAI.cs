/*
 * Builds a tree that attacks only a locked target and otherwise searches for one. It stays put
 * while in attack state, while a lock is still in progress, or when it is not moving. Only after
 * all of these does it fall back to normal movement.
 */
using UnityEngine;

namespace CellWar
{
    public class HuWeiTaAI : SimpleAI.BehaviorTree
    {
        public HuWeiTaAI()
            : base("HuWeiTaAI")
        {
            var attack = new SimpleAI.Sequence("attack");
            attack.Add(new IsCanAttack()).Add(new IsLockedAttackTarget()).Add(new DoSkill());

            var searchAttack = new SimpleAI.Priority("searchAttack");
            searchAttack.Add(attack).Add(new CreateAttackChance());

            var notAttack = new SimpleAI.Sequence("notAttack");
            notAttack.Add(new IsNotMove()).Add(new DoIdle());

            var lockingAttackTarget = new SimpleAI.Sequence("lockingAttackTarget");
            // Idles only while a target is being locked but is not yet locked.
            lockingAttackTarget.Add(new SimpleAI.Inverter(new IsLockedAttackTarget())).Add(new IsLockingAttackTarget()).Add(new DoIdle());
            
            var rootNode = new SimpleAI.Priority("rootNode");
            rootNode.Add(searchAttack);
            // When this succeeds the tick ends without any new NextState, so movement does not
            // override an ongoing attack.
            rootNode.Add(new IsInAttackState());
            rootNode.Add(lockingAttackTarget);
            rootNode.Add(notAttack);
            rootNode.Add(new NormalMoveAI());
            this.Initialize(rootNode);
        }
    }
}
