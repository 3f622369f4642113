/*
 * Condition that turns the monster's IsDigTheGround flag into success or failure. ZhuanDiGongRenAI
 * uses it to stop before normal movement while the flag is set.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 是否可以钻入地下
    /// </summary>
    public class IsDigTheGround : SimpleAI.AICondition
    {
        public IsDigTheGround()
            : base("IsDigTheGround")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();
            return input.monsterData.IsDigTheGround ? SimpleAI.NodeState.SUCCESS : SimpleAI.NodeState.FAILURE;
        }
    }
}
