/*
 * Succeeds when the monster is in the attack-ready state. While it is being hit, the queued next
 * state is checked instead.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 是否攻击准备好了
    /// </summary>
    public class IsAttackReady : SimpleAI.AICondition
    {
        public IsAttackReady()
            : base("IsAttackReady")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();
            // Being hit would otherwise hide readiness, so a monster in BeHit with NextState
            // AtkReady still counts as ready.
            if (input.monsterData.SessionState == SessionStateType.BeHit)
            {
                return input.monsterData.NextState == SessionStateType.AtkReady ? SimpleAI.NodeState.SUCCESS : SimpleAI.NodeState.FAILURE;
            }
			return input.monsterData.SessionState == SessionStateType.AtkReady ? SimpleAI.NodeState.SUCCESS : SimpleAI.NodeState.FAILURE;
        }
    }
}
