/*
 * Leaf action that always succeeds and asks for the walk state as the next state. It picks no
 * destination and relies on the MoveTarget set earlier in the tree.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 移动
    /// </summary>
    public class DoMove : SimpleAI.AIAction
    {
        public DoMove()
            : base("DoMove")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var output = outputData.Get<AIOutputData>();
            output.monsterData.NextState = SessionStateType.Walk;

            return SimpleAI.NodeState.SUCCESS;
        }
    }
}
