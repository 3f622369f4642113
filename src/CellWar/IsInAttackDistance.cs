/*
 * Behavior-tree condition that fails when there is no current skill or no living attack target,
 * and otherwise succeeds when the monster data's IsInAttackDistance reports the target in range;
 * the range distance it outputs is discarded.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsInAttackDistance : AICondition
    {
        public IsInAttackDistance() : base("IsInAttackDistance") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

            // Checked first, so a monster with no selected skill never counts as in range.
            if (input.monsterData.CurSkillData == null)
            {
                return NodeState.FAILURE;
            }
            if (input.monsterData.AttackTargetData != null)
            {
                if (input.monsterData.AttackTargetData.IsDeath == false)
                {
                    float inRangeDist;
                    return input.monsterData.IsInAttackDistance(input.monsterData.AttackTargetData, out inRangeDist) ? NodeState.SUCCESS : NodeState.FAILURE;
                }
            }
            return NodeState.FAILURE;
        }
    }
}
