/*
 * Two behavior-tree conditions: IsLockedAttackTarget reports the monster's IsLockedTarget flag,
 * while IsLockingAttackTarget succeeds when a living attack target exists and lies within attack
 * distance.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    /// <summary>
    /// Reads only the lock flag, so it can succeed even while the target is dead or out of range.
    /// </summary>
    public class IsLockedAttackTarget : AICondition
    {
        public IsLockedAttackTarget() : base("IsLockingAttackTarget") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();
            return input.monsterData.IsLockedTarget ? NodeState.SUCCESS : NodeState.FAILURE;
        }
    }

    /// <summary>
    /// Unlike IsInAttackDistance, this condition does not require a current skill before testing
    /// the distance.
    /// </summary>
    public class IsLockingAttackTarget : AICondition
    {
        public IsLockingAttackTarget() : base("IsLockingAttackTarget") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();
            if (input.monsterData.AttackTargetData != null)
            {
                if (input.monsterData.AttackTargetData.IsDeath == false)
                {
                    float inRangeDist;
                    if (input.monsterData.IsInAttackDistance(input.monsterData.AttackTargetData, out inRangeDist))
                    {
                        return NodeState.SUCCESS;
                    }
                }
            }
            return NodeState.FAILURE;
        }
	}

}
