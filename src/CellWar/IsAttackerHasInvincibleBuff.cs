/*
 * Succeeds when the current attack target is alive and has the invincible buff attribute. It fails
 * when there is no target, the target is dead, or the buff is absent.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 是否攻击者有虚体buff
    /// </summary>
    public class IsAttackerHasInvincibleBuff : SimpleAI.AICondition
    {
        public IsAttackerHasInvincibleBuff()
            : base("IsAttackerHasInvincibleBuff")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();
            // Liveness is read from AttackTargetData, while the buff is checked on the
            // AttackTarget object.
            if (input.monsterData.AttackTargetData != null && !input.monsterData.AttackTargetData.IsDeath && input.monsterData.AttackTarget.HasBuffAttribute(BuffAttributeType.Invincible))
                return SimpleAI.NodeState.SUCCESS;

            return SimpleAI.NodeState.FAILURE;
        }
    }
}
