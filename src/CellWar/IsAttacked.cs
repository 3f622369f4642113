/*
 * Condition that succeeds when the monster's IsAttacked flag is set and fails otherwise. It only
 * reads the flag and never clears it.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 是否被击中
    /// </summary>
    public class IsAttacked : SimpleAI.AICondition
    {
        public IsAttacked()
            : base("IsAttacked")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();

            return input.monsterData.IsAttacked ? SimpleAI.NodeState.SUCCESS : SimpleAI.NodeState.FAILURE;
        }
    }
}
